using UnityEngine;


/// <summary>
/// A delegate that will allow converting each item into a guistyle to use when rendering them.
/// </summary>
public delegate GUIStyle ZenmevelGetGUIStyleForItemDelegate<ItemType>( ItemType Item );
