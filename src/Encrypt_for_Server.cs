/*
 *	Encrypt_for_Server.cs
 *	クライアントから受信したデータの復号 (AES)
 */
using System;
using System.Security.Cryptography;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Splits a received packet into its leading 16-byte IV and the ciphertext after it, then
	/// decrypts with the given key; a packet under 16 bytes or a failed decryption returns null
	/// instead of throwing.
	/// </summary>
	public class Encrypt_for_Server
	{
		/// <summary>
		/// 受信データ (IV 16バイト + AES-256-CBC 暗号文) を鍵で復号する
		///  (鍵が違ってパディングが壊れているときは null)
		/// </summary>
		public byte[] Decrypt(byte[] data, byte[] key)
		{
			if (data.Length < 16)
				return null;
			using (Aes aes = Aes.Create())
			{
				byte[] iv = new byte[16];
				Array.Copy(data, iv, 16);
				try
				{
					using (ICryptoTransform dec = aes.CreateDecryptor(key, iv))
					{
						return dec.TransformFinalBlock(data, 16, data.Length - 16);
					}
				}
				catch (CryptographicException)
				{
					return null;
				}
			}
		}
	}
}
