/// <summary>
/// Builds an enemy Card from its Monster table row: combat stats, skills, model data and damage
/// modifiers are parsed from fixed columns, and Hp starts equal to HpMax. Unlike Hero there is no
/// level growth and no server data; every value is taken as stored, and any non-numeric cell in a
/// parsed column throws during construction.
/// </summary>
public class Monster : Card
{
    public Monster( int monsterId )
    {
        monsterInfo = DataBase.SelectWhere( "Monster", monsterId );
        Name = monsterInfo[ 1 ];
        Level = int.Parse( monsterInfo[ 5 ] );
        Hp = HpMax = (int32)( int.Parse( monsterInfo[ 9 ] ) );
        Attack= (int32)( int.Parse( monsterInfo[ 10 ] ) );
        Defense=(int32)( int.Parse( monsterInfo[ 11 ] ) );
        Broken=(int32)( int.Parse( monsterInfo[ 12 ] ) );
        Speed=(int32)( int.Parse( monsterInfo[ 13 ] ) );
        Hit=(int32)( int.Parse( monsterInfo[ 14 ] ) );
        Evade=(int32)( int.Parse( monsterInfo[ 15 ] ) );
        Crit=(int32)( int.Parse( monsterInfo[ 16 ] ) );
        CritDefense=(int32)( int.Parse( monsterInfo[ 17 ] ) );
        Parry=(int32)( int.Parse( monsterInfo[ 18 ] ) );
        Pierce=(int32)( int.Parse( monsterInfo[ 19 ] ) );

        AttackSkillId=int.Parse( monsterInfo[ 26 ] );
        NormalSkillId = int.Parse( monsterInfo[ 27 ] );
        UnionSkillId = int.Parse( monsterInfo[ 28 ] );
        ModelId = monsterInfo[ 32 ];
        // ModelScale is parsed as a float, while ModelId is kept as the raw text of column 32.
        ModelScale = float.Parse( monsterInfo[ 29 ] );

        LevelPress=int.Parse( monsterInfo[ 33 ] );
        DefenceType =int.Parse( monsterInfo[ 4 ] );

        // The six modifier fields are plain ints from columns 20 to 25; the physical and magic
        // columns interleave, damage in 22 and 24 and hurt in 23 and 25.
        DamageRadio=int.Parse( monsterInfo[ 20 ] );
        HurtRadio=int.Parse( monsterInfo[ 21 ] );
        PhyDamageRadio=int.Parse( monsterInfo[ 22 ] );
        MagDamageRadio=int.Parse( monsterInfo[ 24 ] );
        PhyHurtRadio=int.Parse( monsterInfo[ 23 ] );
        MagHurtRadio=int.Parse( monsterInfo[ 25 ] );
        
        MonsterId = monsterId;
    }

    private string[] monsterInfo;

    public string ModelId;

    public float ModelScale;

    public int MonsterId;

    public int LevelPress;

    public int DamageRadio;

    public int HurtRadio;

    public int PhyDamageRadio;

    public int MagDamageRadio;

    public int PhyHurtRadio;

    public int MagHurtRadio;
}
