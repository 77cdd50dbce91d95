/*
 * Darkens the scene for the step by making the battle camera render only layer 8. Release sets the
 * culling mask back to -1, which renders every layer.
 */
using System.Collections;
using UnityEngine;

class ProcessDark : ProcessBase {

    public ProcessDark(Hashtable data) : base(data) {

    }

    public override void Play() {
        base.Play();
        BattleCameraController.GetInstance().camera.cullingMask = 1 << 8;
    }

    public override void Release() {
        base.Release();
        BattleCameraController.GetInstance().camera.cullingMask = -1;
    }
}
