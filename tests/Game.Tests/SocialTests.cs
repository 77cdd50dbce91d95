using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>Mail, friends, chat and rankings from the start command; a second player, where a job needs one, speaks the game's protocol to the same stand-in server.</summary>
    public class SocialTests
    {
        const string Socialite = "GAME_SDK_USER=socialite";

        /// <summary>Another account playing at the same time: it logs in and sends ops to the game server of the running game (its port is in the data folder's server-state.json).</summary>
        sealed class OtherPlayer
        {
            readonly HttpClient http = new HttpClient();
            readonly string url;
            readonly string token;
            readonly JsonNode login;
            readonly System.Text.StringBuilder pushed = new System.Text.StringBuilder();

            public OtherPlayer(string dataDir, string person)
            {
                url = "http://127.0.0.1:" + (int)State(dataDir)["gamePort"] + "/";
                login = Send("op=101&person=" + person)["data"];
                token = (string)login["token"];
            }

            /// <summary>Subscribes to the push socket as Http.OpenSocket does; what arrives is collected in Pushed.</summary>
            public void Subscribe()
            {
                string[] address = ((string)login["chatServer"]).Split(':');
                var client = new System.Net.Sockets.TcpClient(address[0], int.Parse(address[1]));
                var stream = client.GetStream();
                int id = (int)login["userData"]["user"]["id"];
                byte[] get = System.Text.Encoding.UTF8.GetBytes("GET /sub/127world.b20/127user" + id + ".b20/127pay" + id + ".b20 HTTP/1.1 \r\nHost: 127.0.0.1\r\n\r\n");
                stream.Write(get, 0, get.Length);
                new Thread(() =>
                {
                    var buffer = new byte[4096];
                    int n;
                    try { while ((n = stream.Read(buffer, 0, buffer.Length)) > 0) lock (pushed) pushed.Append(System.Text.Encoding.UTF8.GetString(buffer, 0, n)); }
                    catch (IOException) { }
                }) { IsBackground = true }.Start();
            }

            public string Pushed { get { lock (pushed) return pushed.ToString(); } }

            public JsonNode Send(string form)
            {
                var body = new StringContent(form + (token == null ? "" : "&token=" + token), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                return JsonNode.Parse(http.PostAsync(url, body).Result.Content.ReadAsStringAsync().Result);
            }

            public static JsonNode State(string dataDir)
            {
                for (int i = 0; ; i++)
                {
                    try { return JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "server-state.json"))); }
                    catch (Exception) when (i < 50) { Thread.Sleep(100); }
                }
            }

            public static JsonObject Account(string dataDir, string person)
            {
                foreach (JsonNode a in State(dataDir)["accounts"].AsArray())
                    if ((string)a["person"] == person) return a.AsObject();
                return null;
            }

            /// <summary>Waits until the stored state of an account meets the condition.</summary>
            public static void WaitFor(string dataDir, string person, Func<JsonObject, bool> condition)
            {
                for (int i = 0; i < 900; i++)
                {
                    if (File.Exists(Path.Combine(dataDir, "server-state.json")) && condition(Account(dataDir, person))) return;
                    Thread.Sleep(100);
                }
                throw new TimeoutException("state of " + person);
            }
        }

        static bool AtHome(JsonObject a) => (int?)a["userData"]?["userLoginReward"]?["status"] == 0;

        static bool Invited(JsonObject a, string person) => a["userData"]["userFriends"]?["invite"]?.ToJsonString().Contains("\"" + person + "\"") == true;

        static string[] Screens(string output) => output.Split("> show");

        [Fact]
        public void MailIsOpenedReadAndDeleted()
        {
            using var game = new GameRun();
            var screens = Screens(game.Run(GameRun.Home + "; click btnMail; wait 2; show; click UIMail_List_Cell(Clone)_1; wait 2; show; " +
                "click BackButton; wait 1; click UIMail_List_Cell(Clone)_1/DeleteButton; wait 2; show", Socialite));
            Assert.Contains("UIMail_List_Cell(Clone)_1/State1", screens[1]);
            Assert.Contains("CountLabel: text \"2/50\"", screens[1]);
            Assert.Contains("UIMailContent(Clone)/ContentLabel: text \"和好友一起冒险吧\"", screens[2]);
            Assert.Contains("UIMail_List_Cell(Clone)_1/State2", screens[2]);
            Assert.Contains("txtNewMail: text \"1\"", screens[2]);
            Assert.Contains("CountLabel: text \"1/50\"", screens[3]);
            Assert.DoesNotContain("欢迎来到好友世界", screens[3]);
            Assert.DoesNotContain("欢迎", OtherPlayer.Account(game.DataDir, "socialite")["userData"]["userMails"].ToJsonString());
        }

        [Fact]
        public void MailAttachmentIsTakenOnce()
        {
            using var game = new GameRun();
            var screens = Screens(game.Run(GameRun.Home + "; click btnMail; wait 2; click UIMail_List_Cell(Clone)_0; wait 2; show; " +
                "click GetButton; wait 2; show", Socialite));
            Assert.Contains("UIMailContent(Clone)/AttachIconBox/txtValue: label \"1000\"", screens[1]);
            Assert.Contains("UIReward(Clone)/Layout/List/Grid/UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"1000\"", screens[2]);
            Assert.Contains("UIMail_List_Cell(Clone)_1/GotLabel", screens[2]);
            var user = OtherPlayer.Account(game.DataDir, "socialite")["userData"]["user"];
            Assert.Equal(50000 + 2000 + 1000, (int)user["gold"]);
        }

        [Fact]
        public void FriendsRequestGiftAndChatLinesArriveThroughThePushSocket()
        {
            using var game = new GameRun();
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 3; show; click BtnMenuFriend; wait 2; click btnAdd; wait 1; " +
                "type Input Veteran; click btnOk; wait 5; show; click UIFriend_AllList_Cell(Clone)_0; wait 1; " +
                "click UIFriend_SysList_Cell(Clone)_1/btnRefuse; wait 2; click btnHome; wait 2; show", Socialite));
            OtherPlayer.WaitFor(game.DataDir, "socialite", AtHome);
            int me = (int)OtherPlayer.Account(game.DataDir, "socialite")["userId"];
            var fan = new OtherPlayer(game.DataDir, "socialfan");
            Assert.Null(fan.Send("op=702&friendName=Socialite")["error"]);
            // World lines while the home opens; the ticker shows those that arrive once it is open.
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(i == 0 ? 5000 : 2000);
                Assert.Null(fan.Send("op=1&channel=1&toName=Fan&content=hi all")["error"]);
            }
            OtherPlayer.WaitFor(game.DataDir, "veteran", a => Invited(a, "socialite"));
            var veteran = new OtherPlayer(game.DataDir, "veteran");
            Assert.Null(veteran.Send("op=703&friendIds=" + me)["error"]);
            var screens = Screens(run.Result);
            Assert.Contains("BtnMenuFriend/NewNumber: label \"2\"", screens[1]);
            Assert.Contains("MessageLabel: text \"【世界】Fan：hi all\"", screens[1]);
            Assert.Contains("txtNewMail: text \"2\"", screens[1]);
            Assert.Contains("txtName: label \"Veteran\"", screens[2]);
            Assert.Contains("Numbers: text \"2/30\"", screens[2]);
            Assert.Contains("txtNewMail: text \"3\"", screens[3]);
            Assert.False(Invited(OtherPlayer.Account(game.DataDir, "socialite"), "socialfan"));
            Assert.Contains("Socialite拒绝了你的好友申请", OtherPlayer.Account(game.DataDir, "socialfan")["userData"]["userMails"].ToJsonString(new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        [Fact]
        public void AddFriendByNameReachesTheOtherAtItsNextLogin()
        {
            using var game = new GameRun();
            var screens = Screens(game.Run(GameRun.Home + "; click BtnMenuFriend; wait 2; click btnAdd; wait 1; type Input Nobody; click btnOk; wait 1; show; " +
                "click btnAdd; wait 1; type Input Veteran; click btnOk; wait 1; show", Socialite));
            Assert.Contains("txtContent: text \"玩家不存在\"", screens[1]);
            Assert.Contains("txtContent: text \"已发送好友申请！\"", screens[2]);
            using var other = new GameRun();
            Directory.CreateDirectory(other.DataDir);
            File.Copy(Path.Combine(game.DataDir, "server-state.json"), Path.Combine(other.DataDir, "server-state.json"));
            var theirs = Screens(other.Run(GameRun.Home + "; click BtnMenuFriend; wait 2; show; click UIFriend_AllList_Cell(Clone)_0; wait 1; show", "GAME_SDK_USER=veteran"));
            Assert.Contains("UIFriend_AllList_Cell(Clone)_0/NewNumber: label \"1\"", theirs[1]);
            Assert.Contains("UIFriend_SysList_Cell(Clone)_0/txtName: label \"Socialite\"", theirs[2]);
        }

        [Fact]
        public void PendingRequestAcceptedAndEnergyGiftsSentAndTaken()
        {
            using var game = new GameRun();
            var screens = Screens(game.Run(GameRun.Home + "; click BtnMenuFriend; wait 2; click UIFriend_AllList_Cell(Clone)_1; wait 1; show; " +
                "click SelectionCell/UserSelectionCell/btnAccept; wait 1; show; click SelectionCell/UserSelectionCell/btnSend; wait 1; show; " +
                "click SelectionCell; wait 1; click UIFriend_AllList_Cell(Clone)_0; wait 1; click UIFriend_SysList_Cell(Clone)_0/btnAdd; wait 2; show", Socialite));
            Assert.Contains("SelectionCell/txtName: label \"Rival\"", screens[1]);
            Assert.Contains("SelectionCell/UserSelectionCell/EnergyContainer/txtEnergy: label \"+2\"", screens[1]);
            Assert.Contains("你成功领取2点体力", screens[2]);
            Assert.DoesNotContain("SelectionCell/UserSelectionCell/btnAccept", screens[2]);
            Assert.Contains("你已经向好友Rival赠送了2点体力", screens[3]);
            Assert.Contains("UIFriend_AllList_Cell(Clone)_1/txtName: label \"Pal\"", screens[4]);
            Assert.Contains("Numbers: text \"2/30\"", screens[4]);
            var socialite = OtherPlayer.Account(game.DataDir, "socialite")["userData"];
            Assert.Equal(50 + 2 + 1, (int)socialite["user"]["lastEnergy"]);
            Assert.Contains("\"socialite\"", OtherPlayer.Account(game.DataDir, "socialpal")["userData"]["userFriends"]["friendDetail"].ToJsonString());
        }

        [Fact]
        public void WorldLinesReachEveryoneAndANameOpensThatPlayersHome()
        {
            using var game = new GameRun();
            OtherPlayer fan = null;
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; click ChatButton; wait 2; show; type UIChat(Clone)/UIChatBox/Input hello; " +
                "click SendButton; wait 2; show; click UIChatBox_List_Cell(Clone)_0/IconBox; wait 3; show; click BtnAdd; wait 1; show", Socialite));
            OtherPlayer.WaitFor(game.DataDir, "socialite", AtHome);
            fan = new OtherPlayer(game.DataDir, "socialfan");
            fan.Subscribe();
            Thread.Sleep(500);
            Assert.Null(fan.Send("op=1&channel=1&toName=Fan&content=hi all")["error"]);
            var screens = Screens(run.Result);
            Assert.Contains("UIChatBox_List_Cell(Clone)_0/ContentLabel: text \"Fan：hi all\"", screens[1]);
            Assert.Contains("UIChatBox_List_Cell(Clone)_1/ContentLabel: text \"Socialite：hello\"", screens[2]);
            Assert.Contains("\"content\":\"hello\"", fan.Pushed);
            Assert.Contains("UIRoleHomeWorld(Clone)/Top/baseInfo/txtName: text \"Fan\"", screens[3]);
            Assert.Contains("已发送好友申请！", screens[4]);
            Assert.True(Invited(OtherPlayer.Account(game.DataDir, "socialfan"), "socialite"));
        }

        [Fact]
        public void WhisperFromAFriendsHomeReachesOnlyThatFriendWhoThenEndsTheFriendship()
        {
            using var game = new GameRun();
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 2; click BtnMenuFriend; wait 2; click UIFriend_AllList_Cell(Clone)_1/UserSelectionCell/IconBox; " +
                "wait 3; click BtnWisper; wait 2; type FriendsMsgContainer/UIChatBox/Input psst; click FriendsMsgContainer/UIChatBox/SendButton; wait 2; show; " +
                "click SelectionCell; wait 1; show", Socialite));
            OtherPlayer.WaitFor(game.DataDir, "socialite", AtHome);
            var rival = new OtherPlayer(game.DataDir, "npc-rival");
            var fan = new OtherPlayer(game.DataDir, "socialfan");
            rival.Subscribe();
            fan.Subscribe();
            for (int i = 0; i < 600 && !rival.Pushed.Contains("psst"); i++) Thread.Sleep(100);
            Assert.Null(rival.Send("op=705&friendIds=" + OtherPlayer.Account(game.DataDir, "socialite")["userId"])["error"]);
            var screens = Screens(run.Result);
            Assert.Contains("SelectionCell/txtName: label \"Rival\"", screens[1]);
            Assert.Contains("FriendsMsgContainer/UIChatBox/List/Grid/UIChatBox_List_Cell(Clone)_1/ContentLabel: text \"Socialite：psst\"", screens[1]);
            Assert.Contains("\"content\":\"psst\"", rival.Pushed);
            Assert.Contains("\"toName\":\"Rival\"", rival.Pushed);
            Assert.DoesNotContain("psst", fan.Pushed);
            Assert.Contains("Numbers: text \"0/30\"", screens[2]);
            Assert.DoesNotContain("txtName: label \"Rival\"", screens[2]);
        }

        [Fact]
        public void RankTabsListThePlayersInTheirOrderAndARowVisitsThatPlayer()
        {
            using var game = new GameRun();
            var screens = Screens(game.Run(GameRun.Home + "; click btnRank; wait 2; show UIRank(Clone)/List; click UIRank_TabList_Cell(Clone)_1; wait 2; show UIRank(Clone)/List; " +
                "click UIRank_TabList_Cell(Clone)_3; wait 2; show UIRank(Clone); click UIRank_List_Cell(Clone)_0/IconBox; wait 3; show; click BtnAdd; wait 1; show", Socialite));
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtName: text \"Pal\"", screens[1]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtFp: text \"900000\"", screens[1]);
            Assert.Contains("UIRank_List_Cell(Clone)_1/txtName: text \"Socialite\"", screens[1]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtName: text \"Rival\"", screens[2]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtFp: text \"4686\"", screens[2]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtName: text \"Pal\"", screens[3]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtFp: text \"120\"", screens[3]);
            Assert.Contains("UIRoleHomeWorld(Clone)/Top/baseInfo/txtName: text \"Pal\"", screens[4]);
            Assert.Contains("已发送好友申请！", screens[5]);
        }

        static Dictionary<string, string> Fields(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in form.Split('&'))
                fields[pair.Split('=')[0]] = pair.Split('=')[1];
            return fields;
        }

        static (GameServer.GameServer, Func<string, JsonObject>) Server(string person)
        {
            var server = new GameServer.GameServer(new GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") }, () => 0, () => 0);
            string token = (string)server.Process(Fields("op=101&person=" + person))["data"]["token"];
            return (server, form => server.Process(Fields(form + "&token=" + token)));
        }

        [Fact]
        public void ArenaAroundMeGivesTheRanksNextToThePlayer()
        {
            var (server, send) = Server("socialite");
            var list = send("op=1901&type=6")["data"]["res"].AsArray();
            int me = server.UserId("socialite");
            int at = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if ((int)list[i]["id"] == me) at = i;
                if (i > 0) Assert.Equal((int)list[i - 1]["rank"] + 1, (int)list[i]["rank"]);
            }
            Assert.True(at >= 0);
            Assert.Equal("Pal", (string)send("op=1901&type=4")["data"]["res"][0]["name"]);
            Assert.Equal("core.paramError", (string)send("op=1901&type=9")["error"]);
        }

        [Fact]
        public void RefusalsOfMailGiftsAndWhispersAndAFriendDeletedOnBothSides()
        {
            var (server, send) = Server("socialite");
            string attached = null;
            foreach (JsonNode m in server.Account("socialite")["userData"]["userMails"].AsArray())
                if ((string)m["attach"] != "") attached = ((int)m["id"]).ToString();
            Assert.Equal("mail.attachLeft", (string)send("op=803&userMailIds=" + attached)["error"]);
            Assert.Null(send("op=804&userMailId=" + attached)["error"]);
            Assert.Equal("mail.noAttach", (string)send("op=804&userMailId=" + attached)["error"]);
            Assert.Null(send("op=803&userMailIds=" + attached)["error"]);
            int rival = server.UserId("npc-rival");
            Assert.Null(send("op=706&giftId=1&friendIds=" + rival)["error"]);
            Assert.Equal("friend.giftSent", (string)send("op=706&giftId=1&friendIds=" + rival)["error"]);
            Assert.Equal("friend.notFriend", (string)send("op=706&giftId=1&friendIds=" + server.UserId("veteran"))["error"]);
            Assert.Null(send("op=707&giftId=0&friendIds=" + rival)["error"]);
            Assert.Equal("friend.noGift", (string)send("op=707&giftId=0&friendIds=" + rival)["error"]);
            Assert.Equal("friend.notFound", (string)send("op=1&channel=0&toName=Nobody&content=hi")["error"]);
            Assert.Equal("friend.already", (string)send("op=702&friendName=Rival")["error"]);
            Assert.Equal(rival, (int)send("op=705&friendIds=" + rival)["data"]["delFriend"][0]);
            Assert.DoesNotContain("socialite", server.Account("npc-rival")["userData"]["userFriends"]?["friendDetail"]?.ToJsonString() ?? "");
            Assert.Equal("friend.notFriend", (string)send("op=706&giftId=1&friendIds=" + rival)["error"]);
        }
    }
}
