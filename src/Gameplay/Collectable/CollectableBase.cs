/*
 * Holds a collectable asset's shared settings (id, name, description, sprite, model prefab) and
 * calls the overridable Initialize when Unity runs Awake.
 */
using UnityEngine;

namespace Gameplay.Collectable
{
    public class CollectableBase : ScriptableObject
    {
        [Header("Settings")]
        public int Id;
        public string Name;
        [TextArea(15, 20)] 
        public string Description;
        public Sprite Sprite;
        public GameObject ModelPrefab;

        private void Awake()
        {
            Initialize();
        }

        public virtual void Initialize() { }
    }
}
