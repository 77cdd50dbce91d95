/*
 * Wraps a legacy Unity Animation component: PlayAnimation stops the current clip and end timer,
 * then cross-fades to the named clip at a speed. A non-looping clip starts a coroutine by name
 * that waits out the clip, then calls the virtual AnimationPlayEnd for derived classes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActorMain : MonoBehaviour
{
    public Animation _animation;//动画


    private GameObject RunEffect;
    /// <summary>
    /// 玩家动画,，播放和停止
    /// </summary>
    private void Awake()
    {
           

    }
    public void PlayAnimation(string name, float speed = 1.0f)
    {
        StopAnimation();
        Play(name, speed);
    }
    public void PauseAnimation(String name)
    {
        StopAnimation();
        _animation[name].time = _animation[name].length;
    }
    //停止动作
    protected void StopAnimation()
    {
        // Stops the pending end timer so an interrupted clip never reaches AnimationPlayEnd.
        base.StopCoroutine("CheckEventTime");
        if (_animation != null)
        {
            _animation.Stop();
        }
    }


    protected void Play(string name, float speed = 1.0f)
    {
        if (_animation[name] == null)
            return;
        _animation[name].speed = speed;
        _animation.CrossFade(name);
        if (_animation[name].wrapMode != WrapMode.Loop)
        {
            float length = _animation[name].length / _animation[name].speed;
            base.StartCoroutine("CheckEventTime", name);
        }
    }

    /// <summary>
    /// 在对象销毁的时候关闭 CheckEventTime 携程，脱离空引用
    /// </summary>
    private void OnDestroy()
    {
        this.StopAllCoroutines();
    }


    // 动作时间到时
    protected IEnumerator CheckEventTime(string name)
    {
        // A 2 s clip at speed 0.5 waits 4 s before AnimationPlayEnd runs.
        float length = _animation[name].length / _animation[name].speed;

        yield return new WaitForSeconds(length);

        AnimationPlayEnd(name);
    }

    protected virtual void AnimationPlayEnd(string name)
    {
       
    }

}
