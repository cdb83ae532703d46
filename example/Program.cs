using System;
using UnityEngine;

/// <summary>
/// The start: boots the game to its main menu, then reads the player's input from standard input, one command a
/// line, and prints the log. End of input quits.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Host.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
        if (!Engine.QuitRequested)
        {
            Host.Execute("quit");
        }
        Engine.Output.WriteLine("The game has quit.");
        return 0;
    }
}
