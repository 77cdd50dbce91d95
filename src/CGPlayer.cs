/*
 * Plays a scripted cutscene of fifteen shots, each a delegate in actionList that places
 * characters, the camera and effects, and registers callbacks keyed to ticks. PlayCG runs the
 * first shot and enables the component. FixedUpdate then counts ticks in beginFrame and fires any
 * callback or sound keyed to the current tick. Each shot's last callback calls CGProcess, which
 * clears the event map, runs the next shot's delegate, reloads that shot's sounds from the
 * CGSoundConfig table and advances actionIndex. Characters spawned in one shot are kept in fields
 * and reused by later shots, so the shots must run in order; after the last one CGProcess hands
 * over to CGEnd.
 */
using System;
using System.Collections.Generic;

using UnityEngine;




public class CGPlayer : MonoBehaviour
{
#region listener
    /// <summary>
    /// One delegate per shot, indexed by actionIndex. Its length is also the end condition checked
    /// in CGProcess, so it must match the slots InitCG fills (0 to 14).
    /// </summary>
    Action[] actionList = new Action[15];
#endregion

    /// <summary>
    /// Index of the next shot CGProcess will run. It is incremented only after the shot's delegate
    /// has registered its events, so while a shot plays it already points one past that shot.
    /// </summary>
    int actionIndex;

    /// <summary>
    /// Tick counter that FixedUpdate reads and then increments. Each shot calls ResetFrameToZero,
    /// so its event ticks count from the start of that shot.
    /// </summary>
    int beginFrame;

    /// <summary>
    /// Callbacks of the current shot, keyed by tick number after RegisterEvent's conversion.
    /// CGProcess clears it before each shot's delegate refills it.
    /// </summary>
    Dictionary<int,Action> cgRegisterMap = new Dictionary<int,Action>();
    /// <summary>
    /// Sound names of the current shot, keyed by the frame value from CGSoundConfig exactly as
    /// read. Unlike cgRegisterMap, these keys are not converted.
    /// </summary>
    Dictionary<int,string> cgSoundMap = new Dictionary<int,string>();
    /// <summary>
    /// Root found by name in Start. CreateRole parents under it by default, and CGEnd destroys it
    /// together with everything parented beneath it.
    /// </summary>
    Transform CGTransform;

    Camera _camera;

    /// <summary>
    /// Shaken by ShakeMap and switched off and back on during shot 13.
    /// </summary>
    GameObject map;

    /// <summary>
    /// Character references created by one shot and moved, animated or retextured by later shots,
    /// so a shot depends on the earlier shot that spawned its characters having run.
    /// </summary>
    GameObject tailande;
    GameObject shouren;

    GameObject candy;

    GameObject shengqishi_arm;
    GameObject shengqishi;

    GameObject shouren_arm;

    GameObject shengqishi_foot;

    GameObject xiongmaoren;

    /// <summary>
    /// Effect spawned in shot 10 with a 13 second lifetime and moved again in shots 11 and 13, so
    /// it is kept in a field rather than a local.
    /// </summary>
    GameObject fightEffect;
    /// <summary>
    /// Disabling first keeps FixedUpdate from ticking before PlayCG. InitCG must fill actionList
    /// before anything can call CGProcess. CGTransform must be found before InitScene, because
    /// CreateRole parents under it.
    /// </summary>
    void Start(){
        enabled = false;
        InitCG();
        actionIndex = 0;
        CGTransform = GameObject.Find("CG").transform;
        InitScene();
        map = GameObject.Find("Map");
    }

    static Action ji;
    static Action jj;
    /// <summary>
    /// frame takes beginFrame's value before the increment, so the first tick after
    /// ResetFrameToZero handles frame 0. Only exact matches fire: a tick with no entry does
    /// nothing, and each tick fires at most one callback per shot.
    /// </summary>
    void FixedUpdate() {
        int frame = beginFrame++;
        if(cgRegisterMap.ContainsKey(frame)){
            Debug.Log("已执行" + frame);
            // When the callback is a shot's closing CGProcess call, this map is cleared and
            // refilled with the next shot's events during the call, and beginFrame goes back to 0.
            cgRegisterMap[frame]();
        }
        // Sounds are matched against the same tick number as events, so the frame column in
        // CGSoundConfig is read as a tick count here.
        if(cgSoundMap.ContainsKey(frame)){
            AudioManager.PlaySound(cgSoundMap[frame]);
        }
    }

    /// <summary>
    /// CGProcess runs shot 0 here, registering its events and resetting beginFrame before the
    /// component is enabled, so the first FixedUpdate finds tick 0 ready. The UI stays locked until
    /// CGEnd unlocks it.
    /// </summary>
    public void PlayCG(){
        UIManager.Lock();
        CGProcess();
        Camera.main.nearClipPlane = 0.01f;
        Camera.main.fieldOfView = App.mainCameraFOV(23);
        enabled = true;
    }

