/*
 * Drives the battle camera from EasyTouch gestures: one-finger swipes turn the camera about its
 * vertical axis, and pinches move it along its own view axis toward or away from the target.
 * Subscriptions are added in OnEnable and removed in both OnDisable and OnDestroy, so the handlers
 * run only while the component is enabled. The pinch range is not fixed: its lower bound grows
 * with moveProgress, which On_Swipe derives from how far the camera's yaw has travelled from
 * startMoveY toward endMoveY. The pinch and swipe handlers do nothing unless state is
 * CAMERA_NORMAL.
 */
using UnityEngine;

public class BattleSwipe : MonoBehaviour
{
    public const int CAMERA_NORMAL = 0;
    public const int CAMERA_BATTLE_END = 1;

    /// <summary>
    /// At a moveProgress of 1 the minimum zoom distance rises by this many units.
    /// </summary>
    public const int CAMERA_MOVE_DISTANCE = 20;	// 摄像机移动距离

    private float startMoveY = 0;
    private float endMoveY = 0;
    /// <summary>
    /// Fraction of yaw travel from startMoveY toward endMoveY, set in On_Swipe; it raises the zoom
    /// floor and the swipe-time distance.
    /// </summary>
    private float moveProgress = 0;
    private int state = CAMERA_NORMAL;

    public Transform target = null;

    /// <summary>
    /// Always 15 units above the current floor, so the allowed zoom band slides with moveProgress;
    /// with moveProgress 0.5 the band runs from constZoom + 10 to constZoom + 25.
    /// </summary>
    private float MouseZoomMax
    {
        get { return MouseZoomMin + 15f; }
    }
    private float MouseZoomMin
    {
        get { return this.constZoom + this.moveProgress * CAMERA_MOVE_DISTANCE; }
    }

    private float constZoom = 0.0f;
    private float distance = 0.0f;
    private float y = 0.0f;
    private Vector3 cameraVector = Vector3.zero;
    private Quaternion cameraRotation = Quaternion.identity;
    private Transform followPosition = null;

    public Camera camera = null;
    private float MouseWheelSensitivity = 0.5f;

    private Vector2 oldPosition1 = Vector2.zero;
    private Vector2 oldPosition2 = Vector2.zero;
    private Vector3 lastTouchPositions = Vector3.zero;
    private float speed = 8f;
    private Vector3 beatPosiont = Vector3.zero;
    private Vector3 backTagerPostion = Vector3.zero;

    private void Start()
    {
        this.camera = Camera.main;
        // The scene must contain CameraPos/CameraTarget; otherwise Find returns null and reading
        // transform throws.
        this.target = GameObject.Find("CameraPos/CameraTarget").transform;
    }
    #region event sub & unsub
    private void OnEnable()
    {
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
    }

    private void OnDisable()
    {
        this.UnsubscribeEvent();
    }

    private void OnDestroy()
    {
        this.UnsubscribeEvent();
    }

    /// <summary>
    /// Shared by OnDisable and OnDestroy; removing a handler that is not subscribed does nothing,
    /// so running it twice is harmless.
    /// </summary>
    private void UnsubscribeEvent()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
    }
    #endregion
    private void On_PinchIn(Gesture gesture)
    {
        if (state != CAMERA_NORMAL)
            return;

        // Distance shrinks by the pinch delta times the frame time and is clamped at the current
        // floor.
        float offsetTime = Time.deltaTime * gesture.deltaPinch;
        distance -= offsetTime;
        if (distance <= MouseZoomMin)
        {
            distance = MouseZoomMin;
        }

        // Rotating (0, 0, -distance) by the camera's rotation gives a point that far behind the
        // target along the view axis; only position changes, not rotation.
        Vector3 vec = camera.transform.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
        camera.transform.position = vec;
    }

    private void On_PinchOut(Gesture gesture)
    {
        if (state != CAMERA_NORMAL)
            return; 

        // Mirror of pinch-in: distance grows and is clamped at the current ceiling.
        float offsetTime = Time.deltaTime * gesture.deltaPinch;
        distance += offsetTime;
        if (distance >= MouseZoomMax)
        {
            distance = MouseZoomMax;
        }
  
        Vector3 vec = camera.transform.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
        camera.transform.position = vec;
    }

    private void On_SwipeStart(Gesture gesture)
    {

    }

    private void On_Swipe(Gesture gesture)
    {
        // Swipes EasyTouch cannot classify into a direction are ignored.
        if (gesture.swipe == EasyTouch.SwipeType.Other)
            return;

        if (state != CAMERA_NORMAL)
            return; 

        if (state == CAMERA_NORMAL && gesture.touchCount == 1)
        {
            // This local y hides the field of the same name.
            float y = camera.transform.eulerAngles.y;
            if (gesture.swipe == EasyTouch.SwipeType.Down || gesture.swipe == EasyTouch.SwipeType.Left)
                y += gesture.deltaPosition.x;
            if (gesture.swipe == EasyTouch.SwipeType.Up || gesture.swipe == EasyTouch.SwipeType.Right)
                y += gesture.deltaPosition.x;
            // Yaw is clamped between 180 and cameraRotation's yaw; if that yaw is below 180, the
            // second check wins.
            if (y < 180f)
                y = 180f;
            if (y >= cameraRotation.eulerAngles.y)
                y = cameraRotation.eulerAngles.y;
            
            // Uses the yaw from before this event's rotation, so progress lags by one swipe event;
            // with start 270, end 180 and current 225 it gives (270 − 225) / (270 − 180) = 0.5.
            // Equal start and end would divide by zero, so the previous value is kept then.
            if (startMoveY != endMoveY)
                moveProgress = (startMoveY - camera.transform.eulerAngles.y) / (startMoveY - endMoveY);

            // Only distance is reset to the floor here; the camera is not moved until the next
            // pinch.
            distance = constZoom + moveProgress * CAMERA_MOVE_DISTANCE;

            // Pitch is kept, the clamped yaw applied and roll zeroed.
            camera.transform.rotation = Quaternion.Euler(camera.transform.eulerAngles.x, y, 0);
        }
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        
    }
}
