/*
 * Turns strings into compact Base64 text and back, in two formats. One is a gzip form with a
 * 4-byte length prefix, which can be tagged with a leading '0' (stored as is) or '1' (compressed).
 * The other is a zip archive holding a single entry. DecompressStringBig reads the zip form and
 * falls back to the gzip form, so it accepts output from either compressor. DecompressStringGZip
 * must be called with the same IsOptional flag that was used when compressing.
 */
using System;
using System.Linq;
using System.Text;

using Ionic.Zlib;
using System.IO;
using Ionic.Zip;


public class Compressor
{
    public Compressor()
    {
    }

    /// <summary>
    /// With IsOptional, text under 2000 characters, or any text while
    /// Game.Instance.IsExportingUnitRelativeChart is true, is returned uncompressed behind a '0';
    /// everything else becomes '1' plus Base64. Without IsOptional no tag is added and the text is
    /// always compressed.
    /// </summary>
    public static string CompressStringGZip(string text, bool IsOptional)
    {
        if (IsOptional)
        {
            if (text.Length < 2000 || Game.Instance.IsExportingUnitRelativeChart)
            {
                return "0" + text;
            }
        }
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] gzBuffer;
        using (MemoryStream ms = new MemoryStream())
        {
            // leaveOpen is true so that disposing the GZipStream, which writes out its remaining
            // compressed data, leaves ms open for the read-back below; reading ms inside this
            // block would miss that data.
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            ms.Position = 0;

            gzBuffer = new byte[ms.Length];
            ms.Read(gzBuffer, 0, gzBuffer.Length);
        }

        // Output layout: 4 bytes holding the UTF-8 byte count (not the character count) in
        // BitConverter's machine byte order, then the gzip data. For 3000 ASCII characters the
        // prefix holds 3000.
        byte[] outBuffer = new byte[gzBuffer.Length + 4];
        System.Buffer.BlockCopy(gzBuffer, 0, outBuffer, 4, gzBuffer.Length);
        System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, outBuffer, 0, 4);
        string output = Convert.ToBase64String(outBuffer);
        if( IsOptional )
        {
            output = "1" + output;
        }
        return output;
    }
    /// <summary>
    /// With IsOptional the first character is always removed; '0' returns the rest unchanged, and
    /// any other character goes on to Base64 decoding. An empty string throws on the index access.
    /// </summary>
    public static string DecompressStringGZip(string compressedText, bool IsOptional)
    {
        if (IsOptional)
        {
            char firstCharacter = compressedText[0];
            compressedText = compressedText.Substring(1);
            if (firstCharacter == '0')
            {
                return compressedText;
            }
        }
        byte[] gzBuffer = Convert.FromBase64String(compressedText);
        using (MemoryStream ms = new MemoryStream())
        {
            // The prefix limits how many bytes are read below. A negative value is rejected, and a
            // prefix larger than the real data just stops when the gzip stream ends.
            int msgLength = BitConverter.ToInt32(gzBuffer, 0);
            if (msgLength < 0)
                throw new ZlibException("Invalid length prefix in compressed data.");
            ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

            ms.Position = 0;
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
            {
                using (MemoryStream uncompressed = new MemoryStream())
                {
                    byte[] chunk = new byte[4096];
                    int remaining = msgLength;
                    while (remaining > 0)
                    {
                        int read = zip.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                        if (read <= 0)
                            break;
                        uncompressed.Write(chunk, 0, read);
                        remaining -= read;
                    }

                    // GetBuffer together with the stream length decodes only the written bytes
                    // without copying them to a new array.
                    return System.Text.Encoding.UTF8.GetString(uncompressed.GetBuffer(), 0, (int)uncompressed.Length);
                }
            }
        }        
    }

    /// <summary>
    /// Tries the zip form first and, on any failure, retries as non-optional gzip. If that also
    /// fails, the time, the input and the first error are appended to DecompressStringErrors.txt in
    /// the local application data folder, and the zip error is rethrown.
    /// </summary>
    public static string DecompressStringBig(string compressedText)
    {
        try
        {
            return System.Text.Encoding.UTF8.GetString(DecompressBytesBig(Convert.FromBase64String(compressedText)));
        }
        catch (Exception Error)
        {
            try
            {
                return DecompressStringGZip(compressedText, false);
            }
            catch
            { }
            File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "DecompressStringErrors.txt", DateTime.Now + "\n-----------------------------------compressedText:" + compressedText + "\nERROR: " + Error.ToString() + "\n");
            throw;
        }
    }

    /// <summary>
    /// Only the first entry of the archive is read, whatever its name; an archive with no entries
    /// gives an empty array.
    /// </summary>
    public static byte[] DecompressBytesBig(byte[] input)
    {
        using (MemoryStream stream = new MemoryStream(input))
        {
            using (ZipInputStream zip = new ZipInputStream(stream))
            {
                using (MemoryStream uncompressed = new MemoryStream())
                {
                    ZipEntry e = zip.GetNextEntry();

                    if (e != null)
                    {
                        byte[] buffer = new byte[4096];
                        while (true)
                        {
                            long read = zip.Read(buffer, 0, buffer.Length);
                            if (read > 0)
                                uncompressed.Write(buffer, 0, (int)read);
                            else
                                break;
                        }
                    }
                    using (BinaryReader reader = new BinaryReader(uncompressed))
                    {
                        byte[] bytes = new byte[uncompressed.Length];
                        uncompressed.Seek(0, SeekOrigin.Begin);
                        reader.Read(bytes, 0, (int)uncompressed.Length);
                        return bytes;
                    }
                }
            }
        }
    }


    public static string CompressStringBig(string text, CompressionLevel CompressionLevel)
    {
        return Convert.ToBase64String(CompressBytesBig(System.Text.Encoding.UTF8.GetBytes(text), CompressionLevel));
    }
    /// <summary>
    /// Writes a whole zip archive into memory with a single entry named "AIWar"; DecompressBytesBig
    /// reverses this by reading that first entry.
    /// </summary>
    public static byte[] CompressBytesBig(byte[] input, CompressionLevel CompressionLevel)
    {
        using (ZipFile zip = new ZipFile())
        {
            zip.CompressionLevel = CompressionLevel;
            zip.AddEntry("AIWar", input);
            using (MemoryStream output = new MemoryStream())
            {
                zip.Save(output);
                byte[] data = output.ToArray();
                output.Close();
                return data;
            }
        }
    }
}
