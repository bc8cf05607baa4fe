/*
 *	Form_ServerMain.cs
 *	サーバ起動用フォーム
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// The main window of a screenshot-receiving server. On Load, Init_Form builds the shared
	/// common_vars, the options reader and the log, and then calls the start handler directly.
	/// Starting prepares the save folder, builds a fresh Socket_Server bound to this form and
	/// starts it. The window buttons, the File menu items and the tray menu items all lead to the
	/// same start, stop, folder-open and exit handlers. A 250 ms timer forwards received messages
	/// into the information text box, and closing the form auto-saves the options and closes the
	/// log. Init_Form has to run before any start, because starting uses common_vars and
	/// server_log.
	/// </summary>
	public class Form_ServerMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created once in Init_Form with the hash object and then passed to the options, the log,
		/// the server and the option and password dialogs, so all of them share one settings
		/// instance.
		/// </summary>
		Common_Vars_for_Server common_vars;
		OptionsRW options;
		public ComputeHash hash = new ComputeHash();
		Encrypt_for_Server encrypt = new Encrypt_for_Server();
		/// <summary>
		/// Stays null until the first SaveParentDir_Init, is replaced by a new instance on every
		/// start, and is set back to null on exit.
		/// </summary>
		public Socket_Server socket_server;
		public Server_Log server_log;

		/// <summary>
		/// When true, each start saves into a new timestamped subfolder. It is cleared if that
		/// subfolder can't be created, so later starts save straight into the parent folder.
		/// </summary>
		public bool Enable_CreateSaveSubDir = true;			// サブフォルダを作って保存するか
		/// <summary>
		/// An empty value means the default "Images" folder under the application's startup folder,
		/// filled in by SaveParentDir_Init.
		/// </summary>
		public string SaveParentDirPath = "";				// スクリーンショット親フォルダ
		public string SaveDirPath = "";						// スクリーンショット保存フォルダ
		/// <summary>
		/// Opened when the preview picture is clicked; nothing happens if it is null or the file no
		/// longer exists.
		/// </summary>
		public string lastSaveFileNamePath = "";			// 最終保存ファイル パス名

		#region Window フォーム作成時に自動生成されるコード

		public Form_ServerMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_ServerMain));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.ファイルFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.各種オプションの読み込みLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.各種オプションの保存SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.終了XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ツールTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.各種オプション設定OToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.パスワード設定PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.スクリーンショット保存先フォルダを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.log保存先フォルダを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ヘルプHToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ヘルプHToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.バージョン情報VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.textBox_Information = new System.Windows.Forms.TextBox();
			this.button_ServerStart = new System.Windows.Forms.Button();
			this.button_ServerStop = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.button_ImageFolderOpen = new System.Windows.Forms.Button();
			this.label_recvScreenShot = new System.Windows.Forms.Label();
			this.pictureBox_lastRecvScreenShot = new System.Windows.Forms.PictureBox();
			this.label_lastRecvFileName = new System.Windows.Forms.Label();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.メインフォームを表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.ThrowScreenShotサーバ起動ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ThrowScreenShotサーバ停止ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.log保存先フォルダを開くToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.終了ToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.label_sessionCount_title = new System.Windows.Forms.Label();
			this.label_sessionCount = new System.Windows.Forms.Label();
			this.menuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_lastRecvScreenShot)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.ImageScalingSize = new System.Drawing.Size(28, 28);
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルFToolStripMenuItem,
            this.ツールTToolStripMenuItem,
            this.ヘルプHToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(736, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// ファイルFToolStripMenuItem
			// 
			this.ファイルFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.各種オプションの読み込みLToolStripMenuItem,
            this.各種オプションの保存SToolStripMenuItem,
            this.toolStripMenuItem3,
            this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1,
            this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1,
            this.toolStripMenuItem6,
            this.終了XToolStripMenuItem});
			this.ファイルFToolStripMenuItem.Name = "ファイルFToolStripMenuItem";
			this.ファイルFToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
			this.ファイルFToolStripMenuItem.Text = "ファイル(&F)";
			// 
			// 各種オプションの読み込みLToolStripMenuItem
			// 
			this.各種オプションの読み込みLToolStripMenuItem.Name = "各種オプションの読み込みLToolStripMenuItem";
			this.各種オプションの読み込みLToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
			this.各種オプションの読み込みLToolStripMenuItem.Text = "各種オプションの読み込み(&L)";
			this.各種オプションの読み込みLToolStripMenuItem.Click += new System.EventHandler(this.各種オプションの読み込みLToolStripMenuItem_Click);
			// 
			// 各種オプションの保存SToolStripMenuItem
			// 
			this.各種オプションの保存SToolStripMenuItem.Name = "各種オプションの保存SToolStripMenuItem";
			this.各種オプションの保存SToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
			this.各種オプションの保存SToolStripMenuItem.Text = "各種オプションの保存(&S)";
			this.各種オプションの保存SToolStripMenuItem.Click += new System.EventHandler(this.各種オプションの保存SToolStripMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(234, 6);
			// 
			// メニューthrowScreenShotサーバ起動ToolStripMenuItem1
			// 
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Name = "メニューthrowScreenShotサーバ起動ToolStripMenuItem1";
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Size = new System.Drawing.Size(237, 22);
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Text = "ThrowScreenShotサーバ起動";
			this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Click += new System.EventHandler(this.メニューthrowScreenShotサーバ起動ToolStripMenuItem1_Click);
			// 
			// メニューthrowScreenShotサーバ停止ToolStripMenuItem1
			// 
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Name = "メニューthrowScreenShotサーバ停止ToolStripMenuItem1";
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F9;
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Size = new System.Drawing.Size(237, 22);
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Text = "ThrowScreenShotサーバ停止";
			this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Click += new System.EventHandler(this.メニューthrowScreenShotサーバ停止ToolStripMenuItem1_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(234, 6);
			// 
			// 終了XToolStripMenuItem
			// 
			this.終了XToolStripMenuItem.Name = "終了XToolStripMenuItem";
			this.終了XToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
			this.終了XToolStripMenuItem.Text = "終了(&X)";
			this.終了XToolStripMenuItem.Click += new System.EventHandler(this.終了XToolStripMenuItem_Click);
			// 
			// ツールTToolStripMenuItem
			// 
			this.ツールTToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.各種オプション設定OToolStripMenuItem,
            this.toolStripMenuItem1,
            this.パスワード設定PToolStripMenuItem,
            this.toolStripMenuItem2,
            this.スクリーンショット保存先フォルダを開くToolStripMenuItem,
            this.log保存先フォルダを開くToolStripMenuItem});
			this.ツールTToolStripMenuItem.Name = "ツールTToolStripMenuItem";
			this.ツールTToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
			this.ツールTToolStripMenuItem.Text = "ツール(&T)";
			// 
			// 各種オプション設定OToolStripMenuItem
			// 
			this.各種オプション設定OToolStripMenuItem.Name = "各種オプション設定OToolStripMenuItem";
			this.各種オプション設定OToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
			this.各種オプション設定OToolStripMenuItem.Text = "各種オプション設定(&O)";
			this.各種オプション設定OToolStripMenuItem.Click += new System.EventHandler(this.各種オプション設定OToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(246, 6);
			// 
			// パスワード設定PToolStripMenuItem
			// 
			this.パスワード設定PToolStripMenuItem.Name = "パスワード設定PToolStripMenuItem";
			this.パスワード設定PToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
			this.パスワード設定PToolStripMenuItem.Text = "パスワード設定(&P)";
			this.パスワード設定PToolStripMenuItem.Click += new System.EventHandler(this.パスワード設定PToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(246, 6);
			// 
			// スクリーンショット保存先フォルダを開くToolStripMenuItem
			// 
			this.スクリーンショット保存先フォルダを開くToolStripMenuItem.Name = "スクリーンショット保存先フォルダを開くToolStripMenuItem";
			this.スクリーンショット保存先フォルダを開くToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
			this.スクリーンショット保存先フォルダを開くToolStripMenuItem.Text = "スクリーンショット保存先フォルダを開く";
			this.スクリーンショット保存先フォルダを開くToolStripMenuItem.Click += new System.EventHandler(this.スクリーンショット保存先フォルダを開くToolStripMenuItem_Click);
			// 
			// log保存先フォルダを開くToolStripMenuItem
			// 
			this.log保存先フォルダを開くToolStripMenuItem.Name = "log保存先フォルダを開くToolStripMenuItem";
			this.log保存先フォルダを開くToolStripMenuItem.Size = new System.Drawing.Size(249, 22);
			this.log保存先フォルダを開くToolStripMenuItem.Text = "log保存先フォルダを開く";
			this.log保存先フォルダを開くToolStripMenuItem.Click += new System.EventHandler(this.log保存先フォルダを開くToolStripMenuItem_Click);
			// 
			// ヘルプHToolStripMenuItem
			// 
			this.ヘルプHToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ヘルプHToolStripMenuItem1,
            this.バージョン情報VToolStripMenuItem});
			this.ヘルプHToolStripMenuItem.Name = "ヘルプHToolStripMenuItem";
			this.ヘルプHToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
			this.ヘルプHToolStripMenuItem.Text = "ヘルプ(&H)";
			// 
			// ヘルプHToolStripMenuItem1
			// 
			this.ヘルプHToolStripMenuItem1.Name = "ヘルプHToolStripMenuItem1";
			this.ヘルプHToolStripMenuItem1.Size = new System.Drawing.Size(157, 22);
			this.ヘルプHToolStripMenuItem1.Text = "ヘルプ(&H)";
			this.ヘルプHToolStripMenuItem1.Click += new System.EventHandler(this.ヘルプHToolStripMenuItem1_Click);
			// 
			// バージョン情報VToolStripMenuItem
			// 
			this.バージョン情報VToolStripMenuItem.Name = "バージョン情報VToolStripMenuItem";
			this.バージョン情報VToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
			this.バージョン情報VToolStripMenuItem.Text = "バージョン情報(&V)";
			this.バージョン情報VToolStripMenuItem.Click += new System.EventHandler(this.バージョン情報VToolStripMenuItem_Click);
			// 
			// textBox_Information
			// 
			this.textBox_Information.Location = new System.Drawing.Point(12, 98);
			this.textBox_Information.Multiline = true;
			this.textBox_Information.Name = "textBox_Information";
			this.textBox_Information.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_Information.Size = new System.Drawing.Size(351, 239);
			this.textBox_Information.TabIndex = 1;
			this.textBox_Information.WordWrap = false;
			this.textBox_Information.TextChanged += new System.EventHandler(this.textBox_Information_TextChanged);
			this.textBox_Information.Enter += new System.EventHandler(this.textBox_Information_Enter);
			// 
			// button_ServerStart
			// 
			this.button_ServerStart.Location = new System.Drawing.Point(12, 30);
			this.button_ServerStart.Name = "button_ServerStart";
			this.button_ServerStart.Size = new System.Drawing.Size(168, 25);
			this.button_ServerStart.TabIndex = 2;
			this.button_ServerStart.Text = "ThrowScreenShotサーバ起動";
			this.button_ServerStart.UseVisualStyleBackColor = true;
			this.button_ServerStart.Click += new System.EventHandler(this.button_ServerStart_Click);
			// 
			// button_ServerStop
			// 
			this.button_ServerStop.Location = new System.Drawing.Point(195, 30);
			this.button_ServerStop.Name = "button_ServerStop";
			this.button_ServerStop.Size = new System.Drawing.Size(168, 25);
			this.button_ServerStop.TabIndex = 3;
			this.button_ServerStop.Text = "ThrowScreenShotサーバ停止";
			this.button_ServerStop.UseVisualStyleBackColor = true;
			this.button_ServerStop.Click += new System.EventHandler(this.button_ServerStop_Click);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// button_ImageFolderOpen
			// 
			this.button_ImageFolderOpen.Location = new System.Drawing.Point(448, 311);
			this.button_ImageFolderOpen.Name = "button_ImageFolderOpen";
			this.button_ImageFolderOpen.Size = new System.Drawing.Size(196, 25);
			this.button_ImageFolderOpen.TabIndex = 4;
			this.button_ImageFolderOpen.Text = "ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開く";
			this.button_ImageFolderOpen.UseVisualStyleBackColor = true;
			this.button_ImageFolderOpen.Click += new System.EventHandler(this.button_ImageFolderOpen_Click);
			// 
			// label_recvScreenShot
			// 
			this.label_recvScreenShot.AutoSize = true;
			this.label_recvScreenShot.Location = new System.Drawing.Point(380, 72);
			this.label_recvScreenShot.Name = "label_recvScreenShot";
			this.label_recvScreenShot.Size = new System.Drawing.Size(127, 12);
			this.label_recvScreenShot.TabIndex = 5;
			this.label_recvScreenShot.Text = "最終受信スクリーンショット";
			// 
			// pictureBox_lastRecvScreenShot
			// 
			this.pictureBox_lastRecvScreenShot.Location = new System.Drawing.Point(377, 100);
			this.pictureBox_lastRecvScreenShot.Name = "pictureBox_lastRecvScreenShot";
			this.pictureBox_lastRecvScreenShot.Size = new System.Drawing.Size(349, 206);
			this.pictureBox_lastRecvScreenShot.TabIndex = 6;
			this.pictureBox_lastRecvScreenShot.TabStop = false;
			this.pictureBox_lastRecvScreenShot.Click += new System.EventHandler(this.pictureBox_lastRecvScreenShot_Click);
			// 
			// label_lastRecvFileName
			// 
			this.label_lastRecvFileName.AutoSize = true;
			this.label_lastRecvFileName.Location = new System.Drawing.Point(533, 72);
			this.label_lastRecvFileName.Name = "label_lastRecvFileName";
			this.label_lastRecvFileName.Size = new System.Drawing.Size(49, 12);
			this.label_lastRecvFileName.TabIndex = 7;
			this.label_lastRecvFileName.Text = "(dummy)";
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "ThrowScreenShot(Server)";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(28, 28);
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.メインフォームを表示ToolStripMenuItem,
            this.toolStripMenuItem7,
            this.ThrowScreenShotサーバ起動ToolStripMenuItem,
            this.ThrowScreenShotサーバ停止ToolStripMenuItem,
            this.toolStripMenuItem5,
            this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem,
            this.log保存先フォルダを開くToolStripMenuItem1,
            this.toolStripMenuItem4,
            this.終了ToolStripMenuItem2});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(228, 154);
			// 
			// メインフォームを表示ToolStripMenuItem
			// 
			this.メインフォームを表示ToolStripMenuItem.Name = "メインフォームを表示ToolStripMenuItem";
			this.メインフォームを表示ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.メインフォームを表示ToolStripMenuItem.Text = "メインフォームを表示";
			this.メインフォームを表示ToolStripMenuItem.Click += new System.EventHandler(this.メインフォームを表示ToolStripMenuItem_Click);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(224, 6);
			// 
			// ThrowScreenShotサーバ起動ToolStripMenuItem
			// 
			this.ThrowScreenShotサーバ起動ToolStripMenuItem.Name = "ThrowScreenShotサーバ起動ToolStripMenuItem";
			this.ThrowScreenShotサーバ起動ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.ThrowScreenShotサーバ起動ToolStripMenuItem.Text = "ThrowScreenShotサーバ起動";
			this.ThrowScreenShotサーバ起動ToolStripMenuItem.Click += new System.EventHandler(this.ThrowScreenShotサーバ起動ToolStripMenuItem_Click);
			// 
			// ThrowScreenShotサーバ停止ToolStripMenuItem
			// 
			this.ThrowScreenShotサーバ停止ToolStripMenuItem.Name = "ThrowScreenShotサーバ停止ToolStripMenuItem";
			this.ThrowScreenShotサーバ停止ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.ThrowScreenShotサーバ停止ToolStripMenuItem.Text = "ThrowScreenShotサーバ停止";
			this.ThrowScreenShotサーバ停止ToolStripMenuItem.Click += new System.EventHandler(this.ThrowScreenShotサーバ停止ToolStripMenuItem_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(224, 6);
			// 
			// ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem
			// 
			this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem.Name = "ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem";
			this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
			this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem.Text = "ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開く";
			this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem.Click += new System.EventHandler(this.ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem_Click);
			// 
			// log保存先フォルダを開くToolStripMenuItem1
			// 
			this.log保存先フォルダを開くToolStripMenuItem1.Name = "log保存先フォルダを開くToolStripMenuItem1";
			this.log保存先フォルダを開くToolStripMenuItem1.Size = new System.Drawing.Size(227, 22);
			this.log保存先フォルダを開くToolStripMenuItem1.Text = "log保存先フォルダを開く";
			this.log保存先フォルダを開くToolStripMenuItem1.Click += new System.EventHandler(this.log保存先フォルダを開くToolStripMenuItem1_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(224, 6);
			// 
			// 終了ToolStripMenuItem2
			// 
			this.終了ToolStripMenuItem2.Name = "終了ToolStripMenuItem2";
			this.終了ToolStripMenuItem2.Size = new System.Drawing.Size(227, 22);
			this.終了ToolStripMenuItem2.Text = "終了";
			this.終了ToolStripMenuItem2.Click += new System.EventHandler(this.終了ToolStripMenuItem2_Click);
			// 
			// label_sessionCount_title
			// 
			this.label_sessionCount_title.AutoSize = true;
			this.label_sessionCount_title.Location = new System.Drawing.Point(17, 71);
			this.label_sessionCount_title.Name = "label_sessionCount_title";
			this.label_sessionCount_title.Size = new System.Drawing.Size(128, 12);
			this.label_sessionCount_title.TabIndex = 8;
			this.label_sessionCount_title.Text = "現在の接続クライアント数:";
			// 
			// label_sessionCount
			// 
			this.label_sessionCount.AutoSize = true;
			this.label_sessionCount.Location = new System.Drawing.Point(163, 71);
			this.label_sessionCount.Name = "label_sessionCount";
			this.label_sessionCount.Size = new System.Drawing.Size(49, 12);
			this.label_sessionCount.TabIndex = 9;
			this.label_sessionCount.Text = "(dummy)";
			// 
			// Form_ServerMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(736, 343);
			this.Controls.Add(this.label_sessionCount);
			this.Controls.Add(this.label_sessionCount_title);
			this.Controls.Add(this.label_lastRecvFileName);
			this.Controls.Add(this.pictureBox_lastRecvScreenShot);
			this.Controls.Add(this.label_recvScreenShot);
			this.Controls.Add(this.button_ServerStop);
			this.Controls.Add(this.button_ServerStart);
			this.Controls.Add(this.textBox_Information);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.button_ImageFolderOpen);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "Form_ServerMain";
			this.Text = "ThrowScreenShot(Server) ver1.01";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_ServerMain_FormClosing);
			this.Load += new System.EventHandler(this.Form_ServerMain_Load);
			this.SizeChanged += new System.EventHandler(this.Form_ServerMain_SizeChanged);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_lastRecvScreenShot)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Windows フォーム デザイナのサポートに必須
		/// <summary>
		/// Holds the timer, the tray icon and the context menu, so that Dispose(true) releases them
		/// together with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem ファイルFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 終了XToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ツールTToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 各種オプション設定OToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ヘルプHToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem バージョン情報VToolStripMenuItem;
		public System.Windows.Forms.TextBox textBox_Information;
		private System.Windows.Forms.ToolStripMenuItem スクリーンショット保存先フォルダを開くToolStripMenuItem;
		public System.Windows.Forms.Button button_ServerStop;
		public System.Windows.Forms.Button button_ServerStart;
		public System.Windows.Forms.Timer timer1;
		public System.Windows.Forms.Button button_ImageFolderOpen;
		private System.Windows.Forms.Label label_recvScreenShot;
		private System.Windows.Forms.ToolStripMenuItem log保存先フォルダを開くToolStripMenuItem;
		public System.Windows.Forms.Label label_lastRecvFileName;
		private System.Windows.Forms.PictureBox pictureBox_lastRecvScreenShot;
		private System.Windows.Forms.ToolStripMenuItem パスワード設定PToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem 各種オプションの読み込みLToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 各種オプションの保存SToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem log保存先フォルダを開くToolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem 終了ToolStripMenuItem2;
		public System.Windows.Forms.ToolStripMenuItem ThrowScreenShotサーバ起動ToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem ThrowScreenShotサーバ停止ToolStripMenuItem;
		private System.Windows.Forms.Label label_sessionCount_title;
		public System.Windows.Forms.Label label_sessionCount;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		public System.Windows.Forms.ToolStripMenuItem メニューthrowScreenShotサーバ起動ToolStripMenuItem1;
		public System.Windows.Forms.ToolStripMenuItem メニューthrowScreenShotサーバ停止ToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem メインフォームを表示ToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		#endregion

		#endregion

		private void Form_ServerMain_Load(object sender, System.EventArgs e)
		{
			Init_Form();
			// Starts the server without user action, which only works because Init_Form has
			// already created common_vars, options and server_log.
			button_ServerStart_Click(sender, e);			// 自動でサーバスタートボタン押下
		}
		/// <summary>
		/// フォーム・オブジェクト init
		/// </summary>
		private void Init_Form()
		{
			common_vars = new Common_Vars_for_Server(hash);
			// The options object gets this form and common_vars, and its auto-open runs before the
			// log and the server objects exist.
			options = new OptionsRW(this, common_vars);
			options.SettingFile_AutoOpen();

			// Timer1 is public, and this file only switches it off; at 250 ms it ticks four times
			// a second while enabled.
			timer1.Enabled = false;											// 使用する間だけONする
			timer1.Interval = 250;

			// Only the button and the tray stop item are greyed here. The start handler enables
			// all three stop controls once the server has started.
			button_ServerStop.Enabled = false;								// スタートする前はStopボタンはグレー
			ThrowScreenShotサーバ停止ToolStripMenuItem.Enabled = false;

			textBox_Information.ReadOnly = true;
			pictureBox_lastRecvScreenShot.SizeMode = PictureBoxSizeMode.StretchImage;

			label_sessionCount.Text = "";
			label_lastRecvFileName.Text = "";

			// The startup line is appended to the text box and also written through server_log,
			// the same two-target pattern used again on close.
			server_log = new Server_Log(this, common_vars, textBox_Information);
			string s = DateTime.Now + " 起動: ThrowScreenShotサーバが起動しました。" + "\r\n";
			textBox_Information.Text += s;
			server_log.Output(s);

			// Runs after the layout is complete, so the current size becomes the upper limit.
			Form_Init_Size();

			textBox_Information.Focus();
		}
		/// <summary>
		/// フォームサイズを初期化
		/// </summary>
		private void Form_Init_Size()
		{
			// Caps the window at its designed size (client area 736 by 343 plus the frame), so the
			// user can shrink it but not enlarge it.
			MaximumSize = Size;
		}

		/// <summary>
		/// スクリーンショット保存先フォルダを作成
		/// </summary>
		public void SaveParentDir_Init()
		{
			if (SaveParentDirPath == "")
			{
				// For example, a startup folder of C:\App gives C:\App\Images.
				SaveParentDirPath = Application.StartupPath + @"\Images";
			}

			if (!System.IO.Directory.Exists(SaveParentDirPath))
			{
				try
				{
					System.IO.Directory.CreateDirectory(SaveParentDirPath);
				}
				catch{
					// If creation fails, the user is asked for another folder. A chosen path
					// replaces SaveParentDirPath, and a cancelled dialog leaves the old path in
					// place.
					MessageBox.Show(SaveParentDirPath + @"フォルダ作成時にエラーが発生しました。", @"フォルダ作成エラー"
						, MessageBoxButtons.OK, MessageBoxIcon.Error);
					ChangeSaveParentDirPath();
				}
			}

			if (Enable_CreateSaveSubDir)
			{
				DateTime dt = DateTime.Now;
				// The name is the eight-digit date followed by an underscore and the time, so a
				// start at 09:05:03 ends in "_090503". Two starts within the same second map to
				// the same folder, and the Exists check below then skips creating it.
				SaveDirPath = SaveParentDirPath + @"\" + dt.ToString(@"yyyyMMdd") + dt.ToString(@"_HHmmss");
			}
			else
			{
				SaveDirPath = SaveParentDirPath;
			}

			if (!System.IO.Directory.Exists(SaveDirPath))
			{
				try
				{
					System.IO.Directory.CreateDirectory(SaveDirPath);
				}
				catch
				{
					// On failure, subfoldering is switched off for this and later starts, and
					// files fall back to the parent folder.
					MessageBox.Show(SaveParentDirPath + @"フォルダ作成時にエラーが発生しました。", @"フォルダ作成エラー"
						, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Enable_CreateSaveSubDir = false;
					SaveDirPath = SaveParentDirPath;
				}
			}
			// サーバオブジェクトを生成
			socket_server = new Socket_Server(
				this, common_vars, encrypt, server_log, textBox_Information, pictureBox_lastRecvScreenShot);
		}

		/// <summary>
		/// ダイアログでスクリーンショット保存先フォルダパスを変更
		/// </summary>
		private void ChangeSaveParentDirPath()
		{
			// ダイアログを作成
			FolderBrowserDialog FBD = new FolderBrowserDialog();

			// ダイアログの説明文を指定します
			FBD.Description = @"スクリーンショット保存先フォルダを指定してください。";

			// デフォルトのフォルダを指定
			FBD.RootFolder = Environment.SpecialFolder.Desktop;

			// 最初期位置をアプリケーション実行フォルダに
			FBD.SelectedPath = System.Windows.Forms.Application.StartupPath;

			// ユーザーが新しいフォルダを作成できるようにする
			FBD.ShowNewFolderButton = true;

			// ダイアログを表示して、ユーザーの選択を待つ
			if(FBD.ShowDialog(this) == DialogResult.OK)
			{
				SaveParentDirPath = FBD.SelectedPath;
			}
			FBD.Dispose();
		}

		/// <summary>
		/// ボタン押下
		///  (「サーバスタート」処理)
		/// </summary>
		private void button_ServerStart_Click(object sender, System.EventArgs e)
		{
			// Every press rebuilds the save folder and the Socket_Server object before
			// Server_Start is tried, so with subfolders on, each attempt makes a new timestamped
			// folder.
			SaveParentDir_Init();					// スクリーンショット保存先フォルダを作成
			// The enabled states flip only when Server_Start returns true; on false the buttons
			// and menus stay as they were.
			if (socket_server.Server_Start())		// サーバスタート
			{	// サーバスタート後(起動時のみ)

				button_ServerStart.Enabled = false;								// スタートボタンはグレー
				ThrowScreenShotサーバ起動ToolStripMenuItem.Enabled = false;
				メニューthrowScreenShotサーバ起動ToolStripMenuItem1.Enabled = false;

				button_ServerStop.Enabled = true;								// Stopボタンは押せるように戻す
				ThrowScreenShotサーバ停止ToolStripMenuItem.Enabled = true;
				メニューthrowScreenShotサーバ停止ToolStripMenuItem1.Enabled = true;
			}
		}
		/// <summary>
		/// ボタン押下
		///  (「サーバストップ」処理)
		/// </summary>
		private void button_ServerStop_Click(object sender, System.EventArgs e)
		{
			// クライアント向け通信用スレッドの起動が完了していなければ中止
			if (socket_server.StartThreadCount < common_vars.ThreadMax)
			{
				// Stopping is refused until every client thread has started. The message shows
				// progress as started/maximum, for example "3/5".
				MessageBox.Show(@"クライアント向け通信用スレッドの起動が完了していません。" + "\r\n"
					+ @"起動が終わるまでしばらくお待ちください。" + "\r\n"
					+ @"起動スレッド数 = " + socket_server.StartThreadCount + @"/" + common_vars.ThreadMax
					, @"スレッド起動中", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			socket_server.Server_Stop();		// サーバストップ
		}

		/// <summary>
		/// 最終受信スクリーンショットをクリック
		///  (ファイルを表示する)
		/// </summary>
		private void pictureBox_lastRecvScreenShot_Click(Object sender, System.EventArgs e)
		{
			// An empty string needs no special case, because File.Exists returns false for it.
			if (lastSaveFileNamePath == null)
				return;
			if (System.IO.File.Exists(lastSaveFileNamePath))
				System.Diagnostics.Process.Start(lastSaveFileNamePath);
		}

		/// <summary>
		/// タイマーイベント
		///  (受信情報をテキストボックスに表示する)
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Guards for ticks that arrive before the first start has created socket_server, or
			// while it has no received message.
			if (socket_server == null)
				return;
			if (socket_server.recvMsg == null)
				return;
			socket_server.recvMsg.textBox_DisplayInformation_Output();
		}


		/// <summary>
		/// テキストボックス更新時
		///  (一番下に移動する)
		/// </summary>
		private void textBox_Information_TextChanged(object sender, System.EventArgs e)
		{
			// Reuses the focus handler, so every append to the log text scrolls the box to its
			// last line.
			textBox_Information_Enter(sender, e);
		}
		/// <summary>
		/// テキストボックスにフォーカスが移った時
		///  (一番下に移動する)
		/// </summary>
		private void textBox_Information_Enter(object sender, System.EventArgs e)
		{
			// Puts the caret after the last character and scrolls it into view.
			textBox_Information.SelectionStart = textBox_Information.Text.Length;
			textBox_Information.ScrollToCaret();
		}

		/// <summary>
		/// スクリーンショット保存先フォルダを開く(ボタン)
		/// </summary>
		private void button_ImageFolderOpen_Click(object sender, System.EventArgs e)
		{
			スクリーンショット保存先フォルダを開くToolStripMenuItem_Click(sender, e);
		}

		/// <summary>
		/// [ファイル]メニュー→(サブメニュー)[各種オプションパラメータの読み込み]
		/// </summary>
		private void 各種オプションの読み込みLToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// A positive return from SettingFile_Open counts as loaded; zero or less is reported
			// as a cancel.
			if (options.SettingFile_Open() > 0)
			{
				MessageBox.Show(@"各種オプション設定を読み込みました。", @"読み込み完了", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(@"各種オプション設定は読み込まれませんでした。", @"キャンセル", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// [ファイル]メニュー→(サブメニュー)[各種オプションパラメータの保存]
		/// </summary>
		private void 各種オプションの保存SToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// A successful save shows nothing; only a result of zero or less produces the message.
			if (options.optionsSave() <= 0)
			{
				MessageBox.Show(@"各種オプション設定は保存されませんでした。", @"キャンセル", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// [ファイル]メニュー→(サブメニュー)[ThrowScreenShotサーバ起動]
		/// </summary>
		private void メニューthrowScreenShotサーバ起動ToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			button_ServerStart_Click(sender, e);
		}
		/// <summary>
		/// [ファイル]メニュー→(サブメニュー)[ThrowScreenShotサーバ停止]
		/// </summary>
		private void メニューthrowScreenShotサーバ停止ToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			button_ServerStop_Click(sender, e);
		}

		/// <summary>
		/// [ツール]メニュー→[各種オプション設定]
		/// </summary>
		private void 各種オプション設定OToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Opened without a modal wait, so the main form and the server keep running while
			// options are edited.
			Form_Server_OptionSettings opt = new Form_Server_OptionSettings(this, common_vars, options);
			opt.Show();
		}
		/// <summary>
		/// [ツール]メニュー→[パスワード設定]
		/// </summary>
		private void パスワード設定PToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The password dialog gets only common_vars, and it is shown without a modal wait.
			Form_InputPassword_for_Server keypass = new Form_InputPassword_for_Server(common_vars);
			keypass.Show();
		}
		/// <summary>
		/// [ツール]メニュー→[スクリーンショット保存先フォルダを開く]
		/// </summary>
		private void スクリーンショット保存先フォルダを開くToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			string path;
			// Prefers the current session folder and falls back to the parent folder when no
			// session folder has been set.
			if (SaveDirPath != "")
				path = SaveDirPath;
			else
				path = SaveParentDirPath;

			try
			{
				// Process.Start on a folder path opens it in the shell. Any failure, such as a
				// folder deleted while running, is caught and shown as an error.
				System.Diagnostics.Process.Start(path);
			}
			catch
			{
				MessageBox.Show(path + "\r\n\r\n" + @"フォルダを開くことができません。" + "\r\n" + @"途中で削除された可能性があります。"
					, @"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// [ツール]メニュー→[log保存先フォルダを開く]
		/// </summary>
		private void log保存先フォルダを開くToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// LogDirPath comes from server_log, which is created in Init_Form, so this works
				// from Load onward.
				System.Diagnostics.Process.Start(server_log.LogDirPath);
			}
			catch
			{
				MessageBox.Show(server_log.LogDirPath + "\r\n\r\n" + @"フォルダを開くことができません。" + "\r\n" + @"途中で削除された可能性があります。"
					, @"エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// [ヘルプ]メニュー→[ヘルプ]
		/// </summary>
		private void ヘルプHToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{
			Form_Server_Help help = new Form_Server_Help();
			help.Show();
		}
		/// <summary>
		/// [ヘルプ]メニュー→[バージョン情報]
		/// </summary>
		private void バージョン情報VToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(@"スクリーンショット取得＆サーバ転送ソフト（サーバ側）" + "\r\n" +
				@"ThrowScreenShot(Server) ver1.01" + "\r\n" +
				@"(.NET Framework 4.0 以上が必要)" + "\r\n\r\n" +
				@"Copyright(C) 2017 by N.Syvovio"
				, @"バージョン情報", MessageBoxButtons.OK);
		}
		/// <summary>
		/// [ファイル]メニュー→[終了]
		/// </summary>
		private void 終了XToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Unlike the stop handler, this path does not check the thread count. Close then
			// raises FormClosing, which saves the options and closes the log.
			socket_server.Server_Stop();
			socket_server = null;
			this.Close();
		}

		/// <summary>
		/// [ ContextMenuStrip] メインフォームを表示
		/// </summary>
		private void メインフォームを表示ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Processes pending window messages before the form is shown again and put back in the
			// taskbar.
			Application.DoEvents();
			ShowInTaskbar = true;					//タスクトレイ→タスクバーに表示
			this.Show();
			WindowState = FormWindowState.Normal;	//通常表示
			this.Activate();
		}

		/// <summary>
		/// [ ContextMenuStrip] ThrowScreenShotサーバ起動
		/// </summary>
		private void ThrowScreenShotサーバ起動ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			button_ServerStart_Click(sender, e);
		}
		/// <summary>
		/// [ ContextMenuStrip] ThrowScreenShotサーバ停止
		/// </summary>
		private void ThrowScreenShotサーバ停止ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			button_ServerStop_Click(sender, e);
		}
		/// <summary>
		/// [ ContextMenuStrip] ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開く
		/// </summary>
		private void ｽｸﾘｰﾝｼｮｯﾄ保存先フォルダを開くToolStripMenuItem_Click(object sender, EventArgs e)
		{
			button_ImageFolderOpen_Click(sender, e);
		}
		/// <summary>
		/// [ ContextMenuStrip] log保存先フォルダを開く
		/// </summary>
		private void log保存先フォルダを開くToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			log保存先フォルダを開くToolStripMenuItem_Click(sender, e);
		}
		/// <summary>
		/// [ ContextMenuStrip] 終了
		/// </summary>
		private void 終了ToolStripMenuItem2_Click(object sender, EventArgs e)
		{
			終了XToolStripMenuItem_Click(sender, e);
		}

		/// <summary>
		/// [ notifyIcon1] マウスクリック時
		/// </summary>
		private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
		{
			// A left click toggles the window. A minimized window is restored, a normal one is
			// hidden to the tray, and a maximized one is left alone.
			if (e.Button == MouseButtons.Left)
			{
				switch (WindowState)
				{
					case FormWindowState.Minimized:
						メインフォームを表示ToolStripMenuItem_Click(sender, e);
						break;
					case FormWindowState.Normal:
						Application.DoEvents();
						this.ShowInTaskbar = false;		//タスクトレイにのみ表示
						this.WindowState = FormWindowState.Minimized;
						this.Hide();
						break;
					case FormWindowState.Maximized:
						break;
				}
			}
		}
		/// <summary>
		/// フォームのサイズ変更時
		/// </summary>
		private void Form_ServerMain_SizeChanged(object sender, EventArgs e)
		{
			// Minimizing by any means, including the title-bar button, hides the form from the
			// taskbar, leaving only the tray icon.
			if (WindowState == FormWindowState.Minimized)
			{ 
				//メインフォームを最小化して非表示にする
				Application.DoEvents();
				this.ShowInTaskbar = false;		//タスクトレイにのみ表示
				this.Hide();
			}
		}

		/// <summary>
		/// フォームを閉じる前
		/// </summary>
		private void Form_ServerMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			string s = "";
			// The "settings saved" line is added only when optionsAutoSave returns a positive
			// value. The exit line is always written.
			if (options.optionsAutoSave() > 0)
			{
				s += DateTime.Now + " 設定: 各種オプション設定を保存しました。" + "\r\n";
			}
			s += DateTime.Now + " 終了: ThrowScreenShotサーバを終了します。" + "\r\n";
			textBox_Information.Text += s;
			server_log.Output(s);
			// The log is closed last, after the final lines have been written to it.
			server_log.Close();
		}
	}
}
