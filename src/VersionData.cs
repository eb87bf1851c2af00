using System;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using Ionic.Zip;


/// <summary>
/// Version number paired with the location its download comes from
/// </summary>
public struct VersionData
{
    public int VersionNumber;
    
    public string DownloadLocation;

    /// <summary>
    /// Fills both fields of a fresh struct value.
    /// </summary>
    public static VersionData Create(int VersionNumber, string DownloadLocation)
    {
        VersionData data = new VersionData();
        data.VersionNumber = VersionNumber;
        data.DownloadLocation = DownloadLocation;
        return data;
    }
}
