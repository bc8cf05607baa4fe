/*
 *	RecvMsg.cs
 *	受信スレッドからフォームへ渡す表示内容 (timer1 で UI スレッドから出力する)
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Hand-off between receive threads and the UI. Worker threads deposit log text, the client
	/// count and the newest screenshot under a lock. The UI-thread method takes a snapshot, clears
	/// the buffer and applies the snapshot to the controls. Text accumulates between calls, but
	/// only the latest count and image are kept.
	/// </summary>
	public class RecvMsg
	{
		Form_ServerMain form;
		TextBox textBox_Information;
		PictureBox pictureBox_lastRecvScreenShot;

		StringBuilder msg = new StringBuilder();			// 未表示のメッセージ
		string sessionCount = null;							// 未表示の接続クライアント数
		string lastFilePath = null;							// 未表示の最終受信ファイル
		string lastFileName = null;
		/// <summary>
		/// Pending image owned by this object until it is handed to the picture box.
		/// </summary>
		Image lastImage = null;

		public RecvMsg(Form_ServerMain form, TextBox textBox_Information, PictureBox pictureBox_lastRecvScreenShot)
		{
			this.form = form;
			this.textBox_Information = textBox_Information;
			this.pictureBox_lastRecvScreenShot = pictureBox_lastRecvScreenShot;
		}

		/// <summary>
		/// メッセージを追加 (どのスレッドからでも可)
		/// </summary>
		public void Add(string s)
		{
			lock (this)
			{
				msg.Append(s);
			}
		}
		/// <summary>
		/// 接続クライアント数を設定 (どのスレッドからでも可)
		/// </summary>
		public void SetSessionCount(int count)
		{
			lock (this)
			{
				sessionCount = count.ToString();
			}
		}
		/// <summary>
		/// 最終受信スクリーンショットを設定 (どのスレッドからでも可)
		/// </summary>
		public void SetLastScreenShot(string filePath, string fileName, Image image)
		{
			lock (this)
			{
				// An image not yet shown is disposed when a newer one arrives, because only the
				// latest is ever displayed.
				if (lastImage != null)
					lastImage.Dispose();
				lastFilePath = filePath;
				lastFileName = fileName;
				lastImage = image;
			}
		}

		/// <summary>
		/// 溜まった内容をフォームに出力 (UI スレッドから呼ぶ)
		/// </summary>
		public void textBox_DisplayInformation_Output()
		{
			string s, count, filePath, fileName;
			Image image;
			// Values are copied and cleared inside the lock, and controls are updated outside it,
			// so worker threads never wait on UI work.
			lock (this)
			{
				s = msg.ToString();
				msg.Length = 0;
				count = sessionCount;
				filePath = lastFilePath;
				fileName = lastFileName;
				image = lastImage;
				// Clearing marks the values as shown, so the next call applies only what changed
				// since this one.
				sessionCount = lastFilePath = lastFileName = null;
				lastImage = null;
			}

			if (s != "")
				textBox_Information.Text += s;
			if (count != null)
				form.label_sessionCount.Text = count;
			if (image != null)
			{
				// The old picture is disposed only after the new one is assigned, so the control
				// never holds a disposed image.
				Image old = pictureBox_lastRecvScreenShot.Image;
				pictureBox_lastRecvScreenShot.Image = image;
				if (old != null)
					old.Dispose();
				// The path and name change only together with a new image, so the label always
				// matches the picture shown.
				form.lastSaveFileNamePath = filePath;
				form.label_lastRecvFileName.Text = fileName;
			}
		}
	}
}
