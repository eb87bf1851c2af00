/*
 * Keeps ForegroundObject references in an array whose first NumberOfValidElements slots hold the
 * live items. It doubles the array when full and removes an item by moving the last one into its
 * slot, so order is not kept. Slots past the count are nulled on removal, resize and SlowClear.
 * AggregateTargetting's debug counters record each allocation and resize.
 */
using UnityEngine;

public class FastForegroundObjectDump
{
	public ForegroundObject[] InternalArray;
	private int maximumSize;
	public int NumberOfValidElements;
	
	public FastForegroundObjectDump(int maximumSize)
	{
		AggregateTargetting.Debug_FastDumpsAllocated++;
		this.InternalArray = new ForegroundObject[maximumSize];
		this.maximumSize = maximumSize;
		this.NumberOfValidElements = 0;
	}
	
	public void AddItem(ForegroundObject item)
	{
		if(this.NumberOfValidElements == this.maximumSize)
		{
			DoubleSize();
		}		
		
		this.InternalArray[this.NumberOfValidElements] = item;
		this.NumberOfValidElements++;	
	}
	
	private ForegroundObject[] resizeNewArray;
	private int resizeIndex;
	
	/// <summary>
	/// Copies every old slot into an array twice as long (for example 8 slots become 16) and nulls
	/// each old slot as it goes.
	/// </summary>
	private void DoubleSize()
	{
		AggregateTargetting.Debug_FastDumpResizes++;
		this.resizeNewArray = new ForegroundObject[maximumSize << 1];
		this.resizeIndex = 0;
		
		while(this.resizeIndex < this.maximumSize)
		{
			this.resizeNewArray[this.resizeIndex] = this.InternalArray[this.resizeIndex];
			this.InternalArray[this.resizeIndex] = null;
			this.resizeIndex++;
		}
		
		this.InternalArray = resizeNewArray;
		this.maximumSize <<= 1;
	}
	
	/// <summary>
	/// Swap-remove: with 5 items, removing index 1 moves item 4 into slot 1 and nulls slot 4.
	/// indexToRemove must be below NumberOfValidElements.
	/// </summary>
	public void RemoveAt(int indexToRemove)
	{
		this.NumberOfValidElements--;
		this.InternalArray[indexToRemove] = this.InternalArray[this.NumberOfValidElements];
		this.InternalArray[this.NumberOfValidElements] = null;
	}
	
	/// <summary>
	/// Stepping a back after RemoveAt tests the same slot again, because it now holds the item
	/// moved in from the end.
	/// </summary>
	public void EnsureRemoved(ForegroundObject item)
	{
		for(int a=0; a<this.InternalArray.Length; a++)
		{
			if(this.InternalArray[a] == item)
			{
				RemoveAt(a);
				a--;
			}
		}
	}
	
	public void SlowClear()
	{
		for(int a=0; a<this.InternalArray.Length; a++)
		{
			this.InternalArray[a] = null;
		}
		
		this.NumberOfValidElements = 0;
	}
}
