/*
 * Declares a handler type whose only state is a private reference to an SQLDatabaseService.
 */
using System;
using Gameplay;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Gameplay.Collectable;
using Gameplay.QuestSystem;
using SaveSystem.PlayerData;
using UnityEngine;
using Utility;
using Debug = UnityEngine.Debug;

namespace SaveSystem
{
    public class SQLDatabaseHandler
    {
        private SQLDatabaseService databaseService;
    }
}
