/*
 * Builds the activity window. It loads the activity prefab under this window's transform, binds
 * its looping list, and passes the home button settings on to the base class. PanelList caches the
 * nine widgets of each list cell by cell GameObject, and Terminate clears that shared cache before
 * the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIActivity : UIBase
{
    protected UILoopDraggablePanel mList;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform transform = base.transform;
        // The prefab is loaded before the "List" lookup, and that lookup searches under the same
        // transform, so the list must come from this prefab or already exist there.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIActivity", transform, false);
        this.mList = ObjectUtil.Find("List", transform).GetComponent<UILoopDraggablePanel>();
        this.mList.PrefabPath = "UIActivity_List_Cell";
        this.mList.onContentUpdate += this.OnContentUpdate;
        this.mList.onContentSelected += this.OnContentSelected;
        // The base initialization runs last, after every field and list handler is in place.
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// The widget types differ by name: lasttimes is a plain UILabel while the other texts are
        /// UIRichText, and the cell holds two zoom buttons, infobtn and ZoomButton.
        /// </summary>
        public struct Cell
        {
            public UIRichText desc;
            public UILabel lasttimes;
            public UITexture icon;
            public UIZoomButton infobtn;
            public UIRichText openText;
            public UISprite Sprite1;
            public UIRichText times;
            public UIRichText title;
            public UIZoomButton ZoomButton;
        }

        public static Cell Get(GameObject cell)
        {
            Cell target;
            if (CellDict.ContainsKey(cell))
            {
                target = CellDict[cell];
            }
            else
            {
                UnityEngine.Transform transform = cell.transform;
                target = new Cell
                {
                    desc = ObjectUtil.Find("desc", transform).GetComponent<UIRichText>(),
                    lasttimes = ObjectUtil.Find("lasttimes", transform).GetComponent<UILabel>(),
                    icon = ObjectUtil.Find("icon", transform).GetComponent<UITexture>(),
                    infobtn = ObjectUtil.Find("infobtn", transform).GetComponent<UIZoomButton>(),
                    openText = ObjectUtil.Find("openText", transform).GetComponent<UIRichText>(),
                    Sprite1 = ObjectUtil.Find("Sprite1", transform).GetComponent<UISprite>(),
                    times = ObjectUtil.Find("times", transform).GetComponent<UIRichText>(),
                    title = ObjectUtil.Find("title", transform).GetComponent<UIRichText>(),
                    ZoomButton = ObjectUtil.Find("ZoomButton", transform).GetComponent<UIZoomButton>()
                };
                CellDict[cell] = target;
            }
            return target;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
