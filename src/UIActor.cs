/*
 * Drives one battle hero's overhead UI: health bar, job icon, floating action and damage numbers,
 * buff icons and speech bubbles. Hp and buff data are not stored here; they are read from
 * BattleGlobe by camp and id on each call. LoadActorUI must run before UpdateHp, ShowNumber or
 * ResetBuffIcon, because it caches the health sprite and buff anchor that setting IsEmpty clears.
 * The popups are destroyed by timers, and OnDisable removes any number popups that remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//人物的UI 现在是对英雄的UI
public class UIActor : MonoBehaviour
{
    //战斗阵营
    public int camp; //0 我方 1 敌方
    //战斗唯一ID
    public int id;
    public const int BUFF_WIDTH = 16; //BUFF UI图标宽度
    public const int BUFF_LENGTH = 5; //每行5个BUFF
    private const float NUMBER_DURATION_TIME = 0.4f; //冒数字动画播放时间
    private const float NUMBER_STAY_TIME = 0.6f; //冒数字停留时间
    public const int NUMBER_DELAY_TIME = 300; 	//冒数字的延迟时间
    /// <summary>
    /// Indexed by the numeric value of EnumBattleNumberPrefixType, so the enum values that reach it
    /// must lie from 0 to 8 and match this order.
    /// </summary>
    private static string[] PREFIX_LIST = new string[]
        {
            "miss", "a_fanji", "a_huifu", "a_jinghua", "a_mianyi",
            "a_shanghai", "a_xishou", "a_zhaojia", string.Empty
        };	//伤害类型对应数字前缀资源名称

    /// <summary>
    /// Indexed by the numeric value of EnumBattleNumberColorType, so only values 0 to 3 are valid;
    /// anything else throws IndexOutOfRangeException.
    /// </summary>
    private static string[] COLOR_LIST = new string[]
        {
            "n", "c", "a", "b"
        };	//伤害类型对应数字颜色资源名称

    private Transform buffPoint; 	//buff挂载点
    /// <summary>
    /// Maps a buff's onlyId to its icon under buffPoint; ResetBuffIcon keeps it in step with the
    /// hero's current buff list.
    /// </summary>
    private Dictionary<string, GameObject> buffObjectMap = new Dictionary<string, GameObject>();	//buff容器

    private UISprite spriteAmount;
    private bool isEmpty = true;
    /// <summary>
    /// Looked up again on every read, and null when the battle actor or its model is missing, which
    /// makes LateUpdate stop following.
    /// </summary>
    private Transform actorHeadPos
    {
        get
        {
            ActorBattle actor = BattleGlobe.GetInstance().GetCampHeroActorBattle(camp, id);
            if (actor !=null &&actor.Model != null)
            {
                return actor.Model.transform.Find("head");
            }
            return null;
        }
    }
    private BattleData actorBattleData
    {
        get
        {
            return BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, id);
        }
    }

    /// <summary>
    /// True only for camp 0 in friend boss and world boss dungeons; such a bar gets a fixed
    /// position and LateUpdate never moves it.
    /// </summary>
    private bool isBoss
    {
        get
        {
            return (BattleGlobe.GetInstance().dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || BattleGlobe.GetInstance().dungeon.dungeonType == EnumDungeonType.WORLDBOSS) && camp == 0;
        }
    }
    public bool IsEmpty
    {
        get { return isEmpty; }
        // Any assignment, true or false, drops the cached health sprite and buff anchor, so
        // LoadActorUI must fetch them again before they are used.
        set
        {
            isEmpty = value;
            spriteAmount = null;
            buffPoint = null;
        }
    }
    public void LoadActorUI()
    {
        // Must come before the lookups below, since the IsEmpty setter nulls spriteAmount and
        // buffPoint.
        IsEmpty = false;
        spriteAmount = transform.Find("green").GetComponent<UISprite>();
        buffPoint = transform.FindChild("buff");

        // Icons left from a previous hero are destroyed and forgotten, so the next ResetBuffIcon
        // treats every current buff as new.
        foreach (GameObject buff in buffObjectMap.Values)
        {

            Destroy(buff);
        }
        buffObjectMap.Clear();
        //根据战斗数据更新
        spriteAmount.fillAmount = (float)actorBattleData.hp / actorBattleData.hpMax;
        transform.Find("heroJob").GetComponent<UIHeroJob>().job = actorBattleData.heroJob;

        // In boss mode the job icon, background and health bar are hidden and the bar is parked at
        // (100, 50).
        if (isBoss)
        {
            transform.localPosition = new Vector3(100f, 50f, 0f);
            transform.Find("heroJob").gameObject.SetActive(false);
            transform.Find("Background").gameObject.SetActive(false);
            transform.Find("green").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 更新血量显示
    /// </summary>
    public void UpdateHp()
    {
        BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, id);
        // The float casts avoid integer division: hp 30 of hpMax 120 gives 0.25 where int division
        // gives 0. This needs spriteAmount, set by LoadActorUI.
        spriteAmount.fillAmount = ((float)battleData.hp / (float)battleData.hpMax);
    }
    /// <summary>
    /// 冒出动作提示
    /// </summary>
    /// <param name="prefixType">动作类型</param>
    public void ShowNumber(EnumBattleNumberPrefixType prefixType)
    {
        GameObject prefixPerfab = Assets.Load("UI/UIBattle/NumberPrefix", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        GameObject prefix = Function.InstantiateChindrenPerfab(prefixPerfab, transform);
        // The name lets OnDisable find and remove the popup if the actor is disabled before the
        // timer fires.
        prefix.name = "prefix";
        GameObject objPrefix = prefix.transform.Find("prefix").gameObject;
        GameObject objCrit = prefix.transform.Find("crit").gameObject;
        objCrit.SetActive(false);
        //计算出动作类型
        int prefixTypeValue = int.Parse(Enum.Format(typeof(EnumBattleNumberPrefixType), prefixType, "d"));
        //判读枚举类型
        if (prefixType == EnumBattleNumberPrefixType.NULL)
        {
            objPrefix.SetActive(false);
        }
        else
        {
            // Enum.Format with "d" followed by int.Parse gives the enum's underlying number, which
            // is used as the index into PREFIX_LIST.
            objPrefix.GetComponent<UISprite>().spriteName = PREFIX_LIST[prefixTypeValue];
            objPrefix.GetComponent<UISprite>().MakePixelPerfect();
        }
        objPrefix.transform.localPosition = Vector3.zero;

        prefix.transform.GetComponent<UILayout>().Layout();

        // The popup rises 100 units over 0.4 s; the timer destroys it after (0.4 + 0.6) × 1000 =
        // 1000 ms, so it rests at the top for 0.6 s.
        TweenPosition tweenpos = prefix.AddComponent<TweenPosition>();
        tweenpos.method = UITweener.Method.EaseIn;
        tweenpos.from = Vector3.zero;
        tweenpos.to = new Vector3(0, 100, 0);
        tweenpos.duration = NUMBER_DURATION_TIME;
        TaskManager.Timeout(new Action(delegate
                                                  {
                                                      Destroy(tweenpos);
                                                      Destroy(prefix);
                                                  }), Convert.ToInt32((NUMBER_DURATION_TIME + NUMBER_STAY_TIME) * 1000), false);
    }
    public void ShowNumber(EnumBattleNumberPrefixType prefixType, EnumBattleNumberColorType colorType, bool isCrit, int number, EnumBattleHurtType battleHurtType = EnumBattleHurtType.NONE)
    {
        UpdateHp();
        GameObject prefixPerfab = Assets.Load("UI/UIBattle/NumberPrefix", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        GameObject prefix = Function.InstantiateChindrenPerfab(prefixPerfab, transform);

        prefix.name = "prefix";
        GameObject objPrefix = prefix.transform.Find("prefix").gameObject;
        GameObject objCrit = prefix.transform.Find("crit").gameObject;
        //计算出伤害类型和颜色类型
        int prefixTypeValue = int.Parse(Enum.Format(typeof(EnumBattleNumberPrefixType), prefixType, "d"));
        // Same conversion as for the prefix; the color number picks the digit sprite set from
        // COLOR_LIST.
        int colorTypeValue = int.Parse(Enum.Format(typeof(EnumBattleNumberColorType), colorType, "d"));
        //生成伤害数字以及暴击图片
        GameObject objNumber = Function.CreateNumberSprite("UI/Common/BattleResultAtlas", COLOR_LIST[colorTypeValue], number, prefix.transform);


        //判断是否为暴击
        if (isCrit)
        {
            // Crit layout in local units: with a prefix, the prefix is at -50, the crit mark at 0
            // and the number at 50; without one, the crit mark is at -50 and the number at 50.
            objCrit.SetActive(true);
            //判读枚举类型
            if (prefixType == EnumBattleNumberPrefixType.NULL)
            {
                objPrefix.SetActive(false);
                objCrit.transform.localPosition = new Vector3(-50, 0, 0);

                objNumber.transform.localPosition = new Vector3(50, 0, 0);

            }
            else
            {
                objPrefix.GetComponent<UISprite>().spriteName = PREFIX_LIST[prefixTypeValue];
                objPrefix.GetComponent<UISprite>().MakePixelPerfect();
                objPrefix.transform.localPosition = new Vector3(-50, 0, 0);
                objCrit.transform.localPosition = new Vector3(0, 0, 0);
                objNumber.transform.localPosition = new Vector3(50, 0, 0);

            }
        }
        else
        {
            // Without a crit, the prefix is at -50 and the number at 50, or the number alone is
            // centred at 0.
            objCrit.SetActive(false);
            //判读枚举类型
            if (prefixType == EnumBattleNumberPrefixType.NULL)
            {
                objPrefix.SetActive(false);

                objNumber.transform.localPosition = Vector3.zero;
            }
            else
            {
                objPrefix.GetComponent<UISprite>().spriteName = PREFIX_LIST[prefixTypeValue];
                objPrefix.GetComponent<UISprite>().MakePixelPerfect();
                objPrefix.transform.localPosition = new Vector3(-50, 0, 0);

                objNumber.transform.localPosition = new Vector3(50, 0, 0);
            }
        }
        prefix.transform.GetComponent<UILayout>().Layout();


        TweenPosition tweenpos = prefix.AddComponent<TweenPosition>();
        tweenpos.method = UITweener.Method.EaseIn;
        tweenpos.from = Vector3.zero;
        tweenpos.to = new Vector3(0, 100, 0);
        tweenpos.duration = NUMBER_DURATION_TIME;
        TaskManager.Timeout(new Action(delegate
                                                  {
                                                      Destroy(tweenpos);
                                                      Destroy(prefix);
                                                  }), Convert.ToInt32((NUMBER_DURATION_TIME + NUMBER_STAY_TIME) * 1000), false);
    }
    //将残留的预设实例删除
    void OnDisable()
    {
        // childCount is read only once, and Destroy takes effect only after the current frame, so
        // the children do not shift while the loop runs.
        for (int i = 0, length = transform.childCount; i < length; i++)
        {
            Transform trans = transform.GetChild(i);
            if (trans.gameObject.name == "prefix")
            {
                Destroy(trans.gameObject);
            }

        }
    }
    /// <summary>
    /// 根据车队更新BUFF图标
    /// </summary>
    /// <param name="camp">阵营 0 我方 1 敌方</param>
    /// <param name="index">英雄唯一ID（战斗）</param>
    public void ResetBuffIcon(int camp, int index)
    {
        // Reads the buff list for the camp and index passed in, not the fields, but places the
        // icons under this object's buffPoint, so LoadActorUI must have run first.
        GameObject buffPerfab = Assets.Load("UI/UIBattle/UIBuff", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, index);
        Buff[] buffs = battleData.buffList.ToArray();

        //新的车队buff 辞典
        Dictionary<string, bool> buffMap = new Dictionary<string, bool>();
        foreach (Buff buff in buffs)
        {
            buffMap[buff.onlyId] = true;
        }

        //buff的新旧作比较
        List<string> keyList = new List<string>();
        //将旧有的Buff图标存储进入keyList
        foreach (string key in buffObjectMap.Keys)
        {
            // The keys are copied first because removing from buffObjectMap while enumerating it
            // would throw InvalidOperationException.
            keyList.Add(key);
        }
        //遍历旧的BuffIcon
        foreach (string key in keyList)
        {
            //如果新的buff集合中没有旧的buffIcon,则表示这个buffIcon可以被销毁
            if (!buffMap.ContainsKey(key))
            {
                GameObject target = buffObjectMap[key];
                var bufftrans = target.transform.localPosition;
                if (target != null)
                {
                    TweenPosition tp = target.GetComponent<TweenPosition>();
                    //如果没有播放动画 则播放动画后销毁
                    if (tp == null)
                    {
                        // An icon with no tween rises 20 units over 0.2 s and is destroyed when
                        // that tween finishes; the true argument makes the callback run only once.
                        tp = TweenPosition.Begin(target, 0.2f, new Vector3(bufftrans.x, bufftrans.y+20f,0));
                        EventDelegate.Add(tp.onFinished, (delegate()
                                                           {
                                                               Destroy(target);
                                                           }), true);
                        // The entry is removed right away, so the layout and the add pass below
                        // already treat the buff as gone while its icon fades.
                        buffObjectMap.Remove(key);
                    }//如果正在播放动画 则不播放直接销毁
                    else
                    {
                        // An icon that already has a TweenPosition, such as one still in its 0.3 s
                        // entry tween, is destroyed at once without fading.
                        Destroy(target);
                        buffObjectMap.Remove(key);
                    }
                }
                else
                {
                    buffObjectMap.Remove(key);
                }
            }
        }

        //如果有新的buffIcon出现 则放进这个列表中
        List<GameObject> newBuffList = new List<GameObject>();
        foreach (Buff buff in buffs)
        {
            //如果旧的buffIcon不存在这个buff 则添加
            if (!buffObjectMap.ContainsKey(buff.onlyId))
            {
                GameObject buffIcon = Function.InstantiateChindren(buffPerfab, buffPoint);
                UIBuff uibuff = buffIcon.GetComponent<UIBuff>();
                uibuff.InitBuff(buff);
                buffObjectMap[buff.onlyId] = buffIcon;
                //将这个新的buff添加到等待添加的池中
                newBuffList.Add(buffIcon);
            }
        }
        //对每一个存在的buff的位置进行设置
        FormatBuffIcon();
        // Each new icon is first laid out in its slot, then moved 20 units up at scale 2 and
        // tweened back to the slot and to scale 1 over 0.3 s.
        foreach (GameObject o in newBuffList)
        {
            Vector3 pos = o.transform.localPosition;
            o.transform.localPosition = new Vector3(pos.x,pos.y+20f,0f);
            o.transform.localScale = new Vector3(2,2,2);
            TweenPosition tp = TweenPosition.Begin(o,0.3f,pos);
            TweenScale ts = TweenScale.Begin(o, 0.3f, Vector3.one);
            EventDelegate.Add(tp.onFinished, delegate()
                                                 {
                                                     // Removing the finished tweens lets a later removal
                                                     // take the fade-out path, and the second layout
                                                     // closes gaps left by icons removed in the meantime.
                                                     Destroy(tp);
                                                     Destroy(ts);
                                                     FormatBuffIcon();
                                                 },true);
        }

    }
    /// <summary>
    /// 格式化buff图标位置 5个图标一组 为一组换行 换行距离为16
    /// </summary>
    void FormatBuffIcon()
    {
        int totalRow = buffObjectMap.Count / BUFF_LENGTH; //行数
        int index = 0;
        foreach (string key in buffObjectMap.Keys)
        {
            if (buffObjectMap.ContainsKey(key))
            {
                GameObject buffObject = buffObjectMap[key];
                if (buffObject != null)
                {
                    // Slots fill left to right in rows of five, 16 units apart: index 7 gives row
                    // 7 / 5 = 1 and column 7 - 5 = 2, so the icon goes to (32, 16, 0).
                    int currentRow = index / BUFF_LENGTH; //当前行数
                    int currentLength = index - currentRow * BUFF_LENGTH;
                    Transform trans = buffObject.transform;
                    trans.localPosition = new Vector3(currentLength * BUFF_WIDTH, currentRow * BUFF_WIDTH, 0);
                    trans.transform.localScale = new Vector3(1, 1, 0);
                    // The index advances only for live icons, so a destroyed icon leaves no gap.
                    index++;
                }
            }
        }
    }
    /// <summary>
    /// 开始说话
    /// </summary>
    /// <param name="text">话的内容</param>
    public void StartSpeak(string text)
    {
        // Only null and a single space are skipped; an empty string or other whitespace still
        // shows a bubble.
        if (text == null || text == " ")
        {
            return;
        }
        Transform panel = Function.GetChindrenTransform("speakpos", transform);
        GameObject speak = Assets.Load("UI/UIBattle/FilmSpeak", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        var go = Function.InstantiateChindren(speak, panel);
        var campAB = BattleGlobe.GetInstance().GetCampHeroActorBattle(camp, id);
        // The bubble is placed at the UI point of the model's head plus a small offset, so the
        // battle actor and its model must exist.
        go.transform.position = Function.WorldPointToUIPoint(campAB.Model.transform.Find("head").position) + new Vector3(0.13f,0.05f,0);
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UIForward"));
        UIRichText txtSpeak = go.transform.Find("txtSpeak").GetComponentInChildren<UIRichText>();
        if (txtSpeak != null)
        {
            txtSpeak.text = text;
        }
        // The bubble lasts one second.
        Destroy(go, 1f);
    }
    /// <summary>
    /// 设置英雄HP UI开启状态
    /// </summary>
    /// <param name="isEnabel">是否可用</param>
    public void SetEnableBlood(bool isEnabel)
    {
        // Disabling runs OnDisable, which removes any number popups still waiting for their
        // timers.
        this.gameObject.SetActive(isEnabel);
    }
    void LateUpdate()
    {
        // Running in LateUpdate, after the frame's Update calls, lets the bar follow where the
        // head ended up this frame; boss bars stay where LoadActorUI placed them.
        if (actorHeadPos != null && !isBoss)
        {
            this.transform.position = Function.WorldPointToUIPoint(actorHeadPos.position);
        }
    }
}
