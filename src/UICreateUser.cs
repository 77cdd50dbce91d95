/*
 * Runs the character creation screen: three fixed Hero choices, a name field and three state
 * panels shown one at a time. With no username, Init shows the naming panel and creates a "CG"
 * object carrying CGPlayer. A successful USER_SETNAME response plays it through PlayCG, and CGEnd
 * resets the camera and calls ChooseHero, which spawns the position markers and hero models.
 * Clicking a model zooms the camera onto it. The right button then sends USER_INIT, and its
 * response replaces Global.Player and closes the screen. Initialite adds a UICamera to the main
 * camera, and Terminate removes it again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICreateUser : BaseUICreateUser
{
    /// <summary>
    /// Panels indexed by state number: index 0 is shown by ChooseHero, 1 by onModelClick and 2 by
    /// Init when there is no username.
    /// </summary>
    protected List<GameObject> states;
    /// <summary>
    /// Maps each spawned model back to its index in heros and actors, so a clicked model can be
    /// resolved to its hero.
    /// </summary>
    protected Dictionary<GameObject, int> heroDict;
    protected GameObject[] positions;
    protected GameObject[] actors;
    protected Hero[] heros;
    /// <summary>
    /// Camera position the back button returns to. It is captured again just before each zoom.
    /// </summary>
    protected Vector3 camPosition;

    /// <summary>
    /// Starts at -1 so that the first ChangeState call always switches panels.
    /// </summary>
    protected int lastState = -1;
    /// <summary>
    /// -1 means no hero is picked. onModelClick ignores clicks until the back button resets this
    /// value.
    /// </summary>
    protected int selected = -1;

    /// <summary>
    /// Static, so the Name table is loaded once and shared by every later instance of this screen.
    /// </summary>
    protected static List<string[]> names = null;
    /// <summary>
    /// Id of the timeout that returns the chosen model to Idle; Terminate removes it.
    /// </summary>
    private int taskId;
    
    protected override void Initialite()
    {
        base.Initialite();
        AudioManager.PlayMusic("Music_4");
        mHttp.AddEventListener(Protocol.USER_INIT, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.USER_SETNAME, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.USER_SETNAME_ERROR, HttpRequestHandler);

        states = new List<GameObject>();
        states.Add(mState0.gameObject);
        states.Add(mState1.gameObject);
        states.Add(mState2.gameObject);
        
        heros = new Hero[3];
        heros[0] = new Hero(304, 1, 1);
        heros[1] = new Hero(315, 1, 1);
        heros[2] = new Hero(341, 1, 1);
        
        // The main camera gets a UICamera set to world events so that clicks can reach the models'
        // colliders. CGEnd restores this same viewing angle.
        var camera = Camera.main.gameObject.AddComponent<UICamera>();
        camera.transform.localPosition = new Vector3(0f, 11.5f, 33f);
        camera.transform.localEulerAngles = new Vector3(16f, 180f, 0f);
        camera.eventType = UICamera.EventType.World;
        camPosition = camera.transform.localPosition;
        SetRandomName();
        mEnterButton.soundName = "UI_SoundNormal1";

        // Child targetN of mTargetUI is labelled from heros[N], matching the model that ChooseHero
        // places at positionN.
        for (int i = 0; i < heros.Length; i++)
        {
            Transform tran = mTargetUI.Find("target" + i);

            UIHeroJob job = ((Transform)tran.Find("HeroJob")).GetComponent<UIHeroJob>();
            UIRichText text = ((Transform)tran.Find("HeroNameLabel")).GetComponent<UIRichText>();
            Hero hero = heros[i];
            job.job = hero.Job;
            text.text = hero.Name;
        }
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.USER_INIT, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.USER_SETNAME, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.USER_SETNAME_ERROR, HttpRequestHandler);

        // Models are parented under the position objects, and both sets are destroyed here. The
        // null checks cover leaving the screen before ChooseHero has run.
        if (actors != null)
        {
            foreach (GameObject go in actors)
            {
				DestroyImmediate(go);
            }
        }

        if (positions != null)
        {
            foreach (GameObject go in positions)
            {
				DestroyImmediate(go);
            }
        }

        if (Camera.main)
        {
            UICamera tmpC = Camera.main.gameObject.GetComponent<UICamera>();
            if (tmpC != null)
                Destroy(tmpC);
        }

        TaskManager.Remove(ref taskId);
        base.Terminate();
    }

    public void Init(String username)
    {
        if (username == null)
        {
            ChangeState(2, false);            
            GameObject cg = new GameObject();
            cg.name = "CG";
            cg.AddComponent<CGPlayer>();
        }
        else
        {
            ChooseHero();
        }
    }

    /// <summary>
    /// Does nothing when state equals lastState. With fade, alpha drops to 0 over 0.1 s and
    /// EndChangeState runs 100 ms later, so the panels switch while the screen is invisible.
    /// lastState is set first, so EndChangeState always shows the most recently requested state.
    /// </summary>
    protected void ChangeState(int state, bool fade)
    {        
        if(lastState != state)
        {
            lastState = state;
            if (fade)
            {
                TweenAlpha.Begin(gameObject, 0.1f, 0f);
                TaskManager.Timeout(EndChangeState, 100);
            }
            else
            {
                EndChangeState();
            }
        }
    }

    /// <summary>
    /// Activates only the panel at lastState and tweens back to full alpha; this also runs for an
    /// unfaded switch.
    /// </summary>
    protected void EndChangeState()
    {
        for (int i = 0; i < states.Count; i++)
        {
            states[i].SetActive(i == lastState);
        }

        TweenAlpha.Begin(gameObject, 0.1f, 1f);
    }

    protected void ChooseHero()
    {
        AudioManager.PlayMusic("Music_4");
        // The position objects are created before LoadHero runs, because CreateActor parents each
        // model under positions[posIndex].
        actors = new GameObject[heros.Length];
        positions = new GameObject[heros.Length];
        for (int i = 0; i < heros.Length; i++)
        {
            GameObject position = Assets.Load(
                "UI/CreateUser/position" + i, typeof(GameObject), Global.AssetBundleUI) as GameObject;
            positions[i] = (GameObject)Instantiate(position);
            positions[i].name = "position" + i;
        }
        
        StartCoroutine(LoadHero());
        ChangeState(0, true);
    }

    /// <summary>
    /// All the work happens before the single yield, so every model exists by the time
    /// StartCoroutine returns. The model id comes from column 29 of the Hero row. Null hero slots
    /// leave actors[i] null, which SetAllAlpha checks for.
    /// </summary>
    protected IEnumerator LoadHero()
    {
        heroDict = new Dictionary<GameObject, int>();
        for (int i = 0; i < heros.Length; i++)
        {
            if (heros[i] != null)
            {
                actors[i] = CreateActor(Int32.Parse(DataBase.SelectWhere("Hero", heros[i].HeroId)[29]), i);
                heroDict[actors[i]] = i;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Loads the actor prefab named by column 2 of the Heromovement row, places it at the origin of
    /// its position object, names it by index and puts it on the battle_hero layer. The trigger
    /// BoxCollider is added if the prefab has none and is reset to a fixed size, giving every model
    /// the same click area. With interact false, no click handler is attached.
    /// </summary>
    internal GameObject CreateActor(int movementId, int posIndex, bool interact = true)
    {
        var actorPrefab = Assets.Load("Actor/" + DataBase.SelectWhere("Heromovement", 2, movementId), typeof(GameObject), Global.AssetBundleActor) as GameObject;
        GameObject actor = (GameObject)Instantiate(actorPrefab);
        GameObject position = positions[posIndex];
        actor.name = posIndex.ToString();
        actor.transform.parent = position.transform;
        actor.transform.localPosition = Vector3.zero;
        actor.transform.localScale = Vector3.one;
        actor.layer = LayerMask.NameToLayer("battle_hero");

        if (interact)
        {
            UIEventListener.Get(actor).onClick = onModelClick;
        }

        BoxCollider collider = actor.GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = (BoxCollider)actor.AddComponent<BoxCollider>();
        }

        collider.isTrigger = true;
        collider.center = new Vector3(0, 2, 0);
        collider.size = new Vector3(2, 4, 2);
        return actor;
    }

    internal void SetAlpha(GameObject go, float a)
    {
        Function.SetActorAlpha(go, a);
    }

    /// <summary>
    /// Sets every model to alpha a except noInclude, which is set to full. Passing null sets all of
    /// them to a, which the back button does with 1.
    /// </summary>
    internal void SetAllAlpha(GameObject noInclude, float a)
    {
        if (actors != null)
        {
            foreach (GameObject go in actors)
            {
                if (go != null)
                {
                    SetAlpha(go, go == noInclude ? 1f : a);
                }
            }
        }
    }

    /// <summary>
    /// Stores the current camera position, then tweens the camera over 0.2 s to 6 above and 15
    /// along z from the model. A random talk pair supplies the label text (talks[0]) and the sound
    /// (talks[1]). Win plays first, and after its length in ms (1.5 s gives 1500) Idle resumes,
    /// provided the Animation still exists.
    /// </summary>
    private void onModelClick(GameObject go)
    {
        if (selected == -1)
        {
            camPosition = Camera.main.transform.localPosition;
            selected = heroDict[go];
            var target = go.transform.position;
            target.y += 6f;
            target.z += 15f;
            TweenPosition.Begin(Camera.main.gameObject, 0.2f, target);

            Hero hero = heros[selected];
            String[] talks = Function.GetDungeonTalkListRandom(hero.Model);
            mSelectedLabel.text = talks[0];
            AudioManager.PlaySound(talks[1], false, true);
            SetAllAlpha(actors[selected], 0.5f);
            ChangeState(1, true);
            mHeroJobCurrent.job = hero.Job;
            mHeroNameLabel.text = hero.Name;
            mHeroStar.Set(hero.StarMax, hero.Star);
            var ani = actors[selected].GetComponent<Animation>();
            ani.Play("Win");
            taskId = TaskManager.Timeout(() =>
            {
                if (ani != null)
                {
                    ani.Play("Idle");
                }
            }, Convert.ToInt32(ani["Win"].length * 1000));
            mTargetUI.gameObject.SetActive(false);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mLeftButton.gameObject)
        {
            // Clearing selected lets another model be picked. The camera, the alphas and the
            // target labels are then restored to the overview.
            selected = -1;
            ChangeState(0, true);
            TweenPosition.Begin(Camera.main.gameObject, 0.2f, camPosition);
            SetAllAlpha(null, 1);
            mTargetUI.gameObject.SetActive(true);
        }
        else if (go == mRightButton.gameObject)
        {
            // Sends heros[selected].HeroId. This relies on onModelClick having set selected,
            // because -1 would be out of range.
            mHttp.Request(Protocol.USER_INIT, Protocol.PackUserInit(heros[selected].HeroId));
        }
        else if (go == mRandomButton.gameObject)
        {
            SetRandomName();
        }
        else if (go == mEnterButton.gameObject)
        {
            // The value is trimmed only for the empty check; it is sent exactly as typed.
            if (!String.IsNullOrEmpty(mNicknameInput.value.Trim()))
            {
                mHttp.Request(Protocol.USER_SETNAME, Protocol.PackUserSetName(mNicknameInput.value));
            }
        }
        else if (go == mBtnChoose0.gameObject)
        {
            // Each choose button forwards to the model at the same index, so pressing it acts like
            // clicking that model.
            onModelClick(actors[0]);
        }
        else if (go == mBtnChoose1.gameObject)
        {
            onModelClick(actors[1]);
        }
        else if (go == mBtnChoose2.gameObject)
        {
            onModelClick(actors[2]);
        }
    }

    private void SetRandomName()
    {
        if (names == null)
            names = DataBase.GetTabList("Name");
        // First and last parts come from two independently chosen rows (columns 1 and 2), so a
        // name can combine parts of different rows.
        string firstName = names[UnityEngine.Random.Range(0, names.Count)][1];
        string lastName = names[UnityEngine.Random.Range(0, names.Count)][2];
        mNicknameInput.value = firstName + lastName;
    }

    private void HttpRequestHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable content = (Hashtable)evt.data;
        if (evt.Type == Protocol.USER_SETNAME)
        {
            // The enter button is hidden so the name cannot be submitted twice, and then the intro
            // plays.
            mEnterButton.gameObject.SetActive(false);
            mTxtSuccess.gameObject.SetActive(true);
            PlayCG();
        }
        else if (evt.Type == Protocol.USER_SETNAME_ERROR)
        {
            UIManager.Alert(Global.GetErrorMsg(evt.error));
        }
        else if (evt.Type == Protocol.USER_INIT)
        {
            // Only a response carrying userData ends creation. This screen is closed first, and
            // then a fresh Player is built from that data.
            if (content["userData"] != null)
            {
                UIManager.Close(this, true);
                Global.Player = new Player();
                Global.Player.RefreshTime = Now.RefreshDiffSeconds;
                Global.Player.InitUserData((Hashtable)content["userData"]);
             }
        }
    }

    private void PlayCG()
    {
        AudioManager.StopMusic();
        // Finds the object by the name "CG", so this works only after Init has created it on the
        // no-username path.
        UnityEngine.GameObject.Find("CG").GetComponent<CGPlayer>().PlayCG();
    }

    public void CGEnd()
    {
        // The camera returns to camPosition and its angle is reset to the Initialite view before
        // the models are spawned.
        TweenPosition.Begin(Camera.main.gameObject, 0.2f, camPosition);
        Camera.main.transform.localEulerAngles = new Vector3(16f, 180f, 0f);
        ChooseHero();
    }

    public void HideTaiLanDeTalk()
    {
        mSpTalk.gameObject.SetActive(false);
    }

    public void RotationCreatePanel()
    {
        iTween.RotateTo(mPageCreate.gameObject, new Vector3(0f, 0f, 1080f), 0.3f);
        TweenPosition t = TweenPosition.Begin(mPageCreate.gameObject, 0.5f, new Vector3(994.7039f, 783.4276f, 0f));
    }
}
