// The start: loads the scene (GameManager loads the data and the save), runs a frame, then reads
// commands from standard input.
using System;
using System.IO;
using ByteDance.Union;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string save = Path.Combine(Directory.GetCurrentDirectory(), "save");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length)
                save = Path.GetFullPath(args[++i]);
            else if (args[i] == "--no-ad")
                SDK.NoAd = true;
        }
        Directory.CreateDirectory(save);
        Scene.Load(save);
        Engine.Step();
        var console = new GameConsole();
        Console.WriteLine(GameConsole.Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(console.Run(line));
    }
}
