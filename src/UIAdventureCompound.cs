/*
 * Builds the partner-compound reward screen: CompoundGroup turns each CompoundType into fixed row
 * data (limit, per-item reward, color, rich-text title and task opcode), and UIAdventureCompound
 * fills a scrolling list with one group each for green, blue and purple. Each row reads the
 * player's accomplished and earned counts for its type and shows a completed label, a claim button
 * with the ready count, or a go button. Go opens the hero compound screen with a matching scroll
 * item. Claim sends a prize request for the first accomplished task whose opcode matches, and the
 * response shows the rewards and redraws the list.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-type constants for one list row; the fields keep their defaults for any CompoundType the
/// constructor's switch does not handle.
/// </summary>
public class CompoundGroup
{
    public CompoundType type;
    public string name;
    public int quality;
    public int maxCount;
    public int addCount;
    public Color color;
    public string title;
    public string opcode;

    public CompoundGroup(CompoundType type)
    {
        this.type = type;
        // quality is the enum's integer value; it is matched against Item.Quality when looking for
        // a compose scroll and is appended to form opcode.
        this.quality = (int)type;

        switch (type)
        {
            case CompoundType.GREEN:
                name = "绿色";
                maxCount = 20;
                addCount = 50;
                color = new Color(0x32 / 255.0f, 0xFA / 255.0f, 0x32 / 255.0f);
                title = "合成<effect style='outline' color='#96de1e' x='1' y='1'><font color='#0c3f00'>" + name + "</font></effect>伙伴";
                // opcode is "uhcc" followed by quality, and it must equal Task.OpCode of the
                // player's compound tasks for the claim button to find them.
                this.opcode = "uhcc" + quality;
                break;

            case CompoundType.BLUE:
                name = "蓝色";
                maxCount = 10;
                addCount = 150;
                color = new Color(0x32 / 255.0f, 0xFA / 255.0f, 0xFA / 255.0f);
                title = "合成<effect style='outline' color='#3ac9f5' x='1' y='1'><font color='#00184e'>" + name + "</font></effect>伙伴";
                this.opcode = "uhcc" + quality;
                break;

            case CompoundType.PURPLE:
                name = "紫色";
                maxCount = 3;
                addCount = 500;
                color = new Color(0xFA / 255.0f, 0x96 / 255.0f, 0xFA / 255.0f);
                title = "合成<effect style='outline' color='#e89ce8' x='1' y='1'><font color='#00184e'>" + name + "</font></effect>伙伴";
                this.opcode = "uhcc" + quality;
                break;
        }
    }
}

public class UIAdventureCompound : BaseUIAdventureCompound, IModal
{
    public UIAdventureCompound() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK);

        // Added here and removed in Terminate with the same handler, so the two calls must stay
        // paired.
        mHttp.AddEventListener(Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);

        mList.addData(new CompoundGroup(CompoundType.GREEN));
        mList.addData(new CompoundGroup(CompoundType.BLUE));
        mList.addData(new CompoundGroup(CompoundType.PURPLE));

        mList.refresh();
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);

        base.Terminate();
    }

    protected void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent http = e as HttpRequestEvent;

        if(http.Type == Protocol.MISSION_GETPRIZE)
        {
            AudioManager.PlaySound("UI_SoundNormal1004");
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);

            mList.refresh();
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        CompoundGroup group = mList.getData(go) as CompoundGroup;

        PanelList.Cell cell = PanelList.Get(go);

        cell.NameLabel.text = group.title;
        cell.HeroSprite.color = group.color;
        cell.AddLabel.text = "+" + group.addCount;

        // Both dictionaries are indexed by type directly, so every CompoundType placed in the list
        // needs an entry or the indexer throws KeyNotFoundException.
        int accomplishedCount = Global.Player.CompoundAccomplishedCounts[group.type];
        int earnedCount = Global.Player.CompoundEarnedCounts[group.type];

        // Only an exact match with maxCount counts as completed; for example, a green row with 20
        // earned hides both buttons.
        if (earnedCount == group.maxCount)
        {
            cell.CompletedLabel.gameObject.SetActive(true);
            cell.GetButton.gameObject.SetActive(false);
            cell.GoButton.gameObject.SetActive(false);
        }
        else
        {
            // Tasks that are done but not yet claimed; with 5 accomplished and 3 earned,
            // readyCount is 2 and the claim button shows 2.
            int readyCount = accomplishedCount - earnedCount;

            cell.CompletedLabel.gameObject.SetActive(false);
            if (readyCount > 0)
            {
                cell.GetButton.gameObject.SetActive(true);
                cell.GetLabel.text = "可领取" + readyCount + "次";
                cell.GoButton.gameObject.SetActive(false);
            }
            else
            {
                cell.GetButton.gameObject.SetActive(false);
                cell.GoButton.gameObject.SetActive(true);
            }
        }

        // The progress text uses accomplishedCount rather than earnedCount, so it reads 5/20 even
        // when only 3 have been claimed.
        cell.DescLabel.text = "合成的前" + accomplishedCount + "/" + group.maxCount + "个伙伴\n每个奖励" + group.addCount + "个钻石";
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        CompoundGroup group = mList.getData(go) as CompoundGroup;
        PanelList.Cell cell = PanelList.Get(go);

        if (target == cell.GoButton.gameObject)
        {
            Item item = null;
            // Takes the first HeroComposeScroll of the row's quality in dictionary enumeration
            // order, and that item is what UIHeroCompound receives.
            foreach (Item compoundScrollItem in Global.Player.Items.Values)
            {
                if (compoundScrollItem.Type == ItemType.HeroComposeScroll &&
                    compoundScrollItem.Quality == group.quality)
                {
                    item = compoundScrollItem;
                    break;
                }
            }

            if (item != null)
            {
                UIManager.Replace<UIAdventureCompound, UIHeroCompound>().SetCompound(item);
            }
            else
            {
                UIManager.Popup("您需要有" + group.name + "封印伙伴才能进行合成，去副本看看吧");
            }
        }
        else if (target == cell.GetButton.gameObject)
        {
            Task task = null;
            // Each click claims only one accomplished task; further ready tasks need further
            // clicks, and each refresh lowers readyCount.
            foreach (Task compound in Global.Player.Compounds.Values)
            {
                if (compound.OpCode == group.opcode && compound.Status == TaskStatus.ACCOMPLISHED)
                {
                    task = compound;
                    break;
                }
            }
            if (task != null)
                mHttp.Request(Protocol.PackMissionGetPrize(task.Id));
            else
                UIManager.Popup("");
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBackButton.gameObject)
            ReturnToHome();
    }
}
