/*
 * Declares an empty SQLDatabaseService class with no members.
 */
using SaveSystem.PlayerData;
using Gameplay.Collectable;
using UnityEngine;

namespace SaveSystem
{
    public class SQLDatabaseService
    {
    }
}
