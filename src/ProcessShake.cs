/*
 * Shakes each controlled object by shakeAmount for the step's duration using iTween.ShakePosition.
 * The controls are resolved afresh on every Play rather than kept in controlObjects.
 */
using System.Collections;
using UnityEngine;

class ProcessShake : ProcessBase {
    private Vector3 shakeAmount;
    public ProcessShake(Hashtable data) : base(data) {
        shakeAmount = EffectController.ParseVector((ArrayList)data["shakeAmount"]);
    }

    public override void Play() {
        base.Play();
        GameObject[] objects = EffectController.ParseCommandControl(commandControl, roundIndex);
        for (int index = 0, indexLength = objects.Length; index < indexLength; ++index) {
            iTween.ShakePosition(objects[index], shakeAmount, duration);
        }
    }

    public override void Release() {
        base.Release();
    }
}