    /// <summary>
    /// Reached only from CGProcess once actionIndex has passed the last shot. Disabling the
    /// component stops further ticks, and destroying the CG root removes the roles and effects
    /// spawned under it.
    /// </summary>
    private void CGEnd(){
        UIManager.Unlock();
        Debug.Log("end");
        enabled = false;
        Camera.main.nearClipPlane = 0.3f;
        UIManager.Get<UICreateUser>().CGEnd();
        GameObject.Destroy(CGTransform.gameObject);
    }

    void ResetFrameToZero(){
        beginFrame = 0;
    }

    /// <summary>
    /// The event map is cleared before the shot's delegate runs, because the delegate fills it. The
    /// sound map is rebuilt afterwards from the table. Rows are matched on column 1 against
    /// actionIndex + 1, so the table numbers shots from 1. While actionList[2] runs, rows with 3 in
    /// column 1 are taken; column 2 gives the tick and column 3 the sound name. int.Parse throws on
    /// a cell that is not an integer.
    /// </summary>
    void CGProcess(){
        Debug.Log(actionIndex + " " + actionList.Length);
        // After actionList[14] has run, actionIndex is 15, so the next call ends the cutscene
        // instead of indexing past the array.
        if(actionIndex >= actionList.Length){
            CGEnd();
            return;
        }
            Debug.Log(actionIndex);
        cgRegisterMap.Clear();
        actionList[actionIndex]();
        cgSoundMap.Clear();
        List<string[]> tabList = DataBase.GetTabList("CGSoundConfig");
        for(int i = 0; i < tabList.Count; i++){
            if(int.Parse(tabList[i][1]) == actionIndex + 1 )RegisterSoundEvent(int.Parse(tabList[i][2]),tabList[i][3]);
        }
        actionIndex++;
    }

    /// <summary>
    /// Scales a frame number by 20/30 and rounds down. Frame 100 gives 66.67, stored as tick 66;
    /// frame 13 gives 8.67, stored as 8. Neighbouring frames can fall on one tick (0 and 1 both
    /// give 0). The first registration keeps that tick and later ones are dropped silently. Apart
    /// from that, registration order does not matter, because events fire by tick number alone.
    /// </summary>
    void RegisterEvent(int frame,Action action){
        int updateFrameTime = Mathf.FloorToInt( (float)Convert.ToDouble(frame) / 30f * 20f); 
        if(cgRegisterMap.ContainsKey(updateFrameTime)){
            return;
        }
        cgRegisterMap[updateFrameTime] = action;
    }

    /// <summary>
    /// The frame is stored unconverted. On a duplicate frame the first sound wins, which is the
    /// earliest matching row in the table.
    /// </summary>
    void RegisterSoundEvent(int frame,string soundName){
        if(cgSoundMap.ContainsKey(frame)){
            return;
        }
        cgSoundMap[frame] = soundName;
    }

    //角色名字必须完整---
    GameObject CreateRole(string name,Transform parent = null){
        // Loads the prefab from the CG folder of the battle asset bundle and instantiates it under
        // parent, or under the CG root when parent is null. Either way, the instance is destroyed
        // with the root in CGEnd.
        GameObject obj = null;
        GameObject gameObj = Assets.Load("CG/"+ name,typeof(GameObject),Global.AssetBundleBattle) as GameObject;
        if(parent == null){
            obj = Function.InstantiateChindrenPerfab(gameObj,CGTransform);
        }else{
            obj = Function.InstantiateChindrenPerfab(gameObj,parent);
        }
        return obj;
    }

    /// <summary>
    /// Loads the effect from the effect bundle, instantiates it under parent and schedules its
    /// destruction after durationTime seconds. The returned reference is only usable until then.
    /// Callers that reposition it do so at once, in coordinates local to the parent.
    /// </summary>
    GameObject CreateParticle(string name,Transform parent,float durationTime){
        GameObject partcicleObj = Assets.Load("Effect/" + name,typeof(GameObject),Global.AssetBundleEffect) as GameObject;
        GameObject effectObj =  Function.InstantiateChindrenPerfab(partcicleObj,parent);
        GameObject.Destroy(effectObj,durationTime);
        Function.SetParticlePlay(effectObj.transform);
        return effectObj;
    }

    /// <summary>
    /// Resolves the parent by child name under target, so an effect can be attached to a named
    /// point or bone of a character, such as its footsteps bone.
    /// </summary>
    GameObject CreateParticle(string name,Transform target,string targetName,float durationTime){
        Transform parent = Function.GetChindrenTransform(targetName,target);
        return CreateParticle(name,parent,durationTime);
    }

    /// <summary>
    /// Stopping first clears whatever clip was running, then CrossFade brings in the named clip.
    /// The object must carry an Animation component that has that clip.
    /// </summary>
    void PlayAnimation(GameObject go,string clipName){
        Animation anim = go.GetComponent<Animation>();
        anim.Stop();
        anim.CrossFade(clipName);
    }

    void StopAnimation(GameObject go){
        Animation anim = go.GetComponent<Animation>();
        anim.Stop();
    }

