/*
 *	Common_Vars_for_Server.cs
 *	サーバの各部で共有する値
 */
using System;

namespace ThrowScreenShot_Server
{
	public class Common_Vars_for_Server
	{
		ComputeHash hash;

		/// <summary>
		/// クライアント向け通信用スレッド数 (同時に接続できるクライアント数)
		/// </summary>
		public int ThreadMax = 10;
		public int ServerPort = 50510;						// 待ち受けポート番号
		/// <summary>
		/// パスワードのハッシュ値 (暗号鍵)。パスワードそのものは持たない
		/// </summary>
		public byte[] PasswordHash;

		public Common_Vars_for_Server(ComputeHash hash)
		{
			this.hash = hash;
			SetPassword("");								// パスワード設定前は空のパスワード
		}

		/// <summary>
		/// パスワードを設定 (ハッシュ値にして保持する)
		/// </summary>
		public void SetPassword(string password)
		{
			PasswordHash = hash.GetHash(password);
		}
	}
}
