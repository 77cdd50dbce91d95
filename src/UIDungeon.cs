/*
 * Runs a map screen built on a rotatable ball object whose child points mark dungeons and other
 * features, with screen labels that follow those points. Initialite starts a scene load, and Load
 * then wires up the map, labels and camera, restores the saved camera and ball rotation, and may
 * scroll to a target set by AutoScroll or AutoScrollMaxEnd. Label clicks go through BallTopClick
 * to BallClickHandler, which checks unlock conditions and then opens another screen or shows an
 * alert. EnableFocus and DisableFocus gate touch input through isTouchEvent and save camera state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDungeon : BaseUIDungeon, ITransitionNone {
    public delegate void BallClick(string name);

    /// <summary>
    /// True only between Load and Terminate, so UpdateFriendBossStatus can tell whether the labels
    /// it edits exist.
    /// </summary>
    public static bool isDungeonExit;

    private GameObject mapObj;
    public Ball ball;
    private Transform skyMap;
    private Transform bossMap;
    private Transform oreMap;
    private Transform areanMap;
    private Transform activityMap;
    public bool isTouchEvent;
    private GameObject mode;
    private bool autoUIEffect;
    private int timeId;
    /// <summary>
    /// Sized from the static DUNGEON_COUNT, which is initialized before any instance, so each array
    /// has 12 slots; index i pairs map point "fuben{i}point" with label "fuben{i}".
    /// </summary>
    private Transform[] dungeonMap = new Transform[DUNGEON_COUNT];
    private Transform[] dungeonUI = new Transform[DUNGEON_COUNT];
    /// <summary>
    /// -1 means no pending scroll; Load consumes any other value.
    /// </summary>
    private int autoTargetBuild = -1;

    public static int DUNGEON_COUNT = 12;
    /// <summary>
    /// Clears any pending scroll target, so AutoScroll only takes effect if called after this; the
    /// rest of the setup waits in Load, passed to the scene loader as its callback.
    /// </summary>
    protected override void Initialite() {
        UIBase.homeType = UIBase.HomeButtonType.BATTLE;
        isDungeonExit = false;
        autoTargetBuild = -1;
        UILoading.LoadScene("Scene-qiuxingditu", Load);
    }

    protected override void Terminate() {
        // Unsubscribes first so boss updates stop reaching this screen; rotation and camera
        // (through DisableFocus) are saved while the ball and camera still exist, before the Ball
        // component is destroyed.
        Global.Player.onFriendBossUpdate -= UpdateFriendBossStatus;

        isDungeonExit = false;
        SaveBallRotation();
        DisableFocus();
        ball.DestoryBallTap();
        UnityEngine.Object.Destroy(ball);
        UnityEngine.Object.Destroy(mode);
        mapObj.transform.GetChild(0).gameObject.SetActive(false);
        EasyTouch.instance.autoSelect = false;
        base.Terminate();
    }

    private void Load() {
        // The base setup runs here, after the scene load, rather than in Initialite.
        base.Initialite();

        isDungeonExit = true;
        LoadMap();
        LoadUI();
        EnableFocus();
        EasyTouch.instance.autoSelect = true;
        // In the effect branch the target is cleared inside the callback, because the lambda reads
        // autoTargetBuild when the scroll ends to build the label name; clearing it earlier would
        // look up "fuben-1".
        if (autoTargetBuild != -1) {
            if (autoUIEffect) {
                ball.AutoScroll(autoTargetBuild, () => {
                    string name = "fuben" + autoTargetBuild.ToString();
                    Transform trans = Function.GetChindrenTransform(name, transform);
                    Function.PlayParticle("fuben_jiesuo_01", trans);
                    autoTargetBuild = -1;
                });
            } else {
                ball.AutoScroll(autoTargetBuild, null);
                autoTargetBuild = -1;
            }
        }
        // Paired with the removal in Terminate.
        Global.Player.onFriendBossUpdate += UpdateFriendBossStatus;
    }
    private void LoadMap() {
        if (!AudioManager.IsMusicPlaying("Music_2")) {
            AudioManager.PlayMusic("Music_2");
        }

        mapObj = GameObject.Find("Map");
        mapObj.transform.GetChild(0).gameObject.SetActive(true);
        // A new Ball component is added on each load and destroyed in Terminate.
        ball = mapObj.transform.GetChild(0).gameObject.AddComponent<Ball>();
        bossMap = Function.GetChindrenTransform("qingbaochupoint",ball.transform);
        activityMap = Function.GetChindrenTransform("meiriweituopoint", ball.transform);
        areanMap = Function.GetChindrenTransform("jingjichangpoint", ball.transform);
        oreMap = Function.GetChindrenTransform("suipianzhanpoint", ball.transform);
        skyMap = Function.GetChindrenTransform("tongtiantapoint", ball.transform);
        for (int i = 0 ; i < DUNGEON_COUNT; i++) {
            dungeonMap[i] = Function.GetChindrenTransform("fuben" + i + "point", ball.transform);
        }

        Transform cameraPoint = Function.GetChindrenTransform("camerapoint", ball.transform);

        // Restores the camera saved by SaveCamera, falling back to the camerapoint transform when
        // nothing is saved.
        Vector3 pos = (Vector3)RuntimeConfig.GetObject<UIDungeon>("cameraPos", cameraPoint.position);
        Quaternion euler = (Quaternion)RuntimeConfig.GetObject<UIDungeon>("cameraRotation", cameraPoint.rotation);
        Camera.main.transform.position = pos;
        Camera.main.transform.rotation = euler;
        Camera.main.transform.localScale = Vector3.one;

        Camera.main.fieldOfView = App.mainCameraFOV(15f);
        LoadBallRotation();
    }

    private void LoadUI() {
        UIManager.Open<UIHomeworldProps>();
        for (int i = 0 ; i < DUNGEON_COUNT; i++) {

            dungeonUI[i] = Function.GetChindrenTransform("fuben" + i, transform);


            // Every label starts locked with the "suo" sprite and greyed text; the loop below
            // unlocks the reachable ones.
            UISprite sp = dungeonUI[i].FindChild("icon").GetComponent<UISprite>();
            sp.spriteName = "suo";
            Function.SetGary(dungeonUI[i].FindChild("RichText").transform);
        }

        // Rows whose column 3 is "1"; column 6 is the label index and column 2 the required
        // instance. A group unlocks when that id is 0 or already fought; even indexes 0 to 10 get
        // "baobao", odd ones "jinbi", so unlocked build 5 shows "jinbi".
        List<string[]> info = DataBase.GetTabList("DungeonGroup", 3, "1");
        foreach (string[] ss in info) {
            int build = int.Parse(ss[6]);
            int instanceId = int.Parse(ss[2]);
            UISprite sp = dungeonUI[build].FindChild("icon").GetComponent<UISprite>();
            if (instanceId == 0 || Global.Player.InstancesFighted.ContainsKey(instanceId)) {
                Function.SetGary(dungeonUI[build].FindChild("RichText").transform, false);
                if (build == 0 || build == 2 || build == 4 || build == 6 || build == 8 || build == 10) {
                    sp.spriteName = "baobao";
                }
                else {
                    sp.spriteName = "jinbi";
                }
            }
        }


        UpdateFriendBossStatus();

        // Each button forwards to the ball child of the same name, so button names must match ball
        // children.
        foreach (Transform tran in mUIbtn) {
            UIEventListener.Get(tran.gameObject).onClick = (GameObject go) => {
                BallTopClick(Function.GetChindrenTransform(go.name, ball.transform).gameObject);
            };
        }


        Transform model = Function.GetChindrenTransform("meiriweituo", ball.transform);
        // DayOfWeek gives Sunday as 0; mapping it to 7 yields Monday 1 through Sunday 7 for
        // comparison with column 3.
        int day = Convert.ToInt32(DateTime.Now.DayOfWeek);
        if (day == 0) {
            day = 7;
        }
        List<string[]> times = DataBase.GetTabList("actiontime");
        // Scans from the last row down and stops at the first row for today, so the last matching
        // row wins; index 0 is never checked.
        for (int i = times.Count - 1 ; i > 0 ; i--) {
            string[] s = times[i];
            if (int.Parse(s[3]) == day) {
                int tableTime = int.Parse(s[1]);
                // A nonzero action id leads to an actor model; 0 leaves obj null.
                int actionId = DataBase.SelectWhereInt("action", 4, tableTime);
                GameObject obj = null;
                if (actionId != 0) {
                    string heroid = DataBase.SelectWhere("Heromovement", 2, actionId);
                    obj = Assets.Load("Actor/" + heroid, typeof(GameObject), Global.AssetBundleActor) as GameObject;
                }

                mode = Function.InstantiateChindren(obj, model);
                mode.transform.localScale = new Vector3(0.2f, 0.27f, 0.2f);
                mode.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0));
                mode.transform.localPosition = new Vector3(-0.00600f, -0.13745f, 0.0879f);

                string dialogContent = DataBase.SelectWhere("action", 18, tableTime);
                // For "a;b;c" the split gives three entries and Random.Range with int bounds
                // excludes the upper bound, picking index 0, 1 or 2.
                if (dialogContent.IndexOf(";") > 0) {
                    string[] array = dialogContent.Split(';');
                    dialogContent = array[UnityEngine.Random.Range(0, array.Length)];
                }

                mText.text = dialogContent;
                break;
            }
        }

        // Energy bars are filled only for unlocked features.
        if (Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS)) {
            mQExpBar.MaxValue = Global.Player.BossEnergyMax;
            mQExpBar.Value = Global.Player.BossEnergy;
        }
        if (Global.Player.IsGradOpen(GradOpenType.PIECESOFWAR)) {
            mSExpBar.MaxValue = Global.Player.PKEnergyMax;
            mSExpBar.Value = Global.Player.PKEnergy;
        }
        EnableFocus();
    }
    /// <summary>
    /// Matches the onFriendBossUpdate signature and is also called directly from LoadUI; the badge
    /// shows the boss count and hides at zero.
    /// </summary>
    private void UpdateFriendBossStatus(HttpRequestEvent evt = null, params FriendBoss[] friendBosses) {
        if (isDungeonExit) {
            int num = FriendBoss.GetBossList().Count;
            if (num > 0) {
                mRecordNum.gameObject.SetActive(true);
                mRecordTex.text = num + "";
            }
            else {
                mRecordNum.gameObject.SetActive(false);
            }
        }
    }
    public void AutoScroll(int buildid) {
        autoTargetBuild = buildid;
        autoUIEffect = true;
    }
    /// <summary>
    /// Aims at the build just before the first locked group in table order, with no unlock effect;
    /// if none is locked the target stays 1. First locked build 4 gives 3, while first locked build
    /// 0 gives -1, so Load skips the scroll.
    /// </summary>
    public void AutoScrollMaxEnd() {
        autoUIEffect = false;
        autoTargetBuild = 1;
        List<string[]> info = DataBase.GetTabList("DungeonGroup", 3, "1");
        foreach (string[] ss in info) {
            int build = int.Parse(ss[6]);
            int instanceId = int.Parse(ss[2]);
            if (instanceId != 0 && !Global.Player.InstancesFighted.ContainsKey(instanceId)) {
                autoTargetBuild = build - 1;
                break;
            }
        }
    }
    public void BallTopClick(GameObject go) {
        // Input and ball motion stop at once; navigation runs only after the TaskManager delay,
        // which then stops this object's punch tween.
        iTween.PunchScale(go, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", 0.3f));
        isTouchEvent = false;
        iTween.Stop(ball.gameObject);
        SaveBallRotation();
        AudioManager.PlaySound("UI_SoundNormal1000");
        TaskManager.Timeout(() => {
            BallClickHandler(go.name);
            iTween.Stop(go);
        }, 80);
    }

    public BallClick ballClick;
    /// <summary>
    /// Listeners are notified before any checks; callBack is handed to every alert so it can
    /// restore the focus disabled here, while successful navigation never calls it.
    /// </summary>
    public void BallClickHandler(string name) {
        if (ballClick != null) {
            ballClick(name);
        }
        DisableFocus();
        SaveBallRotation();

        Action callBack = () => { EnableFocus(); };
        if (name == "jingjichang") {
            if (Global.Player.IsGradOpen(GradOpenType.ARENA)) {
                UIManager.Replace<UIDungeon, UIArena>();
            }
            else {
                GradOpenAlert(GradOpenType.ARENA, callBack);
            }
        }
        else if (name == "suipianzhan") {
            if (Global.Player.IsGradOpen(GradOpenType.PIECESOFWAR)) {
                UIManager.Open<UIFormula>();
            }
            else {
                GradOpenAlert(GradOpenType.PIECESOFWAR, callBack);
            }
        }
        else if (name == "meiriweituo") {
            if (Global.Player.IsGradOpen(GradOpenType.ACTIVITYOFDUNGEON)) {
                UIManager.Replace<UIDungeon, UIActivity>();
            }
            else {
                GradOpenAlert(GradOpenType.ACTIVITYOFDUNGEON, callBack);
            }
        }
        else if (name == "tongtianta") {
            if (Global.Player.IsGradOpen(GradOpenType.SKYTOWER)) {
                UIManager.Replace<UIDungeon, UISkyTower>();
            }
            else {
                GradOpenAlert(GradOpenType.SKYTOWER, callBack);
            }
        }
        else if (name == "qingbaochu") {
            if (Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS)) {
                if (FriendBoss.GetBossList().Count > 0) {
                    UIManager.Replace<UIDungeon, UIFriendBoss>();
                }
                else {
                    UIManager.Alert("还没有魔王的消息，去刷副本有可能会碰上魔王", callBack);
                }
            }
            else {
                GradOpenAlert(GradOpenType.FRIENDBOSS, callBack);
            }
        }
        else if (name.StartsWith("fuben")) {
            // "fuben7" gives Substring(5) = "7", so build 7; the first DungeonGroup row with
            // column 6 equal to 7 supplies the instance in column 2 and the group id in column 0.
            int build = int.Parse(name.Substring(name.IndexOf("fuben") + 5));
            Debug.Log("building " + build);
            string[] tmp = DataBase.GetTabList("DungeonGroup", 6, build + "")[0];
            int instanceId = int.Parse(tmp[2]);
            // Two gates in order: the required instance must be fought (id 0 needs none), then the
            // player level must reach column 4 of the group.
            if (!Global.Player.InstancesFighted.ContainsKey(instanceId) && instanceId > 0) {
                string name2 = DataBase.SelectWhere("Dungeon", 1, instanceId);
                UIManager.Alert(String.Format("通关{0}普通本后开放", name2), callBack);
                return;
            }
            int groupId = int.Parse(tmp[0]);
            int level = DataBase.SelectWhereInt("DungeonGroup", 4, groupId);
            if (Global.Player.Level < level) {
                UIManager.Alert(String.Format("您未达到副本组前置等级{0}", level), callBack);
                return;
            }
            UIManager.Replace<UIDungeon, UIDungeonSelect>().Record(build);
        }
    }

    private void GradOpenAlert(GradOpenType type, Action callBack) {
        UIManager.Alert(String.Format("{0}后开放", Global.Player.GetGradOpenDesc(type)), callBack);
    }

    public void EnableFocus() {
        // Acts only when the ball exists and touch is off; removing the old timer first leaves one
        // pending enable, which switches touch on after the delay.
        if (ball != null && !isTouchEvent) {
            LoadBallRotation();
            RefreshText();
            TaskManager.Remove(ref timeId);
            timeId = TaskManager.Timeout(() => {
                TaskManager.Remove(ref timeId);
                isTouchEvent = true;
            }, 150);
        }
    }
    public void DisableFocus() {
        // Cancelling the timer stops an earlier EnableFocus from switching touch back on.
        SaveCamera();
        TaskManager.Remove(ref timeId);
        isTouchEvent = false;
    }

    public void RefreshText() {
        if (dungeonUI != null) {
            for (int i = 0; i < DUNGEON_COUNT; i++) {
                // Dungeon labels sit 2 units below their map points.
                updateText(new Vector3(dungeonMap[i].position.x, dungeonMap[i].position.y - 2, dungeonMap[i].position.z), dungeonUI[i]);
            }

            updateText(bossMap.position, mQingbaochu);
            updateText(skyMap.position, mTongtianta);
            updateText(areanMap.position, mJingjichang);
            updateText(oreMap.position, mSuipianzhan);
            updateText(activityMap.position, mMeiriweituo);
            // The speech label is placed 11 units below and 2 units back in z from the activity
            // point.
            Vector3 activityMapPosition = new Vector3(activityMap.position.x, activityMap.position.y - 11, activityMap.position.z - 2);
            updateText(activityMapPosition, mSpeak);

        }
    }

    private void updateText(Vector3 map, Transform ui) {
        // Labels farther than 150 units from the camera are hidden; the saved local z is restored
        // so only x and y follow the projection.
        if (Vector3.Distance(Camera.main.transform.position, map) < 150) {
            ui.gameObject.SetActive(true);
            float z = ui.localPosition.z;
            ui.position = Function.WorldPointToUIPoint(map);
            ui.localPosition = new Vector3(ui.localPosition.x, ui.localPosition.y, z);
        }
        else {
            ui.gameObject.SetActive(false);
        }
    }

    public void SaveCamera() {
        // Skipped when there is no main camera, leaving the previous saved values.
        if (Camera.main != null) {
            RuntimeConfig.Set<UIDungeon>("cameraPos", Camera.main.transform.position);
            RuntimeConfig.Set<UIDungeon>("cameraRotation", Camera.main.transform.rotation);
        }
    }

    public void SaveBallRotation() {
        // Only the z angle is stored because LoadBallRotation rebuilds the rotation about z alone,
        // defaulting to 35 degrees.
        PlayerPrefsX.SetFloat("ballz", this.ball.transform.rotation.eulerAngles.z);
    }
    public void LoadBallRotation() {
        float z = PlayerPrefsX.GetFloat("ballz", 35);
        this.ball.transform.rotation = Quaternion.Euler(new Vector3(0, 0, z));
    }

    protected override void ButtonClickHandler(GameObject go) {
        // After base handling, the home button closes this screen and opens UIHomeworldMenu.
        base.ButtonClickHandler(go);
        if (go == mBtnHome.gameObject) {
            UIManager.Close(this);
            UIManager.Open<UIHomeworldMenu>();
        }
    }
}
