/*
 * Moves controlled objects along a path of points, each point an offset from a relative object,
 * placing them each frame at the step's percentage along it. Play builds one path per relative
 * object from referenceOffsets and resolves both object lists, which Update relies on. Update
 * positions the controls through iTween.PutOnPath.
 */
using System.Collections;
using UnityEngine;

class ProcessPath : ProcessBase {
    private Vector3[] offsets;

    /// <summary>
    /// movePath[i][j] is offsets[j] applied to relativeObjects[i]. The paths are built once in
    /// Play, so later movement of the relative objects is not followed.
    /// </summary>
    private Vector3[][] movePath;
    public ProcessPath(Hashtable data) : base(data) {
        ArrayList list = (ArrayList) data["referenceOffsets"];
        offsets = new Vector3[list.Count];
        for (int index = 0; index < list.Count; ++index) {
            offsets[index] = EffectController.ParseVector((ArrayList)list[index]);
        }
    }

    public override void Play() {
        base.Play();
        
        if (relativeObjects == null) {
            relativeObjects = EffectController.ParseCommandRelative(commandRelative, roundIndex);
        }
        if (controlObjects == null) {
            controlObjects = EffectController.ParseCommandControl(commandControl, roundIndex);
        }

        int relativeLength = relativeObjects.Length;
        int offsetLength = offsets.Length;

        movePath = new Vector3[relativeLength][];
        for (int i = 0; i < relativeLength; ++i) {
            movePath[i] = new Vector3[offsets.Length];
            for(int j = 0; j < offsetLength; ++j) {
                movePath[i][j] = EffectController.GetCommandOffset(relativeObjects[i], offsets[j]);
            }
        }

        Update();
    }

    public override void Update() {
        int controlLength = controlObjects.Length;
        int relativeLength = relativeObjects.Length;
        // With one relative object, every control follows path 0. With equal counts, each control
        // follows its own path. Any other mismatch leaves the controls in place.
        if (relativeLength == 1) {
            for (int i = 0; i < controlLength; ++i) {
                iTween.PutOnPath(controlObjects[i], movePath[0], percentage);
            }
        }
        else if (relativeLength == controlLength) {
            for (int i = 0; i < controlLength; ++i) {
                iTween.PutOnPath(controlObjects[i], movePath[i], percentage);
            }
        }

    }

    public override void Release() {
        base.Release();
    }
}
