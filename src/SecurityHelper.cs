/*
 * Encrypts and decrypts text with AES in CBC mode, using a key taken from text, and computes MD5
 * hashes as hexadecimal text. Encryption always uses PKCS7 padding, so a decryption of its output
 * must pass the same padding. Both directions build their cipher through AES_Create with the same
 * key text and bit count.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class SecurityHelper
{
	// The cipher text is base64 of the random IV followed by the encrypted bytes.
	public static string AES_Encrypt(string pPlain, string pKey, int pBits)
	{
		using (Aes oAes = AES_Create(pKey, pBits, PaddingMode.PKCS7))
		{
			// A new random IV on each call, so the same text and key give a different cipher text
			// every time.
			oAes.GenerateIV();
			byte[] oPlain = Encoding.UTF8.GetBytes(pPlain);
			byte[] oCipher = oAes.CreateEncryptor().TransformFinalBlock(oPlain, 0, oPlain.Length);
			byte[] rData = new byte[oAes.IV.Length + oCipher.Length];
			oAes.IV.CopyTo(rData, 0);
			oCipher.CopyTo(rData, oAes.IV.Length);
			return Convert.ToBase64String(rData);
		}
	}

	public static string AES_Decrypt(string pCipher, string pKey, int pBits, PaddingMode pPadding)
	{
		using (Aes oAes = AES_Create(pKey, pBits, pPadding))
		{
			byte[] oData = Convert.FromBase64String(pCipher);
			// The IV is one block long, 16 bytes for AES, and is read back from the front of the
			// data.
			byte[] oIV = new byte[oAes.BlockSize / 8];
			Array.Copy(oData, oIV, oIV.Length);
			oAes.IV = oIV;
			// The remaining bytes after the IV are the cipher text; a wrong key or padding throws
			// here, or returns bytes that are not the text.
			byte[] oPlain = oAes.CreateDecryptor().TransformFinalBlock(oData, oIV.Length, oData.Length - oIV.Length);
			return Encoding.UTF8.GetString(oPlain);
		}
	}

	public static string Md5Sum(string pText)
	{
		using (MD5 oMd5 = MD5.Create())
		{
			byte[] oHash = oMd5.ComputeHash(Encoding.UTF8.GetBytes(pText));
			StringBuilder rText = new StringBuilder();
			// Two lowercase hex digits per byte, which gives 32 characters for MD5.
			for (int i = 0; i < oHash.Length; i++) rText.Append(oHash[i].ToString("x2"));
			return rText.ToString();
		}
	}

	// The key is the text's first pBits/8 bytes, padded with zeros.
	private static Aes AES_Create(string pKey, int pBits, PaddingMode pPadding)
	{
		Aes rAes = Aes.Create();
		// AES accepts only 128, 192 or 256 bits, and the setter throws for any other size.
		rAes.KeySize = pBits;
		byte[] oKey = new byte[pBits / 8];
		byte[] oText = Encoding.UTF8.GetBytes(pKey);
		// The key text is measured in UTF-8 bytes, so a character outside ASCII takes more than
		// one byte and can be cut in half.
		Array.Copy(oText, oKey, Math.Min(oText.Length, oKey.Length));
		rAes.Key = oKey;
		rAes.Mode = CipherMode.CBC;
		rAes.Padding = pPadding;
		return rAes;
	}
}
