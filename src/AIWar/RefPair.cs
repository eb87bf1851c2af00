/*
 * Holds two values together: Pair as a value-type struct, and RefPair as a class shared by
 * reference. RefPairCollection keeps RefPairs in a list and adds one only when no stored pair
 * matches both items.
 */
using System;
using System.Collections.Generic;

namespace AIWar {
	public struct Pair<LeftType, RightType> {
		public LeftType LeftItem;
		public RightType RightItem;

		public static Pair<LeftType, RightType> Create(LeftType LeftItem, RightType RightItem) {
			Pair<LeftType, RightType> NewPair;
			NewPair.LeftItem = LeftItem;
			NewPair.RightItem = RightItem;
			return NewPair;
		}
	}

	public class RefPair<LeftType, RightType> {
		public LeftType LeftItem;
		public RightType RightItem;

		public RefPair(LeftType LeftItem, RightType RightItem) {
			this.LeftItem = LeftItem;
			this.RightItem = RightItem;
		}

		public static RefPair<LeftType, RightType> Create(LeftType LeftItem, RightType RightItem) {
			RefPair<LeftType, RightType> NewPair
					= new RefPair<LeftType, RightType>(LeftItem, RightItem);
			return NewPair;
		}
	}

	public class RefPairCollection<LeftType, RightType> {
		private List<RefPair<LeftType, RightType>> internalCollection
				= new List<RefPair<LeftType, RightType>>();

		public bool HasPair(LeftType LeftItem, RightType RightItem) {
			foreach (RefPair<LeftType, RightType> Pair in internalCollection) {
				// Both items are compared with Equals, so value equality counts, not only the same
				// instances.
				if (Pair.LeftItem.Equals(LeftItem) && Pair.RightItem.Equals(RightItem)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does a linear scan, then appends if nothing matched, so the cost grows with the
		/// collection and no duplicates are added.
		/// </summary>
		public void EnsureContains(LeftType LeftItem, RightType RightItem) {
			foreach (RefPair<LeftType, RightType> Pair in internalCollection) {
				if (Pair.LeftItem.Equals(LeftItem) && Pair.RightItem.Equals(RightItem)) {
					return;
				}
			}

			internalCollection.Add(new RefPair<LeftType, RightType>(LeftItem, RightItem));
		}

		/// <summary>
		/// Returns the internal list itself, not a copy, so changes made by the caller alter the
		/// collection.
		/// </summary>
		public List<RefPair<LeftType, RightType>> GetCollectionAsList() {
			return internalCollection;
		}
	}
}
