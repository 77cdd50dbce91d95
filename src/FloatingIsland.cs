using UnityEngine;

public class FloatingIsland : MonoBehaviour
{
    private float StartY;
    public float ParamY = 2F;
    // Use this for initialization
    void Start()
    {
        // The base height is captured once here. The object bobs ±ParamY around it with a period
        // of 2π seconds.
        StartY = this.transform.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Only y is driven, so x and z keep whatever values they currently hold.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, StartY + Mathf.Sin(Time.time) * ParamY, this.transform.localPosition.z);
    }
}
