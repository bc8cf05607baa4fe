/*
 *	ComputeHash.cs
 *	ハッシュ値計算 (パスワードの鍵、スクリーンショットの検査に使用)
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ThrowScreenShot_Server
{
	public class ComputeHash
	{
		/// <summary>
		/// 文字列(UTF-8)の SHA-256 ハッシュ値を求める
		///  (パスワードから暗号鍵を作る)
		/// </summary>
		public byte[] GetHash(string s)
		{
			return GetHash(Encoding.UTF8.GetBytes(s));
		}
		/// <summary>
		/// バイト列の SHA-256 ハッシュ値を求める
		/// </summary>
		public byte[] GetHash(byte[] data)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return sha.ComputeHash(data);
			}
		}
		/// <summary>
		/// 先頭にハッシュ値が付いたデータを検査し、一致すれば残りのデータを返す
		///  (一致しなければ null: 途中で壊れたか、パスワードが違う)
		/// </summary>
		public byte[] CheckHash(byte[] hashAndData)
		{
			if (hashAndData == null || hashAndData.Length < 32)
				return null;
			byte[] data = new byte[hashAndData.Length - 32];
			Array.Copy(hashAndData, 32, data, 0, data.Length);
			byte[] h = GetHash(data);
			for (int i = 0; i < 32; i++)
			{
				if (h[i] != hashAndData[i])
					return null;
			}
			return data;
		}
	}
}
