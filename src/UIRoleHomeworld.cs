/*
 * Shows another player's home for viewing: their name, level, power, VIP, team formation,
 * transformer and totem, with buttons to add them as a friend or whisper to them. The caller sets
 * the target with Visit. Initialite stops camera tweens and closes the home screens, Start loads
 * the scene, and Load requests the visit data. Only the reply builds the panel: it parses the
 * role, runs the base setup, opens the formation view, wires the tap callbacks and fills in the
 * info. Selection is held in selectedPosIndex, which ShowHeroView, ShowTransformerView,
 * HiddenHeroView and SetBoard share.
 */
using UnityEngine;
using System.Collections;

public class UIRoleHomeworld : BaseUIRoleHomeWorld, IFix
{
	private FriendRole role = null;
	private StageCancel maskCollider = null;

	private Hero selectedHero = null;
	/// <summary>
	/// Positive values below 6 index role.Team at posIndex - 1. The value 6 means the transformer,
	/// and -1 means nothing is selected.
	/// </summary>
	private int selectedPosIndex = 0;

	private bool mIsFriend = false; //该 role是否为好友
	/// <summary>
	/// Set by Visit. Load sends the request only when this is non-zero, so Visit must be called
	/// before Load runs.
	/// </summary>
	private int mUserId;
    private UIWidget mTopW = null;
    private UIWidget mBottomW = null;
    private UIHomeworldFormation formation = null;


    #region Override Functions

    protected override void Initialite()
    {
        if (Camera.main.gameObject != null)
        {
            iTween.Stop(Camera.main.gameObject);
        }

        // Resets the camera and closes the player's own home screens, dungeon included, while this
        // view is shown.
        HomeworldCameraController.DefaultCamera();
        UIManager.Close<UIHomeworldMenu>();
        UIManager.Close<UIHomeworldProps>();
        UIManager.Close<UIDungeon>();
	}
	
	void Start()
	{
		// Load is handed to the scene loader as its callback.
		UILoading.LoadScene ("Scene-zhujiemian", Load, true);
	}
	
	void Load()
	{
		mHttp.AddEventListener(Protocol.FRIEND_VISITFRIEND, HttpRequestEventHandler);
		if(mUserId != 0) 
		{
			mHttp.Request(Protocol.PackFriendVisitFriend(mUserId));
			// Friendship is decided from the local friend list before the reply arrives.
			// InitBaseInfo reads it to choose between the add and whisper buttons.
			foreach (Friend f in Global.Player.Friends.Values)
			{
				if(f.Id == mUserId && f.IsFriend == true)
				{
					mIsFriend = true;
					break;
				}
			}
		}
	}
	
	public void Visit(int userId)
	{
		mUserId = userId;
	}
	
	private void InitBaseInfo(FriendRole role)
	{
		this.role = role;
		
		mTxtName.text = role.Name;
		mTxtLv.text = string.Format("LV.{0}", role.Level);
		mTxtFp.text = role.Power.ToString();
		
		mIconBox.SetIcon(UIIconBox.IconType.HERO, this.role.HeadIconId, this.role.HeadQuality, string.Empty, false, null, string.Empty);
		mTxtVip.text = string.Format("VIP{0}",role.VipLevel.ToString());
		
		NGUITools.SetActiveSelf (mHeroSelected.gameObject, false);
		NGUITools.SetActiveSelf (mTransformerSelected.gameObject, false);
		
		if(mIsFriend)
		{
			NGUITools.SetActiveSelf(mBtnWisper.gameObject, true);
			NGUITools.SetActiveSelf(mBtnAdd.gameObject, false);
		}
		else
		{
			NGUITools.SetActiveSelf(mBtnAdd.gameObject, true);
			NGUITools.SetActiveSelf(mBtnWisper.gameObject, false);
			
		}
		// formation is opened by the reply handler just before this call.
		formation.MyLoad(this.role.Team, this.role.BattleTrans, this.role.UsingTotem, true);
	}

