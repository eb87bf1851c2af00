/*
 * Wraps a RijndaelManaged cipher with a 256-bit key and a 256-bit block, built once from two
 * strings. It converts between UTF-8 text and Base64 ciphertext. The constructor creates one
 * encryptor and one decryptor, which Encrypt and Decrypt reuse on every call.
 */
using System; 
using System.IO;
using System.Security.Cryptography;
using System.Text;  
/// <summary>
///  Encrypts and decrypts strings with the Rijndael algorithm
/// </summary>
public sealed class Encryption
{  
    private ICryptoTransform encryptor,decryptor;

    private RijndaelManaged algorithm;

    /// <summary>
    /// Each character becomes one byte of the 32-byte key or IV. Strings longer than 32 characters
    /// are cut off, shorter ones leave the remaining bytes zero, and a character above 255 makes
    /// Convert.ToByte throw.
    /// </summary>
    public Encryption(string Key, string InitializationVector)
    {
        byte[] IV = new byte[32];
        byte[] bytesKey = new byte[32];
        int limit = ((IV.Length > Key.Length) ? Key.Length : IV.Length);
        for( int index = 0; index < limit; index++)
        {
            bytesKey[index] = Convert.ToByte(Key[index]);
        }
        limit = bytesKey.Length > InitializationVector.Length ? InitializationVector.Length : bytesKey.Length;
        for (int index = 0; index < limit; index++)
        {
            IV[index] = Convert.ToByte(InitializationVector[index]);
        }
        algorithm = new RijndaelManaged();
        algorithm.BlockSize = 256;
        algorithm.KeySize = 256;
        encryptor = algorithm.CreateEncryptor(bytesKey, IV);
        decryptor = algorithm.CreateDecryptor(bytesKey, IV); 
    }
    /// <summary>
    /// Encrypts the received input by Rijndael algoritm, and returns it as a string
    /// </summary> 
    public string Encrypt(string UnEncryptedSource)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (CryptoStream cryptionStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                try
                {
                    byte[] UnEncrypedBytes = System.Text.Encoding.UTF8.GetBytes(UnEncryptedSource);
                    cryptionStream.Write(UnEncrypedBytes, 0, UnEncrypedBytes.Length);
                    // FlushFinalBlock writes the padded last block into memoryStream, so ToArray
                    // has to come after it.
                    cryptionStream.FlushFinalBlock();
                    byte[] EncryptedBytes = memoryStream.ToArray();
                    return Convert.ToBase64String(EncryptedBytes);
                }
                catch
                {
                    // Any failure while encrypting is reported as an empty string rather than an
                    // exception.
                    return string.Empty;
                }
            }
        }
    } 
    /// <summary>
    /// Decrypts the bytes received from Encrypt string provided by input 
    /// and returns the Decrypted input
    /// </summary> 
    public string Decrypt(string EncryptedSource)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (CryptoStream cryptionStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
            {
                try
                {
                    // Text that is not Base64, or does not decrypt with this key and IV, ends up
                    // in the catch and comes back as an empty string. That result looks the same
                    // as decrypting the encryption of an empty input.
                    byte[] EncrypedBytes = Convert.FromBase64String(EncryptedSource); 
                    cryptionStream.Write(EncrypedBytes, 0, EncrypedBytes.Length);
                    cryptionStream.FlushFinalBlock();
                    byte[] UnEncryptedBytes = memoryStream.ToArray();
                    return System.Text.Encoding.UTF8.GetString(UnEncryptedBytes);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }  
}
