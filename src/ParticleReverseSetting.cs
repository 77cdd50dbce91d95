using UnityEngine;

/// <summary>
/// Holds a reverseRotation value only; this component has no behaviour of its own.
/// </summary>
public class ParticleReverseSetting : MonoBehaviour {
    public Vector3 reverseRotation;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
