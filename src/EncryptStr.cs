using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 存档加密
/// DES in CBC mode over the UTF-8 bytes of the text, written as Base64. The key is the
/// 8-character string the caller gives (GameManager.cKey2); the IV is fixed.
/// </summary>
public static class EncryptStr
{
    //固定向量
    private static readonly byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

    /// <summary>
    /// DES变换
    /// CBC mode, PKCS7 padding and the fixed IV, in either direction.
    /// </summary>
    /// <param name="input">明文或密文</param>
    /// <param name="key">密钥，8个字符</param>
    /// <param name="encrypt">true 加密，false 解密</param>
    private static byte[] TransformDES(byte[] input, string key, bool encrypt)
    {
        byte[] rgbKey = Encoding.UTF8.GetBytes(key);
        using (DES des = DES.Create())
        {
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            using (ICryptoTransform transform = encrypt ? des.CreateEncryptor(rgbKey, IV) : des.CreateDecryptor(rgbKey, IV))
            {
                return transform.TransformFinalBlock(input, 0, input.Length);
            }
        }
    }

    /// <summary>
    /// DES加密字符串
    /// </summary>
    /// <param name="encryptString">明文</param>
    /// <param name="encryptKey">密钥，8个字符</param>
    /// <returns>Base64 密文</returns>
    public static string EncryptDES(string encryptString, string encryptKey)
    {
        byte[] input = Encoding.UTF8.GetBytes(encryptString);
        return Convert.ToBase64String(TransformDES(input, encryptKey, true));
    }

    /// <summary>
    /// DES解密字符串
    /// Text that is not Base64 or not encrypted with this key gives "", which
    /// GameManager.ReadGameFile treats as a missing or broken save.
    /// </summary>
    /// <param name="decryptString">Base64 密文</param>
    /// <param name="decryptKey">密钥，8个字符</param>
    /// <returns>明文，失败时为空字符串</returns>
    public static string DecryptDES(string decryptString, string decryptKey)
    {
        try
        {
            byte[] input = Convert.FromBase64String(decryptString);
            return Encoding.UTF8.GetString(TransformDES(input, decryptKey, false));
        }
        catch (FormatException)
        {
            return "";
        }
        catch (CryptographicException)
        {
            return "";
        }
    }
}
