using SaveSystem.PlayerData;
using Gameplay.Collectable;
using Mono.Data.Sqlite;
using UnityEngine;

namespace SaveSystem
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class SQLDatabaseService
    {
    }
}
