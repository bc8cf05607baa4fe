/*
 *	OptionsRW.cs
 *	各種オプション設定の読み込み・保存
 *
 *	設定ファイルは UTF-8 の「キー=値」行:
 *	SaveParentDirPath, Enable_CreateSaveSubDir, ServerPort, PasswordHash (Base64)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Reads and writes the four saved settings as UTF-8 key=value lines, either at a fixed path
	/// beside the executable or at a path chosen in a file dialog. Reading first parses every line
	/// into a dictionary and requires all four keys with valid values. Only then does it copy them
	/// into the main form and the shared settings, so a bad file changes nothing. Public methods
	/// return 1 on success, 0 when there is no file or the dialog is cancelled, and -1 on failure.
	/// </summary>
	public class OptionsRW
	{
		Form_ServerMain form;
		Common_Vars_for_Server common_vars;

		/// <summary>
		/// 既定の設定ファイル (実行ファイルと同じ場所)
		/// </summary>
		string SettingFilePath = Application.StartupPath + @"\ThrowScreenShot_Server.ini";
		/// <summary>
		/// Description and pattern alternate, separated by '|'; the first pair is selected by
		/// default.
		/// </summary>
		const string FileFilter = @"設定ファイル (*.ini)|*.ini|すべてのファイル (*.*)|*.*";

		public OptionsRW(Form_ServerMain form, Common_Vars_for_Server common_vars)
		{
			this.form = form;
			this.common_vars = common_vars;
		}

		/// <summary>
		/// 既定の設定ファイルがあれば読み込む (起動時)
		/// </summary>
		public int SettingFile_AutoOpen()
		{
			// A missing file is not an error; the caller gets 0 and the current defaults stay.
			if (!File.Exists(SettingFilePath))
				return 0;
			return optionsRead(SettingFilePath);
		}
		/// <summary>
		/// ダイアログで選んだ設定ファイルを読み込む (読み込めなければ 0 以下)
		/// </summary>
		public int SettingFile_Open()
		{
			using (OpenFileDialog OFD = new OpenFileDialog())
			{
				OFD.Filter = FileFilter;
				OFD.InitialDirectory = Application.StartupPath;
				if (OFD.ShowDialog(form) != DialogResult.OK)
					return 0;
				return optionsRead(OFD.FileName);
			}
		}
		/// <summary>
		/// ダイアログで選んだ場所に設定を保存 (保存しなければ 0 以下)
		/// </summary>
		public int optionsSave()
		{
			using (SaveFileDialog SFD = new SaveFileDialog())
			{
				SFD.Filter = FileFilter;
				SFD.InitialDirectory = Application.StartupPath;
				SFD.FileName = @"ThrowScreenShot_Server.ini";
				if (SFD.ShowDialog(form) != DialogResult.OK)
					return 0;
				return optionsWrite(SFD.FileName);
			}
		}
		/// <summary>
		/// 既定の設定ファイルに保存 (終了時など)
		/// </summary>
		public int optionsAutoSave()
		{
			return optionsWrite(SettingFilePath);
		}

		/// <summary>
		/// 設定ファイルを読み込む (4つの値がそろっていなければ何も変えずに -1)
		/// </summary>
		int optionsRead(string path)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			try
			{
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					// The split is at the first '=', so a value may contain '=' itself, as Base64
					// padding does. Lines with no '=' or with '=' first are skipped, and a
					// repeated key keeps its last value.
					int i = line.IndexOf('=');
					if (i > 0)
						values[line.Substring(0, i)] = line.Substring(i + 1);
				}
			}
			catch (Exception)
			{
				// Any failure to read, such as denied access, returns -1 before any setting is
				// touched.
				return -1;
			}

			string dir, sub, port, pass;
			bool enable;
			int portNo;
			byte[] passHash;
			// Example: ServerPort=0 or Enable_CreateSaveSubDir=yes fails here. bool.TryParse
			// accepts only true or false, case-insensitively, which matches what optionsWrite
			// emits.
			if (!values.TryGetValue(@"SaveParentDirPath", out dir) || !values.TryGetValue(@"Enable_CreateSaveSubDir", out sub)
				|| !values.TryGetValue(@"ServerPort", out port) || !values.TryGetValue(@"PasswordHash", out pass)
				|| !bool.TryParse(sub, out enable) || !int.TryParse(port, out portNo) || portNo < 1 || portNo > 65535)
				return -1;
			try
			{
				passHash = Convert.FromBase64String(pass);
			}
			catch (FormatException)
			{
				return -1;
			}
			// 32 bytes is the SHA-256 length that GetHash produces; Decrypt later uses this value
			// as the AES key.
			if (passHash.Length != 32)
				return -1;

			form.SaveParentDirPath = dir;
			form.Enable_CreateSaveSubDir = enable;
			common_vars.ServerPort = portNo;
			common_vars.PasswordHash = passHash;
			return 1;
		}
		/// <summary>
		/// 設定ファイルに書き込む (書けなければ -1)
		/// </summary>
		int optionsWrite(string path)
		{
			// A bool concatenates as "True" or "False", which bool.TryParse reads back. Base64
			// keeps the binary hash on one line.
			string s = @"SaveParentDirPath=" + form.SaveParentDirPath + "\r\n"
				+ @"Enable_CreateSaveSubDir=" + form.Enable_CreateSaveSubDir + "\r\n"
				+ @"ServerPort=" + common_vars.ServerPort + "\r\n"
				+ @"PasswordHash=" + Convert.ToBase64String(common_vars.PasswordHash) + "\r\n";
			try
			{
				// UTF8Encoding(false) omits the byte-order mark, and the whole file is replaced on
				// each write.
				File.WriteAllText(path, s, new UTF8Encoding(false));
			}
			catch (Exception)
			{
				return -1;
			}
			return 1;
		}
	}
}
