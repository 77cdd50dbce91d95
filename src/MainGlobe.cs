/*
 * Acts as the app's bootstrap object. On Start it keeps every GameObject from the first scene
 * alive across scene loads, fixes the thread culture, clears notifications, starts the SDK and
 * opens the loading/login screen. EnterGame then loads the main scene and either plays a login
 * movie or opens the login screen. While running, Escape is sent to the SDK exit, and pausing or
 * resuming schedules or clears local notifications.
 */
using UnityEngine;

public class MainGlobe : MonoBehaviour
{
    private static MainGlobe instance;

    private bool tokenSent = false;

    /// <summary>
    /// Searches the scene on first use, or again once the cached object has been destroyed (Unity's
    /// bool test treats a destroyed object as false); returns null when none exists.
    /// </summary>
    public static MainGlobe GetInstance()
    {
        if (!instance)
        {
            // check if a MainGlobe is already available in the scene graph
            instance = (MainGlobe)FindObjectOfType(typeof(MainGlobe));
        }

        return instance;
    }

    void Start()
    {
        // Every GameObject found at Start is kept across scene loads, not only this one.
        Object[] objs = FindObjectsOfType(typeof(GameObject));
        foreach (Object o in objs)
            DontDestroyOnLoad(o);

        // The tables write decimals with a dot, whatever the device's locale.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        Function.CleanNotification();

        SDK.TryInit();

        LoadAssets();
    }

    public void LoadAssets()
    {
        UIManager.Open<UILoadingLogin>();
    }

    public void EnterGame()
    {
        // The callback runs once the scene has loaded, so LoginMovie is looked up in the new scene
        // and the loading screen only closes then.
        UILoading.LoadScene("Scene-zhujiemian", () =>
        {
            UIManager.Close<UILoadingLogin>();

            GameObject movie = GameObject.Find("LoginMovie");
            if (movie != null)
            {
                movie.GetComponent<LoginMoviePlayer>().PlayMovie();
            }
            else
            {
                UIManager.Open<UILogin>();
                UILogin.ResetCamera();
            }
        }, true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SDK.TryExit();
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SDK.TryPause();

            Function.NotificationMessage("人家为您准备了美味的爱心午餐，快点来吃哦！", 12, true);
            Function.NotificationMessage("人家为您准备了美味的爱心夜宵，快点来吃哦！", 21, true);
            if (Global.Player != null && Global.Player.Energy < Global.Player.EnergyMax)
            {
                // Seconds until energy is full, at 300 per missing point: Energy 40 of EnergyMax
                // 50 gives 10 * 300 = 3000 seconds from now.
                var time = (Global.Player.EnergyMax - Global.Player.Energy) * 300;
                Function.NotificationMessage("主人，您的体力满了！快点回来用功！", System.DateTime.Now.AddSeconds(time), false);
            }
        }
        else
        {
            SDK.TryResetPushNotify();

            Function.CleanNotification();

            // Once the stored refresh time is at or before now, the player must confirm and is
            // logged out.
            if (Global.Player != null && Global.Player.RefreshTime - Now.Seconds <= 0)
            {
                UIManager.Alert("刷新游戏数据，请重新登入", () =>
                {
                    Global.LogoutAndReturnToMain(false);
                }, "重登录");
            }
        }
    }
}
