/*
 * Sets up a difficulty screen with three panels, stored in m_DifficultyEntArr as 0 normal, 1
 * difficult and 2 nightmare. Initialite finds each panel's icon, completion mark, title,
 * remaining-times and cost widgets by child name under this screen's transform, and hooks the
 * return button's click. Terminate unhooks that click before the base cleanup.
 */
using UnityEngine;

public class UIDifficulty : UIBase
{
    private class ObjTransEnt
    {
        
        private GameObject m_GameObj;
        private Transform m_Trans;

        public ObjTransEnt()
        {
           
        }
         public Transform Trans
        {
            get { return m_Trans; }
            set
            {
                m_Trans = value;
                m_GameObj = m_Trans.gameObject;
            }
        }
        public GameObject GameObj
        {
            get { return m_GameObj; }
            set
            {
                m_GameObj = value;
                m_Trans = m_GameObj.transform;
            }
        }
    }

    /// <summary>
    /// Widget references for one difficulty panel, filled once in Initialite.
    /// </summary>
    private class DifficultyEnt
    {
        public UISprite UISprite_Icon;
        public GameObject CompleteGameObj;
        public UILabel UILabel_Title;
        public UILabel UILabel_RemainTimes;
        public UILabel UILabel_Cost;
    }

    private UIEventListener m_UIEvtListener_RtnBtnClick;
    /// <summary>
    /// Fixed at three panels; the index order must match the normal, difficult and nightmare
    /// assignments below.
    /// </summary>
    private DifficultyEnt[] m_DifficultyEntArr = new DifficultyEnt[3];

	// Use this for initialization
    protected override void Initialite()
    {
        base.Initialite();
        
        // The entries are created before the lookups because the array starts with null slots.
        for (int i = 0; i < 3; ++i)
        {
            m_DifficultyEntArr[i] = new DifficultyEnt();
        }

        // Each widget is found by its key name under this screen's transform, so renaming a child
        // in the screen's hierarchy breaks the matching lookup.
        m_DifficultyEntArr[0].UISprite_Icon = Function.GetChindrenTransform("KEY_Sprite_Normal_Icon", transform).GetComponent<UISprite>();
        m_DifficultyEntArr[0].CompleteGameObj = Function.GetChindrenTransform("KEY_Sprite_Normal_Complete", transform).gameObject;
        m_DifficultyEntArr[0].UILabel_Title = Function.GetChindrenTransform("KEY_Label_Normal_Name", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[0].UILabel_RemainTimes = Function.GetChindrenTransform("KEY_Label_Normal_RemainTimes", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[0].UILabel_Cost = Function.GetChindrenTransform("KEY_Label_Normal_Cost", transform).GetComponent<UILabel>();

        m_DifficultyEntArr[1].UISprite_Icon = Function.GetChindrenTransform("KEY_Sprite_Difficult_Icon", transform).GetComponent<UISprite>();
        m_DifficultyEntArr[1].CompleteGameObj = Function.GetChindrenTransform("KEY_Sprite_Difficult_Complete", transform).gameObject;
        m_DifficultyEntArr[1].UILabel_Title = Function.GetChindrenTransform("KEY_Label_Difficult_Name", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[1].UILabel_RemainTimes = Function.GetChindrenTransform("KEY_Label_Difficult_RemainTimes", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[1].UILabel_Cost = Function.GetChindrenTransform("KEY_Label_Difficult_Cost", transform).GetComponent<UILabel>();

        m_DifficultyEntArr[2].UISprite_Icon = Function.GetChindrenTransform("KEY_Sprite_Nightmare_Icon", transform).GetComponent<UISprite>();
        m_DifficultyEntArr[2].CompleteGameObj = Function.GetChindrenTransform("KEY_Sprite_Nightmare_Complete", transform).gameObject;
        m_DifficultyEntArr[2].UILabel_Title = Function.GetChindrenTransform("KEY_Label_Nightmare_Name", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[2].UILabel_RemainTimes = Function.GetChindrenTransform("KEY_Label_Nightmare_RemainTimes", transform).GetComponent<UILabel>();
        m_DifficultyEntArr[2].UILabel_Cost = Function.GetChindrenTransform("KEY_Label_Nightmare_Cost", transform).GetComponent<UILabel>();

        // Keeps the listener so Terminate can remove the same handler it added here.
        m_UIEvtListener_RtnBtnClick = UIEventListener.Get(Function.GetChindrenTransform("KEY_Button_Rtn", transform).gameObject);
        m_UIEvtListener_RtnBtnClick.onClick += Hdl_RtnBtnClick;
	}

    /// <summary>
    /// This is declared as an override, so a call through the UIBase type reaches it and it then
    /// runs the base cleanup.
    /// </summary>
    protected override void Terminate()
    {
        m_UIEvtListener_RtnBtnClick.onClick -= Hdl_RtnBtnClick;
        base.Terminate();
    }

    private void Hdl_RtnBtnClick(GameObject gameObj)
    {

    }
}
