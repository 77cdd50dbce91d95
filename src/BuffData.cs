/*
 * Packs a buff's skill, target and attacker positions, hurt type and duration into an ArrayList,
 * and Decode reads them back by position in the same order.
 */
using System.Collections;

public class BuffData : ICodeRecord
{
    public int          skillId;
    public int          aimCamp;
    public int          aimIndex;
    public int          attackCamp;
    public int          attackIndex;
    public EnumBattleHurtType   battleHurtType;
    private float       buffTime;	

    public BuffData()
    {
    }
    public ArrayList Encode()
    {
        ArrayList code  = new ArrayList();

        code.Add(skillId);
        code.Add(aimCamp);
        code.Add(aimIndex);
        code.Add(attackCamp);
        code.Add(attackIndex);
        code.Add(BattleRecord.EncodeEnum(typeof(EnumBattleHurtType), battleHurtType));
        code.Add(BuffTime);

        return code;
    }
    public void Decode(ArrayList code)
    {
        // Values are read by index, so this order must match Encode exactly; adding or reordering
        // a field in one method needs the same change in the other.
        int i = 0;

        skillId         = (int)code[i++];
        aimCamp         = (int)code[i++];
        aimIndex        = (int)code[i++];
        attackCamp      = (int)code[i++];
        attackIndex      = (int)code[i++];
        battleHurtType  = (EnumBattleHurtType)BattleRecord.DecodeEnum(typeof(EnumBattleHurtType), (int)code[i++]);
        BuffTime        = (float)System.Convert.ToDouble(code[i++]);
    }
	
	public float BuffTime
	{
		get
		{
			return buffTime;
		}
		
		set
		{
			// Every assignment, including Decode, rounds to two decimals, so 1.23456 is stored as
			// 1.23.
			buffTime = (float)System.Math.Round(value, 2);
		}
	}
}
