/*
 * Sale screen that lists every hero not in the team and sends the selected heroes' ids in one
 * HERO_SELL request. InitHeroList rebuilds the list and resets the info panel. Each selection
 * change runs UpdateInfo to recount the number of heroes and their total price. Any HERO_SELL
 * response plays a sound and rebuilds the list from the player's current heroes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroSell : BaseUIHeroSell, IModal
{
    private Player player;

    public UIHeroSell() { }

    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.HOME);

        player = Global.Player;

        // Both counters start at zero until a hero is selected.
        mTxtCount.text = mTxtMoney.text = "0";

        mHttp.AddEventListener(Protocol.HERO_SELL, HttpRequestEventHandler);

        InitHeroList();
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.HERO_SELL, HttpRequestEventHandler);

        base.Terminate();
    }

    private void InitHeroList()
    {
        mBtnOk.disabled = true;

        mHeroList.clearDatas(true);

        var heroList = new List<Hero>(player.Heros.Values);
        // Sorted ascending by Quality, then Star, Level, ExpTotal and HeroId, so the weakest
        // heroes appear first.
        heroList.Sort(delegate(Hero x, Hero y)
        {
            if (x.Quality == y.Quality)
            {
                if (x.Star == y.Star)
                {
                    if (x.Level == y.Level)
                    {
                        if (x.ExpTotal == y.ExpTotal)
                        {
                            return x.HeroId.CompareTo(y.HeroId);
                        }
                        else
                        {
                            return x.ExpTotal.CompareTo(y.ExpTotal);
                        }
                    }
                    else
                    {
                        return x.Level.CompareTo(y.Level);
                    }
                }
                else
                {
                    return x.Star.CompareTo(y.Star);
                }
            }
            else
            {
                return x.Quality.CompareTo(y.Quality);
            }
        });

        int size = 0;
        foreach (Hero hero in heroList)
        {
            // Team heroes are never offered. size counts only the listed heroes and is shown
            // against player.HeroSize.
            if (hero.InTeam)
            {
                continue;
            }
            size++;
            mHeroList.addData(hero);
        }

        mTxtPage.text = size + "/" + player.HeroSize;

        mHeroInfo.ShowHero(null);
        mNonhero.gameObject.SetActive(true);

        UpdateInfo();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOk.gameObject)
        {
            bool hasHigh = false;
            int[] selected = mHeroList.selects;
            var ids = new List<string>();
            for (int i = 0; i < selected.Length; i++)
            {
                var data = (Hero)mHeroList.getData(selected[i]);
                if (!hasHigh && data.Quality >= 4)
                {
                    hasHigh = true;
                }
                ids.Add(data.Id.ToString());
            }
            // If any selected hero has Quality 4 or more, a confirmation is shown first and the
            // request is sent only when the player accepts.
            if (hasHigh)
            {
                UIManager.Confirm("您要出售的是高品质伙伴，是否仍要继续？", (flag) =>
                {
                    if (flag)
                    {
                        // Ids are joined with commas, for example 12,57,90.
                        mHttp.Request(Protocol.PackHeroSell(string.Join(",", ids.ToArray())));
                    }
                });
            }
            else
            {
               mHttp.Request(Protocol.PackHeroSell(string.Join(",", ids.ToArray())));
            }
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var data = mHeroList.getData(go) as Hero;

        // Cells without a Hero are left untouched.
        if (data == null)
        {
            return;
        }

        PanelHeroList.Cell cell = PanelHeroList.Get(go);

        cell.iconBox.SetIcon(UIIconBox.IconType.HERO, data.IconHead, data.Quality, "Lv." + data.Level);

        cell.txtName.text = data.Name;
        cell.heroJob.job = data.Job;
        cell.heroStar.Set(data.StarMax, data.Star);
        cell.txtPrice.text = data.Price.ToString();
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        // Shows the tapped hero in the info panel whether the tap selected or deselected it.
        mHeroInfo.ShowHero(mHeroList.getData(go) as Hero);
        mNonhero.gameObject.SetActive(false);

        UpdateInfo();
    }

    private void UpdateInfo()
    {
        int[] selected = mHeroList.selects;
        int count = selected.Length;
        int money = 0;

        for (int i = 0; i < count; i++)
        {
            var data = mHeroList.getData(selected[i]) as Hero;
            if (data != null)
            {
                money += data.Price;
            }
        }
        mTxtCount.text = count.ToString();
        mTxtMoney.text = money.ToString();

        // The sell button is enabled only while at least one hero is selected; money is the sum of
        // the selected heroes' Price values.
        mBtnOk.disabled = count == 0;
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        AudioManager.PlaySound("UI_SoundNormal1002");
        // Rebuilding from player.Heros disables OK again and refreshes the counters through
        // UpdateInfo.
        InitHeroList();
    }
}
