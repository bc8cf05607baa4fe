/*
 *	Form_InputPassword_for_Server.cs
 *	パスワード設定フォーム
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ThrowScreenShot_Server
{
	/// <summary>
	/// Dialog that takes a new password twice, requires it to be non-empty and both entries to
	/// match, then passes it to the shared settings, which keep only its hash. Cancel or Escape
	/// closes it without changing anything.
	/// </summary>
	public class Form_InputPassword_for_Server : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared settings whose password hash is replaced on OK; the form itself never stores the
		/// password.
		/// </summary>
		Common_Vars_for_Server common_vars;

		public Form_InputPassword_for_Server(Common_Vars_for_Server common_vars)
		{
			InitializeComponent();
			this.common_vars = common_vars;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from the
			// finalizer; the base Form then frees its own handles.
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
			this.label_Password = new System.Windows.Forms.Label();
			this.textBox_Password = new System.Windows.Forms.TextBox();
			this.label_Password2 = new System.Windows.Forms.Label();
			this.textBox_Password2 = new System.Windows.Forms.TextBox();
			this.button_OK = new System.Windows.Forms.Button();
			this.button_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label_Password
			// 
			this.label_Password.AutoSize = true;
			this.label_Password.Location = new System.Drawing.Point(12, 15);
			this.label_Password.Name = "label_Password";
			this.label_Password.Size = new System.Drawing.Size(59, 12);
			this.label_Password.TabIndex = 0;
			this.label_Password.Text = "パスワード:";
			// 
			// textBox_Password
			// 
			this.textBox_Password.Location = new System.Drawing.Point(130, 12);
			this.textBox_Password.Name = "textBox_Password";
			this.textBox_Password.PasswordChar = '*';
			this.textBox_Password.Size = new System.Drawing.Size(180, 19);
			this.textBox_Password.TabIndex = 1;
			// 
			// label_Password2
			// 
			this.label_Password2.AutoSize = true;
			this.label_Password2.Location = new System.Drawing.Point(12, 45);
			this.label_Password2.Name = "label_Password2";
			this.label_Password2.Size = new System.Drawing.Size(101, 12);
			this.label_Password2.TabIndex = 2;
			this.label_Password2.Text = "パスワード(確認):";
			// 
			// textBox_Password2
			// 
			this.textBox_Password2.Location = new System.Drawing.Point(130, 42);
			this.textBox_Password2.Name = "textBox_Password2";
			this.textBox_Password2.PasswordChar = '*';
			this.textBox_Password2.Size = new System.Drawing.Size(180, 19);
			this.textBox_Password2.TabIndex = 3;
			// 
			// button_OK
			// 
			this.button_OK.Location = new System.Drawing.Point(154, 75);
			this.button_OK.Name = "button_OK";
			this.button_OK.Size = new System.Drawing.Size(75, 23);
			this.button_OK.TabIndex = 4;
			this.button_OK.Text = "OK";
			this.button_OK.UseVisualStyleBackColor = true;
			this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// button_Cancel
			// 
			this.button_Cancel.Location = new System.Drawing.Point(235, 75);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.Size = new System.Drawing.Size(75, 23);
			this.button_Cancel.TabIndex = 5;
			this.button_Cancel.Text = "キャンセル";
			this.button_Cancel.UseVisualStyleBackColor = true;
			this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
			// 
			// Form_InputPassword_for_Server
			// 
			this.AcceptButton = this.button_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(322, 110);
			this.Controls.Add(this.label_Password);
			this.Controls.Add(this.textBox_Password);
			this.Controls.Add(this.label_Password2);
			this.Controls.Add(this.textBox_Password2);
			this.Controls.Add(this.button_OK);
			this.Controls.Add(this.button_Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_InputPassword_for_Server";
			this.Text = "パスワード設定";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Windows フォーム デザイナのサポートに必須
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label_Password;
		private System.Windows.Forms.TextBox textBox_Password;
		private System.Windows.Forms.Label label_Password2;
		private System.Windows.Forms.TextBox textBox_Password2;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.Button button_Cancel;
		#endregion

		/// <summary>
		/// [OK]ボタン
		///  (入力を検査してパスワードを設定する)
		/// </summary>
		private void button_OK_Click(object sender, System.EventArgs e)
		{
			// Refusing an empty entry means this dialog never stores the hash of an empty string.
			if (textBox_Password.Text == "")
			{
				MessageBox.Show(@"パスワードを入力してください。", @"入力エラー"
					, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The comparison is exact and case-sensitive; on mismatch the dialog stays open with
			// both entries kept.
			if (textBox_Password.Text != textBox_Password2.Text)
			{
				MessageBox.Show(@"確認用のパスワードが一致しません。", @"入力エラー"
					, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The new hash takes effect at once in memory; nothing is written to the settings file
			// here.
			common_vars.SetPassword(textBox_Password.Text);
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
