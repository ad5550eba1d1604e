/*
 * Encrypts and decrypts strings with AES-128 in CBC mode and PKCS7 padding, returning and
 * accepting Base64 text. The key and IV are the UTF-8 bytes of static strings. SetKey16 replaces
 * the key for every later call, so data encrypted before the change decrypts only with the old
 * key.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Text;

public class Crypt
{
	private static string AesKey = "YOUR_AES_KEY_16B";	// 16バイトキー
	private const string AesIV = "YOUR_AES_IV_16BY";
	
	/// 16バイトキー
	public static void SetKey16( string key16 )
	{
		// Throws if key16 is shorter than 16 characters. The key must also encode to exactly 16
		// UTF-8 bytes, so non-ASCII characters make the key assignment fail later.
		AesKey = key16.Substring(0, 16);
	}
	
	/// 暗号化
	public static string Encrypt(string text)
	{
		Debug.Log("Encrypt");

		// Aesインスタンスを作成
		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		aes.Key = Encoding.UTF8.GetBytes(AesKey);
		aes.IV = Encoding.UTF8.GetBytes(AesIV);

		// 文字列をバイト型配列に変換する
		ICryptoTransform encrypt = aes.CreateEncryptor();
		MemoryStream encryptStream = new MemoryStream();
		CryptoStream cs = new CryptoStream(encryptStream, encrypt, CryptoStreamMode.Write);
		byte[] src = Encoding.UTF8.GetBytes(text);
		cs.Write(src, 0, src.Length);
		// Writes the padded last block; without this call the final block would be missing from
		// the output.
		cs.FlushFinalBlock();

		// バイト型配列を文字列に変換
		byte[] result = encryptStream.ToArray();
		return System.Convert.ToBase64String(result);
	}

	/// 複号化
	public static string Decrypt(string cryptText)
	{
		Debug.Log("Decrypt");

		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		aes.Key = Encoding.UTF8.GetBytes(AesKey);
		aes.IV = Encoding.UTF8.GetBytes(AesIV);

		ICryptoTransform decrypt = aes.CreateDecryptor();
		byte[] src = System.Convert.FromBase64String(cryptText);
		// Plaintext is never longer than the ciphertext, so a buffer of src.Length is enough. The
		// loop keeps reading because one Read may return fewer bytes than requested.
		byte[] decryptBuf = new byte[src.Length];
		MemoryStream decryptStream = new MemoryStream(src);
		CryptoStream cs = new CryptoStream(decryptStream, decrypt, CryptoStreamMode.Read);
		int length = 0, read;
		while((read = cs.Read(decryptBuf, length, decryptBuf.Length - length)) > 0) length += read;

		return Encoding.UTF8.GetString(decryptBuf, 0, length);
	}
}
