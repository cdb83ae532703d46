using System;
using System.IO;
using App;
using Gameplay.Collectable;
using UnityEngine;
using Utility;

/// <summary>Starts the example to its main menu with the printed log captured.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Engine.Output = Log;
        Host.Start();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        int from = Log.GetStringBuilder().Length;
        Array.ForEach(commands, Host.Execute);
        return Log.ToString().Substring(from);
    }

    protected static GameStateManager Game => MonoBehaviourSingleton<GameStateManager>.Instance;

    protected static int Count(Item item) => Game.ItemInventoryManager.TryGetItemCount(item, out int count) ? count : 0;

    protected void StartGame() => Run("submit", "wait 3");

    public void Dispose() => Engine.Output = Console.Out;
}
