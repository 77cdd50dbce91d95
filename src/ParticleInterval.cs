/*
 * Replays every `ParticleSystem` on this object and its children, first after `delay` seconds and
 * then every `interval` seconds. An `interval` of 0 disables repetition entirely, and `OnDestroy`
 * cancels the repeating call.
 */
using UnityEngine;

public class ParticleInterval : MonoBehaviour {
    public float delay;
    public float interval;

	// Use this for initialization
	void Start () {
        if (interval != 0)
        {
            InvokeRepeating("SetParticlePlay", delay, interval); 
        }
	}

    private void SetParticlePlay()
    {
        ParticleSystem[] play = transform.GetComponents<ParticleSystem>();
        for (int i = 0; i < play.Length; i++)
        {
            play[i].Play();
        }

        // `GetComponentsInChildren` also returns components on this object itself.
        play = transform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < play.Length; i++)
        {
            play[i].Play();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        CancelInvoke("SetParticlePlay");   
    }
}
