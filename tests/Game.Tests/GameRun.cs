using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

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

        public string Run(string commands, string extraEnv = null)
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
            if (extraEnv != null)
            {
                foreach (var pair in extraEnv.Split(' '))
                {
                    var kv = pair.Split('=', 2);
                    info.Environment[kv[0]] = kv[1];
                }
            }
            using var p = Process.Start(info);
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000))
                p.Kill(true);
            return output + err.Result;
        }

        public void Dispose()
        {
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
