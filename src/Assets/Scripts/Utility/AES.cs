/*
 * Encrypts and decrypts strings with 128-bit AES, sending ciphertext as Base64 text. The key and
 * vector bytes are built once in the static constructor and used by both methods through
 * GetNewRijndaelManaged. In debug builds both methods return their input unchanged, so a round
 * trip gives back the original in either build type.
 */
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class AES
{
    #region 変数宣言

    /// <summary>
    /// Key
    /// </summary>
    private static byte[] key_byte;

    /// <summary>
    /// Vector
    /// </summary>
    private static byte[] iv_byte;

    #endregion

    #region 静的コンストラクタ

    /// <summary>
    /// The key string must encode to exactly 16 UTF-8 bytes to match the 128-bit key size set
    /// below.
    /// </summary>
    static AES()
    {
		string key = "YOUR_AES_KEY_16B";
		string vector = "hogehogehogehoge";
        key_byte = Encoding.UTF8.GetBytes(key);
        iv_byte = Encoding.UTF8.GetBytes(vector);
    }

    #endregion

    #region 処理

    /// <summary>
    /// RijndaelManaged オブジェクトの作成
    /// </summary>
    /// <returns>RijndaelManaged オブジェクト</returns>
    public static RijndaelManaged GetNewRijndaelManaged()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Padding = PaddingMode.PKCS7;
        // ECB mode encrypts each 16-byte block on its own with the same key.
        rijndael.Mode = CipherMode.ECB;
        rijndael.KeySize = 128;
        rijndael.BlockSize = 128;
        return rijndael;
    }

    /// <summary>
    /// 暗号化処理
    /// </summary>
    /// <param name="src_string">暗号化対象文字列</param>
    /// <returns>暗号化した文字列</returns>
    public static string EncryptAES(string src_string)
    {
		if (Debug.isDebugBuild)
		{
			return src_string;
		}

        string encrypted = string.Empty;

        using (RijndaelManaged rijndael = GetNewRijndaelManaged())
        {
            using (ICryptoTransform encryptor = rijndael.CreateEncryptor(key_byte, iv_byte))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // A 20-byte UTF-8 input is padded by PKCS7 to 32 bytes, which gives 44
                        // Base64 characters.
                        byte[] src_bytes = Encoding.UTF8.GetBytes(src_string);

                        cs.Write(src_bytes, 0, src_bytes.Length);
                        // FlushFinalBlock writes the padded last block, so ms must be read only
                        // after it.
                        cs.FlushFinalBlock();

                        encrypted = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
        }

        return encrypted;
    }

    /// <summary>
    /// 復号処理
    /// </summary>
    /// <param name="src_string">復号対象文字列</param>
    /// <returns>復号した文字列</returns>
    public static string DecryptAES(string src_string)
    {
		if (Debug.isDebugBuild)
		{
			return src_string;
		}

        string decrypted = string.Empty;

        using (RijndaelManaged rijndael = GetNewRijndaelManaged())
        {
            using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key_byte, iv_byte))
            {
                // Convert.FromBase64String throws a FormatException when the input is not valid
                // Base64.
                byte[] src_bytes = Convert.FromBase64String(src_string);
                using (MemoryStream ms = new MemoryStream(src_bytes))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // The ciphertext length is at least the plaintext length, so this buffer
                        // is large enough, and any part not filled stays zero.
                        byte[] data = new byte[src_bytes.Length];

                        cs.Read(data, 0, data.Length);

                        // new char[1] holds one '\0', so TrimEnd strips the zero tail, such as the
                        // 12 spare bytes left after decrypting 32 bytes back to 20.
                        decrypted = Encoding.UTF8.GetString(data).TrimEnd(new char[1]);
                    }
                }
            }
        }

        return decrypted;
    }

    #endregion
}
