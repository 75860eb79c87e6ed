// Stand-in for the Unity player: sets the data folder, starts the game server stand-in, loads the start scene, runs the
// frames and follows the commands read from standard input (send, press, release, drag, back, pause, resume, wait, screen,
// scene, quit).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        int port = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
            // The user has turned the storage permission off in the system settings.
            else if (args[i] == "--deny-storage") CheckPermission.StorageDenied = true;
        }
        // The server started here keeps its players in the data folder, so the next start finds this device.
        GameServer.Server server = port == 0 ? GameServer.Server.Start(0, Path.Combine(data, "server.json")) : null;
        if (server != null) port = server.Port;
        EngineHost.Init(data);
        Obnedor.UniLib.UniLibSettings.GetInstance().ProductionURL = "http://127.0.0.1:" + port;
        EngineHost.LoadScene("Start");

        BlockingCollection<string> commands = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        while (!EngineHost.QuitRequested)
        {
            string command;
            while (!EngineHost.QuitRequested && commands.TryTake(out command)) Execute(command.Trim());
            if (EngineHost.QuitRequested || commands.IsCompleted) break;
            EngineHost.Frame();
        }
        if (server != null) server.Stop();
        return 0;
    }

    static void Execute(string command)
    {
        string[] p = command.Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        if (p[0] == "send" && p.Length >= 3) EngineHost.Send(p[1], p[2], p.Length > 3 ? p[3] : null);
        else if ((p[0] == "press" || p[0] == "release") && p.Length == 2) EngineHost.Press(p[1], p[0] == "press");
        else if (p[0] == "drag" && p.Length == 4) EngineHost.Drag(p[1], float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture));
        else if (p[0] == "back") EngineHost.Back();
        else if (p[0] == "pause" || p[0] == "resume") EngineHost.Pause(p[0] == "pause");
        else if (p[0] == "wait" && p.Length == 2) EngineHost.Run(float.Parse(p[1], CultureInfo.InvariantCulture));
        else if (p[0] == "screen") EngineHost.Output.Write(EngineHost.DescribeScreen());
        else if (p[0] == "scene" && p.Length == 2) EngineHost.LoadScene(p[1]);
        else if (p[0] == "quit") Application.Quit();
        else EngineHost.Output.WriteLine("[error] unknown command: " + command);
    }
}
