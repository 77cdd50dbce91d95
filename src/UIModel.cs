/*
 * Shows a 3D model inside an NGUI layout. Setting model or modelPath destroys any current
 * instance, then loads a new prefab and instantiates it under a separate model camera on the Model
 * layer, with scale, angles, alpha and outline applied. Each Update moves the instance to follow
 * this widget's screen position. The model camera is enabled only while it holds children, and
 * enabling, disabling or destroying this component shows, hides or removes the instance. Optional
 * flags add an AnimationController and a click collider that plays a voice line and a random
 * animation.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// NGUI 可以显示模型的物体
/// </summary>
[ExecuteInEditMode]
public class UIModel : MonoBehaviour
{

	[SerializeField]
	private int _model = 0;
    [SerializeField]
    private string _modelPath;
	[SerializeField]
	private bool _isUpdate = false;
    [SerializeField]
    private string _animation;
	[SerializeField]
	[Range(0f, 1f)]
	private float mAlpha =1f;
    [SerializeField]
    private bool mNeedController = false;
	[SerializeField]
	private bool mNeedSound = false;
	[SerializeField]
	private float _scale = 0.8f;
	public bool CanClick = true;
	private Vector3 angles =  new Vector3(20f, 180f, 0f);

	public string animation {
		get {
			return _animation;
		}
		set {
			if (_animation == value) {
				return;
			}
			this._animation = value;
			if (!string.IsNullOrEmpty (_animation) && mModelObject != null) {
				Animation animation = mModelObject.GetComponent<Animation> ();
				if (animation != null) {
					animation.Play (_animation);
				}
			}
		}
	}
    public bool isUpdate
	{
        get
		{
            return _isUpdate;
        }
        set 
		{
			if(_isUpdate == value){
				return;
			}
			// Turning the flag on runs Update once immediately, which snaps the model to the
			// widget.
			if ((_isUpdate = value)) {
				Update ();
			}
        }
    }

	public int model
	{
		get
		{
			return _model;
		}
		set
		{
			if(_model == value){
				return;
			}
			_model = value;
			ShowModel();
		}
	}

    public string modelPath 
	{
        get
		{
            return _modelPath;
        }
        set 
		{
			if(_modelPath == value){
				return;
			}
			_modelPath = value;
			ShowModelPath();
        }
    }

	public float alpha{
		get{
			return mAlpha;
		}
		set{
			if (Equals(value, mAlpha)) {
				return;
			}
			mAlpha = value;
			if (mModelObject != null) {
				Function.SetActorAlpha (mModelObject, mAlpha);
			}
		}
	}

	public Animation modelAnimation{
		get {
			// Needs a loaded model instance, because it reads the Animation component on
			// mModelObject.
			return mModelObject.GetComponent<Animation> ();
		}
	}

    private void AddController()
    {
        AnimationController con = mModelObject.GetComponent<AnimationController>();
        if (mModelObject != null)
        {
            // With mNeedController, a missing controller is added and given the model id as
            // MovementId; without it, any existing controller is removed.
            if (mNeedController)
            {
                if (con == null)
                {
                    con = mModelObject.AddComponent<AnimationController>();
                    con.MovementId = _model; // $自定义动作$特殊逻辑的话自行解析movementId
                }
            }
            else
            {
                if (con != null)
                {
                    Destroy(con);
                }
            }
        }
    }

	public void PlayRandomAnim(){
		AnimationController.PlayAnim (mModelObject);
	}

	public void PlayAnim(int index, bool forceRestart = true){
		AnimationController.PlayAnim (mModelObject, index, forceRestart);
	}

	void Awake()
	{
		// Both cameras are found by fixed hierarchy paths, so the UI root must exist before this
		// Awake runs.
		mGUICamera = GameObject.Find("/UI Root (2D)/Camera").GetComponent<Camera>();
		mModelCamera = GameObject.Find("/UI Root (2D)/ModelCamera").GetComponent<Camera>();
	}

    void OnEnable()
	{
        if (mModelObject != null)
        {
			Function.SetModleOutLine (EnumModleOutLine.MODLE_UI, mModelObject);
            mModelObject.SetActive(true);
        }
		CheckModelCamera ();
    }

    void OnDisable()
    {
        if (mModelObject != null)
        {
            mModelObject.SetActive(false);
        }
        CheckModelCamera();
    }

    void OnDestroy()
    {
        DestroyModelObject();
        CheckModelCamera();
    }

	private void CheckModelCamera(){
		// Model instances are parented to this camera, so it renders only while at least one is
		// attached, counting instances from any UIModel that uses it.
		mModelCamera.enabled =mModelCamera.transform.childCount > 0;
	}

    private void DestroyModelObject()
    {
        if (mModelObject != null)
        {
			// The outline mode is switched back to MODLE_HOME before the instance is destroyed.
			Function.SetModleOutLine (EnumModleOutLine.MODLE_HOME, mModelObject);
            DestroyImmediate(mModelObject);
            mModelObject = null;
        }
    }

    private void ShowModelPath()
    {
        DestroyModelObject();
        if (_modelPath != string.Empty)
        {
			GameObject go = Assets.Load(_modelPath, typeof(GameObject),Global.AssetBundleBattle) as GameObject;

            if (go != null)
            {
                mModelObject = Instantiate(go) as GameObject;
                mModelObject.transform.localEulerAngles =new Vector3(20f, 180f, 0f);
				mModelObject.transform.localScale = new Vector3 (_scale,_scale,_scale);
                mModelObject.transform.parent = mModelCamera.transform;
				NGUITools.SetLayer(mModelObject,LayerMask.NameToLayer("Model"));
				Function.SetActorAlpha (mModelObject, mAlpha);
				Function.SetModleOutLine (EnumModleOutLine.MODLE_UI, mModelObject);
                UpdatePosition();
            }
        }
		CheckModelCamera ();
    }

    private void ShowModel()
    {
        DestroyModelObject();
		// A value of -1 loads a fixed model from Resources; an id of 0 or more is looked up in the
		// Heromovement table to get a path under Actor/. Anything below -1 leaves no model.
		if (_model >= -1) {
			GameObject go;
			if (_model == -1) {
				// 如果是-1，使用剑圣模型
				go = Resources.Load ("jiansheng",typeof(GameObject)) as GameObject;
			} else {
				go= Assets.Load ("Actor/" + DataBase.SelectWhere ("Heromovement", 2, _model), typeof(GameObject), Global.AssetBundleActor) as GameObject;
			}

			if (go != null) {
				mModelObject = Instantiate (go) as GameObject;
				mModelObject.transform.localEulerAngles = angles;
				mModelObject.transform.localScale = new Vector3 (_scale, _scale, _scale);
				mModelObject.transform.parent = mModelCamera.transform;
				NGUITools.SetLayer (mModelObject, LayerMask.NameToLayer ("Model"));
				Function.SetActorAlpha (mModelObject, mAlpha);
				Function.SetModleOutLine (EnumModleOutLine.MODLE_UI, mModelObject);
				UpdatePosition ();
				if (mNeedController) {
					AddController ();
				}
				if (mNeedSound) {
					BoxCollider box = GetComponent<BoxCollider> ();
					if (box == null) {
						box = this.gameObject.AddComponent<BoxCollider> ();
						// Only when no collider exists, a trigger box of 200 by 200 centred 100
						// units up is added, together with a zero-size widget at depth 10.
						UIWidget widget = NGUITools.AddWidget<UIWidget> (this.gameObject);
						widget.depth = 10;
						widget.width = widget.height = 0;
						box.isTrigger = true;
						box.center = new Vector3 (0, 100, 0);
						box.size = new Vector3 (200, 200, 1);
					}
					UIEventListener.Get (this.gameObject).onClick = OnColliderClick;
					AddController ();
				}
			}
		}
		CheckModelCamera ();
    }

	private void OnColliderClick(GameObject go){
		if (CanClick) {
			// Plays entry 1 of a random talk list for this model id, then a random animation.
			AudioManager.PlaySound (Function.GetDungeonTalkListRandom (_model) [1]);
			PlayRandomAnim ();		
		}
	}

	public void SetModelTransform(Vector3 angles,Vector3 scale){
		if (mModelObject != null) {
			mModelObject.transform.localEulerAngles = angles;
			mModelObject.transform.localScale = scale;
		}
	}

    // 使NGUI上的模型 可以在镜头转动时 保持正常
    private void UpdatePosition()
    {
        // Projects this widget's world position to viewport coordinates in the GUI camera, then
        // back into the world through the model camera at a fixed distance of 56. This keeps the
        // model over the widget when the UI camera moves.
        Vector3 relativePos = this.mGUICamera.WorldToViewportPoint(gameObject.transform.position);
        relativePos.z = 56;//local z
        mModelObject.transform.position = this.mModelCamera.ViewportToWorldPoint(relativePos);
    }

    void Update()
    {
        if (mModelObject != null)
        {
            UpdatePosition();
        }

    }

	#region private
	private Camera mGUICamera;
	private Camera mModelCamera;
	private GameObject mModelObject;
    [SerializeField]
	private bool isGenerate = false;
	#endregion
}
