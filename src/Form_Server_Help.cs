/*
 *	Form_Server_Help.cs
 *	ヘルプ表示フォーム
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Read-only dialog that shows fixed usage text covering server start and stop, password and
	/// port, save folders, log files, the settings file and the tray icon. Close or Escape
	/// dismisses it.
	/// </summary>
	public class Form_Server_Help : System.Windows.Forms.Form
	{
		public Form_Server_Help()
		{
			// InitializeComponent must run first because it creates textBox_Help, which the next
			// statement fills.
			InitializeComponent();
			// Each line ends in an explicit CRLF pair because a multiline TextBox starts a new
			// line only on "\r\n". Blank lines between sections come from doubled pairs.
			textBox_Help.Text =
				@"■ 概要" + "\r\n" +
				@"クライアントから送られてくるスクリーンショットを受信して保存するサーバです。" + "\r\n" +
				@"起動すると自動でサーバを開始し、クライアントからの接続を待ち受けます。" + "\r\n\r\n" +
				@"■ サーバの起動・停止" + "\r\n" +
				@"「サーバ起動」(F5) で開始、「サーバ停止」(F9) で停止します。" + "\r\n" +
				@"ボタン、[ファイル]メニュー、タスクトレイのメニューのどれからでも操作できます。" + "\r\n\r\n" +
				@"■ パスワードとポート番号" + "\r\n" +
				@"クライアントは [ツール]→[パスワード設定] で設定したものと同じパスワードで送ってください。" + "\r\n" +
				@"違うパスワードで送られたスクリーンショットは受信を拒否します。" + "\r\n" +
				@"クライアントには、このサーバの待ち受けポート番号を設定してください。" + "\r\n" +
				@"ポート番号は [ツール]→[各種オプション設定] で変更できます。" + "\r\n\r\n" +
				@"■ スクリーンショットの保存先" + "\r\n" +
				@"実行ファイルと同じ場所の Images フォルダに、サーバ起動ごとに日時のサブフォルダ" + "\r\n" +
				@"(例: 20240315_140509) を作って保存します。" + "\r\n" +
				@"保存先フォルダとサブフォルダを作るかどうかは [ツール]→[各種オプション設定] で" + "\r\n" +
				@"変更できます (次回のサーバ起動から有効)。" + "\r\n" +
				@"最後に受信したスクリーンショットは画面右に表示され、クリックすると開きます。" + "\r\n\r\n" +
				@"■ log" + "\r\n" +
				@"動作の記録は画面左のテキストボックスと、実行ファイルと同じ場所の log フォルダ" + "\r\n" +
				@"(1日1ファイル) に残ります。[ツール]→[log保存先フォルダを開く] で開けます。" + "\r\n\r\n" +
				@"■ 設定ファイル" + "\r\n" +
				@"各種オプション設定とパスワード (ハッシュ値) は終了時に実行ファイルと同じ場所の" + "\r\n" +
				@"ThrowScreenShot_Server.ini に保存され、次回の起動時に読み込まれます。" + "\r\n" +
				@"[ファイル]→[各種オプションの保存]/[各種オプションの読み込み] で別のファイルに" + "\r\n" +
				@"保存・読み込みできます。" + "\r\n\r\n" +
				@"■ タスクトレイ" + "\r\n" +
				@"最小化するとタスクトレイのアイコンだけになります。アイコンの左クリックで" + "\r\n" +
				@"表示/非表示を切り替え、右クリックでメニューを開きます。" + "\r\n";
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose releases the designer container; the base Form then frees
			// its window handle.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox_Help = new System.Windows.Forms.TextBox();
			this.button_Close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBox_Help
			// 
			this.textBox_Help.Location = new System.Drawing.Point(12, 12);
			this.textBox_Help.Multiline = true;
			this.textBox_Help.Name = "textBox_Help";
			this.textBox_Help.ReadOnly = true;
			this.textBox_Help.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox_Help.Size = new System.Drawing.Size(560, 360);
			this.textBox_Help.TabIndex = 1;
			// 
			// button_Close
			// 
			this.button_Close.Location = new System.Drawing.Point(497, 380);
			this.button_Close.Name = "button_Close";
			this.button_Close.Size = new System.Drawing.Size(75, 23);
			this.button_Close.TabIndex = 0;
			this.button_Close.Text = "閉じる";
			this.button_Close.UseVisualStyleBackColor = true;
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// Form_Server_Help
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Close;
			this.ClientSize = new System.Drawing.Size(584, 415);
			this.Controls.Add(this.textBox_Help);
			this.Controls.Add(this.button_Close);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_Server_Help";
			this.Text = "ヘルプ";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Windows フォーム デザイナのサポートに必須
		/// <summary>
		/// InitializeComponent never assigns a container, so this stays null and the null check in
		/// Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textBox_Help;
		private System.Windows.Forms.Button button_Close;
		#endregion

		/// <summary>
		/// [閉じる]ボタン
		/// </summary>
		private void button_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
