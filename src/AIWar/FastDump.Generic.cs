using System;

namespace AIWar
{
	/// <summary>
	/// Designed to be a fast "dump" array that, when the number of
	/// objects in the dump reaches the maximum size, doubles in size.
	/// </summary>
	public class FastDump<ItemType> where ItemType : class
	{
		/// <summary>
		/// Slots from NumberOfValidElements onward hold no live item; AddItem writes the next one
		/// there.
		/// </summary>
		public ItemType[] InternalArray;

		private int maximumSize = 0;
		public int NumberOfValidElements = 0;

		#region local variables for DoubleSize()
		private ItemType[] resizeNewArray;
		private int resizeIndex;
		#endregion

		public FastDump(int maximumSize)
		{
			// Diagnostic counter only, kept alongside the resize count.
			AggregateTargetting.Debug_FastDumpsAllocated++;
			InternalArray = new ItemType[maximumSize];
			this.maximumSize = maximumSize;
			NumberOfValidElements = 0;
		}

		#region AddItem
		public void AddItem(ItemType item)
		{
			// If the array is full, double the size of the array.
			if (NumberOfValidElements == maximumSize)
				DoubleSize();

			InternalArray[NumberOfValidElements] = item;
			NumberOfValidElements++;
		}
		#endregion

		#region DoubleSize
		private void DoubleSize()
		{
			AggregateTargetting.Debug_FastDumpResizes++;
			// Capacity doubles, e.g. 8 becomes 16, so repeated adds cost constant time on average.
			resizeNewArray = new ItemType[maximumSize << 1];

			resizeIndex = 0;
			// All maximumSize slots are full when this runs, so every one is copied.
			while (resizeIndex < maximumSize)
			{
				resizeNewArray[resizeIndex] = InternalArray[resizeIndex];
				resizeIndex++;
			}

			InternalArray = resizeNewArray;
			maximumSize <<= 1;
		}
		#endregion

		#region RemoveAt(int)
		public void RemoveAt(int indexToRemove)
		{
			// Order is not kept: the last valid item fills the gap, so removal takes constant time
			// without shifting.
			NumberOfValidElements--;
			InternalArray[indexToRemove] = InternalArray[NumberOfValidElements];
			InternalArray[NumberOfValidElements]=default(ItemType); // clears it, needed for prompt GC release
		}
		#endregion

        #region EnsureRemoved(ItemType item)
        public void EnsureRemoved(ItemType item)
        {
            for (int c = 0; c < InternalArray.Length; c++)
            {
                if (InternalArray[c] == item)
                {
                    RemoveAt(c);
                    // The item swapped in from the end now sits at c and must be checked too.
                    c--;                    // reprocess the removed element
                }
            }
        }
        #endregion

	}
}
