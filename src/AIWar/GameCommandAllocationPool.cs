/*
 * Recycles GameCommand objects. Release stores non-null commands in a PoolList. GetNextFreeItem
 * reuses one after resetting its AICommand, Data and Type, or allocates a new command when none is
 * stored.
 */
namespace AIWar {
    using System;

    public class GameCommandAllocationPool {
        private PoolList<GameCommand> releasedItems = new PoolList<GameCommand>(5000);
        private const int MAXIMUM_POOL_SIZE = 5000;

        public GameCommand GetNextFreeItem() {
            GameCommand item = releasedItems.GetAndRemoveItem();
            if (item != null) {
                item.AICommand = 0;
                item.Data = null;
                item.Type = GameCommandType.None;
                return item;
            }
            item = new GameCommand();
            return item;
        }

        public void Release(GameCommand itemBeingReleased) {
            if (itemBeingReleased == null) {
                return;
            }
            releasedItems.AddItem(itemBeingReleased);
        }
    }
}
