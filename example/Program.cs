// The start: does the engine player's part (scenes, frame loop, the player's input) and nothing more.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Actions.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
    }
}
