// The start: loads the scene named on the command line (game, admin or screens) and hands it to the
// phone stand-in, which runs frames and reads typed commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "game";
        if (Scenes.Load(scene) == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- game|admin|screens");
            return 1;
        }

        Device.Run(Console.In);
        return 0;
    }
}
