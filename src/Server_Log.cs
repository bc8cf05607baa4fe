/*
 *	Server_Log.cs
 *	logファイル出力
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Appends log text to one UTF-8 file per day in a log folder beside the executable. The file
	/// is opened once in the constructor and flushed on every write. If opening fails, the object
	/// still accepts calls but writes nothing.
	/// </summary>
	public class Server_Log
	{
		/// <summary>
		/// log保存先フォルダ (実行ファイルと同じ場所の log フォルダ)
		/// </summary>
		public string LogDirPath = Application.StartupPath + @"\log";
		StreamWriter writer = null;							// 開けなかったときは null (logなしで続行)

		/// <summary>
		/// log保存先フォルダを作成し、その日の logファイルを追記で開く
		/// </summary>
		public Server_Log(Form_ServerMain form, Common_Vars_for_Server common_vars, TextBox textBox_Information)
		{
			// The name comes from the start date (yyyyMMdd.log), so a run that passes midnight
			// keeps writing to the same file.
			string path = LogDirPath + @"\" + DateTime.Now.ToString(@"yyyyMMdd") + @".log";
			try
			{
				Directory.CreateDirectory(LogDirPath);
				// Append mode keeps earlier entries from the same day.
				writer = new StreamWriter(path, true, new UTF8Encoding(false));
			}
			catch (Exception ex)
			{
				textBox_Information.Text += DateTime.Now + " エラー: logファイル " + path + " を開けません。logなしで続行します。(" + ex.Message + ")" + "\r\n";
			}
		}

		/// <summary>
		/// log出力 (s はそのまま書き込む。どのスレッドからでも可)
		/// </summary>
		public void Output(string s)
		{
			lock (this)
			{
				if (writer == null)
					return;
				try
				{
					writer.Write(s);
					// Flushing after each write puts entries on disk even if Close is never
					// reached.
					writer.Flush();
				}
				catch (IOException)
				{
				}
			}
		}

		/// <summary>
		/// logファイルを閉じる
		/// </summary>
		public void Close()
		{
			lock (this)
			{
				if (writer == null)
					return;
				try
				{
					writer.Close();
				}
				catch (IOException)
				{
				}
				// After closing, writer is null, which makes later Output calls do nothing.
				writer = null;
			}
		}
	}
}
