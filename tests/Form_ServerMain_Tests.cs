/*
 *	Form_ServerMain_Tests.cs
 *	フォームを Program と同じく作って表示し、メニューとクライアント(スタブ)から各機能を試す
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using ThrowScreenShot_Client_Stub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThrowScreenShot_Server.Tests
{
	/// <summary>
	/// Each test builds the form as the program does and drives it through its menus, its buttons
	/// and the stub client. xUnit makes a new instance for each test, so every test gets its own
	/// port and its own Dispose. The assembly attribute turns off parallel runs because all tests
	/// share one settings file and one set of startup folders.
	/// </summary>
	public class Form_ServerMain_Tests : IDisposable
	{
		/// <summary>
		/// Every test overwrites this file, so a leftover from an earlier run is never read.
		/// </summary>
		static string IniPath = Application.StartupPath + @"\ThrowScreenShot_Server.ini";
		int port = Free_Port();

		/// <summary>
		/// テストホストの実行フォルダに作られた設定ファイル、log、Images を消す
		/// </summary>
		public void Dispose()
		{
			// File.Delete does not throw when the file is already gone. The log and Images trees
			// are removed recursively so the next test starts without them.
			File.Delete(IniPath);
			foreach (string dir in new[] { @"\log", @"\Images" })
				if (Directory.Exists(Application.StartupPath + dir))
					Directory.Delete(Application.StartupPath + dir, true);
		}

		/// <summary>
		/// Binding to port 0 lets the OS choose a free port; the listener is stopped again so the
		/// form can take that port.
		/// </summary>
		static int Free_Port()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		/// <summary>
		/// 設定ファイル (新しい保存先、空パスワード、このテストのポート) を置いてからフォームを表示
		/// </summary>
		Form_ServerMain Start_Form()
		{
			// A new GUID folder makes every test start with an empty save folder, which the file
			// counts below rely on. The stored hash is for the empty password, so Send("") is
			// accepted until a test changes it.
			File.WriteAllText(IniPath, "SaveParentDirPath=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "\r\nEnable_CreateSaveSubDir=True\r\nServerPort=" + port
				+ "\r\nPasswordHash=" + Convert.ToBase64String(new ComputeHash().GetHash("")) + "\r\n");
			Form_ServerMain form = new Form_ServerMain();
			form.Show();
			// Pump with a condition that is never true just runs the message loop for 300 ms, so
			// the form can finish loading and starting.
			Pump(() => false, 300);
			return form;
		}

		/// <summary>
		/// Pump processes window messages every 20 ms until done() is true or ms have passed. A
		/// timeout returns silently and leaves the following assert to fail.
		/// </summary>
		static void Pump(Func<bool> done, int ms = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		static T Field<T>(object o, string name)
		{
			// Reads a field by name, whether public or not. A wrong name makes GetField return
			// null, and the call then throws NullReferenceException.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		static void Click(object o, string name)
		{
			// Menu items and buttons both have PerformClick but share no type, so the field is
			// tested first. Any other control throws InvalidCastException.
			object item = Field<object>(o, name);
			if (item is ToolStripItem)
				((ToolStripItem)item).PerformClick();
			else
				((Button)item).PerformClick();
		}

		/// <summary>
		/// action の間に出たメッセージボックスを閉じ、そのタイトルを返す
		/// </summary>
		static List<string> Answer_Boxes(Action action)
		{
			List<string> captions = new List<string>();
			// This is a WinForms timer, so Tick runs on the UI thread even while a modal box
			// blocks action inside its own message loop. Closing the box lets action return; every
			// 100 ms the first modal form found is recorded and closed.
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += (s, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
				if (box != null)
				{
					captions.Add(box.Text);
					box.Close();
				}
			};
			t.Start();
			action();
			t.Dispose();
			return captions;
		}

		static string Image_File(Color color, ImageFormat format)
		{
			// GetTempFileName creates an empty .tmp file, and Save overwrites it with a solid 16x8
			// image.
			string path = Path.GetTempFileName();
			using (Bitmap bmp = new Bitmap(16, 8))
			{
				using (Graphics g = Graphics.FromImage(bmp))
					g.Clear(color);
				bmp.Save(path, format);
			}
			return path;
		}

		int Send(string password, params string[] files)
		{
			// Returns how many files failed: 0 means the server acknowledged every file, and the
			// stub's output is discarded.
			return Client_Stub.Send("127.0.0.1", port, password, files, TextWriter.Null);
		}

		static string Log_Text(Form_ServerMain form)
		{
			// The log is named after today's date as yyyyMMdd. FileShare.ReadWrite lets the file
			// be read while the server still holds it open for writing.
			string path = form.server_log.LogDirPath + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				return new StreamReader(fs).ReadToEnd();
		}

		[Fact]
		public void Start_Listens_And_Exit_Saves_And_Closes_Log()
		{
			Form_ServerMain form = Start_Form();
			Assert.NotNull(form.Icon);
			Assert.True(form.button_ServerStop.Enabled);
			Assert.False(form.button_ServerStart.Enabled);
			Assert.Contains("起動: ", form.textBox_Information.Text);
			Assert.Contains("ポート" + port + "で待ち受け", form.textBox_Information.Text);
			Assert.Contains("起動: ", Log_Text(form));
			Assert.True(Directory.Exists(form.SaveDirPath));

			// The path is taken before exit because the form is disposed afterwards.
			string logPath = form.server_log.LogDirPath + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
			Click(form, "終了XToolStripMenuItem");
			Assert.True(form.IsDisposed);
			// Opening with FileShare.None throws if any other handle is still open, so this proves
			// that exit closed the log.
			using (FileStream fs = new FileStream(logPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
				string log = new StreamReader(fs).ReadToEnd();
				Assert.Contains("設定: ", log);
				Assert.Contains("終了: ", log);
			}
			// The port here comes back from the settings file written at exit.
			Assert.Contains("ServerPort=" + port, File.ReadAllText(IniPath));
		}

		[Fact]
		public void Receives_Screenshots_And_Refuses_Wrong_Password()
		{
			Form_ServerMain form = Start_Form();
			string a = Image_File(Color.Red, ImageFormat.Png), b = Image_File(Color.Blue, ImageFormat.Png);
			// Both images go over one connection; the test then waits until two receive lines
			// appear.
			Assert.Equal(0, Send("", a, b));
			Pump(() => form.textBox_Information.Text.Split('\n').Count(l => l.Contains("受信: ")) == 2);

			// Sorting by name must give receive order, so saved[0] is a and saved[1] is b.
			string[] saved = Directory.GetFiles(form.SaveDirPath).OrderBy(f => f).ToArray();
			Assert.Equal(2, saved.Length);
			Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(saved[0]));
			Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(saved[1]));
			Assert.Equal(Path.GetFileName(saved[1]), form.label_lastRecvFileName.Text);
			Assert.Equal(File.ReadAllBytes(b), File.ReadAllBytes(form.lastSaveFileNamePath));
			// The preview must show the last image, the blue one, and not the red one.
			Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)Field<PictureBox>(form, "pictureBox_lastRecvScreenShot").Image).GetPixel(0, 0).ToArgb());
			Assert.Equal("0", form.label_sessionCount.Text);

			// With a wrong password the server does not acknowledge with 1, so the stub counts the
			// single file as failed.
			Assert.Equal(1, Send("wrong", a));
			Pump(() => form.textBox_Information.Text.Contains("拒否: "));
			Assert.Contains("拒否: ", form.textBox_Information.Text);
			Assert.Contains("127.0.0.1", Log_Text(form).Split('\n').First(l => l.Contains("拒否: ")));
			// The refused image must not be saved.
			Assert.Equal(2, Directory.GetFiles(form.SaveDirPath).Length);
			Click(form, "終了XToolStripMenuItem");
		}

		[Fact]
		public void Stop_Then_Start_Again_From_The_Menus()
		{
			Form_ServerMain form = Start_Form();
			Click(form, "メニューthrowScreenShotサーバ停止ToolStripMenuItem1");
			Assert.True(form.button_ServerStart.Enabled && form.ThrowScreenShotサーバ起動ToolStripMenuItem.Enabled);
			Assert.False(form.button_ServerStop.Enabled || form.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Enabled);
			Assert.Contains("停止: ", form.textBox_Information.Text);
			// With the server stopped, the one file fails, whether the connection is refused or
			// the server does not acknowledge.
			Assert.Equal(1, Send("", Image_File(Color.Red, ImageFormat.Png)));

			Click(form, "ThrowScreenShotサーバ起動ToolStripMenuItem");
			Assert.True(form.button_ServerStop.Enabled);
			Assert.Equal(0, Send("", Image_File(Color.Red, ImageFormat.Jpeg)));
			Click(form, "終了XToolStripMenuItem");
		}

		[Fact]
		public void Port_Taken_Leaves_Start_Enabled_And_Stop_Refuses()
		{
			// Holding the port on every address before the form starts makes the server's own bind
			// fail. The finally block frees the port even when an assert throws.
			TcpListener other = new TcpListener(IPAddress.Any, port);
			other.Start();
			try
			{
				Form_ServerMain form = Start_Form();
				Assert.True(form.button_ServerStart.Enabled);
				Assert.False(form.button_ServerStop.Enabled);
				Assert.Contains("エラー: ポート" + port, form.textBox_Information.Text);
				// Stopping while nothing is listening must raise exactly one box with this
				// caption.
				Assert.Equal(new[] { "スレッド起動中" }, Answer_Boxes(() => Click(form, "メニューthrowScreenShotサーバ停止ToolStripMenuItem1")));
				Click(form, "終了XToolStripMenuItem");
			}
			finally
			{
				other.Stop();
			}
		}

		[Fact]
		public void Options_Dialog_Checks_Input_And_Settings_Come_Back()
		{
			Form_ServerMain form = Start_Form();
			Click(form, "各種オプション設定OToolStripMenuItem");
			Form_Server_OptionSettings opt = Application.OpenForms.OfType<Form_Server_OptionSettings>().Single();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			int newPort = Free_Port();
			Field<TextBox>(opt, "textBox_SaveParentDirPath").Text = dir;
			// 70000 is above the largest TCP port, 65535, so OK must show an input error, keep the
			// dialog open and leave the stored port unchanged.
			Field<TextBox>(opt, "textBox_ServerPort").Text = "70000";
			Field<CheckBox>(opt, "checkBox_CreateSaveSubDir").Checked = false;
			Assert.Equal(new[] { "入力エラー" }, Answer_Boxes(() => Click(opt, "button_OK")));
			Assert.False(opt.IsDisposed);
			Assert.Equal(port, Field<Common_Vars_for_Server>(form, "common_vars").ServerPort);

			Field<TextBox>(opt, "textBox_ServerPort").Text = newPort.ToString();
			Click(opt, "button_OK");
			Assert.True(opt.IsDisposed);
			// The password is set directly so that exit saves its hash together with the new
			// options.
			Field<Common_Vars_for_Server>(form, "common_vars").SetPassword("pw");
			Click(form, "終了XToolStripMenuItem");

			// The new form reads the settings saved at exit, so it must listen on newPort. With
			// sub folders turned off, the image must land directly in dir.
			form = new Form_ServerMain();
			form.Show();
			port = newPort;
			Assert.Equal(0, Send("pw", Image_File(Color.Red, ImageFormat.Png)));
			Assert.Single(Directory.GetFiles(dir));
			Click(form, "終了XToolStripMenuItem");
		}

		[Fact]
		public void A_File_That_Is_Not_Settings_Is_Not_Read()
		{
			// The extra line is not in key=value form, so the whole file must be ignored and the
			// port must equal a fresh Common_Vars_for_Server's default.
			File.WriteAllText(IniPath, "ServerPort=" + port + "\r\nnot a settings file\r\n");
			Form_ServerMain form = new Form_ServerMain();
			form.Show();
			Assert.Equal(new Common_Vars_for_Server(form.hash).ServerPort, Field<Common_Vars_for_Server>(form, "common_vars").ServerPort);
			Click(form, "終了XToolStripMenuItem");
		}

		[Fact]
		public void Password_Dialog_Sets_The_Password_The_Server_Accepts()
		{
			Form_ServerMain form = Start_Form();
			Click(form, "パスワード設定PToolStripMenuItem");
			Form_InputPassword_for_Server dlg = Application.OpenForms.OfType<Form_InputPassword_for_Server>().Single();
			Field<TextBox>(dlg, "textBox_Password").Text = "new";
			Field<TextBox>(dlg, "textBox_Password2").Text = "other";
			// Entries that do not match must be rejected, leave the dialog open and keep the empty
			// password in force.
			Assert.Equal(new[] { "入力エラー" }, Answer_Boxes(() => Click(dlg, "button_OK")));
			Assert.False(dlg.IsDisposed);
			Assert.Equal(0, Send("", Image_File(Color.Red, ImageFormat.Png)));

			Field<TextBox>(dlg, "textBox_Password2").Text = "new";
			Click(dlg, "button_OK");
			Assert.True(dlg.IsDisposed);
			// Once the password is set, only the new one is accepted and the empty one is refused.
			Assert.Equal(0, Send("new", Image_File(Color.Red, ImageFormat.Png)));
			Assert.Equal(1, Send("", Image_File(Color.Red, ImageFormat.Png)));
			Click(form, "終了XToolStripMenuItem");
		}

		[Fact]
		public void Help_Menu_Shows_The_Help_Text()
		{
			Form_ServerMain form = Start_Form();
			Click(form, "ヘルプHToolStripMenuItem1");
			Form_Server_Help help = Application.OpenForms.OfType<Form_Server_Help>().Single();
			// The help text must mention the password setting.
			Assert.Contains("パスワード設定", Field<TextBox>(help, "textBox_Help").Text);
			Click(help, "button_Close");
			Assert.True(help.IsDisposed);
			Click(form, "終了XToolStripMenuItem");
		}
	}
}
