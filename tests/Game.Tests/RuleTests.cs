using System.Collections;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(MaxParallelThreads = 8)]

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, run in this process through the game's own code.</summary>
    [Collection("in-process")]
    public class RuleTests
    {
        static void LoadTables()
        {
            var settings = new StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") };
            Global.AssetBundleCsv = AssetBundle.CreateFromMemoryImmediate(new UpdateServer(settings).BuildCsvBundle());
            DataBase.LoadDataBase();
        }

        [Fact]
        public void TablesFromTheCsvBundleAnswerErrorCodesAndConfig()
        {
            LoadTables();
            int type;
            Assert.Equal("登录已失效，请重新登录", Global.GetErrorMsg("core.errToken", out type));
            Assert.Equal(0, type);
            Assert.Equal("游戏版本已更新，请重新登录", Global.GetErrorMsg("core.versionUpdate", out type));
            Assert.Equal(2, type);
            Assert.Equal("no.such.code", Global.GetErrorMsg("no.such.code", out type));
            Assert.Equal(0, type);
            Assert.Equal(100, Global.Config["HERO_MAX_LEVEL"]);
        }

        [Fact]
        public void ServerRepliesDecodeToTheTypesHttpReads()
        {
            var json = (Hashtable)JsonSerializer.Decode(
                "{\"op\":101,\"data\":{\"token\":\"t\\u00e9\",\"pushPos\":3,\"r\":0.5,\"ok\":true,\"none\":null,\"list\":[1,\"a\",{\"b\":2}]}}");
            Assert.Equal(101, (int)json["op"]);
            var data = (Hashtable)json["data"];
            Assert.Equal("té", (string)data["token"]);
            Assert.Equal(3, (int)data["pushPos"]);
            Assert.Equal(0.5, (double)data["r"]);
            Assert.True((bool)data["ok"]);
            Assert.True(data.Contains("none") && data["none"] == null);
            var list = (ArrayList)data["list"];
            Assert.Equal(2, (int)((Hashtable)list[2])["b"]);
            Assert.Null(JsonSerializer.Decode("{not json"));
            Assert.Equal(json["op"], ((Hashtable)JsonSerializer.Decode(JsonSerializer.EncodeObject(json)))["op"]);
        }
    }
}
