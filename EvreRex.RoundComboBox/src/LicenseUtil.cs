/*
 * Turns a date into Base64 text with Rijndael in CBC mode and back again. The key is the decimal
 * volume serial of drive C, so a stored value decrypts only on a volume reporting the same serial.
 * EncryptDate and DecryptDate supply the fixed initialization vector and the other arguments to
 * EncryptAes and DecryptAes. The plaintext is the culture-dependent short date string, so
 * decryption parses it back under the current culture, and both directions must run under the same
 * culture.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;

internal sealed class LicenseUtil
{
    /// <summary>
    ///取得硬碟卷標號碼 
    /// </summary> 
    [DllImport("kernel32.dll")]
    private static extern long GetVolumeInformation(
        string PathName,
        StringBuilder VolumeNameBuffer,
        UInt32 VolumeNameSize,
        ref UInt32 VolumeSerialNumber,
        ref UInt32 MaximumComponentLength,
        ref UInt32 FileSystemFlags,
        StringBuilder FileSystemNameBuffer,
        UInt32 FileSystemNameSize
    );

    #region "KEY的加密與解密程序"

    /// <summary>
    /// 加密  
    /// </summary>
    /// <param name="PlainText"> 明文 </param>
    /// <param name="Password"> 密碼 </param>
    /// <param name="Salt"> 鹽 </param>
    /// <param name="HashName"> 雜湊函數的名稱 </param>
    /// <param name="PasswordIterations"> 雜湊函數運算的次數 </param>
    /// <param name="InitialVector"> 起始化向量 </param>
    /// <param name="KeySize"> 密鑰長度 </param>
    /// <returns></returns>
    public static string EncryptAes(string PlainText,
    string Password,
    string Salt,
    string HashName,
    int PasswordIterations,
    string InitialVector,
    int KeySize)
    {
        //Convert strings into byte arrays. 
        //Let us assume that strings only contain ASCII codes. 
        //If strings include Unicode characters, use Unicode, UTF7, or UTF8 
        //encoding. 
        byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);

        // The plaintext is encoded as UTF-8 while the key and the vector are ASCII, and DecryptAes
        // decodes its output as UTF-8 to match.
        byte[] PlainTextBytes = Encoding.UTF8.GetBytes(PlainText);

        // These ASCII bytes are the key itself, so their count must be a size Rijndael accepts
        // (16, 24 or 32 bytes). Any other length makes CreateEncryptor throw.
        byte[] PasswordBytes = Encoding.ASCII.GetBytes(Password);

        // 使用 Rijndael 對稱式加密演算法物件 
        RijndaelManaged symmetricKey = new RijndaelManaged();

        //Below is operating values. 
        symmetricKey.Mode = CipherMode.CBC;

        //Generate encryptor from the existing key bytes and initialization 
        //vector. Key size will be defined based on the number of the key 
        //bytes. 
        ICryptoTransform encryptor = symmetricKey.CreateEncryptor(
        PasswordBytes,
        InitialVectorBytes);

        // 定義 stream 輸入輸出 
        MemoryStream memoryStream = new MemoryStream();

        // The CryptoStream writes ciphertext into memoryStream as plaintext is pushed through it.
        CryptoStream cryptoStream = new CryptoStream(memoryStream,
        encryptor,
        CryptoStreamMode.Write);

        // 轉換資料 
        cryptoStream.Write(PlainTextBytes, 0, PlainTextBytes.Length);
        // FlushFinalBlock pads and writes the last block, so the ciphertext is a whole number of
        // 16-byte blocks. It must come before ToArray, or the final block would be missing.
        cryptoStream.FlushFinalBlock();

        // 讀取目前記憶體的資料 
        byte[] CipherTextBytes = memoryStream.ToArray();

        // 關閉 CryptoStream 
        memoryStream.Close();
        cryptoStream.Close();

        // 傳回以Base64編碼的字串 
        string CipherText = Convert.ToBase64String(CipherTextBytes);
        // Base64 keeps the binary ciphertext storable as an ordinary string, for example as a
        // registry value.
        return CipherText;
    }

    /// <summary>
    /// 解密  
    /// </summary>
    /// <param name="CipherText"> 需解譯文字 </param>
    /// <param name="Password"> 密碼 </param>
    /// <param name="Salt"> 鹽 </param>
    /// <param name="HashName"> 雜湊函數的名稱 </param>
    /// <param name="PasswordIterations"> 雜湊函數運算的次數 </param>
    /// <param name="InitialVector"> 起始化向量 </param>
    /// <param name="KeySize"> 密鑰長度 </param>
    /// <returns></returns>
    public static string DecryptAes(string CipherText,
    string Password,
    string Salt,
    string HashName,
    int PasswordIterations,
    string InitialVector,
    int KeySize)
    {
        //Convert strings defining encryption key characteristics into byte 
        //arrays. Let us assume that strings only contain ASCII codes. 
        //If strings include Unicode characters, use Unicode, UTF7, or UTF8 
        //encoding. 
        byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);

        // Convert our ciphertext into a byte array. 
        byte[] CipherTextBytes = Convert.FromBase64String(CipherText);

        // The key bytes and the vector must match those used by EncryptAes exactly, or the padding
        // check fails and reading throws.
        byte[] PasswordBytes = Encoding.ASCII.GetBytes(Password);

        // 使用 Rijndael 對稱式加密演算法物件 
        RijndaelManaged symmetricKey = new RijndaelManaged();

        //Below is operating values. 
        symmetricKey.Mode = CipherMode.CBC;

        //Generate decryptor from existing key bytes and initialization vector. 
        //Key size will be defined based on the number of the key bytes. 
        ICryptoTransform decryptor = symmetricKey.CreateDecryptor(
        PasswordBytes,
        InitialVectorBytes);

        // define memory stream to read secret message. 
        MemoryStream memoryStream = new MemoryStream(CipherTextBytes);

        // define crypto stream to conver data in memory stream. 
        CryptoStream cryptoStream = new CryptoStream(memoryStream,
        decryptor,
        CryptoStreamMode.Read);

        // Since at this point we don 't know the size of the decrypted data, 
        // allocate the buffer long enough to hold ciphertext;
        // plaintext is never longer than ciphertext.
        byte[] PlainTextBytes = new byte[CipherTextBytes.Length];

        // word conversion
        int DecryptedByteCount = cryptoStream.Read(PlainTextBytes,
        0,
        PlainTextBytes.Length);

        // close both stream
        memoryStream.Close();
        // The plaintext is decoded only up to the byte count that Read reported, so unused buffer
        // bytes never reach the string.
        cryptoStream.Close();

        // 將解譯為cipher text文字作為回傳值 
        string PlainText = Encoding.UTF8.GetString(PlainTextBytes,
        0,
        DecryptedByteCount);

        //Return decrypted string. 
        return PlainText;
    }

    #endregion

    #region "演算法"

    /// <summary>
    /// Takes a bare drive letter and appends ":\\", so "C" queries the root "C:\\".
    /// </summary>
    internal static string GetVolumeSerial(string drive)
    {
        //讀取硬碟卷標號碼；指令中SysVol 為硬碟代號(eg:"c:\\")
        uint u32SerNum = 0;
        uint u32CompLen = 0;
        uint u32SysFlag = 0;

        //存放硬碟標誄名稱 
        StringBuilder strSysVName = new StringBuilder(256);
        //存放硬碟類型名稱(NTFS or FAT32) 
        StringBuilder strFSysName = new StringBuilder(256);
        long lngVFlag;

        // The return value is not checked. If the call fails, u32SerNum keeps its initial 0 and
        // the method returns "0".
        lngVFlag = GetVolumeInformation(drive + ":\\", strSysVName,
        (uint)strSysVName.Capacity, ref u32SerNum, ref u32CompLen,
        ref u32SysFlag, strFSysName, (uint)strFSysName.Capacity);

        // The 32-bit serial is returned as unsigned decimal text of 1 to 10 digits, which then
        // serves directly as the AES password.
        return Convert.ToString(u32SerNum);
    }

    /// <summary>
    /// Encrypts only the date part, in current-culture short form. Any time of day is dropped
    /// before encryption.
    /// </summary>
    internal static string EncryptDate(DateTime date)
    {
        //AES系統一定會是16位元;所以我們的 Key 也必須是16個字元
        // 明文
        string szPlainText = date.ToShortDateString();
        // 密碼,取自 C 磁碟的卷標號碼
        string szPassword = GetVolumeSerial("C");
        // 鹽
        string szSaltValue = StringDecoder.ResolveString(1179906872);

        // 雜湊演算法
        const string HASH_ALGORITHM = "SHA1";

        // 密碼反覆運算次數
        const int PASSWORD_ITERATIONS = 2;

        // 起始向量,必須是16個字元
        const string INITIAL_VECTOR = "1242WQWD5VF263J6";

        // 加密金鑰大小,有128 / 192 / 256
        const int KEY_SIZE = 256;

        // The salt, hash name, iteration count and key size are passed along, but the key comes
        // only from the password bytes.
        string szCipherText = EncryptAes(szPlainText, szPassword, szSaltValue, HASH_ALGORITHM, PASSWORD_ITERATIONS, INITIAL_VECTOR, KEY_SIZE);
        return szCipherText;
    }

    /// <summary>
    /// Inverse of EncryptDate. Decryption or parse failures surface as exceptions, which
    /// TrialChecker.ParseDate catches.
    /// </summary>
    internal static DateTime DecryptDate(string szCipherText)
    {
        // 密碼,取自 C 磁碟的卷標號碼
        string szPassword = GetVolumeSerial("C");
        // 鹽
        string szSaltValue = StringDecoder.ResolveString(1179906872);
        // 雜湊演算法
        const string HASH_ALGORITHM = "SHA1";
        // 密碼反覆運算次數
        const int PASSWORD_ITERATIONS = 2;

        // 起始向量,必須是16個字元
        const string INITIAL_VECTOR = "1242WQWD5VF263J6";

        // 加密金鑰大小,有128 / 192 / 256
        const int KEY_SIZE = 256;


        string szPlainText = DecryptAes(szCipherText, szPassword, szSaltValue, HASH_ALGORITHM, PASSWORD_ITERATIONS, INITIAL_VECTOR, KEY_SIZE);
        
        // Parses with the current culture, matching how EncryptDate formatted the text.
        return Convert.ToDateTime(szPlainText);
    }

    #endregion
}
