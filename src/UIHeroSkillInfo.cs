/*
 * Popup listing a hero's skills as stacked cells in a scroll view: the attack skill, the union
 * skill when its id is non-zero, then one cell per FateDict entry. SetHero has to be called before
 * Start, which builds all the cells. Each AddCell places its cell at the running height, then
 * moves that height down by the cell's size. Cells for skills whose conditions are not met are
 * drawn gray. EasyTouch input is disabled while the popup is open and re-enabled in Terminate.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroSkillInfo : BaseUIHeroSkillInfo, IForward, IModal
{
    private Hero hero;

    public UIHeroSkillInfo(){ }

    protected override void Initialite()
    {
        base.Initialite();
        EasyTouch.SetEnabled(false);
    }

    protected override void Terminate()
    {
        EasyTouch.SetEnabled(true);
        base.Terminate();
    }

    public void SetHero(Hero hero)
    {
        this.hero = hero;
    }

    /// <summary>
    /// Running y offset for the next cell. It starts at 0 and only decreases, since every cell
    /// height is negative.
    /// </summary>
    private float height = 0;
    void Start()
    {
        // The attack skill is the first cell, so its separator line is hidden.
        AddSkill(hero.AttackSkillId,true);

        if (hero.UnionSkillId != 0)
        {
            AddSkill(hero.UnionSkillId,false);
        }

        foreach (KeyValuePair<int, bool> entry in hero.FateDict)
        {
            AddSkill(entry);
        }
    }

    private void AddSkill(int skillId,bool isFirst=false)
    {
        string[] row = DataBase.SelectWhere("Skill", skillId);
        string name = row[8];
        string icon = row[5];
        string desc = row[6];

        bool gray = false;

        // Kind 3 skills need partner heroes. The hero ids come from column 11 with the count in
        // column 12, or from columns 13 and 14 when column 11 is empty or 0.
        if (int.Parse(row[16]) == 3)
        {
            // team stays null when the hero is not in the team; the InTeam check below keeps it
            // from being read, so unite stays 0.
            List<int> team = null;
            if (hero.InTeam)
            {
                team = new List<int>();
                foreach (Hero member in Global.Player.Team)
                {
                    if (member != null)
                    {
                        team.Add(member.HeroId);
                    }
                }
            }

            string heroIds = row[11];
            int limit = 0;
            int unite = 0;
            if (string.IsNullOrEmpty(heroIds) || heroIds == "0")
            {
                heroIds = row[13];
                limit = int.Parse(row[14]);
            }
            else
            {
                limit = int.Parse(row[12]);
            }
            string[] array = heroIds.Split(';');
            for (int i = 0; i < array.Length; i++)
            {
                int id = int.Parse(array[i]);
                if (hero.InTeam && team.Contains(id))
                {
                    unite++;
                }
                string[] hd = DataBase.SelectWhere("Hero", id);
                // Each id is replaced by its hero's name from the Hero table, coloured by that
                // row's quality.
                array[i] = "<font color='#" + Global.GetQualityHexColor(int.Parse(hd[6])) + "'>" + hd[2] + "</font>";
            }

            desc += "<br/><font color='#ffffff'><effect style='outline' color='#693421'>";
            // The first wording is used when there is one partner or when every listed partner is
            // required; otherwise the text also states how many to pick.
            if (array.Length == 1 || array.Length == limit)
            {
                desc += string.Format("需要与{0}一起出战", string.Join("、", array));
            }
            else
            {
                desc += string.Format("需要从{0}中挑选{1}名伙伴一起出战", string.Join("、", array), limit);
            }
            desc += "</effect></font>";

            // Example: partners 101;102;103 with limit 2 and only 101 in the team give unite 1, so
            // the cell is gray.
            gray = unite < limit;
        }

        AddCell(ItemType.Skill, skillId, icon, desc, isFirst, gray);
    }

    private void AddSkill(KeyValuePair<int, bool> entry)
    {
        string[] row = DataBase.SelectWhere("FateSkill", entry.Key);
        string icon = row[6];
        string name = row[1];

        // Column 4 holds type|value for the fate effect. Column 2 picks what triggers it (1
        // equipment, 2 totem, 3 rune), with the trigger's id in column 3.
        string[] fes = row[4].Split('|');
        PropertyEffect effect = new PropertyEffect(int.Parse(fes[0]), int.Parse(fes[1]));
        string desc = string.Format("{0}:提升 {1}", effect.name, effect.valueStr);
        int triggerId = int.Parse(row[3]);
        string condition = string.Empty;
        ItemType itemModelType = ItemType.Item;
        switch (int.Parse(row[2]))
        {
            case 1:
                string[] equip = DataBase.SelectWhere("Equip", triggerId);
                condition = string.Format("触发条件:穿戴 {0}", "<font color='#" + Global.GetQualityHexColor(int.Parse(equip[3])) + "'>" + equip[1] + "</font>");
                itemModelType = ItemType.Equip;
                break;
            case 2:
                string[] totem = DataBase.SelectWhere("Totems", triggerId);
                condition = string.Format("触发条件:使用 {0}", "<font color='#" + Global.GetQualityHexColor(int.Parse(totem[3])) + "'>" + totem[1] + "</font>");
                itemModelType = ItemType.Totem;
                break;
            case 3:
                string[] rune = DataBase.SelectWhere("Rune", triggerId);
                condition = string.Format("触发条件:装配 {0}", "<font color='#" + Global.GetQualityHexColor(int.Parse(rune[3])) + "'>" + rune[1] + "</font>");
                itemModelType = ItemType.Rune;
                break;
        }
        // Other trigger kinds add no condition line and keep the Item icon type.
        if (!string.IsNullOrEmpty(condition))
        {
            desc += "<br/><font color='#ffffff'><effect style='outline' color='#693421'>" + condition + "</effect></font>";
        }
        // The fate cell is gray when its FateDict value is false.
        AddCell(itemModelType, triggerId, name, desc, false, !entry.Value);
    }

    private void AddCell(ItemType itemType, int entryId, string name, string desc, bool isFirst = false, bool gray = false)
    {
        GameObject go = Instantiate(Assets.Load("UI/UIPrefabs/UIHeroSkillInfo_Cell", typeof(GameObject), Global.AssetBundleUI) as GameObject) as GameObject;
        Transform trans = go.transform;
        // Local position, scale and rotation are saved before reparenting and restored after, so
        // the cell keeps the prefab's local layout under the scroll view.
        Vector3 pos = trans.localPosition;
        Vector3 scale = trans.localScale;
        Vector3 angle = trans.localEulerAngles;
        trans.parent = mScrollView.transform;
        trans.localPosition = pos;
        trans.localScale = scale;
        trans.localEulerAngles = angle;
        NGUITools.SetLayer(go, gameObject.layer);

        UIIconBox icon = go.GetComponentInChildren<UIIconBox>();
        UIRichText txtName = ObjectUtil.Find("txtName", go).GetComponent<UIRichText>();
        UIRichText txtDesc = ObjectUtil.Find("txtDesc", go).GetComponent<UIRichText>();
        GameObject split = ObjectUtil.Find("split", go);

        icon.SetIcon(itemType, entryId);
        txtName.text = name;
        txtDesc.text = desc;

        if (isFirst)
        {
            split.SetActive(false);
        }
        if (gray)
        {
            Function.SetGray(icon.gameObject, true);
        }

        // The height is negative and at least 120 in size. With the description at y -40 and 100
        // units of text it is -165; with 30 units it stays -120.
        float cellHeight = Mathf.Min(txtDesc.transform.localPosition.y - txtDesc.GetTextHeight() - 25, -120);
        pos = go.transform.localPosition;
        pos.y = height;
        go.transform.localPosition = pos;

        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = new Vector3(710, cellHeight);
        // The 710-wide collider hangs below the cell's top edge, with its center half the height
        // down.
        collider.center = new Vector3(0, cellHeight / 2);

        height += cellHeight;
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        base.ButtonClickHandler(go);

        if (go == mBtnCancel.gameObject)
        {
            // Only the cancel button closes the popup.
            UIManager.Close<UIHeroSkillInfo>();
        }
    }
}
