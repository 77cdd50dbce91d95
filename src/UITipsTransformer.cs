/*
 * Transformer detail popup. Init hides each active child of UI Root (2D)/ModelCamera, remembers
 * those children in mModels, and passes the transformer to mTempTranformerInfo with true.
 * Terminate reactivates exactly those children and clears the list, so children that were hidden
 * beforehand stay hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITipsTransformer : BaseUITipsTransformer, IModal {
    private List<GameObject> mModels = new List<GameObject>();

	protected override void Terminate () {
        foreach (var obj in mModels) {
            obj.SetActive(true);
        }
        mModels.Clear();
		base.Terminate ();
	}

    public void Init(Transformer transformer) {
        var model = GameObject.Find("UI Root (2D)/ModelCamera");
        foreach (Transform trans in model.transform) {
            if (trans.gameObject.activeSelf) {
                mModels.Add(trans.gameObject);
                trans.gameObject.SetActive(false);
            }
        }
        mTempTranformerInfo.InitBaseInfo(transformer, true);
    }

    protected override void ButtonClickHandler(GameObject go) {
        if (go == mOkButton.gameObject) {
            UIManager.Close(this);
        }
    }
}
