/*
 * Animated number display: init stores the callbacks and a format string, onupdate writes each
 * value through that format into the object's UIRichText and reports it, playing a tick sound at
 * most every 0.3 s of accumulated frame time, and oncomplete reports completion and removes the
 * component.
 */
using UnityEngine;
using System;

class TextCounter : MonoBehaviour
{
    private Action<int> IntervalCallBack;
    private Action FinishCallback;
    string prefix = String.Empty;
    private AudioSource numberIncreaseAudio;
    private float NeedPlayAudioTime;


    /// <summary>
    /// The default format "{0}" shows the bare number; any format passed must contain {0}.
    /// </summary>
    public void init(Action<int> intervalCallBack = null, Action finishCallBack = null, string prefix = "{0}")
    {
        IntervalCallBack = intervalCallBack;
        FinishCallback = finishCallBack;
        this.prefix = prefix;
        NeedPlayAudioTime = 0;

    }

    void onupdate(int x)
    {
        NeedPlayAudioTime += Time.deltaTime;
        if (NeedPlayAudioTime >= 0.3)
        {
            AudioManager.PlaySound("UI_SoundNormal26");
            NeedPlayAudioTime = 0;
        }
        UIRichText component = gameObject.GetComponent<UIRichText>();
        component.text = string.Format(prefix, x);
        if (IntervalCallBack != null)
        {
            IntervalCallBack(x);
        }
    }

    void oncomplete()
    {
        if (FinishCallback != null)
        {
            FinishCallback();
        }
        // Destroys only this component, leaving the game object and its text in place.
        Destroy(this);
    }

}
