/*
 * Plays a short scripted reward scene after a battle film, then hands control back through a
 * callback. PlayRewardGame stores the callback and reward string and starts the UI film, whose
 * completion calls Execute. Execute parses the rewards, gathers living player heroes and picks one
 * of two sequences: the heroes break a cage to free a rewarded hero, or the first hero opens a
 * chest. Each sequence is a chain of TaskManager timeouts and animation callbacks ending in
 * MUIReward, which shows the reward cards one by one and then calls End, where battle state is
 * restored and the stored callback fires once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FilmRewardGame : IBattleRecordProcess, IBattleInstance
{
    private static FilmRewardGame instance;

    /// <summary>
    /// Cleared after it fires, so a later End does not call it again.
    /// </summary>
    private System.Action<EnumFilmEndType> EndCallBack;
    private EnumFilmEndType FilmEndType;

    private Reward[] rewardList;

    public string filmRewards = string.Empty;

    private ActorBattle[] allActorBattle;

    private GameObject BoxObject;
    private GameObject ActorObject;

    private int taskId;

    /// <summary>
    /// Index of the next reward card; it advances right after each card opens.
    /// </summary>
    private int showRewardIndex;

    public FilmRewardGame()
    {

    }


    public static FilmRewardGame GetInstance()
    {
        if (instance == null)
        {
            instance = new FilmRewardGame();
        }
        return instance;
    }

    public void PlayRewardGame(string filmName, string reward, System.Action<EnumFilmEndType> endCallBack, EnumFilmEndType filmEndType)
    {
        EndCallBack = endCallBack;
        FilmEndType = filmEndType;
        filmRewards = reward;

        // The scene plays at normal speed whatever battle speed was set; End asks UIBattle to
        // reset the time scale.
        Time.timeScale = 1f;

        UIManager.Get<UIBattle>().FilmStart(() =>
        {
            Execute();
        }, true);
        
    }

    public void Execute()
    {
        // Turns the skill-ready effect state on for the scene; End turns it off again.
        BattleGlobe.GetInstance().UpdateSkillReadyEffectState(true);
        showRewardIndex = 0;

        string[] str_1 = filmRewards.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // A one-character string skips straight to End, as does a string with no non-empty
        // entries; empty entries are dropped by Split.
        if(filmRewards.Length == 1 || str_1.Length <= 0)
        {
            End();
            return;
        }
        List<Reward> rewardTemp = new List<Reward>();
        for (int i = 0; i < str_1.Length; i++)
        {
            // Only entries whose first field is 1 become rewards, built from fields 1 to 3; e.g.
            // "1|5|20|3;0|5|20|3" yields one reward and skips the second entry. A non-numeric or
            // short entry makes int.Parse or the array index throw.
            string[] dropArr = str_1[i].Split("|"[0]);
            if (int.Parse(dropArr[0]) == 1)
            {
                Reward reward = new Reward((ItemType)int.Parse(dropArr[1]), int.Parse(dropArr[2]), int.Parse(dropArr[3]), null);
                rewardTemp.Add(reward);
            }
        }
        rewardList = rewardTemp.ToArray();

        List<ActorBattle> ct = new List<ActorBattle>();
        // Checks player slots 0 to 4 and keeps each non-empty, living hero in slot order; the
        // first one kept opens the chest.
        for (int i = 0; i < 5; i++)
        {
            ActorBattle ab = BattleGlobe.GetInstance().GetCampHeroActorBattle(BattleGlobe.CAMP_PLAYER, i);
            if (!ab.IsEmpty && !ab.battleData.isActorDeath)
            {
                ct.Add(ab);
            }
        }
        allActorBattle = ct.ToArray();

        if(IsSaveHeroFilm)
        {
            ExecuteSaveHero();
        }
        else
        {
            ExecuteRewardBox();
        }
    }

    /// <summary>
    /// 是武将奖励幻灵
    /// </summary>
    bool IsSaveHeroFilm
    {
        get
        {
            // The cage scene needs exactly one reward of type Hero; an empty list or any other mix
            // goes to the chest.
            return rewardList.Length == 1 && rewardList[0].type == ItemType.Hero;
        }
    }

    #region 工具方法

    GameObject MCreateObject(string name)
    {
        // Loads a prefab from the battle bundle and parents a copy under "Datapoints/Film" at zero
        // local position, unit scale and a 90-degree yaw; callers then offset it.
        Transform film = GameObject.Find("Datapoints/Film").transform;
        GameObject box = Assets.Load(name, typeof(GameObject), Global.AssetBundleBattle) as GameObject;
        GameObject obj = Function.InstantiateChindrenPerfab(box, film);
        obj.transform.localRotation = Quaternion.Euler(0, 90f, 0);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        return obj;
    }

    GameObject MCreateActor(int movementId)
    {
        // The model name is the Heromovement row for movementId, under "Actor/" in the actor
        // bundle; the copy is placed like MCreateObject's.
        GameObject box = Assets.Load("Actor/" + DataBase.SelectWhere("Heromovement", DB.HEROMOVEMENT_RESNAME, movementId),
            typeof(GameObject), Global.AssetBundleActor) as GameObject;

        Transform film = GameObject.Find("Datapoints/Film").transform;
        GameObject obj = Function.InstantiateChindrenPerfab(box, film);
        obj.transform.localRotation = Quaternion.Euler(0, 90f, 0);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        return obj;
    }

    void MRun(ActorBattle ab, Vector3 targetPos, float duration, System.Action callBack = null)
    {
        // Starts the run clip and a linear tween, then calls back after duration; the run clip
        // keeps playing until the callback changes it.
        ab.PlayActorAnimation(DB.HEROMOVEMENT_RUN, 1f);
        ab.Model.transform.LookAt(targetPos);
        iTween.MoveTo(ab.Model, iTween.Hash("easeType", iTween.EaseType.linear, "time", duration, "position", targetPos));
        TaskManager.Timeout(() =>
        {
            if (callBack != null) callBack();
        }, Convert.ToInt32(duration * 1000));
    }

    void MActorAnimation(ActorBattle ab, int nameId, WrapMode wrapMode, float duration, System.Action callBack = null)
    {
        // Overrides the clip's wrap mode for duration, then restores it and drops to idle. If the
        // model has no Animation or the clip is missing, nothing plays and callBack never runs.
        string animateName = ab.skillNameData[nameId];
        Animation ani = ab.Model.GetComponent<Animation>();
        if (ani != null && ani[animateName] != null)
        {
            WrapMode old = ani[animateName].wrapMode;
            ani[animateName].wrapMode = wrapMode;
            ani.Play(animateName);
            TaskManager.Timeout(() =>
            {
                if (ani[animateName] != null)
                {
                    ani[animateName].wrapMode = old;
                    ab.PlayActorAnimation(DB.HEROMOVEMENT_IDLE, 1f);
                }
                if (callBack != null) callBack();
            }, Convert.ToInt32(duration * 1000));
        }
    }

    void MAnimation(GameObject go, string animateName, System.Action callBack = null)
    {
        // Calls back after one clip length; a missing clip means no callback, so any chain waiting
        // on it stops there.
        Animation ani = go.GetComponent<Animation>();
        if (ani != null && ani[animateName] != null)
        {
            ani.Play(animateName);
            TaskManager.Timeout(() =>
            {
                if (callBack != null) callBack();
            }, Convert.ToInt32(ani[animateName].length * 1000));
        }
    }

    void MUIProgress(Vector3 target, float duration, System.Action callBack = null)
    {
        // Fills a bar over 100 ticks of duration/100 each; e.g. duration 1.5 gives 15 ms ticks.
        // The tick after the value reaches 100 stops the interval, destroys the bar and calls
        // back.
        GameObject uiProgress = Assets.Load("UI/UIBattle/FilmProgressBar", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        GameObject uiObj = Function.InstantiateChindrenPerfab(uiProgress, UIManager.Get<UIBattle>().transform);
        uiObj.transform.position = Function.WorldPointToUIPoint(target);
        int progress = 0;
        uiObj.GetComponent<UIProgress>().MaxValue = 100;
        // The interval id is kept in taskId so the tick can remove itself.
        taskId = TaskManager.Interval(() =>
        {
            if (progress >= 100)
            {
                TaskManager.Remove(ref taskId);
                GameObject.Destroy(uiObj);
                if (callBack != null) callBack();
            }
            else
            {
                progress += 1;
                uiObj.GetComponent<UIProgress>().Value = progress;
            }
        }, Convert.ToInt32((duration / 100) * 1000), true);
    }

    void MUIReward(System.Action callBack)
    {
        // Recurses: each card's close handler plays the resource movie for that card and then
        // shows the next. After the last card, callBack cleans up and End runs 400 ms later.
        if (showRewardIndex >= rewardList.Length)
        {
            if (callBack != null) callBack();
            TaskManager.Timeout(End, 400);
        }
        else
        {
            UIManager.Open<UIRewardCard>().Show(rewardList[showRewardIndex], 4000, "首杀奖励！", () =>
            {
                // showRewardIndex is incremented below right after the card opens, so the -1 picks
                // the card just shown.
                Reward reward = rewardList[showRewardIndex - 1];
                UIManager.Get<UIBattle>().ShowResourceMovie(reward.type, reward.amount, BoxObject.transform);
                MUIReward(callBack);
            });

            // Every hero poses in the cage scene, only the first hero otherwise; the pose repeats
            // with each card.
            if (IsSaveHeroFilm)
            {
                for (int i = 0; i < allActorBattle.Length; i++)
                {
                    allActorBattle[i].PlayActorAnimation(DB.HEROMOVEMENT_WIN, 1f);
                }
            }
            else
            {
                allActorBattle[0].PlayActorAnimation(DB.HEROMOVEMENT_WIN, 1f);
            }
            showRewardIndex++;
        }
    }
    Vector3 FixVector3(Vector3 v3, float x, float y, float z)
    {
        return new Vector3(v3.x + x, v3.y + y, v3.z + z);
    }
    #endregion

    /// <summary>
    /// 武将解救
    /// </summary>
    void ExecuteSaveHero()
    {
        BoxObject = MCreateObject("Battle/cage");
        // Cage and freed hero share the -10 x offset; the hero is raised 1.4 so it stands inside
        // the half-size cage.
        BoxObject.transform.localPosition = FixVector3(BoxObject.transform.localPosition, -10f, 0f, 0f);
        BoxObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        // Only the first value parsed from the reward's entryId is used to find the hero's
        // movement row.
        int[] heroArr = Function.ParseHeroStr(rewardList[0].entryId);
        int modelId = int.Parse(DataBase.SelectWhere("Hero", DB.HERO_HEROMOVEMENTID, heroArr[0]));
        ActorObject = MCreateActor(modelId);
        ActorObject.transform.localPosition = FixVector3(ActorObject.transform.localPosition, -10f, 1.4f, 0f);

        // Up to five heroes, matching the five points GetRoundVector3 returns.
        Vector3[] roundArr = GetRoundVector3(BoxObject.transform);
        for (int i = 0; i < allActorBattle.Length; i++)
        {
            // Per-iteration copies give each timeout closure its own hero, point and last flag
            // instead of the shared loop counter.
            ActorBattle ab = allActorBattle[i];
            Vector3 target = roundArr[i];
            bool isEnd = i == allActorBattle.Length - 1;
            // Starts are 300 ms apart; each hero runs for 1 s, attacks, and the cage plays "Hit"
            // 200 ms later. The last hero triggers CageHitEnd 500 ms after arriving; e.g. with
            // three heroes that is 600 + 1000 + 500 = 2100 ms after the loop.
            TaskManager.Timeout(() =>
            {
                MRun(ab, target, 1f, () =>
                {
                    ab.Model.transform.LookAt(BoxObject.transform);
                    ab.PlayActorAnimation(DB.HEROMOVEMENT_ATTTACK, 1f);
                    TaskManager.Timeout(() =>
                    {
                        MAnimation(BoxObject, "Hit");
                    }, 200);
                    if (isEnd)
                    {
                        TaskManager.Timeout(() =>
                        {
                            CageHitEnd();
                        }, 500);
                    }
                });
            }, 300 * i);
        }
    }

    /// <summary>
    /// 笼子被解开结束
    /// </summary>
    private void CageHitEnd()
    {
        // Fixed order: cage "Die", then hero "Win", then hero idle while the cards show; both
        // objects are destroyed once every card is done.
        MAnimation(BoxObject, "Die", () =>
        {
            MAnimation(ActorObject, "Win", () =>
            {
                MAnimation(ActorObject, "Idle");
                MUIReward(() =>
                {
                    GameObject.Destroy(BoxObject);
                    GameObject.Destroy(ActorObject);
                });
            });
        });
    }

    public static Vector3[] GetRoundVector3(Transform transform)
    {
        // Five points 8 units out along the transform's forward turned by yaw 0, +30, -30, +60,
        // -60, keeping pitch and roll: front first, then alternating sides.
        Vector3[] ret = new UnityEngine.Vector3[5];
        float[] arr = { 0f, 30f, -30f, 60f, -60f };
        for (int i = 0; i < ret.Length; i++)
        {
            float f = arr[i];
            float nowEulerAngely = transform.rotation.eulerAngles.y + f;
            Quaternion rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, nowEulerAngely, transform.rotation.eulerAngles.z));
            Vector3 forward = rotation * Vector3.forward * 8f;
            ret[i] = transform.position + forward;
        }
        return ret;
    }

    /// <summary>
    /// 退出奖励
    /// </summary>
    void ExecuteRewardBox()
    {
        BoxObject = MCreateObject("Battle/Chest");
        BoxObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        BoxObject.transform.localPosition = FixVector3(BoxObject.transform.localPosition, -10f, 0f, 0f);

        // Chain: chest "diaoluo", then the first hero runs 1 s to 7 units +x of the chest and
        // loops animation slot 12 for 2.4 s while a 1.5 s bar fills over the "head" child. Then
        // the "card" child shows and plays "diaoluo" while the chest plays "dakai", whose end
        // opens the cards.
        MAnimation(BoxObject, "diaoluo", () =>
        {
            MRun(allActorBattle[0], FixVector3(BoxObject.transform.position, 7f, 0f, 0f), 1f, () =>
            {
                MActorAnimation(allActorBattle[0], 12, WrapMode.Loop, 2.4f);
                MUIProgress(BoxObject.transform.Find("head").position, 1.5f, () =>
                {
                    GameObject card = BoxObject.transform.Find("card").gameObject;
                    card.SetActive(true);
                    MAnimation(card, "diaoluo");
                    MAnimation(BoxObject, "dakai", () =>
                    {
                        MUIReward(() =>
                        {
                            GameObject.Destroy(BoxObject);
                        });
                    });
                });
            });
        });
    }

    public void End()
    {
        BattleGlobe.GetInstance().UpdateSkillReadyEffectState(false);
        BattleGlobe.GetInstance().ActorResumeNormalPosition(BattleGlobe.CAMP_PLAYER);
        UIManager.Get<UIBattle>().ResetTimeScale();
        // The end callback runs only once the UI film-end transition completes.
        UIManager.Get<UIBattle>().FilmEnd(() =>
        {
            if (EndCallBack != null)
            {
                EndCallBack(FilmEndType);
                EndCallBack = null;
            }
        });
    }

    public void Release()
    {
        // Drops only the singleton; scene objects and pending timeouts are left as they are.
        instance = null;
    }
}
