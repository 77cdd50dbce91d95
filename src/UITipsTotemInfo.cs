/*
 * Totem detail popup that hides every active child of UI Root (2D)/ModelCamera while it is open
 * and reactivates them in Terminate. Init records only the children that were active, so children
 * already hidden stay hidden, and then hands the totem to mTempTotemInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITipsTotemInfo : BaseUITipsTotemInfo, IModal {
    private List<GameObject> mModels = new List<GameObject>();

	protected override void Terminate () {
        foreach (var obj in mModels) {
            obj.SetActive(true);
        }
        // Cleared so that a later Init starts from an empty record.
        mModels.Clear();
		base.Terminate ();
	}

    public void Init(Totem totem) {
        var model = GameObject.Find("UI Root (2D)/ModelCamera");
        foreach (Transform trans in model.transform) {
            if (trans.gameObject.activeSelf) {
                mModels.Add(trans.gameObject);
                trans.gameObject.SetActive(false);
            }
        }
        mTempTotemInfo.Init(totem);
    }

    protected override void ButtonClickHandler(GameObject go) {
        if (go == mOkButton.gameObject) {
            UIManager.Close(this);
        }
    }
}
