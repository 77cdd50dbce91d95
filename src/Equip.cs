/*
 * Builds an equipment item from an Equip table row or from a response Hashtable. InitBase fills
 * the name, quality, icon and base stats from the table row, and Update merges server fields into
 * the item. Fight power is the sum of each effect's value weighted by column 3 of its Fighting
 * row, and EffectStr formats the first one or two effects as colored text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Equip : AbstractItem
{
    public int Position;

    public int HeroId;

    /// <summary>
    /// Row from the Equip table for the current EntryId, replaced each time InitBase runs.
    /// </summary>
    private string[] info;

    public float UpgradeRadio;

    /// <summary>
    /// When built from an EntryId, the first entry is BaseEffect; when "effects" arrives in Update,
    /// the server list replaces the whole list.
    /// </summary>
    public List<PropertyEffect> effectList = new List<PropertyEffect>();

    public PropertyEffect BaseEffect;

    public float BasePropertyGrow;

    public Equip(int EntryId)
    {
        this.Amount = 1;
        this.EntryId = EntryId;
        this.InitBase(EntryId);
        // Puts the base stat in as the only effect, so that FightPower and EffectStr have
        // something to use.
        this.effectList.Add(BaseEffect);
    }

    /// <summary>
    /// The base row is loaded only if data has equipId, and effectList stays empty unless data has
    /// "effects".
    /// </summary>
    public Equip(Hashtable data)
    {
        this.Amount = 1;
        this.Update( data );
    }

    /// <summary>
    /// 基础数值只与 EntryId 有关，无论任何形式的更新EntryId赋值都需要调用 initBase(EntryID); 方法
    /// 初始化基础数据
    /// </summary>
    /// <param name="EntryId">EquipId</param>
    private void InitBase(int EntryId)
    {
        // Columns used: 1 name, 3 quality, 4 and 5 base effect type and value, 6 growth, 9 upgrade
        // ratio, 11 icon.
        this.info = DataBase.SelectWhere("Equip", EntryId);
        this.Name = this.info[1];
        this.Quality = int.Parse(this.info[3]);
        this.Icon = this.info[11];

        this.BaseEffect = new PropertyEffect( int.Parse(this.info[4]) , int.Parse(this.info[5]) );
        this.BasePropertyGrow = float.Parse(this.info[6]);
        this.UpgradeRadio = float.Parse(this.info[9]);
    }

    public void Update(Hashtable data)
    {
        HashUtil.TryGetValue(data, "id", ref this.Id);
        // InitBase reruns only when equipId is present, which keeps the base fields in step with
        // the new EntryId.
        if( HashUtil.TryGetValue( data , "equipId" , ref this.EntryId ) )
        {
            InitBase( this.EntryId );
        }

        HashUtil.TryGetValue(data, "heroId", ref this.HeroId);
        HashUtil.TryGetValue(data, "level", ref this.Level);
        HashUtil.TryGetValue(data, "position", ref this.Position);
        HashUtil.TryGetValue(data, "sailPrice", ref this.Price);
        if (data.Contains("effects"))
        {
            // Clears the list even when the value is not an ArrayList, leaving no effects at all.
            this.effectList.Clear();
            ArrayList effects = data["effects"] as ArrayList;
            if (effects != null)
            {
                for (int i = 0; i < effects.Count; i++)
                {
                    var data2 = (Hashtable)effects[i];
                    this.effectList.Add(new PropertyEffect((int)data2["type"], (int)data2["value"]));
                }
            }
        }

    }

    /// <summary>
    /// 战斗力
    /// </summary>
    public int FightPower
    {
        get
        {
            float power =0;
            foreach (var effect in this.effectList)
            {
                // Each effect's value is scaled by column 3 of the Fighting row keyed by its type;
                // for example, 100×0.5 plus 20×2 gives 90.
                power += effect.value * Convert.ToSingle(DataBase.SelectWhere("Fighting", effect.type)[3]);  
            }
            
            // Rounds down, so 90.9 becomes 90.
            return Mathf.FloorToInt(power);
        }
       
    }

    /// <summary>
    /// 装备美化描述
    /// </summary>
    public string EffectStr
    {
        get
        {
            var str = string.Empty;
            // Only the first two effects are shown, and any further effects are left out of the
            // text.
            if (this.effectList.Count > 1)
            {
                str = string.Format("{0} <font color='#00ff00'>+{1}</font>\t附加：{2} <font color='#00ff00'>+{3}</font>",
                    this.effectList[0].name, this.effectList[0].value, this.effectList[1].name, this.effectList[1].value);
                
            }
            else
            {
                str = string.Format("{0} <font color='#00ff00'>+{1}</font>", this.effectList[0].name, this.effectList[0].value);
            }
        
            return str;
        }


    }
}
