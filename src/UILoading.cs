/*
 * Loading screen opened through UIManager. It runs a coroutine that calls an optional before
 * action and loads a scene asynchronously when the name differs from currentLevel. A TaskManager
 * timeout then calls finish and closes the screen. Update meanwhile advances the progress bar over
 * ten frames, independent of real load progress. Static helpers wrap this for plain scenes,
 * battles and shop jumps.
 */
using System;
using System.Collections;
using UnityEngine;

public class UILoading : BaseUILoading, IForward, ITransitionNone
{
    /// <summary>
    /// Static, so it is shared by every loading call; it skips reloading the same scene and chooses
    /// the window LoadShop replaces.
    /// </summary>
    public static string currentLevel = "Game";
    int frame;
    /// <summary>
    /// The bar fills in count steps, one per frame, so after 5 frames it is at 280 of 560 pixels.
    /// </summary>
    int count = 10;

    protected override void Initialite()
    {
        base.Initialite();
        // Picks one random line from column 1 of the Loading table. Range with integers excludes
        // the upper bound, so every index is in range.
        string[] sqlResult = DataBase.SelectWhereCol("Loading", 1);
        int index = UnityEngine.Random.Range(0, sqlResult.Length);
        mContentLabel.text = sqlResult[index];
        UpdateProgress(0, 1);
    }

    void Update()
    {
        if (frame < count)
        {
            UpdateProgress(++frame, count);
        }
	}

    public static void LoadScene(string name, Action finish, bool isWaitUI = true)
    {
        LoadScene(null, name, finish, isWaitUI);
    }

    public static void LoadScene(Action before, string name, Action finish, bool isWaitUI = true)
    {
        // Opening the screen comes first; before and the scene load run later, inside the
        // coroutine.
        UIManager.Open<UILoading>().LoadNewScene(before, name, finish, isWaitUI);
    }

    /// <summary>
    /// 跳转到商店界面
    /// </summary>
    public static void LoadShop(Action callback, ShopPage page)
    {
        // The callback runs synchronously before the shop replaces the current menu, or the
        // dungeon window outside the named scene.
        if (callback != null)
        {
            callback();
        }
        if (currentLevel == "Scene-zhujiemian")
        {
            UIManager.Replace<UIHomeworldMenu, UIShop>().InitShopPage(page);
        }
        else
        {
            UIManager.Replace<UIDungeon, UIShop>().InitShopPage(page);
        }
    }

    /// <summary>
    /// 载入战斗
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="type"></param>
    /// <param name="action">加载时的回调</param>
    /// <param name="load">加载完后的回调</param>
    public static void LoadBattle(string sceneName, EnumBattleProcessType type, Action action, Action load)
    {
        // The before step runs ahead of the scene load. With a load callback, any existing battle
        // is released and a fresh instance is created before load runs. Without one, an instance
        // is only created if none exists. So the after-load step below always finds an instance.
        LoadScene(() =>
        {
            UIManager.Close<UIHomeworldProps>();
            if (action != null)
            {
                action();
            }
            if (load != null)
            {
                if(BattleGlobe.GetInstance() != null)
                {
                    BattleGlobe.ReleaseBattle();
                }
                BattleGlobe.CreateInstance();
                load();
            }
            else if (BattleGlobe.GetInstance() == null)
            {
                BattleGlobe.CreateInstance();
            }
        }, sceneName, () =>
        {
            BattleGlobe.BattleProcessType = type;
            BattleGlobe.GetInstance().LoadBattleBeforeScene();
            BattleGlobe.GetInstance().LoadBattleEndScene();
        });
    }

    /// <summary>
    /// 载入场景
    /// </summary>
    /// <param name="name">目录名</param>
    /// <param name="finish"></param>
    public void LoadNewScene(Action before, string name, Action finish, bool isWaitUI)
    {
        StartCoroutine(LoadCoroutineScene(before, name, finish, isWaitUI));
    }

    /// <summary>
    /// 加载协同方法
    /// </summary>
    /// <param name="name"></param>
    /// <param name="finish"></param>
    /// <returns></returns>
    private IEnumerator LoadCoroutineScene(Action before, string name, Action finish, bool isWaitUI)
    {
        if (isWaitUI)
        {
            // With isWaitUI, the rest is delayed about 0.01 s of game time.
            yield return new WaitForSeconds(0.01f);
        }
        //卸载贴图资源要等到跳转场景之前进行
        if (before != null)
        {
            before();
        }
        // A request for the current scene skips loading. currentLevel changes only after the
        // asynchronous load finishes.
        if (currentLevel != name)
        {
            yield return Application.LoadLevelAsync(name);
            currentLevel = name;
        }
        // finish and the close are deferred through TaskManager.Timeout, with finish running
        // before the screen closes.
        TaskManager.Timeout(() =>
        {
            if (finish != null)
            {
                finish();
            }
            UIManager.Close(this);
        });
    }
    
    #region 进度条控制
    /// <summary>
    /// 更新进度条
    /// </summary>
    /// <param name="loaded">已加载值</param>
    /// <param name="total">总值</param>
    public void UpdateProgress(float loaded, float total)
    {
        // The bar is 560 pixels at full. For example, 3 of 10 gives width 168, and the snail
        // sprite is moved to the bar's right end.
        mProgress.width = (int)(loaded / total * 560);
        Vector3 pos = mSnail.transform.localPosition;
        pos.x = mProgress.transform.localPosition.x + mProgress.width;
        mSnail.transform.localPosition = pos;
    }
    #endregion
}
