using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Encrypts the purchase store's data under the signed-in player's id: AES with a key derived from
/// the id, so data written for one player does not decrypt for another. The id is kept in the
/// data folder. PlayerIdChanged is raised (with the new id) when a different player signs in, so
/// the data can be re-encrypted; DecryptionFailed when stored data does not decrypt.
/// </summary>
public class EncryptionHelper
{
	public static event Action<string> PlayerIdChanged;

	public static event Action DecryptionFailed;

	private static readonly byte[] salt = Encoding.UTF8.GetBytes("purchases");

	/// <summary>
	/// Written before the data, so a wrong key shows even where the padding happens to check out.
	/// </summary>
	private const string marker = "ST1:";

	private static string idFile
	{
		get { return STCommon.connectionString + "encryption.id"; }
	}

	public static string getPlayerId()
	{
		string file = idFile;
		return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
	}

	public static void SetPlayerId(string playerId)
	{
		Directory.CreateDirectory(STCommon.connectionString);
		File.WriteAllText(idFile, playerId ?? string.Empty);
	}

	/// <summary>
	/// For a different id, lets the PlayerIdChanged handlers move the data over (they set the id);
	/// the id is set here when none did.
	/// </summary>
	public static void CheckAndSetPlayerId(string playerId)
	{
		playerId = playerId ?? string.Empty;
		if (playerId == getPlayerId())
			return;
		Action<string> handlers = PlayerIdChanged;
		if (handlers != null)
			handlers(playerId);
		if (playerId != getPlayerId())
			SetPlayerId(playerId);
	}

	private static byte[] key()
	{
		return Rfc2898DeriveBytes.Pbkdf2(getPlayerId(), salt, 1000, HashAlgorithmName.SHA256, 32);
	}

	/// <summary>
	/// Base64 of a random IV followed by the AES-CBC cipher text of the marker and the text.
	/// </summary>
	public static string Encrypt(string plainText)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key();
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(marker + (plainText ?? string.Empty)), aes.IV);
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}
	}

	/// <summary>
	/// The plain text, or null after raising DecryptionFailed when the text does not decrypt under
	/// the current id.
	/// </summary>
	public static string Decrypt(string cipherText)
	{
		try
		{
			byte[] all = Convert.FromBase64String(cipherText);
			using (Aes aes = Aes.Create())
			{
				aes.Key = key();
				int ivLength = aes.BlockSize / 8;
				byte[] iv = new byte[ivLength];
				Array.Copy(all, iv, ivLength);
				byte[] cipher = new byte[all.Length - ivLength];
				Array.Copy(all, ivLength, cipher, 0, cipher.Length);
				string plain = Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
				if (!plain.StartsWith(marker, StringComparison.Ordinal))
					throw new CryptographicException("Wrong key");
				return plain.Substring(marker.Length);
			}
		}
		catch (Exception e)
		{
			if (!(e is CryptographicException || e is FormatException || e is ArgumentException || e is ArgumentNullException))
				throw;
			Debug.LogError("Stored data could not be decrypted: " + e.Message);
			Action handlers = DecryptionFailed;
			if (handlers != null)
				handlers();
			return null;
		}
	}
}
