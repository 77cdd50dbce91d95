/*
 * Drives the main battle camera as an orbit around a scene target, and a single operate flag turns
 * all its gestures on or off. Start snaps the camera to the "CameraPos" marker through Init, then
 * routes EasyTouch drags and pinches into yaw and distance changes; OnDestroy undoes that
 * EasyTouch setup. Drags keep yaw between 180 and the marker's yaw, and the allowed zoom band
 * slides outward as the camera turns toward 180. MoveCamera takes control away for a scripted
 * fly-in toward an actor, and Remember/RestoreCameraTransform save and put back one pose around
 * such shots.
 */
using UnityEngine;
using System.Collections;

public class BattleCameraController : MonoBehaviour, IBattleInstance
{
    //用于可视范围改变
    public const int CAMERA_NORMAL = 0;
    //端游中是战斗结束:磨砂效果
    public const int CAMERA_BATTLE_END = 1;
    //最远可以拉远的距离
    public const int CAMERA_MOVE_DISTANCE = 20;


    /// <summary>
    /// startMoveY and endMoveY are the two yaw ends that moveProgress maps onto 0 and 1; Init sets
    /// both.
    /// </summary>
    private float startMoveY;
    private float endMoveY;
    /// <summary>
    /// 0 at the starting yaw and 1 at yaw 180; it shifts the zoom band outward by up to
    /// CAMERA_MOVE_DISTANCE units.
    /// </summary>
    private float moveProgress = 0;
    private Transform target = null;
    private float constZoom = 0;
    /// <summary>
    /// The band is 15 units wide above MouseZoomMin; e.g. constZoom 30 and moveProgress 0.5 give a
    /// band from 40 to 55.
    /// </summary>
    private float MouseZoomMax
    {
        get { return MouseZoomMin + 15f; }
    }
    private float MouseZoomMin
    {
        get { return constZoom + moveProgress * CAMERA_MOVE_DISTANCE; }
    }
    /// <summary>
    /// Current orbit radius from the target; each drag overwrites it and each pinch nudges it.
    /// </summary>
    private float distance = 0;
    private float y = 0;
    private Transform followPosition;
    private static BattleCameraController instance;
    private Vector3 cameraVector = Vector3.zero;
    private Quaternion cameraRotation = Quaternion.identity;

    /// <summary>
    /// Unity's bool check on instance also treats a destroyed component as missing, so a fresh
    /// component is added to the main camera after Release.
    /// </summary>
    public static BattleCameraController GetInstance()
    {
        if (!instance)
        {
            instance = Camera.main.gameObject.AddComponent<BattleCameraController>();
        }
        return instance;
    }

    public void Release()
    {
        // Destroying the component runs OnDestroy, which unhooks the touch handlers.
        Destroy(instance);
        instance = null;
    }

    void Start()
    {
        Init();
        
        // Hands the UI camera and the UI layer mask to EasyTouch's NGUI mode, adding the camera
        // only once.
        Camera cam_gui = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
        if(cam_gui != null)
        {
            EasyTouch.instance.enabledNGuiMode = true;
            if (!EasyTouch.instance.nGUICameras.Contains(cam_gui))
            {
                EasyTouch.instance.nGUICameras.Add(cam_gui);
            }
            EasyTouch.instance.nGUILayers = 1 << LayerMask.NameToLayer("UI");
        }
        // These are static events, so the handlers stay attached until UnsubscribeEvent runs from
        // OnDestroy.
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        // Resets EasyTouch's NGUI settings as a whole, clearing every registered NGUI camera, not
        // only the one added in Start.
        EasyTouch.instance.enabledNGuiMode = false;
    EasyTouch.instance.nGUILayers = 0;
    EasyTouch.instance.nGUICameras.Clear();
    EasyTouch.On_TouchDown -= On_TouchDown;
    EasyTouch.On_PinchIn -= On_PinchIn;
    EasyTouch.On_PinchOut -= On_PinchOut;
    }

    Vector2 oldPosition1 = Vector2.zero;
    Vector2 oldPosition2 = Vector2.zero;
    Vector3 lastTouchPositions = Vector3.zero;
    float speed = 8f;
    Vector3 beatPosiont = Vector3.zero;

