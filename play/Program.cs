using System;
using System.Linq;
using UnityEngine;

/// <summary>Boots the game to its title, as the Unity player would, and prints what it shows.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Engine.EchoLog = args.Contains("--log");
        Host.Boot(args.FirstOrDefault(a => !a.StartsWith("--")));
        Host.Seconds(3);
        Console.WriteLine("Scenes loaded: " + string.Join(" -> ", UnityEngine.SceneManagement.SceneManager.History));
        Console.WriteLine("On screen:");
        foreach (var t in Host.Texts()) Console.WriteLine("  " + t);
        foreach (var e in Engine.Errors) Console.Error.WriteLine(e);
    }
}
