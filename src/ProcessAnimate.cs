/*
 * Plays one animation clip on every actor named by the command, with the speed set so the clip
 * spans the step's duration. The actors are resolved on the first Play and kept in actorObjects.
 */
using System.Collections;
using UnityEngine;

class ProcessAnimate : ProcessBase {
    private int animationIndex;

    public ProcessAnimate(Hashtable data) : base(data) {
        animationIndex = (int)data["animationIndex"];
    }

    public override void Play() {
        base.Play();
        if (actorObjects == null) {
            actorObjects = EffectController.ParseCommandActor(commandActor, roundIndex);
        }

        for (int index = 0; index < actorObjects.Length; ++index) {
            ActorBattle actorBattle = actorObjects[index];
            // Speed is clip length divided by duration. Example: a 2 s clip in a 1 s step plays at
            // speed 2 and finishes as the step ends.
            actorBattle.PlayActorAnimation(animationIndex, actorBattle.GetActorAnimationLength(animationIndex) / duration);
        }
    }

    public override void Release() {
        base.Release();
    }
}
