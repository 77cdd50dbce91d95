/*
 * Temporarily swaps each commanded actor's model for the one given by imitationActor, and swaps
 * the old model back on Release. Play records each actor's previous movementId in a parallel
 * array. In both directions the model's local position is read before ChangeModel and written back
 * afterwards, so the swap leaves the actor where it stood.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessAvatar : ProcessBase {
    private int movementId;
    private int[] unchangeMovementIds;

    public ProcessAvatar(Hashtable data) : base(data) {
        movementId = System.Convert.ToInt32(data["imitationActor"]);
    }

    public override void Play() {
        base.Play();

        if (actorObjects == null) {
            actorObjects = EffectController.ParseCommandActor(commandActor, roundIndex);
        }
        // unchangeMovementIds is indexed like actorObjects, so Release restores entry i to actor
        // i. The array is only filled here, so Release depends on Play having run first.
        unchangeMovementIds = new int[actorObjects.Length];

        for (int index = 0; index < actorObjects.Length; ++index) {
            ActorBattle actorBattle = actorObjects[index];
            unchangeMovementIds[index] = actorBattle.movementId;
            Vector3 position = actorBattle.Model.transform.localPosition;
            actorBattle.ChangeModel(movementId, false);
            actorBattle.Model.transform.localPosition = position;
        }
    }

    public override void Release() {
        base.Release();
        // If no actors were ever resolved, there is nothing to restore.
        if (actorObjects == null) {
            return;
        }

        for (int index = 0; index < actorObjects.Length; ++index) {
            ActorBattle actorBattle = actorObjects[index];
            Vector3 position = actorBattle.Model.transform.localPosition;
            actorBattle.ChangeModel(unchangeMovementIds[index], false);
            actorBattle.Model.transform.localPosition = position;
        }
    }
}
