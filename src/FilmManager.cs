/*
 * Plays a scripted battle cutscene from a list of JSON commands. PlayFilm stores the end callback,
 * loads the command list and shows the UI film intro. When the intro completes, Execute collects
 * the living camp-1 heroes, preloads effect prefabs, queues role actors on Lazy, and then turns
 * each command into a FilmBase subclass. While the component is enabled, Update measures film time
 * since enabling, minus paused time, starts each command once its startTime passes, ticks it and
 * releases it after its duration. End tears all of this down and fires the callback after the UI
 * end transition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 电影管理器
/// </summary>
public class FilmManager : MonoBehaviour, IBattleRecordProcess, IBattleInstance
{
  //tweenPosition的速度
  public const float FILM_TWEEN_TIME = 0.3f;

  /// <summary>
  /// Lazily created by GetInstance on the "Battle" object and cleared by Release, so the next
  /// GetInstance builds a fresh component.
  /// </summary>
  private static FilmManager instance = null;

  //电影加载出来的Json数据
  private ArrayList filmJson;

  //电影开始计时时间
  float beginTime;

  //电影加载出来的process队列
  private List<FilmBase> processList = new List<FilmBase>();

  //电影奖励
  public string filmRewards = string.Empty;

  //电影播放结束后执行的回调
  private Action<EnumFilmEndType> EndCallBack = null;
  /// <summary>
  /// Stored by PlayFilm and handed back to EndCallBack when End runs.
  /// </summary>
  private EnumFilmEndType FilmEndType;

  //电影中断计时标识
  bool breakOff = false;
  //电影开始中断时间
  float breakTime = 0;
  //电影中断总时间
  float breakTotal = 0;

  //电影播放加速遮罩
  GameObject filmSpeedMask;

  //电影执行需要的effect对象
  public Dictionary<string, GameObject> effectObjectHash = new Dictionary<string, GameObject>();

  //电影播放加速倒计时任务Id
  private int taskId = 0;

  /// <summary>
  /// Five camp-1 slot transforms built by InitData. Entry i is the slot of the i-th sorted living
  /// hero, or slot i when fewer heroes are alive. "AttackerPositionN" commands read this array.
  /// </summary>
  private Transform[] AttackerConvertPosition;
  /// <summary>
  /// Living camp-1 heroes sorted by descending battleData.id. "AttackerN" resolves to index N here,
  /// and ParseJsonEffect drops commands whose attackerIndex is past its length.
  /// </summary>
  public ActorBattle[] selfActorBattles;
  /// <summary>
  /// Actors spawned for "RoleAdd" commands, in command order. "RoleN" means the N-th RoleAdd, not
  /// the roleIndex stored in that command.
  /// </summary>
  public ActorBattle[] roleActorBattles;

  /// <summary>
  /// 单例
  /// </summary>
  public static FilmManager GetInstance()
  {
    // Uses Unity's overloaded bool test, so a destroyed component also counts as missing.
    if (!instance)
    {
      instance = GameObject.Find("Battle").AddComponent<FilmManager>();
      // Starts disabled so Update does nothing until Execute finishes its lazy setup. Enabling it
      // later triggers OnEnable, which restarts the clock.
      instance.enabled = false;
      instance.beginTime = Time.time;

      //生成一个文件夹
      GameObject filmFolder = new GameObject();
      // PrefabBeforeInstantiate finds this folder by the path "Datapoints/Film" and uses it as the
      // parent for role actors.
      filmFolder.name = "Film";

      Transform datapoints = GameObject.Find("Datapoints").transform;
      filmFolder.transform.parent = datapoints.transform;
      filmFolder.transform.localRotation = Quaternion.Euler(Vector3.zero);
      filmFolder.transform.localPosition = Vector3.zero;
      filmFolder.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }
    return instance;
  }

  /// <summary>
  /// 开始播放当前电影
  /// </summary>
  /// <param name="filmName">Film name.</param>
  /// <param name="reward">Reward.</param>
  public void PlayFilm(string filmName, string reward, Action<EnumFilmEndType> endCallBack, EnumFilmEndType filmEndType)
  {
    //---关卡已经结束的幻灯片的技能进度处理---
    if (BattleGlobe.GetInstance().DuplicateNowIsEndPorgress)
    {
      //清理目标的buff
      BattleGlobe.GetInstance().ClearCampAllBuffs(1);
      //清理目标buff后改变掌机的技能特效显示状态
      BattleGlobe.GetInstance().UpdateSkillReadyEffectState(true);
    }
    //---结束---

    //膜拜电影特殊处理
    if (filmName == "FilmRewardGame")
    {
      // The reward film is handed off completely. No callback is stored here and no speed mask is
      // created.
      FilmRewardGame.GetInstance().PlayRewardGame(filmName, reward, endCallBack, filmEndType);
      return;
    }

    EndCallBack = endCallBack;
    FilmEndType = filmEndType;

    filmRewards = reward;
    // Resets the speed because a previous film's mask may have left timeScale at 5.
    Time.timeScale = 1;
    filmJson = BattleGlobe.GetInstance().GetFilmJsonByName(filmName);
    // Execute runs only after the UI intro transition reports completion.
    UIManager.Get<UIBattle>().FilmStart(() =>
    {
      Execute();
    }, true);

    //初始化播放加速遮罩
    GameObject.Destroy(filmSpeedMask);
    // The old mask is destroyed just above so repeated PlayFilm calls don't stack masks. The new
    // one is sized to the full screen so a press anywhere reaches it.
    GameObject speedMaskFab = Assets.Load("UI/UIBattle/FilmSpeedMask", typeof(GameObject), Global.AssetBundleUI) as GameObject;
    filmSpeedMask = Function.InstantiateChindrenPerfab(speedMaskFab, UIManager.Get<UIBattle>().transform);
    filmSpeedMask.GetComponent<BoxCollider>().size = new Vector3(App.width, App.height, 0);
    filmSpeedMask.transform.Find("bottom").Find("spBg").GetComponent<UIWidget>().width = App.width;

    // Holding the press runs the film at 5x speed. Releasing it schedules a return to 1x after a
    // TaskManager timeout of 3000. state is captured as false in that branch, so the restore
    // always runs when the timer fires.
    UIEventListener.Get(filmSpeedMask.gameObject).onPress = delegate(GameObject go, bool state)
    {
      if (state)
      {
        Time.timeScale = 5;
        // Cancels a pending restore, so pressing again before the timeout keeps the 5x speed.
        TaskManager.Remove(ref taskId);
      }
      else
      {
        taskId = TaskManager.Timeout(()=>{
          if (!state)
          {
            Time.timeScale = 1;
          }
        }, 3000, false);
      }
    };

    //将Camp1传送带的model从场景中隐藏
    ActorBattle machineActor = BattleGlobe.GetInstance().GetCampMachineActorBattle(1);
    // The camp-1 machine model stays hidden for the whole film. End shows it again.
    if (!machineActor.IsEmpty)
    {
      machineActor.Model.SetActive(false);
    }
  }

  /// <summary>
  /// enabled doubles as the "film running" flag. It becomes true only in the Lazy.Start callback
  /// and false in End.
  /// </summary>
  public void Execute()
  {
    //一场电影不能被重复执行
    if (enabled) return;

    //关卡在执行幻灯片时BOSS掌机的技能特效时间是走的
    BattleGlobe.GetInstance().UpdateSkillReadyEffectState(true);

    // Order matters. InitData must fill selfActorBattles before ParseJsonEffect reads its length.
    // PrefabBeforeInstantiate must fill effectObjectHash and queue role creation before the Start
    // callback constructs commands that look them up.
    Lazy.Ready();
    InitData();
    PrefabBeforeInstantiate();
    Lazy.Start(() =>
    {
      // FilmEffect constructors build their effect objects during this parse. Setting enabled
      // afterwards triggers OnEnable, so every startTime is measured from this moment.
      ParseJsonEffect();
      enabled = true;
    });
  }

  /// <summary>
  /// Reverses PlayFilm and Execute: skill effects, actor positions, speed mask, machine model,
  /// commands, role actors, and finally the callback.
  /// </summary>
  public void End()
  {
    BattleGlobe.GetInstance().UpdateSkillReadyEffectState(false);
    BattleGlobe.GetInstance().ActorResumeNormalPosition(1);

    // Stops Update at once, so no command starts or ticks during teardown.
    enabled = false;
    TaskManager.Remove(ref taskId);
    GameObject.Destroy(filmSpeedMask);

    //将Camp1传送带的model重新显示到场景里
    ActorBattle machineActor = BattleGlobe.GetInstance().GetCampMachineActorBattle(1);
    if (!machineActor.IsEmpty)
    {
      machineActor.Model.SetActive(true);
    }

    //清理正在执行的幻灯片
    FilmBase[] process = processList.ToArray();
    // Iterates over a copy and releases only the still-active commands. Commands already released
    // by Update are skipped, so Release is not called on them twice.
    for (int i = 0;i < process.Length;i ++)
    {
      if (process[i].active)
      {
        process[i].Release();
      }
    }

    //清理生成的角色对象
    foreach(ActorBattle actorBattle in roleActorBattles)
    {
      if (actorBattle != null)
      {
        // The model is released first, then the ActorBattle component and its GameObject are
        // destroyed.
        actorBattle.ReleaseModel();
      }
      GameObject.Destroy(actorBattle);
      GameObject.Destroy(actorBattle.gameObject);
    }

    // Drops the commands and the cached prefab references so the next film starts from an empty
    // state.
    processList.Clear();
    effectObjectHash.Clear();

    UIManager.Get<UIBattle>().ResetTimeScale();
    // The callback runs only after the UI end transition and is cleared afterwards, so it fires at
    // most once per film.
    UIManager.Get<UIBattle>().FilmEnd(()=>
    {
      if (EndCallBack != null)
      {
        EndCallBack(FilmEndType);
        EndCallBack = null;
      }
    });
  }

  /// <summary>
  /// Destroys only the component and clears the singleton. The next GetInstance call adds a new
  /// one.
  /// </summary>
  public void Release()
  {
    GameObject.Destroy(instance);
    instance = null;
  }

  /// <summary>
  /// Runs when Execute sets enabled to true. It restarts film time at zero and forgets pauses from
  /// earlier films.
  /// </summary>
  void OnEnable()
  {
    beginTime = Time.time;
    breakTotal = 0;
  }

  void OnDisable()
  {
  }

  /// <summary>
  /// 设置中断
  /// </summary>
  /// <param name="value">If set to <c>true</c> value.</param>
  public void SetBreak(bool value)
  {
    // Pausing records the current time. Resuming adds the pause length to breakTotal. Example:
    // pause at 10s and resume at 14s adds 4, so Update's film time continues exactly where it
    // stopped.
    if (value)
    {
      breakTime = Time.time;
      breakOff = true;
    }
    else
    {
      breakTotal += Time.time - breakTime;
      breakOff = false;
    }
  }

  /// <summary>
  /// 清除指向分支index的指令
  /// </summary>
  /// <param name="index">Index.</param>
  public void RemoveBranchIndex(int index)
  {
    // Removes every queued command whose branchIndex matches, without calling Release on it, so it
    // simply never starts or ticks again. Commands without a branchIndex default to 0, so removing
    // index 0 also removes them.
    FilmBase[] filmProcess = processList.ToArray();

    for (int i=0; i<filmProcess.Length; i++)
    {
      if (filmProcess[i].branchIndex == index)
      {
        processList.Remove(filmProcess[i]);
      }
    }
  }


  void Update()
  {
    // While paused no command starts or advances. The paused span is subtracted once
    // SetBreak(false) runs.
    if (breakOff) return;
    // Example: enabled at Time.time 100 with 3s of total pause; at Time.time 107 the film time is
    // 4.
    float now = Time.time - breakTotal - beginTime;
    // Loops over a copy because commands can modify processList during Play, Update or Release,
    // for example through RemoveBranchIndex.
    FilmBase[] filmProcess = processList.ToArray();

    for (int i = 0; i < filmProcess.Length; i++)
    {
      if (!filmProcess[i].active) continue;

      //未执行并且时间已到的指令执行
      if (!filmProcess[i].enable)
      {
        // The comparison is strict, so a command with startTime 0 starts on the first frame whose
        // film time is above zero.
        if (now > filmProcess[i].startTime)
        {
          filmProcess[i].Play();
        }
      }
      //已执行 并且未结束的指令继续
      else
      {
        // Once started, autoRelease commands get no per-frame Update and no duration-based Release
        // here. They stay active until something else releases them or End does.
        if (filmProcess[i].autoRelease) continue;

        float passTime = now - filmProcess[i].startTime;
        filmProcess[i].passTime = passTime;
        filmProcess[i].Update();

        // Example: a FilmHurt with startTime 2 has a fixed duration of 0.5 and is released on the
        // first frame where film time exceeds 2.5. A command with duration 0 is released on its
        // first ticked frame.
        if (passTime > filmProcess[i].duration)
        {
          filmProcess[i].Release();
        }
      }
    }
  }


  /// <summary>
  /// 实例化电影中需要的预制资源
  /// </summary>
  private void PrefabBeforeInstantiate()
  {
    // This is the "Film" folder created by GetInstance.
    Transform filmTrans = GameObject.Find("Datapoints/Film").transform;
    ArrayList filmList = filmJson;
    List<ActorBattle> roleList = new List<ActorBattle>();
    for (int i = 0, count = filmList.Count; i < count; i++)
    {
      Hashtable info = (Hashtable)filmList[i];
      string commandType = (string)info["commandType"];
      // Only Hurt and Effect commands preload their prefab, and each effectName is loaded once
      // even if several commands use it.
      if (commandType == "Hurt" || commandType == "Effect")
      {
        string effectName = (string)info["effectName"];
        if (!string.IsNullOrEmpty(effectName) && !effectObjectHash.ContainsKey(effectName))
        {
          effectObjectHash.Add(effectName, Assets.Load("Effect/" + effectName, typeof(GameObject), Global.AssetBundleEffect) as GameObject);
        }
      }

      //初始化角色
      if (commandType == "RoleAdd")
      {
        // info is declared inside the loop, so each deferred action captures its own command. Role
        // creation runs later, when Lazy executes its queue.
        Lazy.AddAction(()=>
        {
          int roleIndex = Convert.ToInt32(info["roleIndex"]);
          int movementId = Convert.ToInt32(info["movementId"]);

          GameObject role_actor = new GameObject();
          role_actor.name = roleIndex.ToString();
          role_actor.transform.parent = filmTrans;
          // Each role is placed at the folder origin and turned 90 degrees about Y.
          role_actor.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
          role_actor.transform.localPosition = Vector3.zero;
          role_actor.transform.localScale = new Vector3(1f, 1f, 1f);

          ActorBattle roleActor = role_actor.gameObject.AddComponent<ActorBattle>();
          // Roles use camp 0 with id set to roleIndex. They play animation 7 and are then hidden.
          roleActor.camp = 0;
          roleActor.id = roleIndex;
          roleActor.ChangeModel(movementId, true);
          roleActor.PlayActorAnimation(7, 1);

          roleActor.Model.SetActive(false);

          roleList.Add(roleActor);
        }, false);
      }
    }
    // Queued after all role actions, so the array holds every role in command order. Example: if
    // the first RoleAdd has roleIndex 5, "Role0" refers to it.
    Lazy.AddAction(()=>
    {
      roleActorBattles = roleList.ToArray();
    }, false);
  }

  /// <summary>
  /// 解析电影json里的指令
  /// </summary>
  private void ParseJsonEffect()
  {
    //生成新的播放队列
    List<FilmBase> list = new List<FilmBase>();

    // Any commands left from an earlier parse are dropped before the new list is filled.
    processList.Clear();
    processList = list;

    ArrayList filmList = filmJson;
    int length = filmList.Count;
    int attackerCount = selfActorBattles.Length;

    for (int i = 0; i < length; i++)//外循环：指令条数的循环
    {
      Hashtable info = (Hashtable)filmList[i];

      string commandType = (string)info["commandType"];

      //进攻方位置
      int attackerIndex = Convert.ToInt32(info["attackerIndex"]);
      // Example: with 3 living heroes, commands with attackerIndex 3 or 4 are skipped. A command
      // without the key converts null to 0 and is kept while at least one hero is alive.
      if (attackerIndex >= attackerCount) continue;

      // Matching is exact and case-sensitive. Unknown command types are silently skipped.
      switch (commandType)
      {
        case "Hurt":
          list.Add(new FilmHurt(info));
          break;
        case "LookAt":
          list.Add(new FilmLookAt(info));
          break;
        case "MoveTo":
          list.Add(new FilmPosition(info));
          break;
        case "RunTo":
          list.Add(new FilmRun(info));
          break;
        case "PathTo":
          list.Add(new FilmPath(info));
          break;
        case "Effect":
          list.Add(new FilmEffect(info));
          break;
        case "Animate":
          list.Add(new FilmAnimate(info));
          break;
        case "Finish":
          list.Add(new FilmFinish(info));
          break;
        case "Imitate":
          list.Add(new FilmAvatar(info));
          break;
        case "Darken":
          list.Add(new FilmDarken(info));
          break;
        case "Shake":
          list.Add(new FilmShake(info));
          break;
        case "Model":
          list.Add(new FilmModel(info));
          break;
        case "RoleAdd":
          list.Add(new FilmRoleAdd(info));
          break;
        case "Speak":
          list.Add(new FilmSpeak(info));
          break;
        case "ButtonBreak":
          list.Add(new FilmButtonBreak(info));
          break;
        case "Branch":
          list.Add(new FilmBranch(info));
          break;
        case "Face":
          list.Add(new FilmFace(info));
          break;
        case "Reward":
          list.Add(new FilmReward(info));
          break;
        case "RewardItem":
          list.Add(new FilmRewardItem(info));
          break;
        case"Sound":
          list.Add(new FilmSound(info));
          break;
      }
    }
  }

  /// <summary>
  /// 获得FilmEffect的特效XX.Effect
  /// </summary>
  /// <returns></returns>
  /// <param name="id">Identifier.</param>
  public GameObject GetProcessEffect(string id)
  {
    // Linear search that returns the first FilmEffect whose id equals the whole command string, or
    // null. Because effects are created while parsing, a later command can find any effect listed
    // earlier in the JSON.
    foreach (FilmBase process in processList)
    {
      if (process is FilmEffect && (process as FilmEffect).id == id)
      {
        return (process as FilmEffect).GetEffectObject();
      }
    }
    return null;
  }

  /// <summary>
  /// 根据剧本中人物位置初始化一些数据
  /// </summary>
  private void InitData()
  {
     // Dead or empty camp-1 slots are left out, so Attacker indices count only living heroes.
     ActorBattle[] camp1Actors = BattleGlobe.GetInstance().GetCampHeroActorBattles(1);

     List<ActorBattle> tmp = new List<ActorBattle>();
     foreach(ActorBattle actor in camp1Actors)
     {
      if (!actor.IsEmpty && !actor.battleData.isActorDeath)
      {
        tmp.Add(actor);
      }
     }
     // Sorted by descending battleData.id, following the comparer below.
     tmp.Sort(SortActorBattle);

    selfActorBattles = tmp.ToArray();

    AttackerConvertPosition = new Transform[5];
    // Example: living heroes with ids 4 and 1 give slots 4 and 1 for entries 0 and 1, then slots
    // 2, 3 and 4 for entries 2 to 4.
    for(int i = 0;i < 5;i ++)
    {
      int fightPos = i;
      if (i < selfActorBattles.Length)
      {
        fightPos = selfActorBattles[i].id;
      }
      AttackerConvertPosition[i] = BattleGlobe.GetInstance().GetCampAbsoluteTransform(1, fightPos);
    }
  }

  /// <summary>
  /// Returns 1 when a has the smaller id, which puts larger ids first. Equal ids never return 0.
  /// </summary>
  private int SortActorBattle(ActorBattle a, ActorBattle b)
  {
    if(a.battleData.id < b.battleData.id)
    {
      return 1;
    }
    else
    {
      return -1;
    }
  }

  /// <summary>
  /// FilmManager解析指令中涉及actor的部分,返回指令中判定的目标
  /// </summary>
  public ActorBattle ParseCommandActor(string command)
  {
    ActorBattle battle = null;
    // "Attacker2" becomes "2" once the word is removed and picks selfActorBattles[2]. "Role0"
    // picks roleActorBattles[0]. Any other string returns null, and leftover non-digit characters
    // make int.Parse throw.
    if (command.IndexOf("Attacker") != -1)
    {
      int attakerIndex = int.Parse(command.Replace("Attacker", string.Empty));
      battle = selfActorBattles[attakerIndex];
    }
    else if (command.IndexOf("Role") != -1)
    {
      int roleIndex = int.Parse(command.Replace("Role", string.Empty));
      battle = roleActorBattles[roleIndex];
    }
    return battle;
  }

  /// <summary>
  /// 解析指令中的关联对象
  /// </summary>
  public Transform ParseCommandRelative(string command)
  {
    // After the Effect test come the exact center names, then "...Position" slot names, then actor
    // anchors with an optional "/child" path.
    Transform commandTransform = null;
    string fitCommand = string.Empty;

    //这里一定要首先预处理带Effect的指令 否则会有连带bug
    if (command.IndexOf("Effect") >= 0)
    {
      // The whole command string is used as the effect id.
      commandTransform = FilmManager.GetInstance().GetProcessEffect(command).transform;
    }
        //进攻方或者防守方或者屏幕的中心
    else if (command == "AttackerCenterPosition")
    {
      commandTransform = BattleGlobe.GetInstance().GetCampCenterTransform(1);
    }
    else if (command == "DefenderCenterPosition")
    {
      commandTransform = BattleGlobe.GetInstance().GetCampCenterTransform(0);
    }
    else if (command == "CenterPosition")
    {
      commandTransform = BattleGlobe.GetInstance().screenCenterTransform;
    }
        //进攻方或者防守方
    //还有场景中的节点
    else if (command.IndexOf("Position") >= 0)
    {
      if (command.IndexOf("Attacker") >= 0)
      {
        // "AttackerPosition2" becomes "2" and reads the remapped AttackerConvertPosition[2].
        // Defender positions index camp 0's absolute transforms directly.
        int index = int.Parse(command.Replace("Position", string.Empty).Replace("Attacker", string.Empty));
        commandTransform = AttackerConvertPosition[index];
      }
      else if (command.IndexOf("Defender") >= 0)
      {
        int index = int.Parse(command.Replace("Position", string.Empty).Replace("Defender", string.Empty));
        commandTransform = BattleGlobe.GetInstance().GetCampAbsoluteTransforms(0)[index];
      }
    }
        //解析锚点
    else if (command.IndexOf("Attacker") >= 0)
    {
      if (command.IndexOf("/") >= 0)
      {
        // Example: "Attacker1/body/head" gives index 1 and the path "body/head". That path is
        // looked up under the child that holds the Animation component.
        string[] modifier = command.Split(new char[] {'/'});

        int attakerIndex = int.Parse(modifier[0].Replace("Attacker", string.Empty));
        fitCommand = command.Replace(modifier[0] + "/", string.Empty);
        //这里FilmManager直接选中Attacker的model中带Animation的GameObject
        GameObject fightModel = selfActorBattles[attakerIndex].Model.GetComponentInChildren<Animation>().gameObject;
        commandTransform = Function.GetChindrenTransform(fitCommand, fightModel.transform);
      }
      else
      {
        int attakerIndex = int.Parse(command.Replace("Attacker", string.Empty));
        GameObject fightModel = selfActorBattles[attakerIndex].Model.GetComponentInChildren<Animation>().gameObject;
        commandTransform = fightModel.transform;
      }
    }
    else if (command.IndexOf("Role") >= 0)
    {
      if (command.IndexOf("/") >= 0)
      {
        string[] modifier = command.Split(new char[] {'/'});

        int roleIndex = int.Parse(modifier[0].Replace("Role", string.Empty));
        fitCommand = command.Replace(modifier[0] + "/", string.Empty);
        GameObject roleModel = roleActorBattles[roleIndex].Model.GetComponentInChildren<Animation>().gameObject;
        commandTransform = Function.GetChindrenTransform(fitCommand, roleModel.transform);
      }
      else
      {
        int roleIndex = int.Parse(command.Replace("Role", string.Empty));
        // This case uses GetComponent on the Model itself, so the Animation must sit on the model
        // root. The other branches search its children.
        GameObject roleModel = roleActorBattles[roleIndex].Model.GetComponent<Animation>().gameObject;
        commandTransform = roleModel.transform;
      }
    }

    return commandTransform;
  }

  /// <summary>
  /// FilmManager解析指令中涉及actor的部分,返回指令中判定的目标
  /// </summary>
  public GameObject ParseCommandControl(string command)
  {
    // Checks the exact "Camera" and "Map" names first, then Effect ids, then Attacker and Role
    // names. Attacker and Role return the actor's model.
    GameObject gameObject = null;
    if (command == "Camera")
    {
      gameObject = BattleCameraController.GetInstance().gameObject;
    }
    else if (command == "Map")
    {
      gameObject =  BattleGlobe.GetInstance().mapScript.gameObject;
    }
    else if (command.IndexOf("Effect") >= 0)
    {
      gameObject = GetInstance().GetProcessEffect(command);
    }
    else if (command.IndexOf("Attacker") != -1)
    {
      int attakerIndex = int.Parse(command.Replace("Attacker", string.Empty));
      gameObject = selfActorBattles[attakerIndex].Model;
    }
    else if (command.IndexOf("Role") != -1)
    {
      int roleIndex = int.Parse(command.Replace("Role", string.Empty));
      gameObject = roleActorBattles[roleIndex].Model;
    }
    return gameObject;
  }

  /// <summary>
  /// 把ArrayList转换为Vector3
  /// </summary>
  public static Vector3 ParseVector(ArrayList list)
  {
    // Reads the first three entries through double. Extra entries are ignored, and fewer than
    // three throw.
    float x = (float)System.Convert.ToDouble(list[0]);
    return new Vector3(x, (float)System.Convert.ToDouble(list[1]), (float)System.Convert.ToDouble(list[2]));
  }

  /// <summary>
  /// 把字符串解析为bool 解决小写问题
  /// </summary>
  public static bool ParseBool(string info)
  {
    // Only the exact lowercase "true" returns true. "True" or null returns false.
    if (info == "true")
    {
      return true;
    }
    else
    {
      return false;
    }
  }

  /// <summary>
  /// 专门给指令的偏移计算而使用 只让transform移动 特效不受影响
  /// </summary>
  public static Vector3 GetCommandOffset(Transform transform, Vector3 offset)
  {
    // A world-space position plus the raw offset. The offset is not rotated or scaled by the
    // transform.
    return transform.position + offset;
  }

  //幻灯片会traner的对象中查找tag相同的对象
  public static Vector3 getChildTagPostion(String tag, Transform transforms)
  {
    // Iterating a Transform visits only its direct children. If no child matches, the parent's own
    // position is returned.
    foreach (Transform trans in transforms)
    {
      if (trans.gameObject.name == tag)
      {
        return trans.gameObject.transform.position;
      }
    }
    return transforms.position;
  }

  /// <summary>
  /// 修改Vector3类的属性
  /// </summary>

  public static Vector3 fixVector3(Vector3 v3, float x, float y, float z)
  {
    // Adds each component to v3.
    return new Vector3(v3.x + x, v3.y + y, v3.z + z);
  }

}
/// <summary>
/// 电影剧本中一段指令
/// </summary>
abstract class FilmBase
{
  /// <summary>
  /// 此指令有效（null时不存在 析构时为false)
  /// </summary>
  public bool active = true;

  /// <summary>
  /// 此指令已经执行
  /// </summary>
  public bool enable = false;

  /// <summary>
  /// 此条指令的自动析构 默认不需要手动析构
  /// </summary>
  public bool autoRelease = false;

  /// <summary>
  /// 指令的开始时间和持续时间
  /// </summary>
  public float startTime = 0;

  /// <summary>
  /// Stays 0 unless the data has durationTime. Some subclasses overwrite it.
  /// </summary>
  public float duration = 0;

  /// <summary>
  /// 此条指令已持续的时间
  /// </summary>
  public float passTime = 0;

  /// <summary>
  /// 攻击方的编号 -二维数组的第一维
  /// </summary>
  public int attackerIndex = 0;

  /// <summary>
  /// RemoveBranchIndex uses this to drop a whole branch of commands at once.
  /// </summary>
  public int branchIndex = 0;

  /// <summary>
  /// 指令最终影响的对象
  /// </summary>
  protected ActorBattle actorObject;
  /// <summary>
  /// Subclasses fill these on first use, through the manager's Parse* methods.
  /// </summary>
  protected Transform relativeObject;
  protected GameObject controlObject;

  /// <summary>
  /// 指令的持续时间的百分比
  /// </summary>
  protected float percentage
  {
    get
    {
      // Example: passTime 0.25 with duration 0.5 gives 0.5. The value is not clamped, so the last
      // tick before release can exceed 1.
      return passTime / duration;
    }
  }

  public FilmBase()
  {
  }

  /// <summary>
  /// Keys missing from the data leave the defaults in place.
  /// </summary>
  public FilmBase(Hashtable data)
  {
    if (data.ContainsKey("startTime"))
    {
      startTime = (float)Convert.ToDouble(data["startTime"]);
    }
    if (data.ContainsKey("durationTime"))
    {
      duration = (float)Convert.ToDouble(data["durationTime"]);
    }
    if (data.ContainsKey("attackerIndex"))
    {
      attackerIndex = Convert.ToInt32(data["attackerIndex"]);
    }
    if (data.ContainsKey("branchIndex"))
    {
      branchIndex = Convert.ToInt32(data["branchIndex"]);
    }
    // Any field whose value is "Camera" turns off camera control. Every base Release turns it back
    // on, whether or not the command used the camera.
    if (data.ContainsValue("Camera"))
    {
      BattleCameraController.GetInstance().SetCameraOpreate(false);
    }
  }

  /// <summary>
  /// 开始执行
  /// </summary>
  public virtual void Play()
  {
    // Sets the flag that makes the manager's Update tick this command instead of waiting for its
    // start time.
    enable = true;
  }

  /// <summary>
  /// 指令持续中 每帧调用
  /// </summary>
  public virtual void Update()
  {
  }

  /// <summary>
  /// 指令结束的析构
  /// </summary>
  public virtual void Release()
  {
    active = false;
    BattleCameraController.GetInstance().SetCameraOpreate(true);
  }
}

/// <summary>
/// 显示伤害的指令
/// </summary>
class FilmHurt : FilmBase
{
  private int HurtNumber;
  private GameObject effectObject;
  private string commandActor;
  public string effectName; //特效名字 命中特效

  public FilmHurt(Hashtable data)
      : base(data)
  {
    commandActor = (string)data["actorName"];
    effectName = (string)data["effectName"];
    HurtNumber = Convert.ToInt32(data["hurtNumber"]);
    // Fixed at half a second, overriding any durationTime from the data.
    duration = 0.5f;
  }

  public override void Play()
  {
    base.Play();
    //解析指令中的 含变量的 指令的 对象；
    if (actorObject == null)
    {
      // Resolved at play time, when heroes and roles already exist.
      actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
    }

    // Can be null when the command has no effect or the effect wasn't preloaded. Release handles
    // that case.
    effectObject = showHurtEffect(actorObject.Model.transform);
    actorObject.PlayActorAnimation(6, 1f);
    
    if (HurtNumber != 0)
    {
      // The damage number is placed at the actor's head in UI space, moves up 100 over 0.2, and is
      // destroyed after 0.5 whatever happens to the command.
      GameObject hurt_number = Function.CreateNumberSprite("UI/Common/BattleResultAtlas", "n", "-", HurtNumber, UIManager.Get<UIBattle>().transform);

      hurt_number.transform.position = Function.WorldPointToUIPoint( actorObject.Model.transform.Find("head").position);
      TweenPosition tweenPosition = hurt_number.AddComponent<TweenPosition>();

      tweenPosition.method = UITweener.Method.EaseIn;
      tweenPosition.from = hurt_number.transform.position;
      tweenPosition.to = new Vector3(hurt_number.transform.position.x, hurt_number.transform.position.y + 100, 0);
      tweenPosition.duration = 0.2f;
      GameObject.Destroy(hurt_number, 0.5f);
    }  
  }
  /// <summary>
  /// 命中特效
  /// </summary>
  /// <returns>The hurt effect.</returns>
  /// <param name="actorTransform">Actor transform.</param>
  private GameObject showHurtEffect(Transform actorTransform)
  {
    // An empty name or an effect that wasn't preloaded gives no hit effect.
    if (effectName == null || effectName == string.Empty)
    {
      return null;
    }
    if (!FilmManager.GetInstance().effectObjectHash.ContainsKey(effectName))
    {
      return null;
    }
    GameObject effectObject = FilmManager.GetInstance().effectObjectHash[effectName];
    
    // Uses the direct child named "body" if there is one, otherwise the model root.
    Vector3 v20 = FilmManager.getChildTagPostion("body",actorTransform);

    GameObject effect_actor = Function.InstantiateChindrenPerfab(effectObject, GameObject.Find("Battle").transform, v20);
    Function.SetParticlePlay(effect_actor.transform);
    return effect_actor;
  }

  public override void Release()
  {
    base.Release();
    if (effectObject == null)
    {
      return;
    }
    GameObject.Destroy(effectObject);
  }
}

/// <summary>
/// （2015-1-3） 特效
/// </summary>
class FilmEffect : FilmBase
{
  private GameObject effectObject;
  public string id;
  private string effectName;
  private bool binding;//标识
  private string commandRelative;
  private Vector3 offset;

  public FilmEffect(Hashtable data)
      : base(data)
  {

    commandRelative = (string)data["referenceName"];
    offset = FilmManager.ParseVector((ArrayList)data["referenceOffset"]);
    binding = (bool)data["effectBinding"];
    id = (string)data["effectId"];
    effectName = (string)data["effectName"];

    // The effect is resolved and instantiated during parsing, not in Play. This is why
    // GetProcessEffect can find it for commands constructed later.
    if (relativeObject == null)
    {
      relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
    }
    // Indexing the dictionary throws KeyNotFoundException if this effectName was not preloaded.
    GameObject effectFab = FilmManager.GetInstance().effectObjectHash[effectName];
    if (binding)
    {
      // A bound effect follows the reference transform, with the offset applied in local space.
      effectObject = Function.InstantiateChindrenPerfab(effectFab, relativeObject);
      //transform的相对偏移
      effectObject.transform.localPosition = offset;
    }
    else
    {
      Vector3 new_rotation;
      // Unbound effects that reference anything other than an Attacker get an extra 180 degrees
      // about Z.
      if (commandRelative.StartsWith("Attacker"))
      {
        new_rotation = effectFab.transform.rotation.eulerAngles;
      }
      else
      {
        new_rotation = FilmManager.fixVector3(effectFab.transform.rotation.eulerAngles, 0, 0, 180);
      }
      effectObject = Function.InstantiateChindrenPerfab(effectFab, GameObject.Find("Battle").transform);
      effectObject.transform.localScale = new Vector3(1f, 1f, 1f);

      // An initial placement only. Play sets the world position again.
      effectObject.transform.localPosition = FilmManager.GetCommandOffset(relativeObject, offset);
      effectObject.transform.localRotation = Quaternion.Euler(new_rotation);
    }
  }

  /// <summary>
  /// 特效
  /// </summary>
  /// <returns>The effect object.</returns>
  public GameObject GetEffectObject()
  {
    return effectObject;
  }

  public override void Play()
  {
    base.Play();
    if (!binding)
    {
      // Re-placed at play time, because the reference may have moved since the command was parsed.
      effectObject.transform.position = FilmManager.GetCommandOffset(relativeObject, offset);
    }
    Function.SetParticlePlay(effectObject.transform);
  }
  /// <summary>
  /// 销毁
  /// </summary>
  public override void Release()
  {
    base.Release();
    if (effectObject == null)
    {
      return;
    }
    GameObject.Destroy(effectObject);
    // Cleared so GetEffectObject returns null after release.
    effectObject = null;
  }
}


/// <summary>
/// （2015-1-3）临时修改的modle特效
/// </summary>

class FilmModel : FilmBase
{
  private string commandRelative;
  private Vector3 offset;
  private string effectName;
  private bool binding;//标识
  private GameObject effectObject;
  /// <summary>
  /// Each entry holds a time in x and a target alpha in y, in ascending time order.
  /// </summary>
  private Vector2[] modelFades;
  private float alphaBeginTime;
  private float alphaDuration;
  private float alphaBegin = 1f;
  private int alphaNextIndex = -1;

  public FilmModel(Hashtable data)
      : base(data)
  {

    binding = (bool)data["effectBinding"];
    effectName = (string)data["effectName"];

    ArrayList fades = (ArrayList)data["modelFades"];
    modelFades = new Vector2[fades.Count];
    for (int i = 0; i < fades.Count; i++)
    {
      ArrayList fade = (ArrayList)fades[i];
      Vector2 v2 = new Vector2((float)Convert.ToDouble(fade[0]), (float)Convert.ToDouble(fade[1]));
      modelFades[i] = v2;
    }
    commandRelative = (string)data["referenceName"];
    offset = FilmManager.ParseVector((ArrayList)data["referenceOffset"]);

    // Fading starts from alpha 1 at time 0 and moves toward the first keyframe. No keyframes means
    // no fading.
    if (modelFades.Length > 0)
    {
      alphaNextIndex = 0;
      alphaBegin = 1;
      alphaBeginTime = 0;
      alphaDuration = modelFades[alphaNextIndex].x;
    }
    else
    {
      alphaNextIndex = -1;
    }
  }

  public override void Play()
  {
    base.Play();

    if (relativeObject == null)
    {
      relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
    }
    // Unlike FilmEffect, this effect is created at Play time.
    GameObject effectFab = FilmManager.GetInstance().effectObjectHash[effectName];

    if (binding)
    {
      effectObject = Function.InstantiateChindrenPerfab(effectFab, relativeObject);
      //transform的相对偏移
      effectObject.transform.localPosition = offset;
    }
    else
    {
      Vector3 new_rotation;
      if (commandRelative.StartsWith("Attacker"))
      {
        new_rotation = effectFab.transform.rotation.eulerAngles;
      }
      else
      {
        new_rotation = FilmManager.fixVector3(effectFab.transform.rotation.eulerAngles, 0, 0, 180);
      }
      effectObject = Function.InstantiateChindrenPerfab(effectFab, GameObject.Find("Battle").transform);
      effectObject.transform.localScale = new Vector3(1f, 1f, 1f);

      effectObject.transform.localPosition = FilmManager.GetCommandOffset(relativeObject, offset);
      effectObject.transform.localRotation = Quaternion.Euler(new_rotation);
    }
  }

  //每帧调用
  public override void Update()
  {
    base.Update();
    if (alphaNextIndex == -1) return;

    // Example: keyframes (1, 0.5) and (3, 0). At passTime 0.5 the alpha is 0.75. After 1 it snaps
    // to 0.5. At 2 it is 0.25. After 3 it is set to 0 and fading stops.
    if (passTime > modelFades[alphaNextIndex].x)
    {
      if (alphaNextIndex + 1 < modelFades.Length)
      {
        alphaBegin = modelFades[alphaNextIndex].y;
        Function.SetActorAlpha(effectObject, alphaBegin);
        alphaBeginTime = modelFades[alphaNextIndex].x;
        alphaDuration = modelFades[alphaNextIndex + 1].x - modelFades[alphaNextIndex].x;
        alphaNextIndex++;
      }
      else
      {
        Function.SetActorAlpha(effectObject, modelFades[alphaNextIndex].y);
        alphaNextIndex = -1;
      }
    }
    else
    {
      float percentage = (passTime - alphaBeginTime) / (modelFades[alphaNextIndex].x - alphaBeginTime);
      float to = alphaBegin + percentage * (modelFades[alphaNextIndex].y - alphaBegin);
      Function.SetActorAlpha(effectObject, to);
    }
  }

  public override void Release()
  {
    base.Release();
    if (effectObject != null)
    {
      GameObject.Destroy(effectObject);
      effectObject = null;
    }
  }
}
/// <summary>
/// 动画指令
/// </summary>
class FilmAnimate : FilmBase
{
  /// <summary>
  /// 指令中的相对对象/绝对
  /// </summary>
  private string commandActor;
  /// <summary>
  /// 动画的Index
  /// </summary>
  private int animationIndex;

  public FilmAnimate(Hashtable data)
      : base(data)
  {
    commandActor = (string)data["actorName"];
    // A direct cast, so the stored value must already be a boxed int.
    animationIndex = (int)data["animationIndex"];
  }

  public override void Play()
  {
    base.Play();
    //解析指令中的 含变量的 指令的 对象；
    if (actorObject == null)
    {
      actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
    }

    actorObject.PlayActorAnimation(animationIndex, 1f);
  }

  public override void Release()
  {
    base.Release();
  }
}
/// <summary>
/// 角色模仿他人模型并改变动作的指令
/// </summary>
class FilmAvatar : FilmBase
{
  private string commandActor;
  private int movementId;
  private int unchangeMovementId;

  public FilmAvatar(Hashtable data)
      : base(data)
  {
    commandActor = (string)data["actorName"];
    movementId = Convert.ToInt32(data["imitationActor"]);
  }

  public override void Play()
  {
    base.Play();

    if (actorObject == null)
    {
      actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
    }

    // Stores the current movement id so Release can restore the original model.
    unchangeMovementId = actorObject.movementId;
    actorObject.ChangeModel(movementId, true);
  }

  public override void Release()
  {
    base.Release();
    if (actorObject == null)
    {
      return;
    }
    actorObject.ChangeModel(unchangeMovementId, true);
  }
}
/// <summary>
/// 屏幕变暗的效果
/// </summary>
class FilmDarken : FilmBase
{
  private GameObject darken;
  private string darkenTip = string.Empty;

  public FilmDarken(Hashtable data)
      : base(data)
  {
    darkenTip = (string)data["darkenTip"];
  }

  public override void Play()
  {
    base.Play();
    // Pauses the film clock. While paused, Update returns early, so no command advances, this one
    // included, until SetBreak(false) is called.
    FilmManager.GetInstance().SetBreak(true);

    GameObject darkenFab = Assets.Load("UI/UIBattle/FilmDarken", typeof(GameObject), Global.AssetBundleUI) as GameObject;
    GameObject darken_go = Function.InstantiateChindrenPerfab(darkenFab, UIManager.Get<UIBattle>().transform);
    // Shows this command's tip text on the darkening overlay.
    darken_go.transform.Find("txtTip").GetComponent<UIRichText>().text = darkenTip;

    darken = darken_go;
  }

  public override void Release()
  {
    base.Release();
    GameObject.Destroy(darken);
  }
}
