/*
 * Moves the object each frame along a horizontal circle of the given radius around the offsets,
 * bobs it vertically and turns its local yaw to match the angle; Start converts startAngle to
 * radians.
 */
using UnityEngine;

public class CircularMotion : MonoBehaviour
{
    public float startAngle;
    public float radius = 3f;
    public float speed = 1f;
    public float HSpeed =2f;
    public float xOffset;
    public float yOffset;
    public float zOffset;
    public Vector3 StartAngles = Vector3.zero;

    void Start()
    {
        startAngle *= Mathf.Deg2Rad;
    }

    void OnEnable()
    {
        transform.localEulerAngles = StartAngles;
    }
    float curTime = 0;
    Vector3 vec3 = Vector3.zero;
    void Update()
    {
        // curTime advances 0.005 per frame, not per second, and resets to 0 once past pi, so each
        // cycle sweeps speed times pi radians.
        if (curTime < Mathf.PI)
        {
            curTime += 0.005f;
        }
        else
        {
            curTime = 0;
        }
        float angle = startAngle + curTime * speed;
        vec3.x = xOffset + Mathf.Cos(angle) * radius;
        vec3.y = yOffset + Mathf.Sin(curTime * HSpeed);
        vec3.z = zOffset + Mathf.Sin(angle) * radius;
        transform.localPosition = vec3;
        vec3.x = transform.localEulerAngles.x;
        vec3.y = angle * Mathf.Rad2Deg;
        vec3.z = transform.localEulerAngles.z;
        transform.localEulerAngles = vec3;
    }
}