    void On_TouchDown(Gesture gesture)
    {
        if (!canOpreate) return;
        // Single-finger drags turn the camera using whichever axis moved more, at 0.3 degrees per
        // unit; e.g. deltaPosition (10, -4) adds 3 degrees.
        if (gesture.touchCount == 1)
        {
            float currentY = transform.eulerAngles.y;

            if (Mathf.Abs(gesture.deltaPosition.x) > Mathf.Abs(gesture.deltaPosition.y))
            {
                currentY += (gesture.deltaPosition.x * 0.3f);
            }
            else
            {
                currentY += (gesture.deltaPosition.y * 0.3f);
            }

            // Yaw is held no lower than 180 and no higher than the marker's yaw.
            if (currentY < 180)
            {
                currentY = 180;
            }
            if (currentY >= cameraRotation.eulerAngles.y)
            {
                currentY = cameraRotation.eulerAngles.y;
            }

            // Progress uses the yaw from before this drag is applied, and distance is rebuilt from
            // it, so a drag discards any pinch zoom. Example: if startMoveY is 270, yaw 225 gives
            // progress 0.5 and distance constZoom + 10.
            moveProgress = (startMoveY - transform.eulerAngles.y) / (startMoveY - endMoveY);
            distance = constZoom + moveProgress * CAMERA_MOVE_DISTANCE;
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, currentY, 0);
            transform.position = transform.rotation * new Vector3(0, 0, -distance) + target.position;
        }
    }

    void On_PinchIn(Gesture gesture)
    {
        if (!canOpreate) return;
        // Pinch-in moves the camera away by deltaPinch scaled by frame time, capped at
        // MouseZoomMax, staying on its current view ray.
        float delta = (Time.deltaTime * gesture.deltaPinch);
        distance += delta;
        if (distance >= MouseZoomMax)
        {
            distance = MouseZoomMax;
        }
        Vector3 tempP = transform.rotation * new Vector3(0, 0, -distance) + target.position;
        transform.position = tempP;
    }

    void On_PinchOut(Gesture gesture)
    {
        if (!canOpreate) return;
        // Pinch-out moves the camera closer, never nearer than MouseZoomMin, which follows the
        // current moveProgress.
        float delta = (Time.deltaTime * gesture.deltaPinch);
        distance -= delta;
        if (distance <= MouseZoomMin)
        {
            distance = MouseZoomMin;
        }
        Vector3 tempP = transform.rotation * new Vector3(0, 0, -distance) + target.position;
        transform.position = tempP;
    }

    /// <summary>
    /// 初始化方法
    /// 创建摄像机部件 
    /// </summary>
    private void Init()
    {
        // Init must run before any gesture, since it sets the target, constZoom and the yaw bounds
        // that the handlers read.
        cameraVector = GameObject.Find("CameraPos").transform.position;
        cameraRotation = GameObject.Find("CameraPos").transform.rotation;
        transform.position = cameraVector;
        transform.rotation = cameraRotation;
        camera.fieldOfView = App.mainCameraFOV(23.0f);
        target = GameObject.Find("CameraPos/CameraTarget").transform;
        transform.LookAt(target);
        Vector3 angles = transform.eulerAngles;
        y = angles.y;
        Quaternion rotation = transform.rotation;
        // The measured distance becomes constZoom, the base of the zoom band; the repositioning
        // below keeps the camera at that distance along its view ray.
        distance = Vector3.Distance(transform.position, target.position);
        constZoom = distance;
        Vector3 tempP = rotation * new Vector3(0, 0, -distance) + target.position;
        transform.rotation = rotation;
        transform.position = tempP;

        backTagerPostion = target.position;

        // startMoveY is the yaw after LookAt, which can differ from the marker yaw used as the
        // drag's upper clamp.
        startMoveY = angles.y;
        endMoveY = 180;
    }

    Vector3 backTagerPostion = Vector3.zero;

    bool canOpreate = true;

    public void SetCameraOpreate(bool op)
    {
        canOpreate = op;
    }

    /// <summary>
    /// 移动摄像机推近角色展示
    /// 推近展示金色以上英雄战败动画
    /// </summary>
    /// <param name="actorBattle">展示的角色.</param>
    public void MoveCamera(ActorBattle actorBattle, System.Action callBack)
    {
        // Gestures stay off after the fly-in; only SetCameraOpreate(true) turns them back on.
        SetCameraOpreate(false);
        Vector3[] cameraPath = new Vector3[3];
        cameraPath[0] = Camera.main.transform.position;

        Quaternion modelRotation = actorBattle.transform.rotation;
        Vector3 modelPosition = actorBattle.transform.position;
        modelPosition = new Vector3(modelPosition.x, modelPosition.y, modelPosition.z - 2.5f);
        // The end point sits 18 units from the shifted model position along the model's back axis,
        // turned by a fixed (10, 0, -10) rotation. The middle point is that end moved by (+4, 0,
        // +8) in world space, since subtracting back and left adds +z and +x.
        Vector3 cameraPath2 = modelPosition - Quaternion.Euler(new Vector3(10, 0, -10)) * modelRotation * Vector3.back * 18;
        Vector3 cameraPath1 = cameraPath2 - Vector3.back * 8 - Vector3.left * 4;
        cameraPath[1] = cameraPath1;
        cameraPath[2] = cameraPath2;
        Vector3 cameraLooktarget = modelPosition + (Vector3.up * 2);

        // iTween runs the three points linearly over 1.2 s while facing a point 2 units above the
        // model; the 1200 ms timeout calls back as that time ends.
        Hashtable hash = new Hashtable();
        hash.Add("path", cameraPath);
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("movetopath", false);
        hash.Add("looktarget", cameraLooktarget);
        hash.Add("time", 1.2f);

        iTween.MoveTo(gameObject, hash);

        TaskManager.Timeout(()=>{
            if(callBack != null)
            {
                callBack();
            }
        },1200,false);
    }
    /// <summary>
    /// 记住原始状态
    /// </summary>
    public void RememberCameraTransform()
    {
        // Only one pose is kept; a second call overwrites the first.
        oldPostion = transform.position;
        oldRotation = transform.rotation;
    }
    Vector3 oldPostion;
    Quaternion oldRotation;
    /// <summary>
    /// 摄像机复位
    /// </summary>
    public void RestoreCameraTransform()
    {
        transform.position = oldPostion;
        transform.rotation = oldRotation;
    }
}
