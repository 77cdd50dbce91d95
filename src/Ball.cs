/*
 * Lets the player spin a globe about its z axis with vertical drags and flicks, and can also tween
 * it to a fixed angle for each destination. Update reads touch state through Function only while
 * UIDungeon reports isTouchEvent. It turns the globe frame by frame during a drag, and on release
 * it starts an iTween rotation. That tween's string-named update and completion callbacks refresh
 * the dungeon texts, pull the angle back into the 0 to 233 degree range and save it. AutoScroll
 * locks UIManager until its tween ends and then runs a one-shot callback. BallTap, attached in
 * Awake to named children, forwards taps on those children to UIDungeon.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	
	/// <summary>
	/// Screen position where the current touch began; the release step measures the whole gesture
	/// from it.
	/// </summary>
	private Vector3 downPoint = Vector3.zero;	//点击屏幕的位置
    /// <summary>
    /// Position from the previous frame, so each drag frame rotates only by the movement made since
    /// then.
    /// </summary>
    private Vector3 touchingPoint = Vector3.zero;   //移动的过程
	/// <summary>
	/// Holds Time.time when a touch begins, then is overwritten on release with the elapsed
	/// seconds, so it has two meanings within one gesture.
	/// </summary>
	private float continueTime;					//旋转行星的持续时间

	/// <summary>
	/// Set by AutoScroll and called once, then cleared, when the auto-scroll tween finishes; a
	/// second AutoScroll before that replaces it.
	/// </summary>
	private System.Action autoScrollCallBack;

    private bool isTouch;
    /// <summary>
    /// AutoScroll(int) casts a plain int to this enum, so member order is the int a caller passes:
    /// 0 is the first member and 10 is BALL_ARENA. BALL_NONE, and any int with no case, leave the
    /// target angle at 0.
    /// </summary>
    public enum BallTaget
    {
        BALL_TANGGUOSENLIN,     //唐果森林
        BALL_YERENSHAMO,     //野人沙漠
        BALL_ZIJINGDAO,       //紫晶岛
        BALL_RONGSHIGU,     //熔石谷
		
		BALL_WUMAIZHAOZE,	//雾埋沼泽
		BALL_XUEJINGLING,	//雪晶岭
		BALL_LONGGUZHIDI,	//龙骨之地
		BALL_PAOMOHAIYU,	//泡沫海域
		BALL_YIWANGZHEPUBU, //亦望者铺部 
		BALL_TAILABAOKU,	//泰拉宝库
        BALL_ARENA      ,    //竞技场
        BALL_SKYTOWER   ,    //通天塔
        BALL_ACTIVITY      , //活动
        BALL_BOSS          , //boss
        BALL_FORMULA        , //碎片战
        BALL_NONE
    };

    void Awake()
    {
        // Combines each direct child of the "ball" node for static batching, except the one named
        // "building".
        foreach (Transform item in this.transform.Find("ball"))
        {
            if (item.name != "building")
            {
                StaticBatchingUtility.Combine(item.gameObject);   //模型合并静态批处理
            }
        }

        // Only these named children, plus fuben0 up to fuben(DUNGEON_COUNT - 1), get a BallTap and
        // so answer taps.
        Transform go = Function.GetChindrenTransform("jingjichang", this.transform);
        go.gameObject.AddComponent<BallTap>();
        go = Function.GetChindrenTransform("suipianzhan", this.transform);
        go.gameObject.AddComponent<BallTap>();
        go = Function.GetChindrenTransform("meiriweituo", this.transform);
        go.gameObject.AddComponent<BallTap>();
        go = Function.GetChindrenTransform("tongtianta", this.transform);
        go.gameObject.AddComponent<BallTap>();
        go = Function.GetChindrenTransform("qingbaochu", this.transform);
        go.gameObject.AddComponent<BallTap>();
        for (int i = 0; i < UIDungeon.DUNGEON_COUNT; i++)
        {
            go = Function.GetChindrenTransform("fuben" + i, this.transform);
            go.gameObject.AddComponent<BallTap>();
        }
    }

    /// <summary>
    /// Destroys every BallTap under this object; their OnDestroy then unsubscribes each one from
    /// EasyTouch taps.
    /// </summary>
    public void DestoryBallTap()
    {
        foreach (var item in this.transform.GetComponentsInChildren<BallTap>())
        {
            UnityEngine.Object.Destroy(item);
        }
    }

	// Update is called once per frame
    private void Update()
    {
        //拖动星球  
        UIDungeon dungenUI = UIManager.Get<UIDungeon>();
        if (null != dungenUI && dungenUI.isTouchEvent)
        {
            if (Function.TouchBegin())
            {
                // Stopping any running tween on touch-down lets the finger take over from a flick
                // or snap still in progress.
                iTween.Stop(gameObject);
                downPoint = Function.touchPostion;
                touchingPoint = downPoint;
                continueTime = Time.time;
                UIManager.Get<UIDungeon>().RefreshText();
            }

            if (Function.TouchIng())
            {
                // Every 40 units of y movement since the last frame turn the globe 1 degree about
                // z: a drop of 80 in y gives +2 degrees.
                float forDistance = (touchingPoint.y - Function.touchPostion.y) / 40;
                transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0, 0, forDistance));
                touchingPoint = Function.touchPostion;
                UIManager.Get<UIDungeon>().RefreshText();
            }

            if (Function.TouchEnd())
            {
                // From here continueTime is the touch duration in seconds.
                continueTime = Time.time - continueTime;
                float speedPoint = 0;
                // Only touches shorter than 0.3 seconds count as a flick and get a bonus: a
                // 120-unit move in 0.2 seconds gives 120 / 0.2 / 60 = 10 extra degrees.
                if (continueTime < 0.3f)
                {
                    speedPoint = Vector3.Distance(Function.touchPostion, downPoint) / continueTime / 60;
                }
                else 
                {
                    speedPoint = 0;
                }
                // The release tween adds 1 degree per 80 units of total y change since touch-down,
                // plus the bonus in the same direction. A y drop of 200 with the bonus above gives
                // 2.5 + 10 = 12.5 degrees. A change of exactly 0 takes the else branch, so the
                // bonus is subtracted.
                float forDistance = (downPoint.y - Function.touchPostion.y) / 80;
                if (forDistance > 0)
                {
                    forDistance = forDistance + speedPoint;
                }
                else
                {
                    forDistance = forDistance - speedPoint;
                }
                // iTween calls onUpdateing and onCompleteFinish by name on this object, so
                // renaming either method stops those calls without any error.
                iTween.RotateAdd(gameObject, iTween.Hash("z", forDistance, "onComplete", "onCompleteFinish", "onUpdate", "onUpdateing", "onupdateparams", forDistance));
                UIManager.Get<UIDungeon>().RefreshText();
            }
        }
    }
    
    /// <summary>
    /// Once z passes 233 during a tween, it stops the tween and rotates to 233 or to 0, whichever
    /// is nearer. Because z &gt; 233 always makes distanceZero larger than distance, the choice is
    /// 360 - z against z - 233. At z = 250, 110 against 17 goes back to 233. At z = 300, 60 against
    /// 67 goes on to 0.
    /// </summary>
    void onUpdateing(float newValue) 
    {
        UIManager.Get<UIDungeon>().RefreshText();
        if (transform.localRotation.eulerAngles.z > 233)
        {
            iTween.Stop(gameObject);
			float distanceZero = Mathf.Abs(transform.localRotation.eulerAngles.z);
			float distance360 = Mathf.Abs(transform.localRotation.eulerAngles.z - 360);
			float distance = Mathf.Abs(transform.localRotation.eulerAngles.z - 233);
			if (distanceZero < distance || distance360 < distance)
			{
				iTween.RotateTo(gameObject, iTween.Hash("z", 0f, "onComplete", "onCompleteFinish", "onUpdate", "onScrollUpdateing"));
			}
			else 
			{
				iTween.RotateTo(gameObject, iTween.Hash("z", 233f, "onComplete", "onCompleteFinish", "onUpdate", "onScrollUpdateing"));
			}
        }
    }

    /// <summary>
    /// Runs at the end of every drag tween and, through onAutoCompleteFinish, of every auto-scroll,
    /// so the saved rotation follows each finished move.
    /// </summary>
    void onCompleteFinish() 
    {
        UIManager.Get<UIDungeon>().RefreshText();
        UIManager.Get<UIDungeon>().SaveBallRotation();
    }

    /// <summary>
    /// Undoes what AutoScroll set up: it releases the UIManager lock, runs the stored callback once
    /// and clears it, and restores focus when isDungeonExit is set.
    /// </summary>
    void onAutoCompleteFinish()
    {
        onCompleteFinish();
        UIManager.Unlock();

        if(autoScrollCallBack!=null)
        {
            autoScrollCallBack();
            autoScrollCallBack=null;
        }

        if(UIDungeon.isDungeonExit)
        {
            UIManager.Get<UIDungeon>().EnableFocus();
        }
    }

    void onScrollUpdateing()
    {
        UIManager.Get<UIDungeon>().RefreshText();
    }

	//新手,星球引导提示
	//传进来的参数也只能是int，方便
    public void AutoScroll(int nextbuild, System.Action callBack=null)
    {
        this.AutoScroll((BallTaget)nextbuild, callBack);
    }
    public void AutoScroll(BallTaget taget, System.Action callBack=null)
    {
        autoScrollCallBack=callBack;

		// These are absolute z angles. The dungeon targets rise from 40 to 230, all inside the 0
		// to 233 range kept by onUpdateing, while the other modes sit between 1 and 17.
		float rotationZ = 0;
        switch (taget)
        {
            case BallTaget.BALL_TANGGUOSENLIN:
                rotationZ = 40;
                break;
            case BallTaget.BALL_YERENSHAMO:
                rotationZ = 62;
                break;
            case BallTaget.BALL_ZIJINGDAO:
                rotationZ = 82;
                break;
            case BallTaget.BALL_RONGSHIGU:
                rotationZ = 95;
                break;

			case BallTaget.BALL_WUMAIZHAOZE:
                rotationZ = 122;
                break;
            case BallTaget.BALL_XUEJINGLING:
                rotationZ = 143;
                break;
            case BallTaget.BALL_LONGGUZHIDI:
                rotationZ = 167;
                break;
            case BallTaget.BALL_PAOMOHAIYU:
                rotationZ = 192;
                break;

			case BallTaget.BALL_YIWANGZHEPUBU:
                rotationZ = 214;
                break;
            case BallTaget.BALL_TAILABAOKU:
                rotationZ = 230;
                break;
            case BallTaget.BALL_ARENA:
                rotationZ = 2.5f;
                break;
            case BallTaget.BALL_SKYTOWER:
                rotationZ = 8;
                break;
            case BallTaget.BALL_ACTIVITY:
                rotationZ = 1;
                break;
            case BallTaget.BALL_BOSS:
                rotationZ = 14;
                break;
            case BallTaget.BALL_FORMULA:
                rotationZ = 17;
                break;
		}

        iTween.RotateTo(gameObject, iTween.Hash("z", rotationZ, "onComplete", "onAutoCompleteFinish", "onUpdate", "onScrollUpdateing"));
        // Input stays locked from here until onAutoCompleteFinish unlocks it.
        UIManager.Lock(null);

        if(UIDungeon.isDungeonExit)
        {
            UIManager.Get<UIDungeon>().DisableFocus();
        }
	}
}


/// <summary>
/// Subscribes to EasyTouch single taps while enabled and switches EasyTouch's NGUI mode off;
/// disabling or destroying it unsubscribes and switches the mode back on.
/// </summary>
public class BallTap : MonoBehaviour
{
    void OnEnable()
    {
        EasyTouch.instance.enabledNGuiMode = false;
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.instance.enabledNGuiMode = true;
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    void On_SimpleTap(Gesture gesture)
    {
        // Every BallTap receives every tap, so each first checks that the tapped object is its
        // own. It reports to UIDungeon only when the dungeon accepts touches, the main camera is
        // closer than 150 units and the gesture was not a swipe.
        if (gesture.pickObject == gameObject)
		{
            if(UIManager.Exist<UIDungeon>() && UIManager.Get<UIDungeon>().isTouchEvent
                && Vector3.Distance(Camera.main.transform.position, transform.position) < 150
                && gesture.swipe == EasyTouch.SwipeType.None)
            {
                UIManager.Get<UIDungeon>().BallTopClick(gameObject);
            }

		}
    }
}
