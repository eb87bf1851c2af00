using System;
using System.Collections.Generic;

/// <summary>
/// Static Class to store references for all standard Network Sync Size Options
/// </summary>
public class NetworkSyncSizeData
{

    #region Instance Data

    /// <summary>
    /// Core data describing the option that is being described by this Data Object
    /// </summary>
    public readonly NetworkSyncSize Type;

    /// <summary>
    /// Core data: Text Name of option
    /// </summary>
    public readonly string Name = string.Empty;

    public NetworkSyncSizeData(NetworkSyncSize Type)
    {
        this.Type = Type;
        // The key is built from the enum name: "One" gives "NetSyncOne".
        this.Name = Language.Current.GetValue("NetSync" + Type.ToString());
    }

    #endregion
    #region Static Repository Data & Initialization

    /// <summary>
    /// Dictionary for lookup access
    /// </summary>
    public static readonly Dictionary<NetworkSyncSize, NetworkSyncSizeData> Dictionary = new Dictionary<NetworkSyncSize, NetworkSyncSizeData>();

    /// <summary>
    /// Ordered List of network sync sizes
    /// </summary>
    public static readonly List<NetworkSyncSizeData> List = new List<NetworkSyncSizeData>();

    /// <summary>
    /// Initialize List and Dictionary
    /// </summary>
    public static void Initialize()
    {
        //Get All the standard network sync size options
        NetworkSyncSizeData entry;
        // Only One..Eight is built. Calling Initialize twice throws in Dictionary.Add.
        for (NetworkSyncSize iCase = NetworkSyncSize.One; iCase <= NetworkSyncSize.NOver400; iCase++)
        {
            entry = new NetworkSyncSizeData(iCase);
            List.Add(entry);
            Dictionary.Add(iCase, entry);
        }
    }

    #endregion

}
