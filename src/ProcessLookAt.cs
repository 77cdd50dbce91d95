/*
 * Turns controlled objects to face a point at offset from the relative objects, repeating in every
 * Update so they keep tracking. Both object lists are resolved on the first Play, and Update
 * relies on that having happened.
 */
using System.Collections;
using UnityEngine;

class ProcessLookAt : ProcessBase {
    public ProcessLookAt(Hashtable data) : base(data) {
    }

    public override void Play() {
        base.Play();
        if (relativeObjects == null) {
            relativeObjects = EffectController.ParseCommandRelative(commandRelative, roundIndex);
        }
        if (controlObjects == null) {
            controlObjects = EffectController.ParseCommandControl(commandControl, roundIndex);
        }

        Update();
    }

    public override void Update() {
        int controlLength = controlObjects.Length;
        int relativeLength = relativeObjects.Length;
        // With one relative object, every control faces it. With equal counts, controls pair with
        // relatives by index. Any other mismatch does nothing. Example: 3 controls and 1 relative
        // all face relative[0]; 3 controls and 2 relatives leave all three unchanged.
        if (relativeLength == 1) {
            for (int i = 0; i < controlLength; ++i) {
                // Null objects are skipped.
                if (relativeObjects[0] != null && controlObjects[i] != null) {
                    controlObjects[i].transform.LookAt(EffectController.GetCommandOffset(relativeObjects[0].transform, offset));
                }
            }
        }
        else if (relativeLength == controlLength) {
            for (int i = 0; i < controlLength; ++i) {
                if (relativeObjects[i] != null && controlObjects[i] != null) {
                    controlObjects[i].transform.LookAt(EffectController.GetCommandOffset(relativeObjects[i].transform, offset));
                }
            }
        }
    }
    public override void Release() {
        base.Release();
    }
}
