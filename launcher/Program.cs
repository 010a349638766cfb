/*
 * `dotnet run --project launcher -- fort|race|shop`: builds the scene, then runs frames at 60 a
 * second of game time paced to the clock, with the command lines read from stdin run between
 * frames, the first after the first frame. End of input quits.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Launcher.Open(args.Length > 0 ? args[0] : "fort");

        var queue = new ConcurrentQueue<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) queue.Enqueue(line);
            queue.Enqueue("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        const double frame = 1.0 / 60;
        Stopwatch clock = Stopwatch.StartNew();
        double next = 0;
        float resume = 0;
        while (!Host.QuitRequested)
        {
            // As in Unity, no input before the first frame.
            Host.Step((float)frame);
            // A typed `wait` lets that much time pass at the frame pace before the next line runs.
            while (!Host.QuitRequested && Time.unscaledTime >= resume && queue.TryDequeue(out string line))
            {
                string[] words = line.Trim().Split(' ', 2);
                if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) resume = Time.unscaledTime + seconds;
                else Launcher.Execute(line);
            }
            next += frame;
            double now = clock.Elapsed.TotalSeconds;
            if (next > now) Thread.Sleep(TimeSpan.FromSeconds(next - now));
            else if (now - next > 0.25) next = now; // behind (after a `wait`): no catching up
        }
        Launcher.StopServer();
        return 0;
    }
}
