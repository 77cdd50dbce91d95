/*
 * Shows the dodge effect. A flash prefab is spawned under the Battle object at the attacker's
 * "body" child point and destroyed after 0.5 s. The actors of the record's self camp are then
 * returned to their normal positions.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessAvoid : ProcessBase {
    public ProcessAvoid(Hashtable data) : base(data) {
    }

    public override void Play() {
        base.Play();

        Vector3 postion = EffectController.getChildTagPostion("body", EffectController.attackerActorBattle.Model.transform);
        GameObject gameObject = Function.InstantiateChindrenPerfab(EffectController.EffectFlashAvoid, GameObject.Find("Battle").transform, postion);
        UnityEngine.Object.Destroy(gameObject, 0.5f);

        EffectController.battleGlobe.ActorResumeNormalPosition(EffectController.battleRecord.self_camp);
    }

    public override void Release() {
        base.Release();
    }
}
