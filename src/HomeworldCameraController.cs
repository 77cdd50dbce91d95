/*
 * Positions and tweens the main camera for the homeworld scene: DefaultCamera sets field of view
 * and a fixed pose and attaches a world-event UICamera, which Terminate removes again. The move
 * and focus methods tween rotation with TweenRotation and position with iTween. moveHorizontally
 * and resetCameraPos notify the homeworld menus through iTween callbacks sent by method name to
 * the moved object, so renaming moveCallBack or resetCallBack silently drops them.
 * moveHorizontally moves Camera.main, while the other tweens move this gameObject.
 */
using UnityEngine;

public class HomeworldCameraController : MonoBehaviour
{
    //Camera
    public static Vector3 camPos = new Vector3(0f, 9.06f, 37.84f);
    public static Vector3 camRot = new Vector3(9.7f, 180f, 0f);

    //루아에서 호출 되므로 커스텀타입 말고 Vector3  사용
    public static void DefaultCamera()
    {

        Camera.main.fieldOfView = App.mainCameraFOV(23f);

        // The pose is set through the added component's transform, which is the main camera's own
        // transform.
        UICamera worldCam = Camera.main.gameObject.AddComponent<UICamera>();
        worldCam.transform.localPosition = camPos;
        worldCam.transform.localEulerAngles = camRot;
        worldCam.eventType = UICamera.EventType.World;
    }

    public void moveHorizontally(float xOffset)
    {
        // Height and depth come from camPos; only x is replaced by xOffset.
        Vector3 pos = new Vector3(xOffset, camPos.y, camPos.z);

        //초기화.
        moveCallBack();

        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = camRot;
        TweenRotation.Begin(this.gameObject, 0.2f, rot);

        // moveCallBack runs on every tween update and at completion, so the menu boards track the
        // camera throughout the move.
        iTween.MoveTo(Camera.main.gameObject,
            iTween.Hash(
                "time", 0.75f
                , "position", pos
                , "onupdate", "moveCallBack"
                , "oncomplete", "moveCallBack"
                ));
    }

    public void moveCallBack()
    {

        // UIHomeworldMenu takes priority; UIRoleHomeworld is refreshed only when no menu is found.
        UIHomeworldMenu menu = UIManager.Get<UIHomeworldMenu>();
        if (menu != null)
        {
            menu.SetBoard();
        }
        else
        {
            UIRoleHomeworld role = UIManager.Get<UIRoleHomeworld>();
            if (role != null)
            {
                role.SetBoard();
            }
        }
    }

    public void resetCameraPos()
    {
        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = camRot;
        TweenRotation.Begin(this.gameObject, 0.2f, rot);
        // resetCallBack restarts the menu scroll only once the position tween has finished.
        iTween.MoveTo(this.gameObject, iTween.Hash("time", 0.4f,
                                                   "position", camPos,
                                                   "oncomplete", "resetCallBack"));
    }

    public void resetCallBack()
    {

        UIHomeworldMenu menu = UIManager.Get<UIHomeworldMenu>();
        if (menu != null)
        {
            menu.RunScroll();
        }
    }

    public void focusActor(GameObject actor)
    {
        // The target is the actor's position plus a fixed offset, so framing follows the actor
        // while the rotation below is the same for every actor.
        Vector3 pos = actor.transform.position;
        pos.x += 1.2609f;
        pos.y += 7.032675f;
        pos.z += 14.819674f;
        iTween.MoveTo(this.gameObject, iTween.Hash("time", 0.4f, "position", pos));

        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = new Vector3(18.5f, 192.32f, 356.8369f);
        TweenRotation.Begin(this.gameObject, 0.2f, rot);
    }

    // AES 잠금해제에서 사용. start
    public void focusTransformer(GameObject actor)
    {
        Vector3 pos = new Vector3(6.3432f, 12.31176f, 9.890457f);
        iTween.MoveTo(this.gameObject, iTween.Hash("time", 0.4f, "position", pos));

        Quaternion rot = Quaternion.identity;
        rot.eulerAngles = new Vector3(18.5f, 192.32f, 0f);
        TweenRotation.Begin(this.gameObject, 0.2f, rot);
    }
    // AES 잠금해제에서 사용. end
    
    public void Terminate()
    {
        // Only the UICamera on this object is removed, and only while a main camera exists.
        if (Camera.main)
        {
            UICamera worldCam = this.GetComponent<UICamera>();
            if (worldCam != null)
                Destroy(worldCam);
        }
    }
}
