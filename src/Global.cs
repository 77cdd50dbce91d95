/*
 * Holds process-wide static state: the current Player, the shared Http connection, loaded asset
 * bundles, a config table and quality colors. The static constructor fills the seven quality
 * colors and creates Http. LogoutAndReturnToMain tears this state down in order and then either
 * reloads assets or opens the login window in a freshly loaded scene. Error text, config values
 * and item names come from DataBase tables read by column index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Global
{
    public static Player Player;
    public readonly static Http Http;
    
    public static AssetBundle AssetBundleActor;
    public static AssetBundle AssetBundleAudio;
    public static AssetBundle AssetBundleCsv;
    public static AssetBundle AssetBundleBattle;
    public static AssetBundle AssetBundleEffect;
    public static AssetBundle AssetBundleShader;
    public static AssetBundle AssetBundleUI;

    static Global()
    {
        // colors is allocated by its field initializer before this body runs, since static
        // initializers precede the static constructor wherever they appear in the class.
        colors[0] = ColorMake(0xFFA84F00);
        colors[1] = ColorMake(0xFF666666);
        colors[2] = ColorMake(0xFF00862C);
        colors[3] = ColorMake(0xFF0054FF);
        colors[4] = ColorMake(0xFFB745D0);
        colors[5] = ColorMake(0xFFD76500);
        colors[6] = ColorMake(0xFFC92121);
        Http = new Http();
    }

    private static Color ColorMake(uint color)
    {
        // Unpacks an AARRGGBB uint into 0 to 1 channels. Example: 0x80FF0000 gives r 1, g 0, b 0,
        // a about 0.502.
        return new Color((float)((color >> 16) & 0xFF) / 0xFF, (float)((color >> 8) & 0xFF) / 0xFF,
            (float)((color) & 0xFF) / 0xFF, (float)((color >> 24) & 0xFF) / 0xFF);
    }

    /// <summary>
    /// logout and return to main scene
    /// </summary>
    public static void LogoutAndReturnToMain(bool loadAssets = false)
    {
        // UI, player, network and battle are released first so that UnloadUnusedAssets and
        // GC.Collect can reclaim what they held; loadAssets then picks between reloading assets
        // and loading the scene with the login window.
        HomeworldCameraController.DefaultCamera();
        UIGuide.Close();
        RuntimeConfig.Clear();
        UIManager.CloseAll(false);
        if (Player != null)
        {
            Player.Dispose();
            Player = null;
        }
        if (Http != null)
        {
            Http.RemoveEventListeners();
            Http.Close();
        }
        BattleGlobe.ReleaseBattle();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        if (loadAssets)
        {
            MainGlobe.GetInstance().LoadAssets();
        }
        else
        {
            UILoading.LoadScene("Scene-zhujiemian", () =>
            {
                UIManager.Open<UILogin>();
            }, true);
        }
    }

    public static Dictionary<string, int> Config = new Dictionary<string, int>();
    public static void InitConfig()
    {
        // Rebuilt from the MaxConstCtrl table, with column 1 as key and column 2 as an int value.
        // A repeated key keeps the last row, and non-numeric text makes int.Parse throw.
        Config.Clear();
        foreach (string[] item in DataBase.GetTabList("MaxConstCtrl"))
        {
            Config[item[1]] = int.Parse(item[2]);
        }
    }
    public static void ShowError(string errStr, int errType)
    {
        // Type 1 shows a timed popup; every other type, including 0 for unknown codes, shows an
        // alert.
        if (errType == 1)
        {
            UIManager.Popup(errStr, 3000);
        }
        else
        {
            UIManager.Alert(errStr);
        }
    }

    public static void ShowError(string code)
    {
        int errorType;
        string errStr = Global.GetErrorMsg(code, out errorType);
        Global.ShowError(errStr, errorType);
    }

    public static string GetErrorMsg(string code)
    {
        int errorType;
        return GetErrorMsg(code, out errorType);
    }
    public static string GetErrorMsg(string code, out int errorType)
    {
        // Linear scan of the Error table, with column 1 as code, 2 as message and 3 as type; the
        // first match wins. An unknown code comes back as its own message with type 0.
        foreach (string[] err in DataBase.GetTabList("Error"))
        {
            if (code == err[1])
            {
                errorType = Convert.ToInt32(err[3]);
                return err[2];
            }
        }
        errorType = 0;
        return code;
    }
    private static Color[] colors = new Color[7];
    public static Color GetQuailtyColor(int quality)
    {
        // quality indexes the seven colors; values outside 0 to 6 throw IndexOutOfRangeException.
        return colors[quality];
    }
    public static string GetQualityHexColor(int quality)
    {
        return EncodeColor(colors[quality]);
    }
    public static string EncodeColor(Color value)
    {
        //Int32
        int num = 0;
        // Packs to AARRGGBB hex. Example: opaque red gives FFFF0000. The alpha shift can set the
        // sign bit, and X8 still prints all eight digits.
        num |= Mathf.RoundToInt(value.a * 255f) << 24;
        num |= Mathf.RoundToInt(value.r * 255f) << 16;
        num |= Mathf.RoundToInt(value.g * 255f) << 8;
        num |= Mathf.RoundToInt(value.b * 255f);
        return num.ToString("X8");
    }
    private static string[] colorStrings = new string[] { "默认品质", "白色品质", "绿色品质", "蓝色品质", "紫色品质", "橙色品质", "红色品质" };
    /// <summary>
    /// 多品质每级品质等级颜色，用中文描述
    /// </summary>
    public static string GetQualityString(int quality)
    {
        return colorStrings[quality];
    }

    public static string NumberFormat(int num)
    {
        // Above 10000, shows whole ten-thousands with a W suffix: 25999 gives 2W, while 10000
        // itself prints as 10000.
        if (num > 10000)
        {
            return string.Format("{0}W", num / 10000);
        }
        else
        {
            return num.ToString();
        }
    }


    public static string GetItemName(ItemType type, int entryId)
    {
        string name = string.Empty;
        // Each type reads its own table and name column; Coin, AchievePoint, Gold with entryId 0
        // and unlisted types return an empty string.
        switch (type)
        {
            case ItemType.Equip:
                string[] equipData = DataBase.SelectWhere("Equip", entryId);
                name = equipData[1];
                break;
            case ItemType.Item:
            case ItemType.Chest:
            case ItemType.ChestKey:
            case ItemType.TransUpgradeStuff:
            case ItemType.TransCoreStuff:
            case ItemType.TransRemakeStuff:
            case ItemType.HeroComposeScroll:
                string[] itemData = DataBase.SelectWhere("Props", entryId);
                name = itemData[2];
                break;
            case ItemType.Chip:
                string[] piecesData = DataBase.SelectWhere("FormulaPieces", entryId);
                name = piecesData[1];
                break;
            case ItemType.Coin:
                break;
            case ItemType.AchievePoint:
                break;
            case ItemType.BagSlot:
            case ItemType.Gold:
            case ItemType.Energy:
            case ItemType.Magicka:
            case ItemType.MonthCard:
            case ItemType.HeroSlot:
            case ItemType.PK:
            case ItemType.ArenaTimes:
                if (type == ItemType.Gold && entryId == 0)
                    break;
                string[] moneyUpgradeData = DataBase.SelectWhere("Shop", entryId);
                name = moneyUpgradeData[2];
                break;
            case ItemType.Hero:
                string[] heroData = DataBase.SelectWhere("Hero", entryId);
                name = heroData[2];
                break;
            case ItemType.Transformer:
                string[] petData = DataBase.SelectWhere("MachinePet", entryId);
                name = petData[1];
                break;
            case ItemType.Rune:
                string[] runeData = DataBase.SelectWhere("Rune", entryId);
                name = runeData[1];
                break;
            case ItemType.Totem:
                string[] totemData = DataBase.SelectWhere("Totems", entryId);
                name = totemData[1];
                break;
        }
        return name;
    }
}
