using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;

namespace Game.Tests
{
    /// <summary>
    /// Runs the start command (servers, first scene, console) in its own process, as a player would,
    /// with the console commands on standard input, and returns what it printed.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>From the start to the home of a premade account whose login reward is due (start-state.json): download, tap, Start, flip a card, Enter.</summary>
        public const string Home = "wait 2; click btnOk; wait 4; click MaskLayer; wait 2; click StartButton; wait 3; click Card4; wait 3; click EnterButton; wait 6";

        public static string RepoRoot => Root();

        static string Root([CallerFilePath] string source = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));

        public string Run(string commands, params string[] extraEnv) => Run(commands, null, null, "", extraEnv);

        /// <summary>
        /// Runs the commands, then shows <paramref name="path"/> every two seconds of game time (at most
        /// a hundred times) until it prints <paramref name="until"/>, then runs <paramref name="after"/>:
        /// for fights, whose length in frames hangs on how soon the server's replies come.
        /// </summary>
        public string Run(string commands, string path, string until, string after, params string[] extraEnv)
        {
            Directory.CreateDirectory(DataDir);
            var info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = RepoRoot,
            };
            info.Environment["GAME_DATA_DIR"] = DataDir;
            info.Environment["GAME_SERVER_DATA"] = DataDir;
            info.Environment["GAME_ASSETS_DIR"] = Path.Combine(RepoRoot, "Assets");
            foreach (string env in extraEnv)
            {
                foreach (var pair in env.Split(' '))
                {
                    var kv = pair.Split('=', 2);
                    info.Environment[kv[0]] = kv[1];
                }
            }
            using var p = Process.Start(info);
            var err = p.StandardError.ReadToEndAsync();
            var output = new StringBuilder();
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            for (int i = 0; path != null && i < 100; i++)
            {
                p.StandardInput.Write("show " + path + "\n# poll " + i + "\nwait 2\n");
                p.StandardInput.Flush();
                var shown = new StringBuilder();
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null && line != "> # poll " + i)
                    shown.AppendLine(line);
                output.Append(shown).AppendLine(line);
                string text = shown.ToString();
                if (line == null || text.Substring(text.LastIndexOf("> show " + path)).Contains(until)) break;
            }
            p.StandardInput.Write(after.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            output.Append(p.StandardOutput.ReadToEnd());
            if (!p.WaitForExit(120000))
                p.Kill(true);
            return output + err.Result;
        }

        /// <summary>An account as the stand-in server kept it in server-state.json, or null.</summary>
        public JsonNode Account(string person)
        {
            foreach (var account in JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "server-state.json")))["accounts"].AsArray())
                if ((string)account["person"] == person) return account;
            return null;
        }

        public void Dispose()
        {
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
