/*
 * Turns strings into Base64 ciphertext and back with three schemes: DES with a fixed key and IV,
 * AES with key and IV derived from a fixed password and salt, and Rijndael with a caller's
 * password plus a random salt and IV stored inside the output. Each encrypt must be paired with
 * its own decrypt, since encodings, key sources and byte layouts differ. The DES pair returns its
 * input unchanged on any exception, and Decrypt returns short input unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class EncryptString
{
    private const int Keysize = 256;

    private const int DerivationIterations = 1;

    private static byte[] _key = Encoding.ASCII.GetBytes("KEY_HERE");

    /// <summary>
    /// DES uses 64-bit blocks and keys, so this IV and the key bytes must both be exactly 8 bytes
    /// long.
    /// </summary>
    private static byte[] _iv = { 1, 2, 3, 4, 5, 6, 7, 8 };

    public static string SimpleEncrypt(string text)
    {
        try
        {
            SymmetricAlgorithm sa = DES.Create();
            ICryptoTransform ct = sa.CreateEncryptor(_key, _iv);

            // Encoding.Unicode is UTF-16, so "abcd" gives 8 bytes, which the default PKCS7 padding
            // extends to 16, giving 24 Base64 characters.
            byte[] input = Encoding.Unicode.GetBytes(text);
            byte[] output = ct.TransformFinalBlock(input, 0, input.Length);

            return Convert.ToBase64String(output);
        }
        catch
        {
            // Any exception, including a null text, hands the input back as the result.
            return text;
        }
    }
    public static string SimpleDecrypt(string text)
    {
        try
        {
            SymmetricAlgorithm sa = DES.Create();
            ICryptoTransform ct = sa.CreateDecryptor(_key, _iv);

            byte[] input = Convert.FromBase64String(text);
            byte[] output = ct.TransformFinalBlock(input, 0, input.Length);

            return Encoding.Unicode.GetString(output);
        }
        catch
        {
            // Input that is not Base64 or does not decrypt lands here, so strings that were never
            // encrypted pass through as they are.
            return text;
        }
    }

    public static string Encrypt(string plainText)
    {
        string key = "PASSWORD_PLACEHOLDER";
        byte[] plainBytes = Encoding.Unicode.GetBytes(plainText);
        using (Aes encryptor = Aes.Create())
        {
            // Key and IV come in sequence from one derived byte stream, the first 32 bytes as the
            // AES-256 key and the next 16 as the IV; Decrypt must read them in the same order and
            // sizes to get the same values.
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(key, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (MemoryStream ms = new MemoryStream())
            using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cs.Write(plainBytes, 0, plainBytes.Length);
                // Closing the CryptoStream writes the final padded block into ms; reading ms
                // earlier would miss it. MemoryStream.ToArray still works on a closed stream.
                cs.Close();
                plainText = Convert.ToBase64String(ms.ToArray());
            }
        }
        return plainText;
    }


    public static string Decrypt(string cipherText)
    {
        // AES output is at least one 16-byte block, which is 24 Base64 characters, so anything
        // shorter cannot come from Encrypt.
        if (cipherText.Length < 24) return cipherText;
        string key = "PASSWORD_PLACEHOLDER";
        // Restores '+' characters that became spaces when the Base64 text went through URL form
        // decoding.
        cipherText = cipherText.Replace(" ", "+");
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        using (Aes encryptor = Aes.Create())
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(key, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (MemoryStream ms = new MemoryStream())
            using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
            {
                cs.Write(cipherBytes, 0, cipherBytes.Length);
                cs.Close();
                cipherText = Encoding.Unicode.GetString(ms.ToArray());
            }
        }
        return cipherText;
    }

    public static int parseInteger(string val)
    {
        int result;
        // TryParse leaves result at 0 for null or unparsable input, so "abc" and "0" both give 0.
        int.TryParse(val, out result);
        return result;
    }

    /// <summary>
    /// GENERAL ENCRYPTS
    /// </summary>
    public static string EncryptRandom(string plaintext, string password)
    {
        // Salt and IV are fresh on every call, so the same text encrypts differently each time;
        // both are written in clear ahead of the ciphertext so DecryptRandom can rebuild the key.
        byte[] salt = Generate256BitsOfRandomEntropy();
        byte[] iv = Generate256BitsOfRandomEntropy();
        byte[] plaintextBytes = Encoding.UTF8.GetBytes(plaintext);
        byte[] key;
        using (Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, DerivationIterations))
        {
            key = rfc2898DeriveBytes.GetBytes(Keysize / 8);
        }
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            // A 256-bit block needs a 32-byte IV, matching the 32 bytes from
            // Generate256BitsOfRandomEntropy.
            rijndaelManaged.BlockSize = Keysize;
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(key, iv))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plaintextBytes, 0, plaintextBytes.Length);
                        // FlushFinalBlock writes the padded last block before the buffer is read.
                        // Output is salt (32) + IV (32) + ciphertext; "hi" pads to one 32-byte
                        // block, so 96 bytes or 128 Base64 characters.
                        cryptoStream.FlushFinalBlock();
                        byte[] cipherTextBytes = salt;
                        cipherTextBytes = cipherTextBytes.Concat(iv).ToArray();
                        cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Convert.ToBase64String(cipherTextBytes);
                    }
                }
            }
        }
    }

    public static string DecryptRandom(string cipherText, string password)
    {
        byte[] cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
        // Splits the layout written by EncryptRandom: bytes 0 to 31 are the salt, 32 to 63 the IV,
        // the rest the ciphertext.
        byte[] saltBytes = cipherTextBytesWithSaltAndIv.Take(32).ToArray();
        byte[] ivBytes = cipherTextBytesWithSaltAndIv.Skip(32).Take(32).ToArray();
        byte[] cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(32 * 2).Take(cipherTextBytesWithSaltAndIv.Length - (32 * 2)).ToArray();
        Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, saltBytes, DerivationIterations);
        byte[] keyBytes = rfc2898DeriveBytes.GetBytes(Keysize / 8);
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.BlockSize = Keysize;
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;
            using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes))
            {
                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Plaintext is never longer than its ciphertext, so this buffer suffices;
                        // decryptedByteCount trims it to the bytes actually produced, leaving out
                        // the stripped padding.
                        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                        int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                    }
                }
            }
        }
    }
    private static byte[] Generate256BitsOfRandomEntropy()
    {
        byte[] randomBytes = new byte[32];
        using (RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider())
        {
            rngCsp.GetBytes(randomBytes);
        }
        return randomBytes;
    }
}
