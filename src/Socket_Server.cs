/*
 *	Socket_Server.cs
 *	スクリーンショット受信サーバ (TCP)
 *
 *	通信手順: クライアントは1接続でスクリーンショットを何枚でも続けて送り、最後に切断する。
 *	1枚ごとに [長さ N: 4バイト整数 (リトルエンディアン)] [データ N バイト] を送る。
 *	データ = IV 16バイト + AES-256-CBC (PKCS7) 暗号文。鍵はパスワード(UTF-8)の SHA-256。
 *	暗号文の中身 = 画像ファイルの SHA-256 (32バイト) + 画像ファイルそのもの。
 *	サーバは1枚ごとに1バイト返す: 1 = 保存した。0 = 拒否 (復号できないか SHA-256 が一致しない:
 *	パスワード違い) で、このときは切断する。
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// TCP server that receives encrypted screenshots. Server_Start opens the listener and starts
	/// ThreadMax background threads, and each thread accepts one connection at a time and runs
	/// Session. Session reads length-prefixed packets, decrypts them with the password hash, checks
	/// the embedded SHA-256, saves the image and replies with one byte. The listener field also
	/// serves as the running flag: Server_Stop clears it, stops the listener and closes open
	/// clients so blocked threads return. Messages go to RecvMsg and the log, and the form's timer
	/// shows RecvMsg on the UI thread.
	/// </summary>
	public class Socket_Server
	{
		Form_ServerMain form;
		Common_Vars_for_Server common_vars;
		Encrypt_for_Server encrypt;
		Server_Log server_log;

		/// <summary>
		/// 受信スレッドからの表示内容 (フォームの timer1 で出力)
		/// </summary>
		public RecvMsg recvMsg;
		/// <summary>
		/// 起動済みのクライアント向け通信用スレッド数
		/// </summary>
		public int StartThreadCount = 0;

		/// <summary>
		/// Volatile so worker threads see the null written by Server_Stop without taking a lock.
		/// </summary>
		volatile TcpListener listener = null;				// 待ち受け中以外は null
		List<Thread> threads = new List<Thread>();
		/// <summary>
		/// Guarded by locking the list itself; the same lock also serializes changes to
		/// sessionCount.
		/// </summary>
		List<TcpClient> clients = new List<TcpClient>();	// 接続中のクライアント
		int sessionCount = 0;
		/// <summary>
		/// Serializes choosing a free file name and creating the file, so two sessions cannot pick
		/// the same name.
		/// </summary>
		object saveLock = new object();

		public Socket_Server(Form_ServerMain form, Common_Vars_for_Server common_vars, Encrypt_for_Server encrypt,
			Server_Log server_log, TextBox textBox_Information, PictureBox pictureBox_lastRecvScreenShot)
		{
			this.form = form;
			this.common_vars = common_vars;
			this.encrypt = encrypt;
			this.server_log = server_log;
			recvMsg = new RecvMsg(form, textBox_Information, pictureBox_lastRecvScreenShot);
		}

		/// <summary>
		/// サーバスタート (待ち受けできなければ false)
		/// </summary>
		public bool Server_Start()
		{
			int port = common_vars.ServerPort;
			// IPAddress.Any listens on every local interface.
			TcpListener l = new TcpListener(IPAddress.Any, port);
			try
			{
				l.Start();
			}
			catch (SocketException ex)
			{
				Output(DateTime.Now + " エラー: ポート" + port + "で待ち受けできません。(" + ex.Message + ")" + "\r\n");
				recvMsg.textBox_DisplayInformation_Output();
				return false;
			}
			// The listener is published only after Start succeeds, so threads never see one that
			// failed to bind.
			listener = l;

			// Each thread serves one client at a time, so at most ThreadMax clients are served at
			// once. Further connections wait until a thread calls Accept again.
			for (int i = 0; i < common_vars.ThreadMax; i++)
			{
				Thread t = new Thread(Client_Thread);
				t.IsBackground = true;
				threads.Add(t);
				t.Start();
			}
			recvMsg.SetSessionCount(0);
			Output(DateTime.Now + " 開始: ポート" + port + "で待ち受けを開始しました。" + "\r\n");
			recvMsg.textBox_DisplayInformation_Output();
			form.timer1.Enabled = true;
			return true;
		}

		/// <summary>
		/// サーバストップ (待ち受け中でなければ何もしない)
		/// </summary>
		public void Server_Stop()
		{
			TcpListener l = listener;
			if (l == null)
				return;
			// The field is cleared before Stop, so when a pending AcceptTcpClient throws, its
			// thread rereads null and returns.
			listener = null;
			l.Stop();
			lock (clients)
			{
				// Closing each connected client makes a blocked Read in Session fail, which ends
				// that session.
				foreach (TcpClient c in clients)
					c.Close();
			}
			// Join waits up to 3 seconds per thread. The threads are background threads, so any
			// still running do not keep the process alive.
			foreach (Thread t in threads)
				t.Join(3000);

			Output(DateTime.Now + " 停止: ThrowScreenShotサーバを停止しました。" + "\r\n");
			recvMsg.textBox_DisplayInformation_Output();
			form.timer1.Enabled = false;

			form.button_ServerStart.Enabled = true;
			form.ThrowScreenShotサーバ起動ToolStripMenuItem.Enabled = true;
			form.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Enabled = true;
			form.button_ServerStop.Enabled = false;
			form.ThrowScreenShotサーバ停止ToolStripMenuItem.Enabled = false;
			form.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Enabled = false;
		}

		/// <summary>
		/// クライアント向け通信用スレッド (1接続ずつ受け付ける)
		/// </summary>
		void Client_Thread()
		{
			// Interlocked is needed because all threads start at about the same moment.
			Interlocked.Increment(ref StartThreadCount);
			while (true)
			{
				TcpListener l = listener;
				if (l == null)
					return;
				TcpClient client;
				try
				{
					client = l.AcceptTcpClient();
				}
				catch (Exception)
				{
					// After Stop, Accept throws; the next pass reads a null listener and the
					// thread exits.
					continue;										// 停止時は次の周回で終了
				}
				lock (clients)
				{
					// This recheck under the lock closes a client accepted just as Stop runs,
					// which Stop's close loop might otherwise miss.
					if (listener == null)
					{
						client.Close();
						return;
					}
					clients.Add(client);
				}
				Session(client);
				lock (clients)
				{
					clients.Remove(client);
				}
				client.Close();
			}
		}

		/// <summary>
		/// 1クライアントから切断されるまでスクリーンショットを受信
		/// </summary>
		void Session(TcpClient client)
		{
			// The address is taken up front so every message from this session can name the
			// client.
			string addr = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
			Change_SessionCount(1);
			try
			{
				NetworkStream ns = client.GetStream();
				byte[] len;
				// Null at a packet boundary means the client disconnected after its last image,
				// which ends the loop normally.
				while ((len = Read_Bytes(ns, 4)) != null)
				{
					// BitConverter uses host byte order, which matches the little-endian prefix on
					// little-endian hosts.
					byte[] data = Read_Bytes(ns, BitConverter.ToInt32(len, 0));
					if (data == null)
						throw new IOException("受信途中で切断されました。");
					// Decrypt returns null for a wrong key, and CheckHash returns null for null
					// input or a digest mismatch. Either failure lands here as null.
					byte[] image = form.hash.CheckHash(encrypt.Decrypt(data, common_vars.PasswordHash));
					if (image == null)
					{
						Output(DateTime.Now + " 拒否: パスワードが違うため受信を拒否しました。(" + addr + ")" + "\r\n");
						// The reply 0 is followed by break, so the session ends and Client_Thread
						// closes the connection.
						ns.WriteByte(0);
						break;
					}
					Save_ScreenShot(image, addr);
					// The reply 1 is sent only after the file has been written.
					ns.WriteByte(1);
				}
			}
			catch (Exception ex)
			{
				// Once Stop has cleared listener, exceptions caused by the forced close are not
				// reported.
				if (listener != null)								// 停止による切断は表示しない
					Output(DateTime.Now + " エラー: " + ex.Message + " (" + addr + ")" + "\r\n");
			}
			// This runs after both normal and failed sessions, because the catch above handles
			// every exception.
			Change_SessionCount(-1);
		}

		/// <summary>
		/// n バイト受信 (途中で切断されたら null)
		/// </summary>
		byte[] Read_Bytes(Stream s, int n)
		{
			// Read may return fewer bytes than asked, so the loop continues until n bytes arrive.
			// For example, n=4 might take a read of 3 and then a read of 1.
			byte[] buf = new byte[n];
			int got = 0;
			while (got < n)
			{
				int r = s.Read(buf, got, n - got);
				// A return of 0 means the peer closed the stream.
				if (r <= 0)
					return null;
				got += r;
			}
			return buf;
		}

		/// <summary>
		/// スクリーンショットを保存先フォルダに保存 (同じ秒に受信しても重ならない名前で)
		/// </summary>
		void Save_ScreenShot(byte[] data, string addr)
		{
			// The MemoryStream is not disposed because the Image reads from it for its lifetime.
			// Data that is not an image throws here, and Session reports the exception as an
			// error.
			Image image = Image.FromStream(new MemoryStream(data));
			string ext = @".img";
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
			{
				// The extension is the first pattern of the matching decoder, for example
				// "*.JPG;*.JPEG;..." gives ".jpg". Unknown formats keep ".img".
				if (codec.FormatID == image.RawFormat.Guid)
					ext = codec.FilenameExtension.Split(';')[0].TrimStart('*').ToLower();
			}

			string fileName, filePath;
			lock (saveLock)
			{
				// A second file in the same second becomes yyyyMMdd_HHmmss_1 plus the extension,
				// then _2, and so on.
				string name = DateTime.Now.ToString(@"yyyyMMdd_HHmmss");
				fileName = name + ext;
				for (int i = 1; File.Exists(form.SaveDirPath + @"\" + fileName); i++)
					fileName = name + @"_" + i + ext;
				filePath = form.SaveDirPath + @"\" + fileName;
				// CreateNew throws instead of overwriting if a file with this name already exists.
				using (FileStream fs = new FileStream(filePath, FileMode.CreateNew))
				{
					fs.Write(data, 0, data.Length);
				}
			}
			// RecvMsg takes ownership of the decoded image and disposes it if a newer one replaces
			// it before display.
			recvMsg.SetLastScreenShot(filePath, fileName, image);
			Output(DateTime.Now + " 受信: " + fileName + " (" + addr + ")" + "\r\n");
		}

		/// <summary>
		/// 接続クライアント数を増減
		/// </summary>
		void Change_SessionCount(int n)
		{
			lock (clients)
			{
				// The count shares the clients lock, so concurrent sessions cannot lose an
				// increment.
				sessionCount += n;
				recvMsg.SetSessionCount(sessionCount);
			}
		}

		/// <summary>
		/// テキストボックス(timer1経由)と log に出力
		/// </summary>
		void Output(string s)
		{
			recvMsg.Add(s);
			server_log.Output(s);
		}
	}
}
