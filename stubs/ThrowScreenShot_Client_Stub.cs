/*
 *	ThrowScreenShot_Client_Stub.cs
 *	スタブ: スクリーンショットを送るクライアントの代わり
 *	(本物のクライアントは利用者の PC で動く別のプログラムで、ここにはない)
 *	画像ファイルを1つずつスクリーンショットとして、サーバの通信手順 (Socket_Server.cs の先頭) で1接続で送る。
 *	使い方: mono ThrowScreenShot_Client_Stub.exe ホスト ポート パスワード 画像ファイル...
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace ThrowScreenShot_Client_Stub
{
	public static class Client_Stub
	{
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.WriteLine(@"使い方: ThrowScreenShot_Client_Stub.exe ホスト ポート パスワード 画像ファイル...");
				return 2;
			}
			string[] files = new string[args.Length - 3];
			Array.Copy(args, 3, files, 0, files.Length);
			return Send(args[0], int.Parse(args[1]), args[2], files, Console.Out) == 0 ? 0 : 1;
		}

		/// <summary>
		/// 画像ファイルを送信し、失敗した数を返す
		/// </summary>
		public static int Send(string host, int port, string password, string[] files, TextWriter output)
		{
			byte[] key;
			using (SHA256 sha = SHA256.Create())
			{
				key = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
			}
			int failed = 0;
			try
			{
				using (TcpClient client = new TcpClient(host, port))
				{
					NetworkStream ns = client.GetStream();
					foreach (string file in files)
					{
						try
						{
							byte[] data = Encrypt(File.ReadAllBytes(file), key);
							ns.Write(BitConverter.GetBytes(data.Length), 0, 4);
							ns.Write(data, 0, data.Length);
							if (ns.ReadByte() != 1)
								throw new IOException(@"サーバが受信を拒否しました。");
							output.WriteLine(@"送信: " + file);
						}
						catch (Exception ex)
						{
							output.WriteLine(@"失敗: " + file + @" (" + ex.Message + @")");
							failed++;
						}
					}
				}
			}
			catch (SocketException ex)
			{
				output.WriteLine(@"失敗: " + host + @":" + port + @" に接続できません。(" + ex.Message + @")");
				failed = files.Length;
			}
			return failed;
		}

		/// <summary>
		/// IV + AES-256-CBC 暗号文 (中身は画像の SHA-256 + 画像)
		/// </summary>
		static byte[] Encrypt(byte[] image, byte[] key)
		{
			using (SHA256 sha = SHA256.Create())
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				byte[] plain = new byte[32 + image.Length];
				sha.ComputeHash(image).CopyTo(plain, 0);
				image.CopyTo(plain, 32);
				using (ICryptoTransform enc = aes.CreateEncryptor())
				{
					byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
					byte[] data = new byte[16 + cipher.Length];
					aes.IV.CopyTo(data, 0);
					cipher.CopyTo(data, 16);
					return data;
				}
			}
		}
	}
}
