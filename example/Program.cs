// The host's part: starts the game's scene, or with the argument ar the placement scripts' scene, reads
// commands from standard input on their own thread and runs frames in real time, applying each command at the next frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            UnityEngine.Debug.Log(Commands.Help);
            if (args.Length > 0 && args[0] == "ar") SceneBuilder.LoadPlacement();
            else SceneBuilder.Load();
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            IEnumerator<bool> command = null;
            while (!Commands.QuitRequested)
            {
                if (command == null)
                {
                    if (lines.TryTake(out string line)) command = Commands.Run(line).GetEnumerator();
                    else if (lines.IsCompleted) break;
                }
                if (command != null && !command.MoveNext()) command = null;
                double now = clock.Elapsed.TotalSeconds;
                Host.Step((float)Math.Min(now - last, 0.1));
                last = now;
                Thread.Sleep(15);
            }
        }
    }
}
