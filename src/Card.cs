/*
 * Holds a combat unit's stats, level and four skill ids as public fields, with no behavior of its
 * own.
 */
using UnityEngine;

public class Card
{
    public int Id;
    public string Name;
    public int32 Hp;
    public int32 HpMax;
    public int32 Attack;
    public int32 Defense;
    public int32 Speed; 
    public int32 Hit; 
    public int32 Evade;  
    public int32 Crit;  
    public int32 CritDefense; 
    public int32 Parry; 
    public int32 Pierce;
    public int32 Broken; 
    public int Level;
    public int TalentSkillId; //天赋技能
    public int AttackSkillId; //普攻技能
    public int NormalSkillId; //怒气技能
    public int UnionSkillId; //合击技能
    public int DefenceType;
}
