// The start: starts the stand-in servers (unless --no-servers), builds the first scene and runs the
// engine's frame loop with the console on standard input; the servers end when the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        bool servers = Array.IndexOf(args, "--no-servers") < 0;
        if (servers)
        {
            GameServer.StandInServers.Start(GameServer.StandInSettings.FromEnvironment());
        }
        try
        {
            FirstScene.Build();
            GameConsole.Run(Console.In);
        }
        finally
        {
            if (servers)
                GameServer.StandInServers.Stop();
        }
        return 0;
    }
}