	protected override void ButtonClickHandler (GameObject go)
	{
		if (go == mBtnTLook.gameObject)
		{
			UIManager.Open<UITipsTransformer>().Init(role.BattleTrans);
		}
		else if (go == mBtnLook.gameObject)
		{
			if (selectedHero != null)
			{
				UIManager.Open<UITipsHero>().Init(selectedHero);
			}
		}
		else if (go == mBtnHome.gameObject)
		{
			UIManager.Close<UIHomeworldFormation>();
			UIManager.Close(this);
			UIManager.Open<UIHomeworldMenu>();
		}
		else if (go == mBtnAdd.gameObject) 	// 加好友
		{
            mHttp.Request(Protocol.PackFriendInviteFriend(role.Name));
		}
		else if (go == mBtnWisper.gameObject)
        {
            UIManager.Open<UIFriend>().Whisper(role.Id);
		}
		else if (go == formation.Totem)
		{
			ShowTotem();
        }
        else if (go == formation.MachineMonster)
        {
            ShowTransformerView();
		}
		else
        {
			foreach (GameObject player in formation.PlayerActorPrefabs)
			{
				if (player == go)
                {
					ShowHeroView(go);
					break;
				}
			}
		}
	}
	
	protected override void Terminate ()
    {
		// Closes the formation view that the visit reply opened.
		mHttp.RemoveEventListener(Protocol.FRIEND_VISITFRIEND, HttpRequestEventHandler);
	    UIManager.Close<UIHomeworldFormation>();
	
		selectedHero = null;

		base.Terminate ();
	}
	
	public void ShowHeroView(GameObject pos)
	{
        // Actor objects are named by slot number, so the name parses as posIndex. A non-numeric
        // name makes int.Parse throw.
        int posIndex = int.Parse(pos.name);
        ShowHeroView(posIndex);
	}
    
	/// <summary>
	/// For posIndex 2, this selects role.Team[1], aims the camera at the object named pos2 and
	/// plays actor prefab 1. An empty team slot leaves the hero details unset but still moves the
	/// camera.
	/// </summary>
	public void ShowHeroView(int posIndex)
	{
        selectedHero = role.Team[posIndex - 1];
        selectedPosIndex = posIndex;

        // Only when the hero board is hidden does this turn on the board and mask, hide the
        // transformer board and refresh the panel.
        if (!mHeroSelected.gameObject.activeSelf)
        {
            NGUITools.SetActive(mHeroSelected.gameObject, true);
            NGUITools.SetActive(maskCollider.gameObject, true);
            NGUITools.SetActive(mTransformerSelected.gameObject, false);
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            panel.Refresh();
        }

        formation.SetActorsActive (true);
		if (null != selectedHero)
        {
			AudioManager.PlaySound(Function.GetDungeonTalkListRandom(selectedHero.Model)[1]);
            mHeroJob.job = selectedHero.Job;
            mHeroStar.Set(selectedHero.StarMax, selectedHero.Star);
            mTxtHeroName.text = selectedHero.Name;
            mTxtHeroName.fontColor = Global.GetQuailtyColor(selectedHero.Quality);
            mTxtHeroLv.text = StringUtil.Substitution("Lv.%1", selectedHero.Level);
			NGUITools.SetActive(mHero.gameObject, true);
		}

        formation.SetAllAlphaf(formation.PlayerActorPrefabs[selectedPosIndex-1], 0.3f);
        formation.CamCtrl.moveHorizontally(GameObject.Find("pos" + selectedPosIndex.ToString()).transform.localPosition.x);
        AnimationController.PlayAnim(formation.PlayerActorPrefabs[selectedPosIndex - 1]);
	}

