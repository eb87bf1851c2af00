/*
 * Maps an item to an Object, which is System.Object through this import.
 */
using System;

public delegate Object ZenmevelSingleSelectItemDelegate<ItemType>( ItemType Item );
