/*
 * Lets the player equip runes on one hero at a time. SetHero copies the hero's runes into a
 * six-slot equipped array and the player's other runes into the runes bag list, then fills both
 * panels. Moving a rune into a slot or taking one out changes only this local state and shows the
 * stat difference through ChangeRune. Changes reach the server only when leaving the hero:
 * SaveHeroRune sends RUNE_SWITCH if the slots differ from the hero's stored list, and mBackType
 * then tells HttpRequestEventHandler whether to open the upgrade screen, swipe to nextHero or go
 * home once the reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class UIHeroRune : BaseUIHeroRune, IModal
{
    /// <summary>当前英雄</summary>
    private Hero hero;
    /// <summary>切换到的下一个英雄</summary>
    private Hero nextHero;
    /// <summary>返回类型[1返回主页,2强化,3切换英雄]</summary>
    private int mBackType;
    private List<Rune> runes;        //背包中的符文集合
    private Rune[] equipped;         //当前英雄身上的符文集合
    //滑动换人参数
    private List<Hero> heroList;

    /// <summary>
    /// [符文技能Id,英雄技能Id]
    /// </summary>
    private Dictionary<int, int> mCanActiveFateSkillList = new Dictionary<int, int>();

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.HOME, "Rute");

        //加入滑动换人逻辑
        EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;

        // Disabled only when the player owns no runes at all, equipped or not.
        mBtnUpgrade.disabled = Global.Player.Runes.Count == 0;

        mHttp.AddEventListener(Protocol.RUNE_SWITCH, HttpRequestEventHandler);
        // Taken once here, so swipe navigation follows the hero order of the UIHeroList sortType
        // at the moment this screen opened.
        heroList = Global.Player.GetSortedHeroList(RuntimeConfig.GetInt<UIHeroList>("sortType"));
    }

    protected override void Terminate()
    {
        //注销事件处理
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
        mHttp.RemoveEventListener(Protocol.RUNE_SWITCH, HttpRequestEventHandler);
        base.Terminate();
    }

    /// <summary>
    /// 页面第一次加载
    /// </summary>
    void Start()
    {
        // Skipped when a caller already called SetHero before the first frame. Otherwise the hero
        // shown last time is restored from the id that SetHero stores.
        if (hero == null)
        {
            int heroId = RuntimeConfig.GetInt<UIHeroRune>("heroId");
            SetHero(Global.Player.GetHero(heroId), null);
        }
    }

    /// <summary>
    /// 滑动换人逻辑
    /// </summary>
    /// <param name="gesture"></param>
    private void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        // Ignores swipes shorter than 60 and swipes that did not start over the hero model's
        // texture.
        if (gesture.swipeLength < 60 || !gesture.IsStartInRect(Function.GetNGUIObjectRect(mTexture.gameObject))) return;
        int step = 0;
        // A left swipe moves to the next hero and a right swipe to the previous one; any other
        // direction does nothing.
        if (gesture.swipe == EasyTouch.SwipeType.Left) step = 1;
        else if (gesture.swipe == EasyTouch.SwipeType.Right) step = -1;
        else return;
        //换人逻辑
        int index = heroList.IndexOf(hero);
        Hero nextHero = null;
        index = index + step;
        // Wraps at both ends. With 5 heroes, a right swipe at index 0 gives -1 and becomes 4, and
        // a left swipe at index 4 gives 5 and becomes 0.
        if (index < 0)
        {
            index = heroList.Count - 1;
        }
        else if (index >= heroList.Count)
        {
            index = 0;
        }
        nextHero = heroList[index];
        // Reached when the list wraps back to the same hero, for example when the list holds only
        // one hero.
        if (nextHero == hero)
        {
            UIManager.Message(DL.K(331), 3000); return;
        }
        this.nextHero = nextHero;
        // True means nothing needs saving, so the switch happens now. On false a request is
        // pending, and HttpRequestEventHandler switches to nextHero when mBackType is 3.
        if (SaveHeroRune(3))
        {
            //先保存数据，然后再切换
            SetHero(this.nextHero, null);
        }
    }

    /// <summary>
    /// 设置当前英雄
    /// </summary>
    /// <param name="hero"></param>
    public void SetHero(Hero hero, Rune defaultRune = null)
    {
        this.hero = hero;
        RuntimeConfig.Set<UIHeroRune>("heroId", hero.Id);
        mCanActiveFateSkillList.Clear();
        //获取当前英雄可以管用的技能列表
        foreach (KeyValuePair<int, bool> kvp in hero.FateDict)
        {
            //循环所有技能
            string[] infos = DataBase.SelectWhere("FateSkill", kvp.Key);
            // Only FateSkill rows whose column 2 equals 3 are mapped, keyed by the rune entry id
            // in column 3.
            if (int.Parse(infos[2]) == 3)
            {
                //此技能变成符文技能
                //符文Id ==> 英雄命格Id
                mCanActiveFateSkillList[int.Parse(infos[3])] = kvp.Key;
            }
        }

        mHeroIconBox.SetIcon(hero.Quality);
        mHeroJob.job = hero.Job;
        mHeroStar.Set(hero.StarMax, hero.Star, false);
        mHeroModel.model = hero.Model;
        mTxtHeroName.text = hero.Name;
        mTxtHeroLevel.text = "Lv." + hero.Level;

        //英雄已装备的符文
        equipped = new Rune[6];
        List<Rune> runeList = hero.GetRuneList();

        mEquippedList.clearDatas(true);

        //填充当前英雄身上的已经装备的符文列表
        for (int i = 0; i < equipped.Length; i++)
        {
            if (i < runeList.Count)
            {
                // Fills the slot and the panel in one step. Empty slots get false as their data,
                // which OnContentUpdate reads back as a null rune.
                mEquippedList.addData(equipped[i] = runeList[i]);
            }
            else
            {
                mEquippedList.addData(false);
            }
        }

        // The bag holds every rune not worn by this hero, including runes worn by other heroes.
        runes = new List<Rune>();

        //排除当前英雄的符文
        foreach (Rune rune in Global.Player.Runes.Values)
        {
            if (rune.HeroId == hero.Id)
                continue;
            runes.Add(rune);
        }

        ShowEffects(null);//默认隐藏属性信息
        FillRuneList();

        // If the default rune is already equipped, it is selected in the slot panel; otherwise the
        // bag list scrolls to it.
        if (defaultRune != null)
        {
            //选中默认符文
            if (mEquippedList.getDataIndex(defaultRune) >= 0)
            {
                mEquippedList.setSelected(defaultRune);
            }
            else
            {
                mRuneList.gotoData(defaultRune);
            }
        }
    }

    /// <summary>
    /// 填充符文列表
    /// </summary>
    private void FillRuneList()
    {
        // Unequipped runes come first, then higher Quality, then higher EntryId. For example, a
        // free quality 3 rune sorts before a quality 5 rune worn by another hero.
        runes.Sort((x, y) =>
        {
            if (x.HeroId > 0 && y.HeroId == 0)
                return 1;
            if (x.HeroId == 0 && y.HeroId > 0)
                return -1;
            if (x.Quality == y.Quality)
                return y.EntryId.CompareTo(x.EntryId);
            return y.Quality.CompareTo(x.Quality);
        });
        // The panel is cleared and refilled from runes each time, so callers change runes first
        // and then call this.
        mRuneList.clearDatas(true);
        foreach (Rune rune in runes)
        {
            mRuneList.addData(rune);
        }
    }

    /// <summary>
    /// 合成按钮事件
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnUpgrade.gameObject)
        {
            // When changes are pending, this returns false, and the screen change happens later in
            // HttpRequestEventHandler with mBackType 2.
            if (SaveHeroRune(2))
            {
                if (Global.Player.IsGradOpen(GradOpenType.RUNEUP))
                {
                    // Passes the selected equipped slot's rune, which is null when an empty slot
                    // or no slot is selected.
                    UIManager.Replace<UIHeroRune, UIHeroRuneList>().Init((mEquippedList.curSelectedData as Rune));
                }
                else
                {
                    UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.RUNEUP), 3000);
                }
            }
        }
    }

    /// <summary>
    /// 保存英雄当前装备
    /// </summary>
    private bool SaveHeroRune(int backType)
    {
        mBackType = backType;
        bool modified = false;

        List<string> list = new List<string>();

        List<Rune> runeList = hero.GetRuneList();
        int count = 0;
        //逐位比较
        for (int i = 0; i < equipped.Length; i++)
        {
            Rune rune = equipped[i];
            if (rune != null)
            {
                if (!modified)
                {
                    if (!runeList.Contains(rune))
                    {
                        modified = true;
                    }
                    count++;
                }
                list.Add(rune.Id.ToString());
            }
        }
        //如果装备有变化或数量有变化，则发送协议到服务器
        if (modified || runeList.Count != count)
        {
            // Sends the filled slots' ids joined by commas, or an empty string if every slot is
            // empty. Returning false tells callers to wait for the reply.
            mHttp.Request(Protocol.PackRuneSwitch(hero.Id, string.Join(",", list.ToArray())));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 更新每一项
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Transform transform = go.transform;
        // For empty equipped slots the data is false, so the cast yields null.
        Rune rune = panel.getData(go) as Rune;
        if (panel == mRuneList)
        {
            PanelRuneList.Cell cell = PanelRuneList.Get(go);
            cell.txtName.text = rune.Name;
            cell.iconBox.SetIcon(ItemType.Rune, rune.EntryId);
            cell.txtLevel.text = "Lv." + rune.Level;

            // The marker shows when this rune's entry would activate one of the current hero's
            // fate skills.
            cell.iconYuan.gameObject.SetActive(mCanActiveFateSkillList.ContainsKey(rune.EntryId));

            // Shows the icon of the other hero who wears this rune.
            if (rune.HeroId > 0 && rune.HeroId != hero.Id)
            {
                cell.heroIconBox.gameObject.SetActive(true);
                Hero h = Global.Player.Heros[rune.HeroId];
                cell.heroIconBox.SetIcon(ItemType.Hero, h.HeroId);
            }
            else
            {
                cell.heroIconBox.gameObject.SetActive(false);
            }
            string strEffect = string.Empty;
            foreach (PropertyEffect info in rune.effectList)
            {
                // Effects are joined on one line with spaces, unlike the detail panel, which uses
                // one line per effect.
                strEffect += info.name + "<font color='#00ff00'>+" + info.valueStr + "</font> ";
            }
            cell.txtEffect.text = strEffect;
        }
        else
        {
            PanelEquippedList.Cell cell = PanelEquippedList.Get(go);
            if (rune == null)
            {
                cell.btnDrop.gameObject.SetActive(false);
                cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty, false);
            }
            else
            {
                cell.btnDrop.gameObject.SetActive(true);
                cell.iconBox.SetIcon(ItemType.Rune, rune.EntryId, "Lv." + rune.Level);
            }
        }
    }

    /// <summary>
    /// 显示符文属性
    /// </summary>
    /// <param name="rune"></param>
    private void ShowEffects(Rune rune)
    {
        if (rune == null)
        {
            mHeroProps.gameObject.SetActive(false);
        }
        else
        {
            mHeroProps.gameObject.SetActive(true);
            mTxtRuneName.text = rune.Name;
            string strEffect = string.Empty;
            foreach (PropertyEffect info in rune.effectList)
            {
                strEffect += info.name + " <font color='#00ff00'>+" + info.valueStr + "</font>\n";
            }
            // Drops the final newline.
            if (!string.IsNullOrEmpty(strEffect)) strEffect = strEffect.Substring(0, strEffect.Length - 1);

            mTxtEffects.text = strEffect;
        }
    }

    /// <summary>
    /// 选择符文
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param>
    /// <param name="isSelected"></param>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        if (panel == mRuneList)
        {
            Rune rune = panel.getData(go) as Rune;
            // The target is the selected slot. If no slot is selected (-1), the first empty slot
            // found by the loop is used.
            int index = mEquippedList.curSelectedIndex;
            //其他位置已装备相同符文则提示，否则找第一个空位
            for (int i = 0; i < equipped.Length; i++)
            {
                Rune temp = equipped[i];
                if (temp != null)
                {
                    // A rune with the same EntryId in another slot blocks the move. The same slot
                    // is allowed because its rune will be replaced.
                    if (temp.EntryId == rune.EntryId && index != i)
                    {
                        UIManager.Popup(DL.K(1004), 3000); return;
                    }
                }
                else if (index < 0)
                {
                    index = i;
                }
            }
            //如果已装备的符文没有空位则提示
            if (index < 0)
            {
                UIManager.Popup(DL.K(1038), 3000); return;
            }
            // Input stays locked until the 310 ms timeout, which ends just after the 0.3 s scale
            // tween.
            UIManager.Lock();
            // Saved so the reused list cell can be put back in place after it flies to the slot.
            Vector3 position = go.transform.localPosition;
	        //飞向目标位置并缩小
            TweenTransform.Begin(go, 0.2f, mEquippedList.getItem(index).transform);
            TweenScale.Begin(go, 0.3f, Vector3.zero);
            TaskManager.Timeout(() =>
            {
                TweenScale tween1 = go.GetComponent<TweenScale>();
                Destroy(tween1);
                TweenTransform tween2 = go.GetComponent<TweenTransform>();
                Destroy(tween2);
                Function.PlayParticle("UI_yingxionghecheng_01", mEquippedList.getItem(index).transform);
                go.transform.localPosition = position;
                go.transform.localScale = Vector3.one;

                // A replaced rune goes back into the bag and the list is resorted. If the slot was
                // empty, the cell is just removed from the panel.
                Rune temp = equipped[index];
                equipped[index] = rune;
                mEquippedList.setData(rune, index);
                runes.Remove(rune);
                if (temp != null) { runes.Add(temp); FillRuneList(); }
                else mRuneList.removeData(rune);
                ShowEffects(rune);
                ChangeRune(temp, rune);
                AudioManager.PlaySound("UI_SoundNormal1006");
                UIManager.Unlock();
            }, 310);
        }
        else
        {
            // Tapping a slot shows its rune's effects; an empty slot gives null and hides the
            // panel.
            Rune rune = panel.getData(go) as Rune;
            ShowEffects(rune);
        }
    }

    /// <summary>
    /// 取出装备
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param>
    /// <param name="target"></param>
    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        // Reached through the drop button, which OnContentUpdate shows only for filled slots.
        int index = panel.getDataIndex(go);
        Rune rune = equipped[index];
        runes.Add(rune);
        FillRuneList();
        equipped[index] = null;
        panel.setData(false, index);
        ShowEffects(null);
        ChangeRune(rune, null);
        AudioManager.PlaySound("UI_SoundNormal1007");
    }

    /// <summary>
    /// Runs on the RUNE_SWITCH reply. It opens the upgrade screen for type 2, switches to nextHero
    /// for type 3, and otherwise returns home.
    /// </summary>
    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        if (mBackType == 2)
        {
            if (Global.Player.IsGradOpen(GradOpenType.RUNEUP))
            {
                UIManager.Replace<UIHeroRune, UIHeroRuneList>().Init(mEquippedList.curSelectedData as Rune);
            }
            else
            {
                UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.RUNEUP), 3000);
            }
        }
        else if (mBackType == 3)
        {
            //被动滑动
            SetHero(nextHero, null);
        }
        else ReturnToHome(false);
    }

    /// <summary>
    /// 返回主页之前，保存数据
    /// </summary>
    protected override bool IsReadyToHome()
    {
        // True only when nothing needs saving. Otherwise going home continues from
        // HttpRequestEventHandler through ReturnToHome.
        return SaveHeroRune(1);
    }

    /// <summary>
    /// 当前英雄更换符文时，计算符文变化值
    /// </summary>
    /// <param name="r1"></param>
    /// <param name="r2"></param>
    private void ChangeRune(Rune r1, Rune r2)
    {
        // Nets each property: the removed rune r1 subtracts and the added rune r2 adds. For
        // example, r1 attack 50 and r2 attack 80 plus hp 100 give attack +30 and hp +100. A net of
        // 0 is shown with a plus sign.
        int hero1FateId = 0;
        int hero2FateId = 0;
        //属性变化值[属性类型,变化值]
        Dictionary<int, int> tempDict = new Dictionary<int, int>();

        if (r1 != null)
        {
            foreach (PropertyEffect info in r1.effectList)
            {
                if (tempDict.ContainsKey(info.type))
                {
                    tempDict[info.type] -= info.value;
                }
                else
                {
                    tempDict[info.type] = -info.value;
                }
            }

            if (mCanActiveFateSkillList.ContainsKey(r1.EntryId))
            {
                hero1FateId = mCanActiveFateSkillList[r1.EntryId];
            }
        }
        if (r2 != null)
        {
            foreach (PropertyEffect info in r2.effectList)
            {
                if (tempDict.ContainsKey(info.type))
                {
                    tempDict[info.type] += info.value;
                }
                else
                {
                    tempDict[info.type] = info.value;
                }
            }

            if (mCanActiveFateSkillList.ContainsKey(r2.EntryId))
            {
                hero2FateId = mCanActiveFateSkillList[r2.EntryId];
            }
        }

        string str = string.Empty;
        // Becomes true when any property change is not negative or a fate skill is activated, and
        // decides whether the sound plays.
        bool play = false;
        foreach (KeyValuePair<int, int> kvp in tempDict)
        {
            PropertyEffect info = new PropertyEffect(kvp.Key, Mathf.Abs(kvp.Value));
            if (kvp.Value < 0)
            {
                str += info.name + "<font color='#ff0000'>-" + info.valueStr + "</font> ";
            }
            else
            {
                play = true;
                str += info.name + "<font color='#00ff00'>+" + info.valueStr + "</font> ";
            }
        }
        // Drops the trailing space.
        if (str != string.Empty) str = str.Substring(0, str.Length - 1);

        // Skill messages appear only when the two runes map to different fate skills; column 1 of
        // the FateSkill row supplies the displayed name.
        if (hero1FateId != hero2FateId)
        {
            if (hero1FateId > 0)
            {
                //关闭原技能
                string[] infos = DataBase.SelectWhere("FateSkill", hero1FateId);
                str += "<br/>" + string.Format("<font color='#ff0000'>{0}</font> 技能关闭！", infos[1]);
            }
            if (hero2FateId > 0)
            {
                play = true;
                string[] infos = DataBase.SelectWhere("FateSkill", hero2FateId);
                str += "<br/>" + string.Format("成功激活 <font color='#00ff00'>{0}</font>！", infos[1]);
            }
        }
        UIManager.Message(str, 3000);
        if (play) AudioManager.PlaySound("UI_SoundNormal31");
    }



}
