/// <summary>
/// Fixed-size circular buffer of references. AddItem writes at indexToPutNextItem and
/// GetAndRemoveItem reads at indexOfFirstValidItem, and each method advances its own index,
/// wrapping from maximumValidIndex back to 0. Equal indices mean the buffer is empty, so one slot
/// always stays unused and at most maximumSize - 1 items are held.
/// </summary>
public class PoolList<ItemType>
  where ItemType : class
{
  private ItemType[] internalArray;

  private int maximumValidIndex;

  private int indexOfFirstValidItem;

  private int indexToPutNextItem;

  public PoolList(int maximumSize)
  {
    // Sizes below 2 are raised to 2, which leaves room for just one item.
    if (maximumSize < 2)
    {
      maximumSize = 2; // arbitrarily
    }

    this.internalArray = new ItemType[maximumSize];

    this.maximumValidIndex = maximumSize - 1;
    this.indexOfFirstValidItem = 0;
    this.indexToPutNextItem = 0;
  }

  /// <summary>
  /// The read index is copied once at the start of AddItem so that both tests of the full condition
  /// compare against the same value.
  /// </summary>
  private int AddItem_firstValidItemIndexAtBeginningOfMethodCall;
  /// <summary>
  /// A full buffer drops the item without error. For example, with size 4, first index 0 and put
  /// index 3, three items are stored and a fourth is discarded.
  /// </summary>
  public void AddItem(ItemType item)
  {
    // read shared variables
    this.AddItem_firstValidItemIndexAtBeginningOfMethodCall = this.indexOfFirstValidItem;

    // if full, (Container not thread-safe, but atomic)
    if ((this.indexToPutNextItem == this.AddItem_firstValidItemIndexAtBeginningOfMethodCall - 1) ||
        ((this.indexToPutNextItem == this.maximumValidIndex) && (this.AddItem_firstValidItemIndexAtBeginningOfMethodCall == 0)))
    {
      // drop the item but pretend we stored it
    }
    else
    {
      this.internalArray[this.indexToPutNextItem] = item;
      if (this.indexToPutNextItem == this.maximumValidIndex)
      {
        this.indexToPutNextItem = 0;
      }
      else
      {
        this.indexToPutNextItem = this.indexToPutNextItem + 1;
      }
    }
  }

  private int GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall;
  private ItemType GetAndRemoveItem_result;
  public ItemType GetAndRemoveItem()
  {
    // read shared variables
    this.GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall = this.indexToPutNextItem;

    // if empty
    if (this.GetAndRemoveItem_indexToPutNextItemAtBeginningOfMethodCall == this.indexOfFirstValidItem)
    {
      // An empty buffer returns null instead of throwing.
      return default(ItemType);
    }
    
    this.GetAndRemoveItem_result = this.internalArray[this.indexOfFirstValidItem];

    // increment this.indexOfFirstValidItem
    if (this.indexOfFirstValidItem == this.maximumValidIndex)
    {
      this.indexOfFirstValidItem = 0;
    }
    else
    {
      this.indexOfFirstValidItem = this.indexOfFirstValidItem + 1;
    }

    return this.GetAndRemoveItem_result;
  }

  /// <summary>
  /// Counts stored items from the two indices and allows for wrap-around.
  /// </summary>
  public int Debug_PoolItemCount
  {
    get
    {
      if (this.indexOfFirstValidItem == this.indexToPutNextItem)
      {
        return 0;
      }

      if (this.indexOfFirstValidItem < this.indexToPutNextItem)
      {
        return this.indexToPutNextItem - this.indexOfFirstValidItem;
      }

      // Wrapped case: with size 5 (maximumValidIndex 4), first index 3 and put index 1, the count
      // is (4 + 1 - 3) + 1 = 3 items, in slots 3, 4 and 0.
      return (this.maximumValidIndex + 1 - this.indexOfFirstValidItem) + this.indexToPutNextItem;
    }
  }
}
