namespace AIWar {
    /// <summary>
    /// Fixed-capacity ring buffer of references. One slot is always left empty so that "first valid
    /// index equals next put index" can only mean empty; a pool of size N therefore holds at most
    /// N-1 items. For example, size 4 holds 3.
    /// </summary>
    public class PoolList<ItemType> where ItemType : class {
        private readonly ItemType[] internalArray;
        private readonly int maximumValidIndex;
        private int indexOfFirstValidItem;
        private int indexToPutNextItem;

        ///<summary>The size will be at least two</summary>
        public PoolList(int maximumSize) {
            if(maximumSize < 2) {
                maximumSize = 2;
            }
            internalArray = new ItemType[maximumSize];
            maximumValidIndex = maximumSize - 1;
            indexOfFirstValidItem = 0;
            indexToPutNextItem = 0;
        }

        #region AddItem
        /// <summary>
        /// Kept as a field rather than a local, so calling AddItem allocates nothing; this also
        /// means AddItem is not reentrant or thread-safe.
        /// </summary>
        private int AddItem_firstValidItemIndexAtBeginningOfMethodCall;
        public void AddItem(ItemType item) {
            AddItem_firstValidItemIndexAtBeginningOfMethodCall = indexOfFirstValidItem;
            // The pool is full when the put index sits just behind the first valid index. When the
            // first index is 0 that position would be -1, which the next branch covers.
            if(indexToPutNextItem == AddItem_firstValidItemIndexAtBeginningOfMethodCall - 1) {
                //This array is full, and we do not allow wrapping around onto parts of the array
                // containing valid data.
                return;
            }
            else if(indexToPutNextItem == maximumValidIndex
                        && AddItem_firstValidItemIndexAtBeginningOfMethodCall == 0 ) {
                //This array is full, and we do not allow wrapping around onto parts of the array
                // containing valid data. This is the only way to trip this scenario in forward
                // order without the previous condition being true at the same time.
                return;
            }

            //We know that either (in order): indexToPutNextItem is far enough away from the first
            // valid item's index; or indexToPutNextItem has wrapped over to the index of the first
            // valid item's index. (The other scenario being that this array is full and we cannot
            // put anything in it.)
            internalArray[indexToPutNextItem] = item;
            //We put the new item at indexToPutNextItem, so now we update that number to point to
            // where the next item ought to go.
            if(indexToPutNextItem == maximumValidIndex) {
                //We're at the end of the array, so we need to wrap around to the beginning (index == 0)
                // to put the next item.
                indexToPutNextItem = 0;
            }
            else {
                //We're still in the middle of the valid parts of the array, so we can just increment the
                // index by 1 to put the next item in the next slot.
                indexToPutNextItem++;
            }
        }
        #endregion AddItem

        #region GetAndRemoveItem
        /// <summary>
        /// Fields reused across calls to avoid per-call locals; the same reentrancy limit applies
        /// as for AddItem.
        /// </summary>
        private int GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall;
        private ItemType GetAndRemoveItem_result;
        public ItemType GetAndRemoveItem() {
            GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall = indexToPutNextItem;
            // Equal indexes always mean empty, because AddItem never lets the put index catch up
            // to the first index. An empty pool returns null rather than throwing.
            if(GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall == indexOfFirstValidItem) {
                //Indicates the array is empty.
                return default(ItemType);
            }

            //The item is good. Grab the result.
            GetAndRemoveItem_result = internalArray[indexOfFirstValidItem];

            //Clear the slot while we're here, so that we don't have old data stuck around.
            internalArray[indexOfFirstValidItem] = default(ItemType);

            //Now move the first "good" item index down one.
            if(indexOfFirstValidItem == maximumValidIndex) {
                //We're at the end of the array, so we need to wrap around to the beginning (index == 0)
                // to get the next item.
                indexOfFirstValidItem = 0;
            }
            else {
                //We're still in the middle of the valid parts of the array, so we can just increment the
                // index by 1 to get the next item.
                indexOfFirstValidItem++;
            }

            return GetAndRemoveItem_result;
        }
        #endregion GetAndRemoveItem

        #region Debug_PoolItemCount
        /// <summary>
        /// Number of items currently held. Example with size 5 (max index 4), first=3 and next=1:
        /// the wrapped branch gives 4+1-3+1 = 3, covering slots 3, 4 and 0.
        /// </summary>
        public int Debug_PoolItemCount {
            get {
                if(indexOfFirstValidItem == indexToPutNextItem) {
                    return 0;
                }
                else if(indexOfFirstValidItem < indexToPutNextItem) {
                    return indexToPutNextItem - indexOfFirstValidItem;
                }
                else {
                    return maximumValidIndex + 1 - indexOfFirstValidItem + indexToPutNextItem;
                }
            }
        }
        #endregion Debug_PoolItemCount
    }
}
