/*
 * Plays the self camp machine's deform sequence for the current battle record, then ends the
 * record. Execute branches on IsShowMachineDeformMovie. When it is true, Execute hides the scene
 * through ToggleDarkenCamera and flies the main camera along the "Machine" iTween path while it
 * looks at a helper object. It also queues the effects, the deform animation and the cleanup on
 * TaskManager timers, all counted from the call. When it is false, Execute only calls
 * StartMachineDeform, which schedules End itself after the slowed animation length. Both routes
 * finish in End, which calls BattleGlobe.BattleRecordEnd.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// GetInstance creates one shared instance lazily, and Release clears it so the next GetInstance
/// builds a new one.
/// </summary>
public class BattleRecordProcessMechineProfom : IBattleRecordProcess, IBattleInstance
{
    private static BattleRecordProcessMechineProfom instance;
    private static Action mr;

    public BattleRecordProcessMechineProfom()
    {

    }

    public static BattleRecordProcessMechineProfom GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleRecordProcessMechineProfom();
        }

        return instance;
    }

    /// <summary>
    /// True only when the current dungeon asks for the deform movie and the self camp is 1.
    /// ToggleDarkenCamera checks it again and returns at once when it is false.
    /// </summary>
    private bool IsShowMachineDeformMovie
    {
        get
        {

            return BattleGlobe.GetInstance().dungeon.GetCurrDungeonNeedShowMachineDeform() && BattleGlobe.GetInstance().battleRecord.self_camp == 1;
        }
    }
    public void Execute()
    {
        if (IsShowMachineDeformMovie)
        {
            ActorBattle machine = BattleGlobe.GetInstance().GetCampMachineActorBattle(BattleGlobe.GetInstance().battleRecord.self_camp);

            // The level picks which pair of table entries and which banner text are used. Only
            // levels 1 and 2 are handled here.
            int deformLevel = BattleGlobe.GetInstance().battleRecord.machineDeformLevel;
            
            string[] lookTargetDeformStartPos = null;

            string[] lookLookTargetDeformEndPos = null;

            if (deformLevel == 1)
            {
                // Each entry is looked up by this machine's heroId, trimmed and split on ';'. The
                // first three parts are parsed below as x, y and z, and float.Parse throws if a
                // part is not a number or if fewer than three parts exist.
                lookTargetDeformStartPos = DataBase.SelectWhere("MachinePet", 15, machine.battleData.heroId).Trim().Split(';');

                lookLookTargetDeformEndPos = DataBase.SelectWhere("MachinePet", 16, machine.battleData.heroId).Trim().Split(';');

                UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.MACHINE, UIUpgradeEffect.EffectText.MACHINEDEFORM1); 
            }
            else if (deformLevel == 2)
            {
                lookTargetDeformStartPos =DataBase.SelectWhere("MachinePet", 17, machine.battleData.heroId).Trim().Split(';');

                lookLookTargetDeformEndPos = DataBase.SelectWhere("MachinePet", 18, machine.battleData.heroId).Trim().Split(';');
       
                UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.MACHINE, UIUpgradeEffect.EffectText.MACHINEDEFORM2);
     
            }

            // The start vector becomes the helper's local position under the machine.
            Vector3 machinPoint = new Vector3(float.Parse(lookTargetDeformStartPos[0]), float.Parse(lookTargetDeformStartPos[1]), float.Parse(lookTargetDeformStartPos[2]));
           
            // The end vector is an offset. At 1500 ms it is added to the helper's world position,
            // and the helper then moves there over 4 s, so the camera's look point drifts while it
            // flies.
            Vector3 lookTargetDeformEndPos = new Vector3(float.Parse(lookLookTargetDeformEndPos[0]), float.Parse(lookLookTargetDeformEndPos[1]), float.Parse(lookLookTargetDeformEndPos[2]));
       
            // Hiding must come first. It calls RememberCameraTransform before the camera tween
            // starts, and the matching ToggleDarkenCamera(true) in the 5500 ms cleanup calls
            // RestoreCameraTransform.
            ToggleDarkenCamera(false);

            // The model is turned to 90 degrees yaw for the movie and set back to zero in the 5500
            // ms cleanup.
            machine.Model.transform.localEulerAngles = new Vector3(0, 90, 0);

            // The camera keeps looking at this helper. It is parented to the machine, so its local
            // position is set in the machine's frame.
            GameObject lookTarget = new GameObject(); 
    
            lookTarget.transform.parent = machine.transform;

            lookTarget.transform.localPosition = machinPoint;

            lookTarget.transform.localEulerAngles = Vector3.zero;

            lookTarget.transform.localScale = Vector3.one;

            // The stored path points are offsets, and adding the model's world position moves the
            // whole path to where the machine stands. For example, a point (0, 2, -5) with the
            // model at (3, 0, 1) becomes (3, 2, -4).
            Vector3[] beginPath = iTweenPath.GetPath("Machine");

            Vector3[] path = new Vector3[beginPath.Length];

            Vector3 modelPos = machine.Model.transform.position;   

            for(int i =0; i<beginPath.Length;i++){
                path[i] = beginPath[i] + modelPos;
            }

            // This effect is attached to the machine and played at 1500 ms. It is destroyed in the
            // cleanup.
            GameObject effectModel = Assets.Load("Effect/jixieshoubianshen_01", typeof(GameObject), Global.AssetBundleEffect) as GameObject;

            /*机甲变身动作特效*/
            GameObject effect = Function.InstantiateChindrenPerfab(effectModel, machine.transform);

            // One prefab is spawned four times under the "Battle" object, and each copy is placed
            // at a fixed offset from the model position.
            GameObject CenterEffectModel = Assets.Load("Effect/jixieshoubianshen_02", typeof(GameObject), Global.AssetBundleEffect) as GameObject;

            GameObject parent = GameObject.Find("Battle");

            GameObject effect1 = Function.InstantiateChindrenPerfab(CenterEffectModel,parent.transform);

            GameObject effect2 = Function.InstantiateChindrenPerfab(CenterEffectModel, parent.transform);

            GameObject effect3 = Function.InstantiateChindrenPerfab(CenterEffectModel, parent.transform);

            GameObject effect4 = Function.InstantiateChindrenPerfab(CenterEffectModel, parent.transform);

            effect1.transform.localPosition = new Vector3(10.01604f, 8.342756f, -0.6046338f) + modelPos;

            effect2.transform.localPosition = new Vector3(7.143141f, 6.825337f, 9.224361f) + modelPos;

            effect3.transform.localPosition = new Vector3(6.114629f, 5.887588f, 18.57755f) + modelPos;

            effect4.transform.localPosition = new Vector3(-6.822884f, 3.369594f, 10.16733f) + modelPos;

            // The timeline is counted from this call. At 1500 ms the machine effect plays, the
            // deform animation starts and the helper starts moving. The four centre effects follow
            // 300, 700, 900 and 1150 ms later, which is 1800, 2200, 2400 and 2650 ms.
            TaskManager.Timeout(() => {

                /*特效爆发*/
                Function.SetParticlePlay(effect.transform);

                // The argument is false because this sequence calls End itself in the 5500 ms
                // cleanup, so StartMachineDeform must not schedule a second End.
                StartMachineDeform(false);

                /*注视目标移动到机甲的节点*/
                iTween.MoveTo(lookTarget.gameObject, lookTarget.transform.position + lookTargetDeformEndPos, 4f);

                TaskManager.Timeout(() =>
                {
                    Function.SetParticlePlay(effect1.transform); 
                }, 300);

                TaskManager.Timeout(() => { 

                    Function.SetParticlePlay(effect2.transform);
                
                }, 700);

                TaskManager.Timeout(() => {

                    Function.SetParticlePlay(effect3.transform);

                }, 900);

                TaskManager.Timeout(() => {

                    Function.SetParticlePlay(effect4.transform);

                }, 1150);

            }, 1500);
            // The camera flies for 5 s along the shifted path with expo easing, looking at the
            // helper the whole time. With movetopath false, no extra segment is built from the
            // camera's current position to the first path point.
            Hashtable hash = new Hashtable();

            hash.Add("path", path);
        
            hash.Add("easeType",iTween.EaseType.easeInOutExpo);

            hash.Add("movetopath",false);

            hash.Add("looktarget", lookTarget.transform);

            hash.Add("time",5f);

            iTween.MoveTo(Camera.main.gameObject, hash);

            // The ending banner shows at 3900 ms, before the 5 s flight is over.
            TaskManager.Timeout(() => {
                UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.MACHINE, UIUpgradeEffect.EffectText.MACHINEDEFORMEND);
            }, 3900);

            // The cleanup runs at 5500 ms, after the 5 s flight. It destroys all five effects and
            // the helper, stops any tween left on the camera, shows the scene again and resets the
            // model rotation. End is called last.
            TaskManager.Timeout(() => {

                GameObject.Destroy(effect);

                GameObject.Destroy(effect1);

                GameObject.Destroy(effect2);

                GameObject.Destroy(effect3);

                GameObject.Destroy(effect4);

                GameObject.Destroy(lookTarget);

                iTween.Stop(Camera.main.gameObject);

                ToggleDarkenCamera(true);

                machine.Model.transform.localEulerAngles = Vector3.zero;

                End();

            }, 5500);
              
        }
        else
        {

            // With no movie, StartMachineDeform(true) plays the animation and schedules End on its
            // own.
            StartMachineDeform(true);

        }     
    }

    /// <summary>
    /// Hides the scene when isShow is false and shows it when isShow is true. This covers the map,
    /// the renderers of non-empty player heroes and living enemy heroes in slots 0–4, the hero UI
    /// and camera control. Hiding stores the camera transform and sets the field of view through
    /// App.mainCameraFOV(50). Showing restores the transform and uses App.mainCameraFOV(23). Calls
    /// are meant to come in pairs, false first and then true.
    /// </summary>
    private void ToggleDarkenCamera(bool isShow)
    {
        if (!IsShowMachineDeformMovie)
        {
           return;
        }
        BattleGlobe.GetInstance().mapScript.gameObject.SetActive(isShow);
        for (int i = 0; i < 5; i++)
        {
            BattleData playerData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(1, i);
            if (!playerData.IsEmpty)
            {
                MeshRenderer[] meshRenders = playerData.actorBattle.Model.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer meshRender in meshRenders)
                {
                    meshRender.enabled = isShow;
                }
                SkinnedMeshRenderer[] skinnedMeshRenders = playerData.actorBattle.Model.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skinnedMeshRender in skinnedMeshRenders)
                {
                    skinnedMeshRender.enabled = isShow;
                }

            }

            BattleData enemyData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);
            // Dead enemies are skipped, so their renderers are not changed in either direction.
            if (!enemyData.IsEmpty && !enemyData.isActorDeath)
            {
                MeshRenderer[] meshRenders = enemyData.actorBattle.Model.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer meshRender in meshRenders)
                {
                    meshRender.enabled = isShow;
                }
                SkinnedMeshRenderer[] skinnedMeshRenders = enemyData.actorBattle.Model.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skinnedMeshRender in skinnedMeshRenders)
                {
                    skinnedMeshRender.enabled = isShow;
                }
            }
        }

        UIManager.Get<UIBattle>().ToggleHeroUIShow(isShow);
        BattleCameraController.GetInstance().SetCameraOpreate(isShow);
        
        if (isShow)
        {
            BattleCameraController.GetInstance().RestoreCameraTransform();
            Camera.main.fieldOfView = App.mainCameraFOV(23);
        }
        else
        {
            BattleCameraController.GetInstance().RememberCameraTransform();
            Camera.main.fieldOfView = App.mainCameraFOV(50);
        }
    }

    /// <summary>
    /// Plays the machine's special movement at 0.7 speed and raises the machine to the recorded
    /// deform level. The clip name is taken from the movement table row of the machine's movement
    /// id. With autoEnd set, End is scheduled after the slowed length; for example, a 2.1 s clip at
    /// 0.7 speed gives 3 s, which is 3000 ms.
    /// </summary>
    private void StartMachineDeform(bool autoEnd)
    {
        ActorBattle machine = BattleGlobe.GetInstance().GetCampMachineActorBattle(BattleGlobe.GetInstance().battleRecord.self_camp);

        string[] movementRaw = DataBase.SelectWhere("Heromovement", machine.battleData.GetHeroMovementId());

        // This entry of the movement row is used as the clip name in the Animation component
        // below.
        string animationName = movementRaw[15];

        machine.PlayActorAnimation(DB.HEROMOVEMENT_SPECIAL1);

        Animation anim = machine.Model.GetComponentInChildren<Animation>();

        anim[animationName].speed = 0.7f;

        // Dividing by the speed gives the real play time. A lower speed makes the clip last
        // longer.
        float aniLength = anim[animationName].length / anim[animationName].speed;

        machine.SetMachinLevel(BattleGlobe.GetInstance().battleRecord.machineDeformLevel);

        // movementId is read from battleData only after SetMachinLevel has run.
        machine.movementId = machine.battleData.GetHeroMovementId();

        if (autoEnd)
        {
            TaskManager.Timeout(() =>
            {
                End();

            }, Convert.ToInt32(aniLength * 1000));
        } 
    }

    /// <summary>
    /// Finishes the record through BattleGlobe.BattleRecordEnd. Both the movie cleanup and the
    /// autoEnd timer call this.
    /// </summary>
    public void End()
    {
        ActorBattle machine = BattleGlobe.GetInstance().GetCampMachineActorBattle(BattleGlobe.GetInstance().battleRecord.self_camp);
    
        BattleGlobe.GetInstance().BattleRecordEnd();
    }


    public void Release()
    {
        instance = null;
    }
}
