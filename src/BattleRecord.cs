/*
 * Describes one battle event as a type tag followed by a payload that depends on that type
 * (dungeon info, dungeon end, hero or machine attack, deform, buff ticks, team movement). Encode
 * writes the full form that Decode reads back slot by slot. EncodeSimple writes a reduced form.
 * The static helpers turn enums, bools, arrays and nested records into ints and ArrayLists, and
 * the other record classes use them for their own layouts. The skill-based properties query the
 * Skill table by skill_id on every access.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class BattleRecord : ICodeRecord, ICodeSimpleRecord
{
	public EnumBattleRecordType battleRecordType;

	public int skill_id;

	public int self_camp;

	public int self_index;

	public float buffTime;

	public float finishTime;

	public int[] helpIndexs;

	public int[] helpAssistIndexs;

	public SkillData[] skillData;

	public bool roundChange;

	public bool AttackerIsOwnBuff;

	public BuffHotData[] buffHotDataList;

	public BuffDotData[] buffDotDataList;

	public int machineDeformLevel;

	public bool teamMoveSelfCampStateReset;

	public int teamTurnNextCamp;

	public Dungeon dungeonInfo;

	public EnumBattleResult battleResult;

	public EnumBattleRecordOrganizeType battleRecordOrganizeType;

	public int selfLiveHeroCount;

	public int randomStartIndex;

	public bool isSkillReleaseSuccess = true;

	public int speakIndex = -1;

	public bool teamMoveEnemyAppear = true;

	/// <summary>
	/// Each get queries the Skill row for skill_id again and passes column 9 to BattleGlobe as the
	/// effect name. battleAttackType (column 16) and battleHurtType (column 18) do the same
	/// per-access lookup, so skill_id must be set before any of them is read.
	/// </summary>
	public ArrayList jsonEffectSkill
	{
		get
		{
			string[] array = DataBase.SelectWhere("Skill", skill_id);
			string name = array[9];
			return BattleGlobe.GetInstance().GetSkillEffectByName(name);
		}
	}

	public EnumBattleAttackType battleAttackType
	{
		get
		{
			string[] array = DataBase.SelectWhere("Skill", skill_id);
			// Enum.Parse accepts the column text as a member name or numeric string and throws if
			// it matches neither.
			return (EnumBattleAttackType)Enum.Parse(typeof(EnumBattleAttackType), array[16]);
		}
	}

	public EnumBattleHurtType battleHurtType
	{
		get
		{
			string[] array = DataBase.SelectWhere("Skill", skill_id);
			return (EnumBattleHurtType)Enum.Parse(typeof(EnumBattleHurtType), array[18]);
		}
	}

	/// <summary>
	/// Counts SkillData entries, not targets, and throws if skillData is null.
	/// </summary>
	public int GetBattleDataCount()
	{
		return skillData.Length;
	}

	public void ToStringBuilder()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Camp 0 takes the first label and any other value the second. The loop below splits each
		// SkillData.aim_camp the same way.
		if (self_camp == 0)
		{
			stringBuilder.Append("  怪物发动");
		}
		else
		{
			stringBuilder.Append("  主角发动");
		}
		// Every comparison in this chain reads battleAttackType again, so each check repeats the
		// Skill table lookup.
		if (battleAttackType == EnumBattleAttackType.SKILL)
		{
			stringBuilder.Append("  普通攻击 ");
		}
		else if (battleAttackType == EnumBattleAttackType.SKILL)
		{
			stringBuilder.Append("  技能攻击 ");
		}
		else if (battleAttackType == EnumBattleAttackType.FIT_SKILL)
		{
			stringBuilder.Append("  连携技攻击 协助者站位id [ ");
			for (int i = 0; i < helpIndexs.Length; i++)
			{
				stringBuilder.Append("  " + helpIndexs[i] + "  ");
			}
			stringBuilder.Append("  ] ");
		}
		if (battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
		{
			stringBuilder.Append("  机械兽攻击 ");
		}
		stringBuilder.Append("  攻击者站位  : [ " + self_index + "  ]");
		stringBuilder.Append("  技能  id  : [ " + skill_id + " ]");
		SkillData[] array = skillData;
		foreach (SkillData skill in array)
		{
			if (skill.aim_camp == 0)
			{
				stringBuilder.Append("  怪物被打");
			}
			else
			{
				stringBuilder.Append("  主角被打");
			}
			AimData[] array2 = skill.aimData;
			foreach (AimData aimData in array2)
			{
				stringBuilder.Append("   [ " + aimData.aim_index + " ] 号被攻击者减血 :  [" + aimData.AttackHp + " ] ");
			}
		}
	}

	/// <summary>
	/// Marks a null element in encoded arrays. DecodeNull turns any boxed int back into null, which
	/// works because real elements are always encoded as ArrayLists.
	/// </summary>
	public static int EncodeNull()
	{
		return 0;
	}

	public static object DecodeNull(object value)
	{
		if (value is int)
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// Format "d" yields the underlying value as decimal text, which int.Parse turns into the
	/// stored number. DecodeEnum reverses this by calling Enum.Parse on that number's text.
	/// </summary>
	public static int EncodeEnum(Type systemTypeInstance, object value)
	{
		return int.Parse(Enum.Format(systemTypeInstance, value, "d"));
	}

	public static object DecodeEnum(Type systemTypeInstance, int value)
	{
		return Enum.Parse(systemTypeInstance, value.ToString());
	}

	/// <summary>
	/// true becomes 1 and false becomes 0. DecodeBool treats any nonzero int as true.
	/// </summary>
	public static int EncodeBool(bool value)
	{
		return Convert.ToInt32(value);
	}

	public static bool DecodeBool(int value)
	{
		return Convert.ToBoolean(value);
	}

	/// <summary>
	/// ArrayList.Adapter wraps the given list rather than copying it, so later edits to the source
	/// array show in the encoded list. A null array throws ArgumentNullException.
	/// </summary>
	public static ArrayList EncodeArray(IList array)
	{
		return ArrayList.Adapter(array);
	}

	/// <summary>
	/// ToArray copies the elements into a new array of the given element type. That is what lets
	/// callers cast the result to int[], bool[] or string[].
	/// </summary>
	public static IList DecodeArray(ArrayList arrayList, Type systemTypeInstance)
	{
		return arrayList.ToArray(systemTypeInstance);
	}

	/// <summary>
	/// The array itself must not be null because foreach walks it. Null elements become
	/// EncodeNull's 0, which keeps their positions for DecodeArrayObject.
	/// </summary>
	public static ArrayList EncodeArrayObject<T>(T[] array) where T : ICodeRecord
	{
		ArrayList arrayList = new ArrayList();
		T[] array2 = array;
		foreach (T val in array2)
		{
			if ((object)val == null)
			{
				arrayList.Add(EncodeNull());
			}
			else
			{
				arrayList.Add(val.Encode());
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Each slot is decoded into a new T. A boxed int in a slot becomes default(T), which restores
	/// the nulls the encoders wrote.
	/// </summary>
	public static T[] DecodeArrayObject<T>(ArrayList arrayList) where T : ICodeRecord, new()
	{
		T[] array = new T[arrayList.Count];
		for (int i = 0; i < arrayList.Count; i++)
		{
			ArrayList arrayList2 = (ArrayList)DecodeNull(arrayList[i]);
			if (arrayList2 == null)
			{
				array[i] = default(T);
			}
			else
			{
				T val = new T();
				val.Decode(arrayList2);
				array[i] = val;
			}
		}
		return array;
	}

	/// <summary>
	/// Uses the same null handling as EncodeArrayObject, but each element writes its reduced
	/// layout. The Decode methods expect the full layout instead.
	/// </summary>
	public static ArrayList EncodeSimpleArrayObject<T>(T[] array) where T : ICodeSimpleRecord
	{
		ArrayList arrayList = new ArrayList();
		T[] array2 = array;
		foreach (T val in array2)
		{
			if ((object)val == null)
			{
				arrayList.Add(EncodeNull());
			}
			else
			{
				arrayList.Add(val.EncodeSimple());
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Types without a case here, such as DUNGEON_INFO, write only the tag. HERO_ATTACK keeps
	/// skillData[0] alone, so skillData needs at least one element, while MECHINE_ATTACK writes
	/// every element.
	/// </summary>
	public ArrayList EncodeSimple()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(EncodeEnum(typeof(EnumBattleRecordType), battleRecordType));
		switch (battleRecordType)
		{
		case EnumBattleRecordType.DUNGEON_END:
			arrayList.Add(EncodeEnum(typeof(EnumBattleResult), battleResult));
			arrayList.Add(EncodeEnum(typeof(EnumBattleRecordOrganizeType), battleRecordOrganizeType));
			arrayList.Add(selfLiveHeroCount);
			arrayList.Add(randomStartIndex);
			break;
		case EnumBattleRecordType.HERO_ATTACK:
			arrayList.Add(skill_id);
			arrayList.Add(self_camp);
			arrayList.Add(self_index);
			arrayList.Add(EncodeBool(roundChange));
			arrayList.Add(EncodeBool(AttackerIsOwnBuff));
			arrayList.Add(skillData[0].EncodeSimple());
			break;
		case EnumBattleRecordType.MECHINE_ATTACK:
			arrayList.Add(skill_id);
			arrayList.Add(self_camp);
			arrayList.Add(self_index);
			arrayList.Add(EncodeBool(AttackerIsOwnBuff));
			arrayList.Add(EncodeSimpleArrayObject(skillData));
			break;
		case EnumBattleRecordType.MECHINE_DEFORM:
			arrayList.Add(self_camp);
			arrayList.Add(machineDeformLevel);
			break;
		case EnumBattleRecordType.BUFF_DOT:
			arrayList.Add(EncodeSimpleArrayObject(buffHotDataList));
			arrayList.Add(EncodeSimpleArrayObject(buffDotDataList));
			break;
		case EnumBattleRecordType.TEAM_DIRECT_APPEAR:
			break;
		case EnumBattleRecordType.TEAM_MOVE:
			arrayList.Add(EncodeBool(teamMoveSelfCampStateReset));
			arrayList.Add(EncodeBool(teamMoveEnemyAppear));
			break;
		}
		return arrayList;
	}

	/// <summary>
	/// Any change to a case here must be mirrored at the same slot position in Decode, which reads
	/// the values back in this order.
	/// </summary>
	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(EncodeEnum(typeof(EnumBattleRecordType), battleRecordType));
		switch (battleRecordType)
		{
		case EnumBattleRecordType.DUNGEON_INFO:
			// Writes the dungeon held by BattleGlobe's instance, not the dungeonInfo field; on the
			// reading side Decode fills dungeonInfo.
			arrayList.Add(BattleGlobe.GetInstance().dungeon.Encode());
			break;
		case EnumBattleRecordType.DUNGEON_END:
			arrayList.Add(EncodeEnum(typeof(EnumBattleResult), battleResult));
			arrayList.Add(EncodeEnum(typeof(EnumBattleRecordOrganizeType), battleRecordOrganizeType));
			arrayList.Add(selfLiveHeroCount);
			arrayList.Add(randomStartIndex);
			break;
		case EnumBattleRecordType.HERO_ATTACK:
			arrayList.Add(skill_id);
			arrayList.Add(self_camp);
			arrayList.Add(self_index);
			arrayList.Add(EncodeBool(roundChange));
			arrayList.Add(EncodeBool(AttackerIsOwnBuff));
			arrayList.Add(EncodeBool(isSkillReleaseSuccess));
			arrayList.Add(buffTime);
			arrayList.Add(speakIndex);
			// The help arrays are present only for FIT_SKILL. Because that type comes from the
			// Skill table, both sides must resolve skill_id to the same attack type or every
			// following slot shifts.
			if (battleAttackType == EnumBattleAttackType.FIT_SKILL)
			{
				arrayList.Add(EncodeArray(helpIndexs));
				arrayList.Add(EncodeArray(helpAssistIndexs));
			}
			arrayList.Add(skillData[0].Encode());
			break;
		case EnumBattleRecordType.MECHINE_ATTACK:
			arrayList.Add(skill_id);
			arrayList.Add(self_camp);
			arrayList.Add(self_index);
			arrayList.Add(EncodeBool(AttackerIsOwnBuff));
			arrayList.Add(EncodeArrayObject(skillData));
			break;
		case EnumBattleRecordType.MECHINE_DEFORM:
			arrayList.Add(self_camp);
			arrayList.Add(machineDeformLevel);
			break;
		case EnumBattleRecordType.BUFF_DOT:
			arrayList.Add(EncodeArrayObject(buffHotDataList));
			arrayList.Add(EncodeArrayObject(buffDotDataList));
			break;
		case EnumBattleRecordType.TEAM_DIRECT_APPEAR:
			break;
		case EnumBattleRecordType.TEAM_MOVE:
			arrayList.Add(EncodeBool(teamMoveSelfCampStateReset));
			arrayList.Add(EncodeBool(teamMoveEnemyAppear));
			break;
		}
		return arrayList;
	}

	/// <summary>
	/// The type tag decides which payload follows. Unknown tags and TEAM_DIRECT_APPEAR read nothing
	/// more.
	/// </summary>
	public void Decode(ArrayList code)
	{
		int num = 0;
		battleRecordType = (EnumBattleRecordType)DecodeEnum(typeof(EnumBattleRecordType), (int)code[num++]);
		switch (battleRecordType)
		{
		case EnumBattleRecordType.DUNGEON_INFO:
		{
			Dungeon dungeon = new Dungeon();
			dungeon.Decode((ArrayList)code[num++]);
			dungeonInfo = dungeon;
			break;
		}
		case EnumBattleRecordType.DUNGEON_END:
			battleResult = (EnumBattleResult)DecodeEnum(typeof(EnumBattleResult), (int)code[num++]);
			// Steps over the organize type and live hero count slots without storing them.
			num++;
			num++;
			break;
		case EnumBattleRecordType.HERO_ATTACK:
			// skill_id is read first because the battleAttackType check below looks it up.
			skill_id = (int)code[num++];
			self_camp = (int)code[num++];
			self_index = (int)code[num++];
			// Skips the roundChange and AttackerIsOwnBuff slots so the next read lands on
			// isSkillReleaseSuccess.
			num += 2;
			isSkillReleaseSuccess = DecodeBool((int)code[num++]);
			buffTime = (float)Convert.ToDouble(code[num++]);
			speakIndex = (int)code[num++];
			if (battleAttackType == EnumBattleAttackType.FIT_SKILL)
			{
				helpIndexs = (int[])DecodeArray((ArrayList)code[num++], typeof(int));
				helpAssistIndexs = (int[])DecodeArray((ArrayList)code[num++], typeof(int));
			}
			// Encode writes a single SkillData for this type, so a one-element array is rebuilt.
			skillData = new SkillData[1];
			skillData[0] = new SkillData();
			skillData[0].Decode((ArrayList)code[num++]);
			break;
		case EnumBattleRecordType.MECHINE_ATTACK:
			skill_id = (int)code[num++];
			self_camp = (int)code[num++];
			self_index = (int)code[num++];
			// Skips the AttackerIsOwnBuff slot.
			num++;
			skillData = DecodeArrayObject<SkillData>((ArrayList)code[num++]);
			break;
		case EnumBattleRecordType.MECHINE_DEFORM:
			self_camp = (int)code[num++];
			machineDeformLevel = (int)code[num++];
			break;
		case EnumBattleRecordType.BUFF_DOT:
			buffHotDataList = DecodeArrayObject<BuffHotData>((ArrayList)code[num++]);
			buffDotDataList = DecodeArrayObject<BuffDotData>((ArrayList)code[num++]);
			break;
		case EnumBattleRecordType.TEAM_DIRECT_APPEAR:
			break;
		// No slots are read here, so teamMoveSelfCampStateReset and teamMoveEnemyAppear keep their
		// current values.
		case EnumBattleRecordType.TEAM_MOVE:
			break;
		}
	}
}