	public void ShowTransformerView()
	{
        // A second tap on the transformer clears the selection instead.
        if (selectedPosIndex == 6)
        {
            HiddenHeroView();
            return;
        }

        selectedPosIndex = 6;

        // The board is deactivated just before the check, so the block below runs on every call.
        NGUITools.SetActive(mTransformerSelected.gameObject, false);
        if (!mTransformerSelected.gameObject.activeSelf)
        {
            NGUITools.SetActive(maskCollider.gameObject, true);
            NGUITools.SetActive(mHeroSelected.gameObject, false);
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            panel.Refresh();
        }

        formation.SetActorsActive (true);

        Transformer trans = role.BattleTrans;
        if (trans != null)
        {
            mTxtTransformerName.text = trans.Name;
            mTxtCore.text = StringUtil.Substitution("内核等级：%1", Transformer.UpgradeName(trans.Star));
            mTxtTransformerLv.text = StringUtil.Substitution("LV.%1", trans.Level);
            mTxtTransformerName.fontColor = Global.GetQuailtyColor(trans.Quality);
            NGUITools.SetActive(mTransformer.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(mTransformer.gameObject, false);
        }
        
        formation.CamCtrl.moveHorizontally(GameObject.Find("pos6").transform.localPosition.x);
        // Fades only when a transformer model exists.
        if(formation.MachineMonster)
            formation.SetAllAlphaf(formation.MachineMonster, 0.3f);
        AnimationController.PlayAnim(formation.MachineMonster);
	}

    public void ShowTotem()
    {
        HiddenHeroView();
        UIManager.Open<UITipsTotemInfo>().Init(role.UsingTotem);
    }
	
	/// <summary>
	/// Clears every selection: boards and mask off, camera reset, selection set to -1 and all
	/// models back to full alpha.
	/// </summary>
	public void HiddenHeroView()
	{
		NGUITools.SetActive(maskCollider.gameObject, false);
		NGUITools.SetActive(mHeroSelected.gameObject, false);
		NGUITools.SetActive(mTransformerSelected.gameObject, false);
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		panel.Refresh();
        formation.CamCtrl.resetCameraPos();
		selectedHero = null;
		selectedPosIndex = -1;
        formation.SetAllAlphaf(1f);
	}

	/// <summary>
	/// Places the selected board over its model. The model's world position goes through the main
	/// camera to viewport space, then through the UI-layer camera back to world space with z set to
	/// 0. Nothing happens while selectedPosIndex is -1.
	/// </summary>
	public void SetBoard()
	{
		if (-1 != selectedPosIndex)
		{
            bool isHero = selectedPosIndex != 6 ? true : false;
            GameObject selectTarget = isHero ? formation.PlayerActorPrefabs[selectedPosIndex - 1] : formation.MachineMonster;

            if (selectTarget != null)
            {
                Vector3 pos = Camera.main.WorldToViewportPoint(selectTarget.transform.position);
                Vector3 worldPos = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).ViewportToWorldPoint(pos);
                if (isHero)
                {
                    NGUITools.SetActive(mHeroSelected.gameObject, true);
                    mHeroSelected.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                    // 再次取整，保证板子和人对齐
                    mHeroSelected.transform.localPosition = new Vector3(Mathf.Round(mHeroSelected.transform.localPosition.x), Mathf.Round(mHeroSelected.transform.localPosition.y), 0);
                }
                else
                {
                    NGUITools.SetActive(mTransformerSelected.gameObject, true);
                    mTransformerSelected.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
                    // 再次取整，保证板子和人对齐
                    mTransformerSelected.transform.localPosition = new Vector3(Mathf.Round(mTransformerSelected.transform.localPosition.x), Mathf.Round(mTransformerSelected.transform.localPosition.y), 0);
                }
            }
		}
	}

	#endregion 

	#region Private Functions

	/// <summary>
	/// Reads userData from the reply and fills the role from its account, user, heros, mb and totem
	/// tables. The base UI setup, with no home button, runs here rather than in Initialite.
	/// </summary>
	protected override void HttpRequestEventHandler (BaseEvent e)
	{
		HttpRequestEvent evt = e as HttpRequestEvent;
		if (evt.Type == Protocol.FRIEND_VISITFRIEND)
		{
			FriendRole role = new FriendRole ();
			Hashtable data = (Hashtable)((Hashtable)evt.data)["userData"];
			role.InitAccount ((Hashtable)data["account"]);
			role.InitUserInfo ((Hashtable)data["user"]);
            role.InitHeroList((ArrayList)data["heros"]);
            role.InitTransformer((Hashtable)data["mb"]);
            role.InitTotem((Hashtable)data["totem"]);
            base.Initialite(UIBase.HomeButtonType.NONE);

			UnityEngine.Transform anchor = NGUITools.FindInParents<UIPanel> (gameObject).transform;
			
			mTopW = mTop.GetComponent<UIWidget>();
			mTopW.SetAnchor (anchor);
			
			mBottomW = mBottom.GetComponent<UIWidget>();
			mBottomW.SetAnchor(anchor);
			
            // Opened here, before InitBaseInfo loads the team into it. StageCancel taps and model
            // clicks are routed back to this panel's handlers.
            formation = UIManager.Open<UIHomeworldFormation>();
			maskCollider = mCollider.GetComponent<StageCancel>();
			maskCollider.onHero = ShowHeroView;
			maskCollider.onBlank = HiddenHeroView;
			maskCollider.onTransformer = ShowTransformerView;
			maskCollider.onHeroPosIndex = ShowHeroView;
            maskCollider.onTotem = ShowTotem;
            formation.onModelClick = ButtonClickHandler;
			InitBaseInfo (role);
		}
	}
	
	#endregion
}
