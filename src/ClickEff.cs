/*
 * Starts each particle system in Arr that is not already playing when OnClick is received.
 */
using UnityEngine;

public class ClickEff : MonoBehaviour
{

    public ParticleSystem[] Arr = new ParticleSystem[0];

    void OnClick()
    {
        foreach (ParticleSystem ps in Arr)
        {
            if (!ps.isPlaying)
            {
                ps.Play();
            }
        }
    }
}
