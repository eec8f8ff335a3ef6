// The start: sets up the back end and data folder, loads StartScene and runs frames at 60 per second,
// taking typed commands between frames; a typed input (click, type, slide, drag, key, touch) runs a frame of its own.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = null;
            string data = "data";
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                    url = args[i + 1];
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[i + 1];
                else if (args[i] == "--screen" && i + 1 < args.Length && args[i + 1].Split('x') is [string w, string h])
                {
                    Screen.width = int.Parse(w);
                    Screen.height = int.Parse(h);
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--server URL] [--data DIR] [--screen WxH]");
                    return 2;
                }
            }
            StubServer.BackEnd backEnd = null;
            if (url == null)
            {
                backEnd = new StubServer.BackEnd();
                backEnd.Start();
                url = backEnd.Url;
            }
            if (!url.EndsWith("/"))
                url += "/";
            Console.WriteLine("back end: " + url);
            Player.DataPath = System.IO.Path.GetFullPath(data);
            WebRequest.ApiUrl = url;
            Helper.AssetBundleUrl = url + "AssetBundles/Android/";

            // Lines typed on stdin wait in a queue; null marks the end of input.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.Add(null);
            });
            reader.IsBackground = true;
            reader.Start();

            Scenes.RegisterAll();
            SceneManager.LoadScene("StartScene");
            Stopwatch clock = Stopwatch.StartNew();
            double next = 0;
            while (true)
            {
                Player.Frame();
                // One command a frame, so a command sees what the one before it started.
                if (lines.TryTake(out string command))
                {
                    if (command == null || !Commands.Run(command, Console.Out))
                        break;
                    next = clock.Elapsed.TotalSeconds;
                }
                next += 1.0 / 60;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                else if (wait < -0.25)
                    next = clock.Elapsed.TotalSeconds;
            }
            backEnd?.Dispose();
            return 0;
        }
    }
}
