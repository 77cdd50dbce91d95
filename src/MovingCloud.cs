/*
 * Scrolls the object along local x by `Speed` units per frame toward the chosen side. Once it
 * passes the far limit, it jumps back to the opposite limit, so it loops endlessly. `Start` picks
 * the direction vector and which limit is start or end, and `Update` either moves the object or
 * wraps it. With defaults, one crossing takes 200 / 0.1 = 2000 frames.
 */
using UnityEngine;

public class MovingCloud : MonoBehaviour 
{
    public enum Dir
    {
        Left,
        Right,
    }
    private float StartX;
    private float LimitX;
    private bool bl;
    public float RightLimitX = 100f;
    public float LeftLimitX = -100f;
    public Dir mDir = Dir.Right;
    private Vector3 mDirVec3 = Vector3.zero;
    public float Speed = 0.1f;

	// Use this for initialization
	void Start () 
    {
        if (mDir == Dir.Left)
        {
            mDirVec3 = Vector3.left;
            StartX = RightLimitX;
            LimitX = LeftLimitX;
        }
        else
        {
            mDirVec3 = Vector3.right;
            StartX = LeftLimitX;
            LimitX = RightLimitX;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (mDir == Dir.Left)
        {
            bl = transform.localPosition.x < LimitX;
        }
        else
        {
            bl = transform.localPosition.x > LimitX;
        }

	    // Only x is reset; y and z stay as they were.
	    if (bl) 
        {
            transform.localPosition = new Vector3(StartX, transform.localPosition.y, transform.localPosition.z);
	    }
        else
        {
            // Movement is per frame, not scaled by frame time, so speed follows frame rate.
            transform.localPosition += mDirVec3 * Speed;
        }
	}
}
