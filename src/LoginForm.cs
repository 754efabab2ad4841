/*
 * Shows a fixed-size dialog for the user name and password; the caller can preset UserName and
 * Refused, calls ShowDialog, and then reads UserName, Password and Cancelled from the hidden form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GoogleVoice
{
	/// <summary>
	/// Asks for the Google Voice credentials. Both buttons hide rather than close, and Cancelled is
	/// true unless OK was used with both fields filled in.
	/// </summary>
	public class LoginForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblRefused;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		
		/// <summary>
		/// Starts true, so a dialog closed by its title-bar button or by Escape reads as cancelled;
		/// only a successful OK click clears it.
		/// </summary>
		protected bool cancelled = true;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		void InitializeComponent() {
			this.lblRefused = new System.Windows.Forms.Label();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lblRefused
			//
			this.lblRefused.AutoSize = true;
			this.lblRefused.ForeColor = System.Drawing.Color.Red;
			this.lblRefused.Location = new System.Drawing.Point(20, 12);
			this.lblRefused.Name = "lblRefused";
			this.lblRefused.Size = new System.Drawing.Size(200, 13);
			this.lblRefused.TabIndex = 0;
			this.lblRefused.Text = "Google Voice refused the login.";
			this.lblRefused.Visible = false;
			//
			// lblUserName
			//
			this.lblUserName.AutoSize = true;
			this.lblUserName.Location = new System.Drawing.Point(20, 38);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(63, 13);
			this.lblUserName.TabIndex = 1;
			this.lblUserName.Text = "User Name: ";
			//
			// txtUserName
			//
			this.txtUserName.Location = new System.Drawing.Point(100, 35);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(157, 20);
			this.txtUserName.TabIndex = 2;
			//
			// lblPassword
			//
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(20, 64);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(59, 13);
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "Password: ";
			//
			// txtPassword
			//
			this.txtPassword.Location = new System.Drawing.Point(100, 61);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(157, 20);
			this.txtPassword.TabIndex = 4;
			//
			// btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(60, 97);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(150, 97);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// LoginForm
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(284, 135);
			this.Controls.Add(this.lblRefused);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "LoginForm";
			this.Text = "Google Voice Login";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		public LoginForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		void btnOK_Click(object sender, System.EventArgs e)
		{
			// On an empty field the form stays open.
			if (txtUserName.Text.Length == 0 || txtPassword.Text.Length == 0)
			{
				MessageBox.Show("Please enter your Google Voice credentials.",
				                "Error",
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Error);
				return;
			}
			
			cancelled = false;
			
			// Hiding ends the ShowDialog call but leaves the form in place, so the caller can
			// still read the text boxes afterwards.
			this.Hide();
		}
		
		void btnCancel_Click(object sender, System.EventArgs e)
		{
			cancelled = true;
			
			this.Hide();
		}
		
		public string UserName
		{
			get { return txtUserName.Text; }
			set { txtUserName.Text = value; }
		}
		/// <summary>
		/// There is no setter, so each new LoginForm starts with an empty password, even when the
		/// previous login was refused.
		/// </summary>
		public string Password
		{
			get { return txtPassword.Text; }
		}
		public bool Refused
		{
			set { lblRefused.Visible = value; }
		}
		public bool Cancelled
		{
			get { return cancelled; }
		}
	}
}
