/*
 * Encrypts a string with AES-256-CBC, using a key derived from the password by PBKDF2-SHA256 with
 * 10000 iterations and a new random 16-byte salt on each call. Decrypt splits the Base64 blob back
 * into salt, IV and ciphertext, derives the key again from the stored salt, and decrypts.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 文字列の暗号化（AES-256-CBC、鍵はパスワードから PBKDF2 で作る）
/// 結果は Base64( salt(16) + IV(16) + 暗号文 )
/// </summary>
public class Crypt
{
	const int SALT_SIZE = 16;
	const int KEY_SIZE = 32;
	const int ITERATIONS = 10000;

	public static string Encrypt(string text, string password)
	{
		byte[] salt = RandomNumberGenerator.GetBytes(SALT_SIZE);
		using (Aes aes = Aes.Create())
		{
			// KEY_SIZE is 32 bytes, which selects AES-256.
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);
			aes.GenerateIV();
			// A null text is encrypted as the empty string.
			byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
			// EncryptCbc applies PKCS7 padding, so 5 bytes of text give 16 bytes of ciphertext, 48
			// bytes in all, and 64 Base64 characters.
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);

			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(salt, 0, salt.Length);
				ms.Write(aes.IV, 0, aes.IV.Length);
				ms.Write(cipher, 0, cipher.Length);
				return Convert.ToBase64String(ms.ToArray());
			}
		}
	}

	/// <summary>
	/// 壊れたデータ・違うパスワードでは例外
	/// </summary>
	public static string Decrypt(string text, string password)
	{
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create())
		{
			// The AES block size is 128 bits, so the IV is 16 bytes.
			int ivSize = aes.BlockSize / 8;
			// The check needs at least the salt and IV. Any further padding errors surface from
			// DecryptCbc.
			if (data.Length < SALT_SIZE + ivSize)
			{
				throw new CryptographicException("data too short");
			}
			byte[] salt = new byte[SALT_SIZE];
			byte[] iv = new byte[ivSize];
			Buffer.BlockCopy(data, 0, salt, 0, SALT_SIZE);
			Buffer.BlockCopy(data, SALT_SIZE, iv, 0, ivSize);
			byte[] cipher = new byte[data.Length - SALT_SIZE - ivSize];
			Buffer.BlockCopy(data, SALT_SIZE + ivSize, cipher, 0, cipher.Length);

			aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);
			return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
		}
	}
}
