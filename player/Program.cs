using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game: builds the scene, then runs frames in real time at about 60 a second, taking
/// each typed line as a click or a key press, until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        bool quit = false;
        Application.quitting += () => quit = true;

        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        bool ended = false;
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                typed.Enqueue(line);
            ended = true;
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!quit && !(ended && typed.IsEmpty))
        {
            while (typed.TryDequeue(out string line))
                Loop.Command(line);
            double now = clock.Elapsed.TotalSeconds;
            Loop.Frame((float)Math.Min(now - last, 0.1));
            last = now;
            Loop.Show();
            Thread.Sleep(Math.Max(0, (int)((last + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000)));
        }
    }
}
