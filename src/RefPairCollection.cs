/*
 * Keeps a list of left/right pairs. EnsureContains adds a pair only when a linear scan finds no
 * stored pair equal on both sides, and HasPair uses the same scan to report a match.
 */
using System.Collections.Generic;

public class RefPairCollection<LeftType, RightType>
{
  private List<RefPair<LeftType, RightType>> internalCollection = new List<RefPair<LeftType, RightType>>();

  public RefPairCollection()
  {
  }

  public bool HasPair(LeftType LeftItem, RightType RightItem)
  {
    for (int ItemIndex = 0; ItemIndex < this.internalCollection.Count; ItemIndex++)
    {
      RefPair<LeftType, RightType> CurrentItem = this.internalCollection[ItemIndex];
      // Equals is called on the stored items, so a match needs both the left and the right values
      // to be equal.
      if (CurrentItem.LeftItem.Equals(LeftItem) && CurrentItem.RightItem.Equals(RightItem))
      {
        return true;
      }
    }

    return false;
  }

  public void EnsureContains(LeftType LeftItem, RightType RightItem)
  {
    for (int ItemIndex = 0; ItemIndex < this.internalCollection.Count; ItemIndex++)
    {
      RefPair<LeftType, RightType> CurrentItem = this.internalCollection[ItemIndex];
      if (CurrentItem.LeftItem.Equals(LeftItem) && CurrentItem.RightItem.Equals(RightItem))
      {
        return;
      }
    }

    this.internalCollection.Add(new RefPair<LeftType, RightType>(LeftItem, RightItem));
  }

  public List<RefPair<LeftType, RightType>> GetCollectionAsList()
  {
    // Returns the backing list itself, so the caller's additions or removals change this
    // collection and skip the duplicate check.
    return this.internalCollection;
  }
}
