/*
 *	Form_Server_OptionSettings.cs
 *	各種オプション設定フォーム
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Dialog that edits the screenshot parent folder, the per-start subfolder switch and the
	/// listening port. It loads the current values from the main form and the shared settings,
	/// validates them on OK, writes them back, and saves all options to the default settings file.
	/// As its notice label says, the running server uses them only from its next start.
	/// </summary>
	public class Form_Server_OptionSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Main form that holds the save-folder values; they are read in the constructor and
		/// written back on OK.
		/// </summary>
		Form_ServerMain form;
		Common_Vars_for_Server common_vars;
		/// <summary>
		/// Used only to save the default settings file after OK applies the values.
		/// </summary>
		OptionsRW options;

		public Form_Server_OptionSettings(Form_ServerMain form, Common_Vars_for_Server common_vars, OptionsRW options)
		{
			InitializeComponent();
			this.form = form;
			this.common_vars = common_vars;
			this.options = options;

			textBox_SaveParentDirPath.Text = form.SaveParentDirPath;
			checkBox_CreateSaveSubDir.Checked = form.Enable_CreateSaveSubDir;
			// The port is shown as decimal text, and OK parses it again, so any edit is checked
			// before use.
			textBox_ServerPort.Text = common_vars.ServerPort.ToString();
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
			this.label_SaveParentDirPath = new System.Windows.Forms.Label();
			this.textBox_SaveParentDirPath = new System.Windows.Forms.TextBox();
			this.button_Browse = new System.Windows.Forms.Button();
			this.checkBox_CreateSaveSubDir = new System.Windows.Forms.CheckBox();
			this.label_ServerPort = new System.Windows.Forms.Label();
			this.textBox_ServerPort = new System.Windows.Forms.TextBox();
			this.label_Notice = new System.Windows.Forms.Label();
			this.button_OK = new System.Windows.Forms.Button();
			this.button_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_SaveParentDirPath
			// 
			this.label_SaveParentDirPath.AutoSize = true;
			this.label_SaveParentDirPath.Location = new System.Drawing.Point(12, 15);
			this.label_SaveParentDirPath.Name = "label_SaveParentDirPath";
			this.label_SaveParentDirPath.Size = new System.Drawing.Size(173, 12);
			this.label_SaveParentDirPath.TabIndex = 0;
			this.label_SaveParentDirPath.Text = "スクリーンショット保存先 親フォルダ:";
			// 
			// textBox_SaveParentDirPath
			// 
			this.textBox_SaveParentDirPath.Location = new System.Drawing.Point(12, 32);
			this.textBox_SaveParentDirPath.Name = "textBox_SaveParentDirPath";
			this.textBox_SaveParentDirPath.Size = new System.Drawing.Size(381, 19);
			this.textBox_SaveParentDirPath.TabIndex = 1;
			// 
			// button_Browse
			// 
			this.button_Browse.Location = new System.Drawing.Point(399, 30);
			this.button_Browse.Name = "button_Browse";
			this.button_Browse.Size = new System.Drawing.Size(75, 23);
			this.button_Browse.TabIndex = 2;
			this.button_Browse.Text = "参照...";
			this.button_Browse.UseVisualStyleBackColor = true;
			this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
			// 
			// checkBox_CreateSaveSubDir
			// 
			this.checkBox_CreateSaveSubDir.AutoSize = true;
			this.checkBox_CreateSaveSubDir.Location = new System.Drawing.Point(12, 62);
			this.checkBox_CreateSaveSubDir.Name = "checkBox_CreateSaveSubDir";
			this.checkBox_CreateSaveSubDir.Size = new System.Drawing.Size(300, 16);
			this.checkBox_CreateSaveSubDir.TabIndex = 3;
			this.checkBox_CreateSaveSubDir.Text = "サーバ起動ごとに日時のサブフォルダを作って保存する";
			this.checkBox_CreateSaveSubDir.UseVisualStyleBackColor = true;
			// 
			// label_ServerPort
			// 
			this.label_ServerPort.AutoSize = true;
			this.label_ServerPort.Location = new System.Drawing.Point(12, 95);
			this.label_ServerPort.Name = "label_ServerPort";
			this.label_ServerPort.Size = new System.Drawing.Size(113, 12);
			this.label_ServerPort.TabIndex = 4;
			this.label_ServerPort.Text = "待ち受けポート番号:";
			// 
			// textBox_ServerPort
			// 
			this.textBox_ServerPort.Location = new System.Drawing.Point(140, 92);
			this.textBox_ServerPort.Name = "textBox_ServerPort";
			this.textBox_ServerPort.Size = new System.Drawing.Size(80, 19);
			this.textBox_ServerPort.TabIndex = 5;
			// 
			// label_Notice
			// 
			this.label_Notice.AutoSize = true;
			this.label_Notice.Location = new System.Drawing.Point(12, 125);
			this.label_Notice.Name = "label_Notice";
			this.label_Notice.Size = new System.Drawing.Size(300, 12);
			this.label_Notice.TabIndex = 6;
			this.label_Notice.Text = "変更した値は次回のサーバ起動時から有効になります。";
			// 
			// button_OK
			// 
			this.button_OK.Location = new System.Drawing.Point(318, 150);
			this.button_OK.Name = "button_OK";
			this.button_OK.Size = new System.Drawing.Size(75, 23);
			this.button_OK.TabIndex = 7;
			this.button_OK.Text = "OK";
			this.button_OK.UseVisualStyleBackColor = true;
			this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// button_Cancel
			// 
			this.button_Cancel.Location = new System.Drawing.Point(399, 150);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.Size = new System.Drawing.Size(75, 23);
			this.button_Cancel.TabIndex = 8;
			this.button_Cancel.Text = "キャンセル";
			this.button_Cancel.UseVisualStyleBackColor = true;
			this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
			// 
			// Form_Server_OptionSettings
			// 
			this.AcceptButton = this.button_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(486, 185);
			this.Controls.Add(this.label_SaveParentDirPath);
			this.Controls.Add(this.textBox_SaveParentDirPath);
			this.Controls.Add(this.button_Browse);
			this.Controls.Add(this.checkBox_CreateSaveSubDir);
			this.Controls.Add(this.label_ServerPort);
			this.Controls.Add(this.textBox_ServerPort);
			this.Controls.Add(this.label_Notice);
			this.Controls.Add(this.button_OK);
			this.Controls.Add(this.button_Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_Server_OptionSettings";
			this.Text = "各種オプション設定";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Windows フォーム デザイナのサポートに必須
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label_SaveParentDirPath;
		private System.Windows.Forms.TextBox textBox_SaveParentDirPath;
		private System.Windows.Forms.Button button_Browse;
		private System.Windows.Forms.CheckBox checkBox_CreateSaveSubDir;
		private System.Windows.Forms.Label label_ServerPort;
		private System.Windows.Forms.TextBox textBox_ServerPort;
		private System.Windows.Forms.Label label_Notice;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.Button button_Cancel;
		#endregion

		/// <summary>
		/// [参照]ボタン
		///  (ダイアログで保存先フォルダを選ぶ)
		/// </summary>
		private void button_Browse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog FBD = new FolderBrowserDialog();
			FBD.Description = @"スクリーンショット保存先フォルダを指定してください。";
			// The browser opens at the folder currently in the text box. Cancel leaves the text
			// unchanged.
			FBD.SelectedPath = textBox_SaveParentDirPath.Text;
			FBD.ShowNewFolderButton = true;
			if (FBD.ShowDialog(this) == DialogResult.OK)
			{
				textBox_SaveParentDirPath.Text = FBD.SelectedPath;
			}
			FBD.Dispose();
		}

		/// <summary>
		/// [OK]ボタン
		///  (入力を検査して反映・保存する)
		/// </summary>
		private void button_OK_Click(object sender, System.EventArgs e)
		{
			int port;
			// Only emptiness is checked; the folder does not have to exist at this point.
			if (textBox_SaveParentDirPath.Text == "")
			{
				MessageBox.Show(@"スクリーンショット保存先フォルダを指定してください。", @"入力エラー"
					, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// TryParse rejects non-numeric or overflowing text, and the range check rejects 0 and
			// anything above 65535. For example, "70000" parses but fails.
			if (!int.TryParse(textBox_ServerPort.Text, out port) || port < 1 || port > 65535)
			{
				MessageBox.Show(@"ポート番号は 1 ～ 65535 の数字で入力してください。", @"入力エラー"
					, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Values are applied only after both checks pass, so a rejected entry leaves every
			// setting untouched.
			form.SaveParentDirPath = textBox_SaveParentDirPath.Text;
			form.Enable_CreateSaveSubDir = checkBox_CreateSaveSubDir.Checked;
			common_vars.ServerPort = port;
			// The file also receives the current password hash, because optionsWrite always writes
			// all four keys. The return value is ignored.
			options.optionsAutoSave();
			this.Close();
		}

		/// <summary>
		/// [キャンセル]ボタン
		/// </summary>
		private void button_Cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
