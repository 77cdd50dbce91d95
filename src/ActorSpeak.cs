/*
 * Holds this object at 16x scale over the screen position of the transform passed to SetTransform,
 * updated every frame.
 */
using UnityEngine;

public class ActorSpeak : UnityEngine.MonoBehaviour
{
    Transform ActorTransform;
    public void SetTransform(Transform t)
    {
        ActorTransform = t;
        transform.localScale = new Vector3(16f,16f,1f);
    }

    void Update()
    {
        if (ActorTransform != null)
        {
            var d = Camera.mainCamera.WorldToScreenPoint(ActorTransform.transform.position);
            // Subtracting half the screen size makes the point relative to the screen centre.
            transform.localPosition = new Vector3(d.x - Screen.width/2 -25f, d.y - Screen.height/2 + 50f,0);
        }
    }
}
