/*
 * Makes actors run to a point at offset from the relative objects. Each actor plays animation 9 at
 * runAnimationSpeed, turns to face the target, and tweens linearly there over duration. Release
 * turns each model that still exists toward the first relative target and calls ResetActorStatus.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessRun : ProcessBase {

    private float runAnimationSpeed = 1.0f;

    public ProcessRun(Hashtable data) : base(data) {
        runAnimationSpeed = (float)System.Convert.ToDouble(data["runAnimationSpeed"]);
    }

    /// <summary>
    /// Mirrors the offset on x, so calling it twice restores the original. Play reads offset, so
    /// this only changes the run if it is called before Play.
    /// </summary>
    public void ReverseOffsetXForBuffConfusion() {
        offset.x = -offset.x;
    }

    public override void Play() {
        base.Play();

        if (actorObjects == null) {
            actorObjects = EffectController.ParseCommandActor(commandActor, roundIndex);
        }
        if (relativeObjects == null) {
            relativeObjects = EffectController.ParseCommandRelative(commandRelative, roundIndex);
        }

        int actorLength = actorObjects.Length;
        int relativeLength = relativeObjects.Length;

        // With one relative object, all actors run to the same point. With equal counts, actors
        // pair with relatives by index. Other mismatches leave the actors idle.
        if (relativeLength == 1) {
            for (int index = 0; index < actorLength; ++index) {
                ActorBattle actorBattle = actorObjects[index];
                actorBattle.PlayActorAnimation(9, runAnimationSpeed);
                Vector3 vectorRelativePosition = EffectController.GetCommandOffset(relativeObjects[0], offset);
                actorObjects[index].Model.transform.LookAt(vectorRelativePosition);
                iTween.MoveTo(actorObjects[index].Model,
                        iTween.Hash("easeType", iTween.EaseType.linear, "time", duration, "position", vectorRelativePosition));
            }
        }
        else if (relativeLength == actorLength) {
            for (int index = 0; index < actorLength; ++index) {
                ActorBattle actorBattle = actorObjects[index];
                actorBattle.PlayActorAnimation(9, runAnimationSpeed);
                Vector3 vectorRelativePosition = EffectController.GetCommandOffset(relativeObjects[index], offset);
                actorObjects[index].Model.transform.LookAt(vectorRelativePosition);
                iTween.MoveTo(actorObjects[index].Model,
                        iTween.Hash("easeType", iTween.EaseType.linear, "time", duration, "position", vectorRelativePosition));
            }
        }
    }

    public override void Release() {
        base.Release();
        if (actorObjects == null) {
            return;
        }

        for (int index = 0, length = actorObjects.Length; index < length; ++index) {
            GameObject model = actorObjects[index].Model;
            if (model != null) {
                ActorBattle actorBattle = actorObjects[index];

                // Release always faces relativeObjects[0], even when actors were paired by index
                // during Play.
                if (relativeObjects.Length > 0 && relativeObjects[0] != null) {
                    Vector3 vectorRelativePosition = EffectController.GetCommandOffset(relativeObjects[0], offset);
                    actorObjects[index].Model.transform.LookAt(vectorRelativePosition);
                }
                actorBattle.ResetActorStatus();
            }
        }
    }
}
