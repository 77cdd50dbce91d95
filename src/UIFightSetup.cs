/*
 * Wires up a fight setup screen with three player slots. Each slot is read from
 * Sprite_Bkg/Sprite_Area/PlayerItem0 to PlayerItem2, which provide name, fight value, head icon
 * and button. A click handler is attached to every slot button and to the start button, and
 * Terminate removes those subscriptions.
 */
using UnityEngine;

public class UIFightSetup : UIBase {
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
    /// Widget references and click listener for one player slot.
    /// </summary>
    private class PlayerItem
    {
        public UILabel UILabel_Name;
        public UILabel UILabel_FightVal;
        public UISprite UISprite_Head;
        public UIEventListener UIEvtListener_ChooseFriendBtnClick;
    }

    private UIEventListener m_UIEvtListener_EnterBtnClick;
    /// <summary>
    /// Three slots; the loops in Initialite and Terminate rely on this length.
    /// </summary>
    private PlayerItem[] m_PlayerItemArr = new PlayerItem[3];


    protected override void Initialite()
    {
        base.Initialite();

        // Slot lookups are relative to this area transform, so the slot paths depend on the
        // Sprite_Bkg/Sprite_Area hierarchy.
        Transform transArea = transform.FindChild("Sprite_Bkg/Sprite_Area");
        for (int i = 0; i < 3; ++i)
        {
            m_PlayerItemArr[i] = new PlayerItem();
            // Slot child names are the fixed prefix plus the index, e.g. i 2 finds "PlayerItem2".
            Transform trans = transArea.FindChild("PlayerItem" + i);
            m_PlayerItemArr[i].UILabel_Name = trans.FindChild("Button/Label_Name").GetComponent<UILabel>();
            m_PlayerItemArr[i].UILabel_FightVal = trans.FindChild("Button/Label_FightVal").GetComponent<UILabel>();
            m_PlayerItemArr[i].UILabel_Name = trans.FindChild("Button/Label_Name").GetComponent<UILabel>();
            m_PlayerItemArr[i].UISprite_Head = trans.FindChild("Button/Sprite_Icon").GetComponent<UISprite>();
            GameObject go = trans.FindChild("Button").gameObject;
            m_PlayerItemArr[i].UIEvtListener_ChooseFriendBtnClick = UIEventListener.Get(go);
            // All three slots share one handler, which receives the clicked button object to tell
            // them apart.
            m_PlayerItemArr[i].UIEvtListener_ChooseFriendBtnClick.onClick += Hdl_ChooseFriendBtnClick;
        }

        m_UIEvtListener_EnterBtnClick = UIEventListener.Get(transform.FindChild("Sprite_Bkg/Button_Start").gameObject);
        m_UIEvtListener_EnterBtnClick.onClick += Hdl_EnterBtnClick;

    }

    protected override void Terminate()
    {
        m_UIEvtListener_EnterBtnClick.onClick -= Hdl_EnterBtnClick;
        
        // Removes the handler from each listener stored in Initialite, matching the three
        // subscriptions made there.
        for(int i = 0; i < m_PlayerItemArr.Length; ++i)
        {
            m_PlayerItemArr[i].UIEvtListener_ChooseFriendBtnClick.onClick -= Hdl_ChooseFriendBtnClick;
        }
    }

    
    private void Hdl_EnterBtnClick(GameObject gameObj)
    {

    }

    private void Hdl_ChooseFriendBtnClick(GameObject gameObj)
    {

    }
    
}
