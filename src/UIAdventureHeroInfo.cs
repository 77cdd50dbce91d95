/*
 * Modal that displays one hero, which the caller passes to Init after opening (as UIAdventureHero
 * does), and closes itself when the OK button is clicked.
 */
using UnityEngine;

public class UIAdventureHeroInfo : BaseUIAdventureHeroInfo, IModal
{
    public UIAdventureHeroInfo() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite();
    }

    protected override void Terminate()
    {
        base.Terminate();
    }

    /// <summary>
    /// Passes the hero straight to mTempHeroInfo.ShowHero; this screen keeps no reference to it.
    /// </summary>
    public void Init(Hero hero)
    {
        mTempHeroInfo.ShowHero(hero);
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mOkButton.gameObject)
        {
            UIManager.Close(this);
        }
    }
}
