using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene, then reads a player's lines on standard input (tap NAME,
/// type NAME TEXT, wait SECONDS) and prints the screen after each. PlayerPrefs are kept in a file
/// beside the program.
/// </summary>
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        GameScene.Load();
        Host.Settle();
        Console.WriteLine(Host.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Host.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("  " + e.Message);
            }
            Console.WriteLine(Host.Describe());
        }
        PlayerPrefs.Save();
    }
}
