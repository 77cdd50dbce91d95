/*
 * Spawns an effect prefab for the step, fades its alpha through keyframes as passTime advances,
 * and destroys it on Release. If binding is set, the effect is parented to the first relative
 * object at offset. Otherwise it is placed under the Battle object at offset from that object, and
 * for a non-player self camp the prefab's euler angles are passed through fixVector3 with (0, 0,
 * 180). Fading interpolates linearly between keys, starting from alpha 1 at time 0.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessModel : ProcessBase {
    private string effectName;
    private bool binding;
    private GameObject effectObject;

    /// <summary>
    /// Each key's x is a time compared against passTime and its y is the alpha to reach at that
    /// time. Keys must ascend in x.
    /// </summary>
    private Vector2[] modelFades;
    private float alphaBeginTime;
    private float alphaDuration;
    private float alphaBegin = 1.0f;
    /// <summary>
    /// -1 means there is no fading left to do, either because no keys were given or because the
    /// last key has passed.
    /// </summary>
    private int alphaNextIndex = -1;

    public ProcessModel(Hashtable data) : base(data) {
        binding = (bool)data["effectBinding"];
        effectName = (string)data["effectName"];
        ArrayList list = (ArrayList)data["modelFades"];
        modelFades = new Vector2[list.Count];
        for (int index = 0; index < list.Count; ++index) {
            ArrayList modelFade = (ArrayList)list[index];
            Vector2 vector = new Vector2((float)System.Convert.ToDouble(modelFade[0]),
                (float)System.Convert.ToDouble(modelFade[1]));
            modelFades[index] = vector;
        }
        // The first segment runs from alpha 1 at time 0 to the first key.
        if (modelFades.Length > 0) {
            alphaNextIndex = 0;
            alphaBegin = 1.0f;
            alphaBeginTime = 0f;
            alphaDuration = modelFades[alphaNextIndex].x;
        }
        else {
            alphaNextIndex = -1;
        }
    }

    public override void Play() {
        base.Play();

        if (relativeObjects == null) {
            relativeObjects = EffectController.ParseCommandRelative(commandRelative, roundIndex);
        }

        // The prefab is loaded by name from the effect asset bundle under "Effect/".
        GameObject effect = (Assets.Load("Effect/" + effectName, typeof(GameObject), Global.AssetBundleEffect) as GameObject);
        if (binding) {
            effectObject = Function.InstantiateChindrenPerfab(effect, relativeObjects[0]);
            effectObject.transform.localPosition = offset;
        } else {
            Vector3 effectRotateEu;
            if (EffectController.battleGlobe.isPlayerCamp(EffectController.battleRecord.self_camp)) {
                effectRotateEu = effect.transform.rotation.eulerAngles;
            } else {
                effectRotateEu = EffectController.fixVector3(effect.transform.rotation.eulerAngles, 0f, 0f, 180f);
            }
            effectObject = Function.InstantiateChindrenPerfab(effect, GameObject.Find("Battle").transform);
            // Unparented effects get unit local scale and the computed rotation.
            effectObject.transform.localScale = new Vector3(1f, 1f, 1f);
            effectObject.transform.localPosition = EffectController.GetCommandOffset(relativeObjects[0], offset);
            effectObject.transform.localRotation = Quaternion.Euler(effectRotateEu);
        }

    }

    public override void Update() {
        base.Update();

        if (alphaNextIndex == -1) {
            return;
        }

        // Once passTime passes the current key, alpha snaps to that key's value and the next
        // segment starts from there. After the last key, alpha is fixed and fading stops. Example
        // with keys (0.5, 0) and (1.0, 1): at time 0.25, alpha is 1 + 0.5 * (0 - 1) = 0.5. Past
        // 0.5 it is set to 0, and at 0.75 it is 0 + 0.5 * 1 = 0.5.
        if (passTime > modelFades[alphaNextIndex].x) {
            if (alphaNextIndex + 1 < modelFades.Length) {
                alphaBegin = modelFades[alphaNextIndex].y;
                Function.SetActorAlpha(effectObject, alphaBegin);
                alphaBeginTime = modelFades[alphaNextIndex].x;
                alphaDuration = modelFades[alphaNextIndex + 1].x - modelFades[alphaNextIndex].x;
                alphaNextIndex++;
            } else {
                Function.SetActorAlpha(effectObject, modelFades[alphaNextIndex].y);
                alphaNextIndex = -1;
            }
        }
        else {
            float lp = (passTime - alphaBeginTime) / (modelFades[alphaNextIndex].x - alphaBeginTime);
            float alpha = alphaBegin + lp * (modelFades[alphaNextIndex].y - alphaBegin);
            Function.SetActorAlpha(effectObject, alpha);
        }
    }

    public override void Release() {
        base.Release();
        if (effectObject != null) {
            UnityEngine.Object.Destroy(effectObject);
            effectObject = null;
        }
    }
}
