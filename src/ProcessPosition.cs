/*
 * Tweens controlled objects linearly over the step's duration to a point at offset from the
 * relative objects. The target is computed once in Play, so the tween does not follow a relative
 * object that moves afterwards.
 */
using System.Collections;
using UnityEngine;

class ProcessPosition : ProcessBase {
    public ProcessPosition(Hashtable data) : base(data) {
    }

    public override void Play() {
        base.Play();
        if (controlObjects == null) {
            controlObjects = EffectController.ParseCommandControl(commandControl, roundIndex);
        }
        if (relativeObjects == null) {
            relativeObjects = EffectController.ParseCommandRelative(commandRelative, roundIndex);
        }
        // If either list could not be resolved, the step does nothing.
        if (controlObjects == null || relativeObjects == null) {
            return;
        }

        int controlLength = controlObjects.Length;
        int relativeLength = relativeObjects.Length;

        // With one relative object, every control moves to it. With equal counts, controls pair
        // with relatives by index. Null entries are skipped, and other count mismatches move
        // nothing.
        if (relativeLength == 1) {
            for (int index = 0; index < controlLength; ++index) {
                if (controlObjects[index] == null || relativeObjects[0] == null) {
                    continue;
                }

                iTween.MoveTo(controlObjects[index],
                        iTween.Hash("easeType", iTween.EaseType.linear, "time", duration, "position", EffectController.GetCommandOffset(relativeObjects[0], offset)));
            }
        }
        else if (relativeLength == controlLength) {
            for (int index = 0; index < controlLength; ++index) {
                if (controlObjects[index] == null || relativeObjects[index] == null) {
                    continue;
                }

                iTween.MoveTo(controlObjects[index],
                        iTween.Hash("easeType", iTween.EaseType.linear, "time", duration, "position", EffectController.GetCommandOffset(relativeObjects[index], offset)));
            }
        }
    }

    public override void Release() {
        base.Release();
    }
}