    /// <summary>
    /// bodyName is resolved with Transform.Find, which looks below go by path, and a missing child
    /// makes this a no-op. Reading materials gives this renderer its own material instances, so the
    /// swap affects only this character. Every call in the shots uses material slot 0.
    /// </summary>
    void ChangeTexture(GameObject go,string bodyName,int materialIndex,string textureName){
        Transform body = go.transform.Find(bodyName);
        if(body != null){
            SkinnedMeshRenderer bodySkin = body.GetComponent<SkinnedMeshRenderer>();
            Material mat = bodySkin.materials[materialIndex];
            mat.mainTexture = Assets.Load("CG/Textures/"+textureName,typeof(Texture),Global.AssetBundleBattle) as Texture;
        }
    }

    /// <summary>
    /// Reparenting is followed by resetting scale, rotation and position to identity. Callers then
    /// use ChangeTransformLocal to place the object relative to its new parent.
    /// </summary>
    void ChangeParent(Transform target,Transform parent){
        target.parent = parent;
        target.transform.localScale = new Vector3(1,1,1);
        target.transform.localRotation = Quaternion.Euler(Vector3.zero);
        target.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Starts position and rotation tweens of equal length at the same time. They run over the
    /// following frames, so the object reaches the target only after time seconds.
    /// </summary>
    void MoveTransformLocal(GameObject go,Vector3 targetPosition,Vector3 targetRotate,float time = 0.4f){
        iTween.MoveTo (go, targetPosition, time);
        iTween.RotateTo (go, targetRotate, time);
    }

    /// <summary>
    /// Forcing unit scale also undoes a previous HideFormCamera on the same object.
    /// </summary>
    void ChangeTransformLocal(GameObject go,Vector3 targetPosition,Vector3 targetRotate){
        go.transform.localPosition = targetPosition;
        go.transform.localRotation = Quaternion.Euler( targetRotate);
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// World-space variant, used to cut the main camera to each shot's view. It also forces unit
    /// scale.
    /// </summary>
    void ChangeTransformGlobal(GameObject go,Vector3 targetPosition,Vector3 targetRotate){
        go.transform.position = targetPosition;
        go.transform.rotation = Quaternion.Euler( targetRotate);
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Same as the overload above but with an explicit scale, such as 0.65 for the candy, or zero
    /// in HideFormCamera.
    /// </summary>
    void ChangeTransformLocal(GameObject go,Vector3 targetPosition,Vector3 targetRotate, Vector3 targetScale){
        go.transform.localPosition = targetPosition;
        go.transform.localRotation = Quaternion.Euler( targetRotate);
        go.transform.localScale = targetScale;
    }

    void ChangeTransformGlobal(GameObject go,Vector3 targetPosition,Vector3 targetRotate, Vector3 targetScale){
        go.transform.position = targetPosition;
        go.transform.rotation = Quaternion.Euler( targetRotate);
        go.transform.localScale = targetScale;
    }

    //隐藏物体
    void HideFormCamera(GameObject go){
        // The object stays active and its field reference stays valid. Zero scale at the parent's
        // origin only makes it invisible, and a later placement with non-zero scale brings it
        // back. For example, shengqishi_arm is collapsed in shot 3 and placed again at unit scale
        // in shot 9.
        ChangeTransformLocal(go,Vector3.zero,Vector3.zero,Vector3.zero);
    }

    /// <summary>
    /// Deactivates the transform that Function.GetChindrenTransform returns for name under trans. A
    /// null result leaves everything as it was.
    /// </summary>
    void HideTransform(Transform trans,string name){
        Transform target = Function.GetChindrenTransform(name,trans);
        if(target != null){
            target.gameObject.SetActive(false);
        }

    }

    //变换可见性
    void ToggleObjectShow(GameObject go){
        // Flips the object's own active flag, so two calls cancel out. Shot 13 switches the map
        // off at frame 67 and back on at frame 107.
        go.gameObject.SetActive(!go.activeSelf);
    }

    /// <summary>
    /// Each repeat shakes the map by an amount of (0.8, 0.5, 0) for shakeTime seconds. Spacing and
    /// repeat count are whatever TaskManager.Interval makes of interval and count; shot 10 passes
    /// 23, 200 and 0.2.
    /// </summary>
    void ShakeMap(int count,int interval,float shakeTime){
        TaskManager.Interval(()=>{
            iTween.ShakePosition(map,new Vector3(0.8f,0.5f,0),shakeTime);
        },interval,count);
    }

    void ShakeBall(){
        // The ball is looked up by name on every call, so it must exist and be active when the
        // event fires, because GameObject.Find skips inactive objects.
        GameObject ball = GameObject.Find("ball");
        iTween.ShakePosition(ball,new Vector3(0.8f,0.5f,0),0.3f);
    }

    void RotationBall(){
        GameObject ball = GameObject.Find("ball");
        // Starts a relative 2 second rotation of the ball about its x axis, on top of its current
        // rotation.
        iTween.RotateBy(ball,new Vector3(-60f,0,0),2f);
    }

    /// <summary>
    /// Read through Camera.main on every access, so it follows whichever camera is the main one
    /// when an event fires.
    /// </summary>
    GameObject camera{
        get{
            return Camera.main.gameObject; 
        }
    }


    /// <summary>
    /// Sets up the opening view before PlayCG: spawns tailande idling at her start position and
    /// starts tweening the camera to the first shot's view over 0.4 seconds.
    /// </summary>
    void InitScene(){
        tailande = CreateRole("tailande");
        PlayAnimation(tailande,"Idle");
        ChangeTransformLocal(tailande,new Vector3(-1.802985f ,0.1f,2.291958f),new Vector3(0,0,0));
        MoveTransformLocal(camera,new Vector3(-4.185212f,3.307889f,17.76643f),new Vector3(2.656919f,180,-5.094364e-14f),0.4f);
    }

    /// <summary>
    /// Only stores the fifteen shot delegates; none runs until CGProcess invokes it. Each one
    /// resets the tick counter, registers its frame events, and registers a last event that calls
    /// CGProcess to move on. A shot's length is therefore the frame of its last event: 100 for shot
    /// 0, stored as tick 66.
    /// </summary>
    void InitCG(){
        actionList[0] = delegate() {
            ResetFrameToZero();
            // Frame 0 sets the shot's starting state and fires on the first tick after the shot
            // begins.
            RegisterEvent(0,delegate() {
                UIManager.Get<UICreateUser>().HideTaiLanDeTalk();
                PlayAnimation(tailande,"set01");
            });

            RegisterEvent(9,delegate() {
                ChangeTexture(tailande,"face",0,"tailande0_eyes-closed");
            });

            RegisterEvent(13,delegate() {
                ChangeTexture(tailande,"face",0,"tailande0_normal");
            });

            RegisterEvent(34,delegate() {
                ChangeTexture(tailande,"face",0,"tailande0_eyes-closed");
            });

            RegisterEvent(38,delegate() {
                ChangeTexture(tailande,"face",0,"tailande0_normal");
            });

            // The candy spawns on a point under tailande, so it moves with her until frame 85
            // reparents it to shouren.
            RegisterEvent(65,delegate() {
                Transform dangaodian = Function.GetChindrenTransform("set01_point0",tailande.transform);
                candy = CreateRole("candy",dangaodian);
                ChangeTransformLocal(candy,new Vector3(-0.06729206f , -0.03238984f , 0.04477995f),new Vector3(10.20001f ,46.90001f, 348.7614f));
                ChangeTexture(tailande,"face",0,"tailande0_happy");
            });

            RegisterEvent(75,delegate() {
                shouren = CreateRole("shouren");
                ChangeTransformLocal(shouren,new Vector3(3.625338f ,0f , 6.357203f),new Vector3(0, 0,0));
                PlayAnimation(shouren,"set01");
                CreateParticle("jingtou01_dust",shouren.transform,"Bip01 Footsteps",2.6f);
            });

            // Uses shouren, created at frame 75 of this same shot. Frame 75 maps to tick 50 and
            // frame 85 to tick 56, so shouren exists by the time this fires.
            RegisterEvent(85,delegate() {
                Transform parent = Function.GetChindrenTransform("set02_point0",shouren.transform);
                ChangeParent(candy.transform,parent);
                ChangeTransformLocal(candy,new Vector3(0.39f,0.09f,0),new Vector3(349.53f,180.49f,31.8f));
            });

            RegisterEvent(87,delegate() {
                UIManager.Get<UICreateUser>().RotationCreatePanel();
            });

            // Closing event: CGProcess runs the next shot from inside FixedUpdate, within this
            // same tick.
            RegisterEvent(100,delegate() {
                CGProcess();
            });
        };


        actionList[1] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                GameObject effectObj = CreateParticle("jingtou02_suduxian",CGTransform,2);
                ChangeTransformLocal(effectObj,new Vector3(-98.39779f,22.9733f,-1.919085f),new Vector3(3.485456f ,179.8993f, 350.2323f),new Vector3(1,1,1));
                RotationBall();
                ChangeTransformLocal(shouren,new Vector3(-97.87933f , 20.09504f,2.287638f),new Vector3(6.670107e-08f,354.1984f,357.4072f));
                ChangeTransformLocal(tailande,new Vector3(-93.38482f,20.53306f,-5.721833f),new Vector3(2.134434e-07f,344.3881f,352.2149f));
                ChangeTransformGlobal(camera,new Vector3(-97.60249f ,19.14918f,13.95184f),new Vector3(346.4691f,182.8687f,349.9694f));
                PlayAnimation(shouren,"set02");
                PlayAnimation(tailande,"set02");
            });


            RegisterEvent(48,delegate() {
                shengqishi_arm = CreateRole("shengqishi_arm");
                ChangeTransformLocal(shengqishi_arm,new Vector3(-105.4007f,19.27275f,10.46075f),new Vector3(25.9702f,0f,0f));
                PlayAnimation(shengqishi_arm,"set02");
            });


            RegisterEvent(51,delegate() {
                // Moving the candy back under the CG root makes the following placement relative
                // to that root.
                ChangeParent(candy.transform,CGTransform);
                ChangeTransformLocal(candy,new Vector3(-100.425f,19.77794f,3.408749f),new Vector3(0f,0f,0f));
                PlayAnimation(candy,"set02");
            });

            RegisterEvent(54,delegate() {
                GameObject effectObj = CreateParticle("jingtou02_zadidust",CGTransform,2.6f);
                ChangeTransformLocal(effectObj,new Vector3(-97.98005f,19.42125f,10.07754f),new Vector3(19.84662f ,0f,0f),new Vector3(1,1,1));
                ShakeBall();
             });

            RegisterEvent(80,delegate() {
                CGProcess();
            });
        };


        actionList[2] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTransformLocal(candy,new Vector3(-10.00051f,1.694149f,7.549294f),new Vector3(0,0,0),new Vector3(0.65f,0.65f,0.65f));
                 ChangeTransformGlobal(camera,new Vector3(-9.285338f ,2.110317f,11.01012f),new Vector3(1.001791e-05f,180,1.001791e-05f),new Vector3(1f,1f,1f));
            });

            RegisterEvent(5,delegate() {
                PlayAnimation(candy,"set03");
            });


            RegisterEvent(23,delegate() {
                ChangeTransformLocal(shengqishi_arm,new Vector3(-12.35051f,0.4157066f,7.388987f),new Vector3(0,0,0),new Vector3(1,1,1));
                PlayAnimation(shengqishi_arm,"set03");
            });

            RegisterEvent(40,delegate() {
                CGProcess();
            });
        };



        actionList[3] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                GameObject effectObj = CreateParticle("jingtou04_jingguang",CGTransform,2f);
                ChangeTransformLocal(effectObj,new Vector3(-11.19077f ,2.846331f,-1.854532f),new Vector3(0,0,0),new Vector3(1,1,1));

                // shengqishi_arm is collapsed rather than destroyed, because later shots place and
                // hide it again.
                HideFormCamera(shengqishi_arm);
                StopAnimation(candy);
                // shengqishi is created here, and every later shot up to 14 moves, animates or
                // retextures it.
                shengqishi = CreateRole("shengqishi");
                Transform point = Function.GetChindrenTransform("set10_point0",shengqishi.transform);
                ChangeParent(candy.transform,point);
                ChangeTransformLocal(candy,new Vector3(-0.1172795f,0.07385663f,-0.2999225f),new Vector3(305.0769f,82.67758f,94.77157f),new Vector3(1,1,1));
                ChangeTexture(shengqishi,"face",0,"shengqishi0_happy");
                ChangeTransformLocal(shengqishi,new Vector3(-12.46248f , 0.04210949f,1.828192f),new Vector3(0,0,0),new Vector3(1,1,1));
                ChangeTransformGlobal(camera,new Vector3(-11.70211f ,2.003186f,8.53059f),new Vector3(1.001791e-05f,180,1.001791e-05f),new Vector3(1f,1f,1f));
                PlayAnimation(shengqishi,"set04");
            });

            RegisterEvent(18,delegate() {
                ChangeTransformLocal(shouren,new Vector3(-6.000224f,-0.3660036f,3.625181f),new Vector3(6.670107e-08f,354.1984f,357.4072f),new Vector3(1,1,1));
                PlayAnimation(shouren,"set04");
            });

            RegisterEvent(42,delegate() {
                CGProcess();
            });
        };

        actionList[4] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                // Detaching before collapsing puts the candy's zero-scale origin at the CG root
                // rather than under shengqishi's set10_point0.
                ChangeParent(candy.transform,CGTransform);
                HideFormCamera(candy);
                ChangeTexture(shengqishi,"face",0,"shengqishi0_kongju");
                ChangeTransformLocal(shengqishi,new Vector3(-25.55939f,0.09871173f,-2.617809f),new Vector3(0f , 349.4753f,0f),new Vector3(1,1,1));
                ChangeTransformLocal(shouren,new Vector3(-23.9349f,0.04106327f,-2.544475f),new Vector3(357.426f,257.2895f,0.311782f),new Vector3(1,1,1));
                ChangeTransformGlobal(camera,new Vector3(-25.09254f ,2.693487f,11.8364f),new Vector3(3.206689f,180,1.003362e-05f),new Vector3(1f,1f,1f));
                PlayAnimation(shengqishi,"set05");
                PlayAnimation(shouren,"set05");
            });

            // Frame 100 maps to tick 66 and the closing frame 146 to tick 97.
            RegisterEvent(100,delegate() {
                CreateParticle("jingtou06_dalian",shouren.transform,"set09_point0",2);
            });

            RegisterEvent(146,delegate() {
                CGProcess();
            });
        };



        actionList[5] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                shouren_arm = CreateRole("shouren_arm");
                ChangeTransformLocal(shouren_arm,new Vector3(-22.06598f,-1.898794f,2.941595f),new Vector3(0,268.697f,0),new Vector3(1,1,1));
                ChangeTransformLocal(shouren,new Vector3(8.249009f,0,4.470348e-07f),new Vector3(0f,270,0f));
                ChangeTransformLocal(shengqishi,new Vector3(-20.77271f ,-0.7278035f,0.4683183f),new Vector3(0f , 292.4013f,0f),new Vector3(1,1,1));
                ChangeTransformGlobal(camera,new Vector3(-25.09212f ,1.482583f,2.495593f),new Vector3(357.6183f,116.0798f,346.0164f),new Vector3(1f,1f,1f));
                PlayAnimation(shouren_arm,"set06");
                PlayAnimation(shengqishi,"set06");
            });

            RegisterEvent(5,delegate() {
                CreateParticle("jingtou06_dalian",shengqishi.transform,"set06_point0",2);
            });

            // Shots 5 and 6 both close at frame 9, which maps to tick 6, making them the shortest
            // shots.
            RegisterEvent(9,delegate() {
                CGProcess();
            });
        };


        actionList[6] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                shengqishi_foot = CreateRole("shengqishi_foot");
                ChangeTransformLocal(shouren,new Vector3(-25.23871f,0.2401932f,-2.252507f),new Vector3(357.4793f,277.7463f,359.3929f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(shengqishi_foot,new Vector3(-26.78352f ,0.1192489f,-2.083234f),new Vector3(0f,279.0544f,0.0f),new Vector3(1f,1f,1f));
                ChangeTransformGlobal(camera,new Vector3(-26.93067f ,1.196975f,-1.352525f),new Vector3(4.641541f ,115.226f,353.057f),new Vector3(1f,1f,1f));
                PlayAnimation(shouren,"set07");
                PlayAnimation(shengqishi_foot,"set07");
            });

             RegisterEvent(5,delegate() {
                CreateParticle("jingtou06_dalian",shouren.transform,"set07_point0",2);
            });
            RegisterEvent(9,delegate() {
                CGProcess();
            });
        };


        actionList[7] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_normal");
                HideFormCamera(shengqishi_foot);
                ChangeTransformLocal(shouren,new Vector3(-24.35555f ,0.2010968f,-2.40359f) ,new Vector3(358.272f ,312.4229f,358.0667f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(shengqishi,new Vector3(-28.38771f,-0.3530161f,0.7220404f),new Vector3(0f,335.3537f,0f),new Vector3(1f,1f,1f));
                ChangeTransformGlobal(camera,new Vector3(-30.83179f ,1.865378f,7.452765f),new Vector3(353.6086f ,150.3839f,344.5243f),new Vector3(1f,1f,1f));
                PlayAnimation(shouren,"set08");
                PlayAnimation(shengqishi,"set08");
            });

            RegisterEvent(4,delegate() {
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_surprised");
            });

            // This empty callback still occupies tick 8 of the shot. Any other event whose frame
            // also maps to 8 would be dropped.
            RegisterEvent(12,delegate() {
                
            });

            RegisterEvent(18,delegate() {
                CGProcess();
            });
        };


        actionList[8] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_happy");
                PlayAnimation(shouren,"set09");
                PlayAnimation(shengqishi,"set09");
            });

            RegisterEvent(72,delegate() {
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_wrath");
            });

            RegisterEvent(96,delegate() {
                // Attaches to shouren's set09_point0, the same point shot 4 uses at its frame 100.
                CreateParticle("jingtou06_dalian",shouren.transform,"set09_point0",2);

            });

            RegisterEvent(103,delegate() {
                CGProcess();
            });
        };


        actionList[9] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                GameObject effectObj = CreateParticle("jingtou10_yanjingmaohuo",CGTransform,2.24f);
                ChangeTransformLocal(effectObj,new Vector3(-21.39846f ,2.922333f,-4.568433f),new Vector3(0,303.9699f,0),new Vector3(1,1,1));
                HideFormCamera(shengqishi);
                ChangeTransformLocal(shouren,new Vector3(-24.34527f ,-0.1666575f,-2.30792f),new Vector3(357.5828f ,285.4197f,359.0618f),new Vector3(1f,1f,1f));
                ChangeTransformGlobal(camera,new Vector3(-29.17969f,2.495293f,1.921256f),new Vector3(359.0294f ,131.2313f,0.4931074f),new Vector3(1f,1f,1f));
                PlayAnimation(shouren,"set10");
                ChangeTransformLocal(shengqishi_arm,new Vector3(-26.94423f ,0.1353374f,-0.2270531f),new Vector3(0f,309.8575f,0),new Vector3(1,1,1));
                PlayAnimation(shengqishi_arm,"set10");
            });

            RegisterEvent(56,delegate() {
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_normal");
            });

            RegisterEvent(95,delegate() {
                CGProcess();
            });
        };



        actionList[10] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_fear");
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_normal");
                StopAnimation(candy);
                HideFormCamera(shouren_arm);
                HideFormCamera(shengqishi_arm);
                ChangeParent(candy.transform,CGTransform);
                ChangeTransformLocal(candy,new Vector3(-20.4577f , 0.276012f,5.445744f),new Vector3(275.5725f ,170.0228f,42.99361f),new Vector3(0.65f,0.65f,0.65f));
                ChangeTransformGlobal(camera,new Vector3(-24.14765f ,0.9647399f,9.659532f),new Vector3(356.7802f ,153.6418f, 0.08975867f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(shouren,new Vector3(-20.55819f ,-0.04065269f,-3.339323f),new Vector3(1.090078f ,19.045f,357.6474f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(shengqishi,new Vector3(-19.04162f ,-0.01527905f,0.9915403f),new Vector3(0 ,10.93045f,0),new Vector3(1,1,1));
                PlayAnimation(shengqishi,"set11");
                PlayAnimation(shouren,"set11");
            });

            RegisterEvent(14,delegate() {
                // Registered before frame 12, but firing order follows ticks only: frame 14 maps
                // to tick 9 and frame 12 to tick 8, so the texture swap fires first.
                MoveTransformLocal(camera,new Vector3(-21.79422f ,0.8902714f,10.59669f),new Vector3(355.0985f ,166.1837f,359.3885f),0.7f);
            });


            RegisterEvent(12,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_eat");
            });



            RegisterEvent(78,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_cool");
                GameObject effectObj = CreateParticle("jingtou11_guangxiao",shengqishi.transform,"set11_point0",3);
                ChangeTransformLocal(effectObj,new Vector3(-0.7972527f,-1.801032e-08f,0.3784583f),new Vector3(0,0,0),new Vector3(1,1,1));

                GameObject effectObj2 = CreateParticle("jingtou11_taoxin",shengqishi.transform,"set06_point0",2.8f);
                ChangeTransformLocal(effectObj2,new Vector3(0.9678019f ,0.3445519f,0.5563481f),new Vector3(270f,0,0),new Vector3(1,1,1));
            });

            // Frame 74 maps to tick 49, so this 4 second camera move starts before the frame 78
            // event at tick 52.
            RegisterEvent(74,delegate() {
                MoveTransformLocal(camera,new Vector3(-30.46506f,0.03548784f,7.33103f),new Vector3(348.5183f ,107.305f,357.1077f),4f);
            });
            RegisterEvent(85,delegate() {
                HideFormCamera(candy);
            });


            RegisterEvent(175,delegate() {
                ShakeMap(23,200,0.2f);
            });

            RegisterEvent(180,delegate() {
                // Created with a 13 second lifetime, counted from this event.
                fightEffect = CreateParticle("jingtou12_dajia",CGTransform,13);
                ChangeTransformLocal(fightEffect,new Vector3(-20.04247f ,-1.23712f,7.455833f),new Vector3(0,0,0),new Vector3(1,1,1));
            });

            RegisterEvent(234,delegate() {
                CGProcess();
            });
        };


        actionList[11] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                // Toggled here and again at frame 80. The placement below applies 0.65 scale,
                // which undoes the zero scale from shot 10.
                ToggleObjectShow(candy);
                ChangeTransformLocal(fightEffect,new Vector3(-25.80606f ,-0.2567995f,4.855728f),new Vector3(0,0,0),new Vector3(1,1,1));
                ChangeTransformLocal(candy,new Vector3(-24.97785f ,0.241509f,4.636142f),new Vector3(0f ,356.234f,0f),new Vector3(0.65f,0.65f,0.65f));
                ChangeTransformGlobal(camera,new Vector3(-29.17969f,2.495293f,1.921256f),new Vector3(22.11002f , 52.62911f,0.1658076f),new Vector3(1f,1f,1f));
            });

            RegisterEvent(49,delegate() {
                PlayAnimation(candy,"set12");
            });

            RegisterEvent(80,delegate() {
                ToggleObjectShow(candy);
            });

            RegisterEvent(85,delegate() {
                MoveTransformLocal(camera,new Vector3(-29.17969f,2.495293f,1.921256f),new Vector3(29.01613f ,115.2898f,356.653f),1.7f);
            });

            RegisterEvent(99,delegate() {
                // xiongmaoren is created here and used again in shots 12 to 14.
                xiongmaoren = CreateRole("xiongmaoren");
                ChangeTransformLocal(xiongmaoren,new Vector3(-25.84567f,0.2446451f,-1.286605f),new Vector3(0,345.7084f,0),new Vector3(1,1,1));
            });
            RegisterEvent(105,delegate() {
                PlayAnimation(xiongmaoren,"set12");
            });

            RegisterEvent(154,delegate() {
                CGProcess();
            });
        };

        actionList[12] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {

                ChangeTexture(xiongmaoren,"face",0,"nvxiongmaoren0_smile");
                HideFormCamera(shouren);
                HideFormCamera(shengqishi_arm);
                // The candy is attached to xiongmaoren's set13_point0, so the placement below is
                // relative to that point.
                Transform point = Function.GetChindrenTransform("set13_point0",xiongmaoren.transform);
                ChangeParent(candy.transform,point);
                ChangeTransformLocal(candy,new Vector3(0.2226283f,-0.3708045f,6.765941f),new Vector3(358.4201f,3.371184f,232.3272f),new Vector3(1,1,1));
                ChangeTransformLocal(xiongmaoren,new Vector3(-25.84567f,0.2446451f,-1.286605f),new Vector3(0,345.7084f,0),new Vector3(1,1,1));
                PlayAnimation(xiongmaoren,"set13");
                ChangeTransformGlobal(camera,new Vector3(-30.78879f ,2.102912f,2.662864f),new Vector3(357.3669f,125.3147f,3.700623f),new Vector3(1f,1f,1f));
            });

            RegisterEvent(58,delegate() {
                ChangeTexture(xiongmaoren,"face",0,"nvxiongmaoren0_eat");
            });

            RegisterEvent(75,delegate() {
                ChangeTexture(xiongmaoren,"face",0,"nvxiongmaoren0_mouth");
                // Deactivates the child named skinarmor under the candy; if there is none, nothing
                // changes.
                HideTransform(candy.transform,"skinarmor");
                ChangeTransformLocal(candy,new Vector3(-4.085575f,2.62248f,4.640403f),new Vector3(332.7991f,319.2147f,237.8968f),new Vector3(1f,1f,1f));
            });

            RegisterEvent(108,delegate() {
                PlayAnimation(candy,"set13");
                ChangeTransformLocal(candy,new Vector3(-0.1475182f , 0.264971f,0.1065773f),new Vector3(24.20739f,335.6346f,332.7688f),new Vector3(1f,1f,1f));
            });

            RegisterEvent(120,delegate() {
                CGProcess();
            });
        };


        actionList[13] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTransformLocal(fightEffect,new Vector3(-24.94496f ,0.1050532f,-4.809674f),new Vector3(0,0,0),new Vector3(1,1,1));
                HideFormCamera(xiongmaoren);
                ChangeTexture(shengqishi,"face",0,"shengqishi0_fear");
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_normal");
                ChangeTransformLocal(shouren,new Vector3(-28.12124f,-0.8810402f , -4.707868f),new Vector3(1.777814f , 37.46768f , 358.1124f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(shengqishi,new Vector3(-21.48937f,-0.808771f,-3.467607f),new Vector3(359.9845f,30.67721f ,0.2522156f),new Vector3(1f,1f,1f));
                ChangeTransformGlobal(camera,new Vector3(-27.78566f ,4.054444f,1.90146f),new Vector3(355.8599f ,155.6338f,1.866587f),new Vector3(1f,1f,1f));
                // Detaches the candy from xiongmaoren, which this shot collapses to zero scale.
                // Left as a child, the candy would inherit that zero scale and stay invisible when
                // frame 107 places it.
                ChangeParent(candy.transform,CGTransform);
            });

            RegisterEvent(60,delegate() {
                PlayAnimation(shengqishi,"set14");
                PlayAnimation(shouren,"set14");
            });

            RegisterEvent(67,delegate() {
                // Map off at frame 67 (tick 44), back on at frame 107 (tick 71).
                ToggleObjectShow(map);
                GameObject effectObj = CreateParticle("jingtou14_shandian",CGTransform,5);
                ChangeTransformLocal(effectObj,new Vector3(-24.26865f,13.4636f , -23.23183f),new Vector3(306.5401f ,62.6635f,356.5544f),new Vector3(1,1,1));
            });
            // Frame 88 maps to tick 58, after the frame 76 event below at tick 50, despite the
            // registration order.
            RegisterEvent(88,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_cry");
            });
            RegisterEvent(76,delegate() {
                GameObject effectObj = CreateParticle("jingtou14_shandian",CGTransform,5);
                ChangeTransformLocal(effectObj,new Vector3(-15.18699f,13.42589f , -11.85437f),new Vector3(355.0543f ,39.31067f,359.6718f),new Vector3(1,1,1));
            });
            RegisterEvent(98,delegate() {
                ChangeTexture(shouren,"skinbody",0,"shourenzhanshi0_cry");
            });


            RegisterEvent(107,delegate() {
                ToggleObjectShow(map);
                ChangeTransformLocal(candy,new Vector3(-26.47134f ,4.313642f,0.5408424f),new Vector3(0f , 31.21649f,0f),new Vector3(0.65f,0.65f,0.65f));
                PlayAnimation(candy,"set14");
            });

            RegisterEvent(135,delegate() {
                CGProcess();
            });
        };



        // Last shot: its closing event is the final CGProcess call.
        actionList[14] = delegate() {
            ResetFrameToZero();
            RegisterEvent(0,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_fear");
                ChangeTransformLocal(shouren,new Vector3(-28.12765f , 0.156305f,-4.105443f),new Vector3(0.7258574f ,10.44522f,357.5108f),new Vector3(1f,1f,1f));
                ChangeTransformLocal(xiongmaoren,new Vector3(-25.0904f,0.2446451f,-2.972357f),new Vector3(0,8.762247f,0),new Vector3(1,1,1));
                ChangeTransformLocal(shengqishi,new Vector3(-22.86725f , 0.2489803f,-4.643607f),new Vector3(0,11.88776f,0),new Vector3(1,1,1));
                ChangeTransformGlobal(camera,new Vector3(-27.39551f ,2.411174f , 11.90573f),new Vector3(0.1036711f , 174.8794f,0.1241253f),new Vector3(1f,1f,1f));
                PlayAnimation(shouren,"set15");
                PlayAnimation(xiongmaoren,"set15");
                PlayAnimation(shengqishi,"set15");
            });
            RegisterEvent(11,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_eat");
            });
            RegisterEvent(36,delegate() {
                ChangeTexture(shengqishi,"face",0,"shengqishi0_happy");
            });



            // Frame 200 maps to tick 133. CGProcess then finds actionIndex at 15 and ends the
            // cutscene through CGEnd.
            RegisterEvent(200,delegate() {
                CGProcess();
            });
        };
    }
}
