/*
 * Shows a hero's details in front of the model camera. Init hides the models that are active under
 * the camera and records them, then shows the hero. Terminate turns exactly those models back on,
 * so the earlier models return when the window closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITipsHero : BaseUIAdventureHeroInfo, IModal
{
    private List<GameObject> mModels = new List<GameObject>();
    public UITipsHero()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
        mTitleLabel.text = "伙伴信息";
    }

    protected override void Terminate()
    {
        foreach(var go in mModels){
            go.SetActive(true);
        }
        mModels.Clear();
        base.Terminate();
    }

    public void Init(Hero hero)
    {
        // Only models active at this moment are recorded, so ones already hidden stay hidden after
        // closing.
        var camera = GameObject.Find("UI Root (2D)/ModelCamera");
        foreach (Transform node in camera.transform)
        {
            if (node.gameObject.activeSelf)
            {
                mModels.Add(node.gameObject);
                node.gameObject.SetActive(false);
            }
        }
        mTempHeroInfo.ShowHero(hero);
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    /// <param name="go">Go.</param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mOkButton.gameObject) {
            UIManager.Close(this);
        }
    }
}
