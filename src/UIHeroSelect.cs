/*
 * Lets the player pick a hero for a team slot from a scrolling list and passes the tapped choice
 * to UIHomeworldMenu through ChangePos. An entry holding false stands for the empty choice and is
 * drawn as a closed icon. Any button closes this screen and reopens UIHomeworldMenu.
 */
using UnityEngine;

public class UIHeroSelect : BaseUIHeroSelect, IModal
{
    public UIHeroSelect() { }

    public void Init(Hero selectedHero)
    {
        // The list is cleared first, so calling Init again replaces the choices instead of adding
        // to them.
        mList.clearDatas(true);
        AddChoices(mList, selectedHero);
    }

    /// <summary>
    /// The choices for a team slot: an empty entry (false) to take the slot's hero off, unless it is
    /// the last hero, then every hero not in the team that shares no HeroId with a team member.
    /// </summary>
    public static void AddChoices(UILoopDraggablePanel list, Hero selectedHero)
    {
        //最后一个英雄不可取消
        if (!UIHomeworldFormation.IsLastHero() && selectedHero != null)
        {
            list.addData(false);
        }

        var heroList = Global.Player.GetSortedHeroList(0);
        foreach (Hero hero in heroList)
        {
            if (hero.InTeam)
            {
                continue;
            }
            if (UIHomeworldFormation.IsSameHeroInTeam(hero, selectedHero))
            {
                continue;
            }

            list.addData(hero);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        UIManager.Close(this);

        UIManager.Open<UIHomeworldMenu>();
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Transform trans = go.transform;
        Hero hero = mList.getData(go) as Hero;

        bool isHero = hero != null;
        PanelList.Cell cell = PanelList.Get(go);

        // A false entry shows the non-hero part of the cell; a Hero entry shows its icon, stars,
        // name and job.
        cell.nonHero.gameObject.SetActive(!isHero);
        cell.heroInfo.gameObject.SetActive(isHero);

        if (isHero)
        {
            cell.IconBox.SetIcon(ItemType.Hero, hero.HeroId, "Lv." + hero.Level);
            cell.HeroStar.Set(hero.StarMax, hero.Star);
            cell.txtName.text = hero.Name;
            cell.HeroJob.job = hero.Job;
        }
        else
        {
            cell.IconBox.SetIcon(UIIconBox.IconType.CLOSED);
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        // Runs on every tap. The empty entry passes null to ChangePos, and only a Hero entry plays
        // a random talk sound chosen from its model.
        UIManager.Get<UIHomeworldMenu>().ChangePos(mList.getData(go) as Hero);
        if (mList.getData(go) is Hero)
        {
            string[] talk = Function.GetDungeonTalkListRandom((mList.getData(go) as Hero).Model);
            AudioManager.PlaySound(talk[1], false, true);
        }
    }
}
