/*
 * Plain data record for one player: a name plus new, empty item, quest and spell inventories.
 * Every instance gets Id 1, whatever its name.
 */
using JetBrains.Annotations;

namespace SaveSystem.PlayerData
{
    /**
     * Only one player at a time
     */
    public class Player
    {
        public int Id;
        public string Name;
        public ItemInventory ItemInventory;
        public QuestInventory QuestInventory;
        public SpellInventory SpellInventory;
        
        public Player(string name)
        {
            this.Id = 1;
            this.Name = name;
            this.ItemInventory = new ItemInventory();
            this.QuestInventory = new QuestInventory();
            this.SpellInventory = new SpellInventory();
        }
    }
}
