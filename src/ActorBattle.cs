/*
 * Drives one battle slot's on-screen actor, identified by `camp` and slot `id`. It fetches its
 * `BattleData` from the `BattleGlobe` singleton on each access and swaps its pooled model by a
 * Heromovement table row. Animations are played by index into that same row. `ChangeModel` must
 * run before any animation call, since it sets `_animation` and names the child that `Model`
 * finds. `ActorToBeDead`, `AnimationPlayEnd` and `ResetActorStatus` together carry an actor
 * through death, UI removal and a timed drop display, while `ResetPlayerBuffAnim` keeps buff
 * effect objects in step with current buffs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActorBattle : ActorMain
{
    public int id;
    public int camp;
    private bool isFilm;

    /// <summary>
    /// Seconds from death to the drop display; converted to milliseconds, so 2.0 gives a 2000 ms
    /// timeout.
    /// </summary>
    public static float DEATH_TIME = 2.0f;
    /// <summary>
    /// Seconds a drop object lives; 1.5 gives 1500 ms, halved to 750 ms in sweep dungeons.
    /// </summary>
    public static float DROP_TIME = 1.5f;
    /// <summary>
    /// Zero means no model is loaded; `ChangeModel` and `ReleaseModel` both compare against it.
    /// </summary>
    public int movementId = 0;
    private bool isEnemyRunToBirth = false;
    private Vector3 targetPos = Vector3.zero;

    /// <summary>
    /// Handle of the drop timeout scheduled in `ActorToBeDead`; `StopAllThings` cancels it through
    /// this handle.
    /// </summary>
    private int checkDropTaskId = 0;

    /// <summary>
    /// Spawned buff effect object per effect type, maintained by `ResetPlayerBuffAnim`; a value can
    /// be null when `getBuffGameObject` finds no prefab.
    /// </summary>
    private Dictionary<int , GameObject> buffEffectMap = new Dictionary<int, GameObject>();

    protected BattleGlobe globe
    {
        get
        {
            return BattleGlobe.GetInstance();
        }
    }

    private UIBattle battleUI
    {
        get
        {
            return UIManager.Get<UIBattle>();
        }
    }

    private BuffManager buffManager
    {
        get
        {
            return BuffManager.GetInstance();
        }
    }

    public bool IsEmpty
    {
        get { return battleData.IsEmpty; }
    }

    /// <summary>
    /// Returns the model to the pool rather than destroying it, then clears `movementId` so that
    /// the next `ChangeModel` reloads even for the same id.
    /// </summary>
    public void ReleaseModel()
    {
        if (movementId != 0)
        {
            // Builds the same pool name `ChangeModel` used to obtain the object, so the recycle
            // goes back to the matching pool.
            string name = "Actor/" + DataBase.SelectWhere("Heromovement", 2, movementId);
            ObjectPool.RecycleObject(name, Model.transform);
            movementId = 0;
        }

        _animation = null;
    }

    /// <summary>
    /// Cancels pending coroutines and the delayed drop display, so nothing fires on this actor
    /// afterwards.
    /// </summary>
    public void StopAllThings()
    {
        this.StopAllCoroutines();
        TaskManager.Remove(ref checkDropTaskId);
    }

    /// <summary>
    /// 获取参战英雄
    /// </summary>
    public GameObject Model
    {
        get 
        {
            // Finds the direct child named "model", the name `ChangeModel` gives each new model;
            // null until the first `ChangeModel`.
            Transform trans = transform.FindChild("model");
            if (trans != null)
            {
                return trans.gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// 获取战斗数据
    /// </summary>
    public BattleData battleData
    {
        get
        {
            // Slot 5 maps to the camp's machine data; every other slot id maps to a hero of that
            // camp.
            if (id == 5)
            {
                return BattleGlobe.GetInstance().GetCampMachineBattleData(camp);
            }
            return BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, id);
        }
    }

    /// <summary>
    /// 替换英雄模型
    /// </summary>
    /// <param name="movementId"></param>
    public void ChangeModel(int movementId,bool isFilm = false)
    {
        // Stored before the early return so film mode updates even when the model is kept.
        this.isFilm = isFilm;
        if (this.movementId == movementId) return;


        if (Model != null)
        {
            // Destroyed immediately because the new object is also named "model"; a deferred
            // destroy would leave the old child for `Model` to find on the `_animation` line
            // below.
            DestroyImmediate(Model);
            _animation = null;
        }

        this.movementId = movementId;

		string name = "Actor/" + DataBase.SelectWhere("Heromovement", 2, movementId);
		GameObject effectObject = ObjectPool.ObtainObject(name, Global.AssetBundleActor, 1, transform, true).gameObject;
        effectObject.name = "model";

        Function.SetModleOutLine(EnumModleOutLine.MODLE_BATTLE, effectObject);
        Function.SetActorAlpha(effectObject , 1.0f);

        // Every animation call depends on this reference; it stays null if the new model has no
        // `Animation` component.
        _animation = Model.GetComponent<Animation>();
    }

    /// <summary>
    /// 获取美术技能名字
    /// </summary>
    public String[] skillNameData
    {
        get
        {
            // Queried afresh on each access. Indices used here include 2 (`animationName`), 4
            // (played on death), 5 (dizziness), 7 (played after an animation ends) and 18 (buff
            // effect scale).
            return DataBase.SelectWhere("Heromovement", movementId);
        }
    }

    public string animationName
    {
        get
        {
            return skillNameData[2];
        }
    }

    /// <summary>
    /// 显示英雄模型
    /// </summary>
    /// <param name="isShow"></param>
    public void SetActive(bool isShow)
    {
        if (Model != null)
        {
            Model.SetActive(isShow);
        }
    }

    /// <summary>
    /// 获取动画时间
    /// </summary>
    /// <param name="nameId"></param>
    /// <returns></returns>
    public float GetActorAnimationLength(int nameId)
    {
        return _animation[skillNameData[nameId]].length;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="nameId"></param>
    public void PlayActorAnimation(int nameId , float speed = 1.0f)
    {
        // Once the actor is dead, only clip 4 may play outside film mode, so later calls cannot
        // pull a dead actor out of its death clip.
        if (!isFilm && battleData.isActorDeath && nameId != 4) return;
        if (_animation == null)
        {
            return;
        }
        // Skips rows whose clip name the model does not have.
        if (_animation[skillNameData[nameId]] == null) return;
        PlayAnimation(skillNameData[nameId] , speed);
    }

    /// <summary>
    /// 开始闪避
    /// </summary>
    public void StartDodge()
    {
        // Resetting first and cancelling any pending `EndDodge` lets repeated dodges restart
        // cleanly; the model slides 3 units along negative z over 0.3 s and `EndDodge` snaps it
        // back at the same moment.
        Model.transform.localPosition = Vector3.zero;
        CancelInvoke("EndDodge");
        iTween.MoveBy(Model, new Vector3(0, 0, -3), 0.3f);
        Invoke("EndDodge", 0.3f);
    }

    /// <summary>
    /// 结束闪避
    /// </summary>
    private void EndDodge()
    {
        //设置坐标归零
        Model.transform.localPosition = Vector3.zero;
    }

    public void SetMachinLevel(int level)
    {
        battleData.machineLevel = level;
    }

    public void EnemyRunToBirth(Vector3 aimPos)
    {
        isEnemyRunToBirth = true;
        targetPos = aimPos;
    }

    public void HurtBuffTimePoint(int buffid)
    {
    }

    /// <summary>
    /// In film mode, any finished clip loops back to clip 7; otherwise `ResetActorStatus` chooses
    /// between idle, status poses and dead handling.
    /// </summary>
    protected override void AnimationPlayEnd(string name)
    {
        if (isFilm)
        {
            if (_animation != null)
            {
                PlayActorAnimation(7);
            }
        }
        else
        {
            ResetActorStatus();
        }
    }

    /// <summary>
    /// Plays the death sound, clears buffs and their icons, and starts clip 4. When the dungeon has
    /// drops, it schedules `checkActorDrop` after `DEATH_TIME`. Finally it withdraws any queued
    /// skill UI belonging to this slot.
    /// </summary>
    public void ActorToBeDead()
    {
        int heroMovementId = battleData.GetHeroMovementId();

        // Column 19 holds the death sound id; "0" means none.
        string deathSoundId = DataBase.SelectWhere("Heromovement", 19, heroMovementId);
        if (deathSoundId != "0")
            AudioManager.PlaySound(deathSoundId);

        if (camp == 1)
        {
            // Camp 1 is the side `ActorDetails` labels as its own; the last such slot to die is
            // recorded globally.
            BattleGlobe.GetInstance().lasetPlayerDeathIndex = id;
        }

        battleData.RemoveAllBuff();
        if (UIManager.Get<UIBattle>() != null)
        {
            UIManager.Get<UIBattle>().ResetBuffIcon(camp, id);
        }

        if (BattleGlobe.GetInstance().dungeon.IsSweepDungeon)
        {
            PlayActorAnimation(4 , 1.1f);
        }
        else
        {
            PlayActorAnimation(4);
        }

        // The timeout is scheduled even with an empty drop list; `checkActorDrop` checks the list
        // again when it fires.
        if (globe.dungeon.currentDungeonHasDrop)
        {
            if (battleData.dropList != null && battleData.dropList.Count > 0)
            {
                BattleGlobe.GetInstance().DropNewItem();
            }
            int deathTime = 0;
            deathTime = Convert.ToInt32(DEATH_TIME * 1000);
            checkDropTaskId = TaskManager.Timeout(() => { checkActorDrop(); }, deathTime, false);
        }

        AttackAction attack = AttackActionQueue.GetInstance().GetAttackAction(camp);
        // Only the attack queued for this camp and this very slot causes the skill-ready UI to be
        // removed.
        if (attack != null && attack.index == id)
        {
            battleUI.RemoveSkillReady(camp);

            if (camp == 1)
            {
                battleUI.HideSkillTip();
            }
        }
    }

    /// <summary>
    /// A living actor returns to clip 7. For a hero or monster outside film mode, freeze then stops
    /// all animation, and dizziness plays clip 5; freeze is checked first, so it wins when both
    /// apply. A dead actor loses its UI, and monsters are also hidden.
    /// </summary>
    public void ResetActorStatus()
    {
        if (!battleData.isActorDeath)
        {
            PlayActorAnimation(7);

            if (!isFilm && battleData.battleDataType != EnumBattleDataType.MACHINE)
            {
                if (battleData != null && !battleData.IsEmpty && battleData.isOwnerControlBuffFreeze)
                {
                    _animation.Stop();
                }
                else if (battleData != null && !battleData.IsEmpty && battleData.isOwnerControlBuffDizziness)
                {
                    PlayActorAnimation(5);
                }
            }
        }
        else
        {
            if (UIManager.Get<UIBattle>() != null)
            {
                battleUI.RemoveActorUI(camp, id);
            }

            if (battleData.battleDataType == EnumBattleDataType.MONSTER)
            {
                SetActive(false);
            }

        }
    }

    /// <summary>
    /// Applies the alpha to the whole actor object, not only the model child.
    /// </summary>
    public void SetAlphaf(float a)
    {
        Function.SetActorAlpha(gameObject, a);
    }

    /// <summary>
    /// Chooses a prefab for each drop. Gold uses three tiers: below 500 gives gold1, 500 to 1999
    /// gives gold2, and 2000 or more gives gold3, so 1200 gold gives gold2. Hero drops show a card
    /// and everything else a box. Each object is spawned under this slot's enemy transform, played,
    /// and later destroyed while a resource animation starts from its position.
    /// </summary>
    private void checkActorDrop()
    {
        if (battleData.dropList != null && battleData.dropList.Count > 0)
        {
            for (int i = 0; i < battleData.dropList.Count; i++)
            {
                Drop drop = battleData.dropList[i];
                GameObject dropObject = null;
                if (drop.type == ItemType.Gold)
                {
                    if (drop.mum < 500)
                    {
                        dropObject = Assets.Load("Battle/gold1", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
                    }
                    else if (drop.mum < 2000)
                    {
                        dropObject = Assets.Load("Battle/gold2", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
                    }
                    else
                    {
                        dropObject = Assets.Load("Battle/gold3", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
                    }
                }
                else if (drop.type == ItemType.Hero)
                {
                    dropObject = Assets.Load("Battle/DropCard", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
                }
                else
                {
                    dropObject = Assets.Load("Battle/DropBox", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
                }

                GameObject boxObject = Function.InstantiateChindrenPerfab(dropObject, globe.enemyTransform[id]);
                boxObject.animation.Play();

                int destoryTime = Convert.ToInt32(DROP_TIME * 1000);
                if (BattleGlobe.GetInstance().dungeon.IsSweepDungeon)
                {
                    destoryTime /= 2;

                    boxObject.transform.localPosition = Model.transform.localPosition;
                }

                // `drop` and `boxObject` are declared inside the loop, so each closure captures
                // its own drop rather than the last one.
                TaskManager.Timeout(() =>
                {
                    GameObject.Destroy(boxObject);

                    if (UIManager.Get<UIBattle>() != null)
                    {
                        UIManager.Get<UIBattle>().ShowResourceMovie(drop.type, drop.mum, boxObject.transform);
                    }

                }, destoryTime, false);
            }

            // Actor UI is removed only when there were drops; otherwise `ResetActorStatus` handles
            // it.
            if (UIManager.Get<UIBattle>() != null)
            {
                UIManager.Get<UIBattle>().RemoveActorUI(camp, id);
            }
        }
    }

    /// <summary>
    /// Example: camp 1, slot 3 yields "我方站位 :3"; any other camp gets the other label.
    /// </summary>
    public string ActorDetails()
    {
        string top = string.Empty;
        if (camp == 1)
            top = "我方";
        else
            top = "敌方";

        return top + "站位 :" + id;
    }

    /// <summary>
    /// Reads each buff's effect type from Skill column 31. Of types 1–4, only the lowest present is
    /// kept; of 5–6, the lowest is kept only if no type 1–4 is present. Every type above 6 is kept.
    /// For example, types 2, 3, 6 and 8 keep 2 and 8. Effects for dropped types are destroyed and
    /// new ones are created; types 0 or below never show.
    /// </summary>
    public void ResetPlayerBuffAnim()
    {
        if (BattleGlobe.RunTimeType == EnumRunTimeType.VIRTUAL) return;

        Dictionary<int, bool> type2BuffMap = new Dictionary<int, bool>();
        // Iterates a snapshot of the buff list.
        Buff[] buffs = battleData.buffList.ToArray();
        foreach (Buff buff in buffs)
        {
            String[] skillData = DataBase.SelectWhere("Skill", buff.skillId);
            int animType = int.Parse(skillData[31]);
            if (!type2BuffMap.ContainsKey(animType))
            {
                type2BuffMap[animType] = true;
            }
        }

        Dictionary<int, bool> type2BuffResultMap = new Dictionary<int, bool>();
        bool containsState = type2BuffMap.ContainsKey(1) || type2BuffMap.ContainsKey(2) || type2BuffMap.ContainsKey(3) || type2BuffMap.ContainsKey(4);
        if (containsState)
        {
            if (type2BuffMap.ContainsKey(1))
            {
                type2BuffResultMap[1] = true;
            }
            else if (type2BuffMap.ContainsKey(2))
            {
                type2BuffResultMap[2] = true;
            }
            else if (type2BuffMap.ContainsKey(3))
            {
                type2BuffResultMap[3] = true;
            }
            else if (type2BuffMap.ContainsKey(4))
            {
                type2BuffResultMap[4] = true;
            }
        }
        else
        {
            if (type2BuffMap.ContainsKey(5))
            {
                type2BuffResultMap[5] = true;
            }
            else if (type2BuffMap.ContainsKey(6))
            {
                type2BuffResultMap[6] = true;
            }
        }

        foreach (int type in type2BuffMap.Keys)
        {
            // 自定义Buff效果类型
            if (type > 6)
            {
                type2BuffResultMap[type] = true;
            }
        }

        // Keys are copied first because removing from a dictionary while enumerating its `Keys`
        // throws.
        List<int> removeList = new List<int>();
        foreach (int type in buffEffectMap.Keys)
        {
            removeList.Add(type);
        }

        foreach (int removeType in removeList)
        {
            if (!type2BuffResultMap.ContainsKey(removeType))
            {
                GameObject.Destroy(buffEffectMap[removeType]);
                buffEffectMap.Remove(removeType);
            }
        }

        foreach (int realType in type2BuffResultMap.Keys)
        {
            if (!buffEffectMap.ContainsKey(realType))
            {
                // The entry is stored even when null, so a type without a prefab is not retried
                // until it leaves the kept set.
                buffEffectMap[realType] = getBuffGameObject(realType);
            }
        }
    }

    /// <summary>
    /// Uses BuffEffect columns 2 (prefab), 3 (bind point: 1 head, 2 body, 3 foot, 4 center) and 4
    /// (scaling mode). The scale comes from Heromovement column 18. Mode 1 multiplies child
    /// positions, so scale 0.5 moves a child at (0,2,0) to (0,1,0). Mode 2 scales the whole object
    /// uniformly.
    /// </summary>
    private GameObject getBuffGameObject(int buffEffectId)
    {
        String[] buffData = DataBase.SelectWhere("BuffEffect", buffEffectId);
        string buffPrefab = buffData[2];
        int bindLocation = int.Parse(buffData[3]);
        int reduceType = int.Parse(buffData[4]);
        // A prefab name of "0" or empty means the effect type has nothing to show, and null is
        // returned.
        if (buffPrefab != "0" && buffPrefab != string.Empty)
        {
            GameObject buffObject = Assets.Load("Effect/" + buffPrefab, typeof(GameObject), Global.AssetBundleEffect) as GameObject;

            GameObject effectGameObject = null;
            if (bindLocation == 1)
            {
                effectGameObject = Function.InstantiateChindrenPerfab(buffObject, Function.GetChindrenTransform("head", Model.transform));
            }
            else if (bindLocation == 2)
            {
                effectGameObject = Function.InstantiateChindrenPerfab(buffObject, Function.GetChindrenTransform("body", Model.transform));
            }
            else if (bindLocation == 3)
            {
                effectGameObject = Function.InstantiateChindrenPerfab(buffObject, Function.GetChindrenTransform("foot", Model.transform));
            }
            else if (bindLocation == 4)
            {
                effectGameObject = Function.InstantiateChindrenPerfab(buffObject, Function.GetChindrenTransform("center", Model.transform));
            }

            float default_scale = float.Parse(skillNameData[18]);

            if (reduceType == 1)
            {
                for (int i = 0, length = effectGameObject.transform.childCount; i < length; i++)
                {
                    Transform realTransform = effectGameObject.transform.GetChild(i);
                    realTransform.localPosition = new Vector3(
                        realTransform.localPosition.x * default_scale,
                        realTransform.localPosition.y * default_scale,
                        realTransform.localPosition.z * default_scale
                    );
                }
            }
            else if (reduceType == 2)
            {
                effectGameObject.transform.localScale = new Vector3(default_scale, default_scale, default_scale);
            }

            Function.SetParticlePlay(effectGameObject.transform);
            return effectGameObject;
        }

        return null;
    }
}
