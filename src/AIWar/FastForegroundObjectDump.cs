/*
 * Stores ForegroundObject references in an array that doubles when full, with
 * NumberOfValidElements counting the filled slots at the front. AddItem writes at that count and
 * calls DoubleSize first when the array is full. RemoveAt moves the last filled entry into the
 * gap, so the order of items is not kept.
 */
namespace AIWar
{
    #region CLASS DEFINITION: FastForegroundObjectDump

    /// <summary>
    /// Designed to be a fast "dump" array that, when the number of
    /// objects in the dump reaches the maximum size, doubles in size.
    /// </summary>
    public class FastForegroundObjectDump
    {
        public ForegroundObject[] InternalArray;
        #region Internal Fields (4)

        private int maximumSize = 0;
        private ForegroundObject[] resizeNewArray;
        private int resizeIndex;
        public int NumberOfValidElements = 0;
        #endregion Internal Fields

        #region Constructors (1)

        public FastForegroundObjectDump(int maximumSize)
        {
            AggregateTargetting.Debug_FastDumpsAllocated++;
            InternalArray = new ForegroundObject[maximumSize];
            this.maximumSize = maximumSize;
            NumberOfValidElements = 0;
        }
        #endregion Constructors

        #region Internal Methods (1)
        public void AddItem(ForegroundObject item)
        {
            // If the array is full, double the size of the array.
            if (NumberOfValidElements == maximumSize)
                DoubleSize();

            InternalArray[NumberOfValidElements] = item;
            NumberOfValidElements++;
        }
        #endregion Internal Methods

        private void DoubleSize()
        {
            AggregateTargetting.Debug_FastDumpResizes++;
            // The new capacity is twice the old one, and only the old slots are copied. For
            // example, a capacity of 4 becomes 8, with indices 0 to 3 copied across.
            resizeNewArray = new ForegroundObject[maximumSize << 1];

            resizeIndex = 0;
            while (resizeIndex < maximumSize)
            {
                resizeNewArray[resizeIndex] = InternalArray[resizeIndex];
                resizeIndex++;
            }

            InternalArray = resizeNewArray;
            maximumSize <<= 1;
        }

        public void RemoveAt(int indexToRemove)
        {
            // For example, with 5 items, RemoveAt(1) copies index 4 into slot 1, sets slot 4 to
            // null and leaves the count at 4.
            NumberOfValidElements--;
            InternalArray[indexToRemove] = InternalArray[NumberOfValidElements];
            InternalArray[NumberOfValidElements] = null;
        }
    }
    #endregion
}
