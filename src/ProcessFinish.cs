/*
 * Ends an attack sequence. If the acting unit's model has left its zero local position, a flash
 * effect plays at the attacker's "body" point. BattleRecordProcessAttack is then told to end.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessFinish : ProcessBase {
    public ProcessFinish(Hashtable data) : base(data) {
    }

    public override void Play() {
        base.Play();
        
        BattleRecord battleRecord = EffectController.battleRecord;
        ActorBattle actorBattle = null;
        // A self_index of 5 selects the camp's machine actor instead of a hero slot.
        if (battleRecord.self_index == 5) {
            actorBattle = BattleGlobe.GetInstance().GetCampMachineActorBattle(battleRecord.self_camp);
        }
        else {
            actorBattle = BattleGlobe.GetInstance().GetCampHeroActorBattle(battleRecord.self_camp, battleRecord.self_index);
        }
        // The flash only plays when the actor exists, is not empty, and its model's local position
        // is not zero. The attack is ended either way.
        if (actorBattle != null && !actorBattle.IsEmpty && actorBattle.Model.transform.localPosition != Vector3.zero) {
            Vector3 postion = EffectController.getChildTagPostion("body", EffectController.attackerActorBattle.Model.transform);
            GameObject gameObject = Function.InstantiateChindrenPerfab(EffectController.EffectFlashAvoid, GameObject.Find("Battle").transform, postion);
            // The particles are started explicitly before the object is scheduled for destruction
            // after 0.5 s.
            Function.SetParticlePlay(gameObject.transform);
            UnityEngine.Object.Destroy(gameObject, 0.5f);
        }

        BattleRecordProcessAttack.GetInstance().End();
    }

    public override void Release() {
        base.Release();
    }
}
