/*
 * Edits the shared user settings in a dialog that is hidden rather than closed. On Load the
 * controls are filled from Driver.Instance.UserSettings, and the two enabling handlers run once so
 * dependent fields match the loaded boxes. Save validates the GMail credentials and, when SMS is
 * on, the From address and the SMTP server, and returns with the form still open on the first
 * failure. Only after every check passes does it write the controls back into the settings object
 * and hide. Callers then read Cancelled to tell Save from Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GoogleVoice
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chkSaveGVPassword;
		private System.Windows.Forms.CheckBox chkLoadOutlook;
		private System.Windows.Forms.CheckBox chkLoadGMail;
		private System.Windows.Forms.TextBox txtGMailUserID;
		private System.Windows.Forms.Label lblGMailID;
		private System.Windows.Forms.Label lblGMailPassword;
		private System.Windows.Forms.TextBox txtGMailPassword;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkMonitorClipboard;
		private System.Windows.Forms.CheckBox chkGmailUseGVCreds;
		private System.Windows.Forms.CheckBox chkSMSEnable;
		private System.Windows.Forms.Label lblSMSFromEMail;
		private System.Windows.Forms.TextBox txtSMSFromEMail;
		private System.Windows.Forms.Label lblSMTPServer;
		private System.Windows.Forms.TextBox txtSMTPServer;
		private System.Windows.Forms.CheckBox chkSMTPAuth;
		private System.Windows.Forms.Label lblSMTPLogin;
		private System.Windows.Forms.TextBox txtSMTPLogin;
		private System.Windows.Forms.Label lblSMTPPassword;
		private System.Windows.Forms.TextBox txtSMTPPassword;
		
		/// <summary>
		/// False after Load and after a successful Save, true after Cancel; the form hides in both
		/// cases, so callers read this to tell them apart.
		/// </summary>
		protected bool cancelled;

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
			this.chkSaveGVPassword = new System.Windows.Forms.CheckBox();
			this.chkLoadOutlook = new System.Windows.Forms.CheckBox();
			this.chkLoadGMail = new System.Windows.Forms.CheckBox();
			this.txtGMailUserID = new System.Windows.Forms.TextBox();
			this.lblGMailID = new System.Windows.Forms.Label();
			this.lblGMailPassword = new System.Windows.Forms.Label();
			this.txtGMailPassword = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkMonitorClipboard = new System.Windows.Forms.CheckBox();
			this.chkGmailUseGVCreds = new System.Windows.Forms.CheckBox();
			this.chkSMSEnable = new System.Windows.Forms.CheckBox();
			this.lblSMSFromEMail = new System.Windows.Forms.Label();
			this.txtSMSFromEMail = new System.Windows.Forms.TextBox();
			this.lblSMTPServer = new System.Windows.Forms.Label();
			this.txtSMTPServer = new System.Windows.Forms.TextBox();
			this.chkSMTPAuth = new System.Windows.Forms.CheckBox();
			this.lblSMTPLogin = new System.Windows.Forms.Label();
			this.txtSMTPLogin = new System.Windows.Forms.TextBox();
			this.lblSMTPPassword = new System.Windows.Forms.Label();
			this.txtSMTPPassword = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			// chkSaveGVPassword
			//
			this.chkSaveGVPassword.AutoSize = true;
			this.chkSaveGVPassword.Location = new System.Drawing.Point(26, 23);
			this.chkSaveGVPassword.Name = "chkSaveGVPassword";
			this.chkSaveGVPassword.Size = new System.Drawing.Size(118, 17);
			this.chkSaveGVPassword.TabIndex = 1;
			this.chkSaveGVPassword.Text = "Save GV Password";
			this.chkSaveGVPassword.UseVisualStyleBackColor = true;
			//
			// chkLoadOutlook
			//
			this.chkLoadOutlook.AutoSize = true;
			this.chkLoadOutlook.Location = new System.Drawing.Point(26, 47);
			this.chkLoadOutlook.Name = "chkLoadOutlook";
			this.chkLoadOutlook.Size = new System.Drawing.Size(135, 17);
			this.chkLoadOutlook.TabIndex = 2;
			this.chkLoadOutlook.Text = "Load Outlook Contacts";
			this.chkLoadOutlook.UseVisualStyleBackColor = true;
			//
			// chkLoadGMail
			//
			this.chkLoadGMail.AutoSize = true;
			this.chkLoadGMail.Location = new System.Drawing.Point(26, 70);
			this.chkLoadGMail.Name = "chkLoadGMail";
			this.chkLoadGMail.Size = new System.Drawing.Size(125, 17);
			this.chkLoadGMail.TabIndex = 3;
			this.chkLoadGMail.Text = "Load GMail Contacts";
			this.chkLoadGMail.UseVisualStyleBackColor = true;
			this.chkLoadGMail.CheckedChanged += new System.EventHandler(this.chkLoadGMail_CheckedChanged);
			//
			// txtGMailUserID
			//
			this.txtGMailUserID.Location = new System.Drawing.Point(148, 117);
			this.txtGMailUserID.Name = "txtGMailUserID";
			this.txtGMailUserID.Size = new System.Drawing.Size(157, 20);
			this.txtGMailUserID.TabIndex = 5;
			//
			// lblGMailID
			//
			this.lblGMailID.AutoSize = true;
			this.lblGMailID.Location = new System.Drawing.Point(51, 120);
			this.lblGMailID.Name = "lblGMailID";
			this.lblGMailID.Size = new System.Drawing.Size(79, 13);
			this.lblGMailID.TabIndex = 6;
			this.lblGMailID.Text = "GMail User ID: ";
			//
			// lblGMailPassword
			//
			this.lblGMailPassword.AutoSize = true;
			this.lblGMailPassword.Location = new System.Drawing.Point(51, 146);
			this.lblGMailPassword.Name = "lblGMailPassword";
			this.lblGMailPassword.Size = new System.Drawing.Size(89, 13);
			this.lblGMailPassword.TabIndex = 8;
			this.lblGMailPassword.Text = "GMail Password: ";
			//
			// txtGMailPassword
			//
			this.txtGMailPassword.Location = new System.Drawing.Point(148, 143);
			this.txtGMailPassword.Name = "txtGMailPassword";
			this.txtGMailPassword.PasswordChar = '*';
			this.txtGMailPassword.Size = new System.Drawing.Size(157, 20);
			this.txtGMailPassword.TabIndex = 6;
			//
			// btnSave
			//
			this.btnSave.Location = new System.Drawing.Point(76, 362);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 8;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(171, 362);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.txtSMTPPassword);
			this.groupBox1.Controls.Add(this.lblSMTPPassword);
			this.groupBox1.Controls.Add(this.txtSMTPLogin);
			this.groupBox1.Controls.Add(this.lblSMTPLogin);
			this.groupBox1.Controls.Add(this.chkSMTPAuth);
			this.groupBox1.Controls.Add(this.txtSMTPServer);
			this.groupBox1.Controls.Add(this.lblSMTPServer);
			this.groupBox1.Controls.Add(this.txtSMSFromEMail);
			this.groupBox1.Controls.Add(this.lblSMSFromEMail);
			this.groupBox1.Controls.Add(this.chkSMSEnable);
			this.groupBox1.Controls.Add(this.chkGmailUseGVCreds);
			this.groupBox1.Controls.Add(this.chkMonitorClipboard);
			this.groupBox1.Controls.Add(this.lblGMailPassword);
			this.groupBox1.Controls.Add(this.btnCancel);
			this.groupBox1.Controls.Add(this.txtGMailPassword);
			this.groupBox1.Controls.Add(this.btnSave);
			this.groupBox1.Controls.Add(this.lblGMailID);
			this.groupBox1.Controls.Add(this.txtGMailUserID);
			this.groupBox1.Controls.Add(this.chkLoadGMail);
			this.groupBox1.Controls.Add(this.chkLoadOutlook);
			this.groupBox1.Controls.Add(this.chkSaveGVPassword);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(332, 405);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			//
			// chkMonitorClipboard
			//
			this.chkMonitorClipboard.AutoSize = true;
			this.chkMonitorClipboard.Location = new System.Drawing.Point(26, 175);
			this.chkMonitorClipboard.Name = "chkMonitorClipboard";
			this.chkMonitorClipboard.Size = new System.Drawing.Size(108, 17);
			this.chkMonitorClipboard.TabIndex = 7;
			this.chkMonitorClipboard.Text = "Monitor Clipboard";
			this.chkMonitorClipboard.UseVisualStyleBackColor = true;
			//
			// chkGmailUseGVCreds
			//
			this.chkGmailUseGVCreds.AutoSize = true;
			this.chkGmailUseGVCreds.Location = new System.Drawing.Point(54, 95);
			this.chkGmailUseGVCreds.Name = "chkGmailUseGVCreds";
			this.chkGmailUseGVCreds.Size = new System.Drawing.Size(167, 17);
			this.chkGmailUseGVCreds.TabIndex = 4;
			this.chkGmailUseGVCreds.Text = "Use Google Voice Credentials";
			this.chkGmailUseGVCreds.UseVisualStyleBackColor = true;
			this.chkGmailUseGVCreds.CheckedChanged += new System.EventHandler(this.chkGmailUseGVCreds_CheckedChanged);
			//
			// chkSMSEnable
			//
			this.chkSMSEnable.AutoSize = true;
			this.chkSMSEnable.Location = new System.Drawing.Point(26, 200);
			this.chkSMSEnable.Name = "chkSMSEnable";
			this.chkSMSEnable.Size = new System.Drawing.Size(82, 17);
			this.chkSMSEnable.TabIndex = 20;
			this.chkSMSEnable.Text = "Enable SMS";
			this.chkSMSEnable.UseVisualStyleBackColor = true;
			//
			// lblSMSFromEMail
			//
			this.lblSMSFromEMail.AutoSize = true;
			this.lblSMSFromEMail.Location = new System.Drawing.Point(51, 226);
			this.lblSMSFromEMail.Name = "lblSMSFromEMail";
			this.lblSMSFromEMail.Size = new System.Drawing.Size(69, 13);
			this.lblSMSFromEMail.TabIndex = 21;
			this.lblSMSFromEMail.Text = "From E-Mail: ";
			//
			// txtSMSFromEMail
			//
			this.txtSMSFromEMail.Location = new System.Drawing.Point(148, 223);
			this.txtSMSFromEMail.Name = "txtSMSFromEMail";
			this.txtSMSFromEMail.Size = new System.Drawing.Size(157, 20);
			this.txtSMSFromEMail.TabIndex = 22;
			//
			// lblSMTPServer
			//
			this.lblSMTPServer.AutoSize = true;
			this.lblSMTPServer.Location = new System.Drawing.Point(51, 252);
			this.lblSMTPServer.Name = "lblSMTPServer";
			this.lblSMTPServer.Size = new System.Drawing.Size(74, 13);
			this.lblSMTPServer.TabIndex = 23;
			this.lblSMTPServer.Text = "SMTP Server: ";
			//
			// txtSMTPServer
			//
			this.txtSMTPServer.Location = new System.Drawing.Point(148, 249);
			this.txtSMTPServer.Name = "txtSMTPServer";
			this.txtSMTPServer.Size = new System.Drawing.Size(157, 20);
			this.txtSMTPServer.TabIndex = 24;
			//
			// chkSMTPAuth
			//
			this.chkSMTPAuth.AutoSize = true;
			this.chkSMTPAuth.Location = new System.Drawing.Point(54, 276);
			this.chkSMTPAuth.Name = "chkSMTPAuth";
			this.chkSMTPAuth.Size = new System.Drawing.Size(200, 17);
			this.chkSMTPAuth.TabIndex = 25;
			this.chkSMTPAuth.Text = "SMTP server requires authentication";
			this.chkSMTPAuth.UseVisualStyleBackColor = true;
			this.chkSMTPAuth.CheckedChanged += new System.EventHandler(this.chkSMTPAuth_CheckedChanged);
			//
			// lblSMTPLogin
			//
			this.lblSMTPLogin.AutoSize = true;
			this.lblSMTPLogin.Location = new System.Drawing.Point(51, 302);
			this.lblSMTPLogin.Name = "lblSMTPLogin";
			this.lblSMTPLogin.Size = new System.Drawing.Size(69, 13);
			this.lblSMTPLogin.TabIndex = 26;
			this.lblSMTPLogin.Text = "SMTP Login: ";
			//
			// txtSMTPLogin
			//
			this.txtSMTPLogin.Location = new System.Drawing.Point(148, 299);
			this.txtSMTPLogin.Name = "txtSMTPLogin";
			this.txtSMTPLogin.Size = new System.Drawing.Size(157, 20);
			this.txtSMTPLogin.TabIndex = 27;
			//
			// lblSMTPPassword
			//
			this.lblSMTPPassword.AutoSize = true;
			this.lblSMTPPassword.Location = new System.Drawing.Point(51, 328);
			this.lblSMTPPassword.Name = "lblSMTPPassword";
			this.lblSMTPPassword.Size = new System.Drawing.Size(88, 13);
			this.lblSMTPPassword.TabIndex = 28;
			this.lblSMTPPassword.Text = "SMTP Password: ";
			//
			// txtSMTPPassword
			//
			this.txtSMTPPassword.Location = new System.Drawing.Point(148, 325);
			this.txtSMTPPassword.Name = "txtSMTPPassword";
			this.txtSMTPPassword.PasswordChar = '*';
			this.txtSMTPPassword.Size = new System.Drawing.Size(157, 20);
			this.txtSMTPPassword.TabIndex = 29;
			//
			// SettingsForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(357, 436);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SettingsForm";
			this.Text = "Settings";
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
		
		public SettingsForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		void chkLoadGMail_CheckedChanged(object sender, EventArgs e)
		{
			// The use-GV box is editable only while GMail loading is on; calling its handler again
			// reapplies the credential fields' enabled state.
			chkGmailUseGVCreds.Enabled = chkLoadGMail.Checked;
			chkGmailUseGVCreds_CheckedChanged(sender, e);
		}
		void SettingsForm_Load(object sender, System.EventArgs e)
		{
			cancelled = false;
			
			UserSettings settings = Driver.Instance.UserSettings;
			
			chkSaveGVPassword.Checked = settings.GV_SavePassword;
			
			chkLoadOutlook.Checked = settings.Outlook_LoadContacts;
			chkLoadGMail.Checked = settings.GMail_LoadContacts;
			
			chkGmailUseGVCreds.Checked = settings.GMail_UseGVCredentials;
			
			txtGMailUserID.Text = settings.GMail_UserName;
			txtGMailPassword.Text = settings.GMail_Password;
			
			chkMonitorClipboard.Checked = settings.Monitor_Clipboard;
			
			chkSMSEnable.Checked = settings.SMS_Enable;
			txtSMSFromEMail.Text = settings.SMS_FromEMail;
			txtSMTPServer.Text = settings.SMS_SMTPServer;
			chkSMTPAuth.Checked = settings.SMS_EnableSMTPAuth;
			txtSMTPLogin.Text = settings.SMS_SMTPLogin;
			txtSMTPPassword.Text = settings.SMS_SMTPPassword;
			
			// Setting Checked raises CheckedChanged only when the value changes, so both handlers
			// are called here to set the enabled states for every loaded combination.
			chkLoadGMail_CheckedChanged(sender, e);
			chkSMTPAuth_CheckedChanged(sender, e);
		}
		
		void btnCancel_Click(object sender, System.EventArgs e)
		{
			// CancelButton points at this button, so pressing Escape also lands here.
			cancelled = true;
			
			this.Hide();
		}
		
		void btnSave_Click(object sender, System.EventArgs e)
		{
			cancelled = false;
			
			UserSettings settings = Driver.Instance.UserSettings;
			
			if (chkLoadGMail.Checked == true && chkGmailUseGVCreds.Checked == false)
			{
				// Both fields are required while GMail loading is on without the use-GV box. On
				// failure the form stays open and nothing is saved.
				if (txtGMailUserID.Text.Length == 0 || txtGMailPassword.Text.Length == 0)
				{
					MessageBox.Show("Please enter your GMail credentials.",
					                "Error",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Error);
					return;
				}
			}
			
			if (chkSMSEnable.Checked == true)
			{
				// A server counts only when it greets as SMTP; the port is 25 unless given.
				string hostname;
				// Parsed before the address check; hostname and port are used only by the server
				// check below.
				int port = Utils.parseSMTPServer(txtSMTPServer.Text, out hostname);
				
				if (Utils.isValidEmailAddress(txtSMSFromEMail.Text) == false)
				{
					MessageBox.Show("Please enter a valid From e-mail address.",
					                "Error",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Error);
					return;
				}
				if (Utils.isValidSMTPServer(hostname, port) == false)
				{
					MessageBox.Show("The SMTP server " + txtSMTPServer.Text + " did not answer as an SMTP server.",
					                "Error",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Error);
					return;
				}
			}
			
			// Writing starts only here, so any failed check above leaves every setting as it was.
			settings.GV_SavePassword = chkSaveGVPassword.Checked;
			if (chkSaveGVPassword.Checked == false)
			{
				//clear out the saved GV password if the checkbox is unchecked.
				settings.GV_Password = "";
			}
			
			settings.Outlook_LoadContacts = chkLoadOutlook.Checked;
			settings.GMail_LoadContacts = chkLoadGMail.Checked;
			// GMail fields are written only while loading is on, so turning it off keeps the
			// stored GMail name and password.
			if (chkLoadGMail.Checked == true)
			{
				settings.GMail_UseGVCredentials = chkGmailUseGVCreds.Checked;
				settings.GMail_UserName = txtGMailUserID.Text;
				settings.GMail_Password = txtGMailPassword.Text;
			}
			
			settings.Monitor_Clipboard = chkMonitorClipboard.Checked;
			
			// SMS fields are saved even when SMS is off, so the typed server and login are kept
			// for later.
			settings.SMS_Enable = chkSMSEnable.Checked;
			settings.SMS_FromEMail = txtSMSFromEMail.Text;
			settings.SMS_SMTPServer = txtSMTPServer.Text;
			settings.SMS_EnableSMTPAuth = chkSMTPAuth.Checked;
			settings.SMS_SMTPLogin = txtSMTPLogin.Text;
			settings.SMS_SMTPPassword = txtSMTPPassword.Text;
			
			this.Hide();
		}
		
		public bool Cancelled
		{
			get { return cancelled; }
		}
		void chkGmailUseGVCreds_CheckedChanged(object sender, System.EventArgs e)
		{
			// The GMail fields are disabled while GV credentials are used, and Save then skips the
			// check that they are filled.
			lblGMailID.Enabled = !chkGmailUseGVCreds.Checked;
			lblGMailPassword.Enabled = !chkGmailUseGVCreds.Checked;
			txtGMailUserID.Enabled = !chkGmailUseGVCreds.Checked;
			txtGMailPassword.Enabled = !chkGmailUseGVCreds.Checked;
		}
		void chkSMTPAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			// Login and password are editable only when SMTP authentication is checked, but Save
			// stores them either way.
			lblSMTPLogin.Enabled = chkSMTPAuth.Checked;
			lblSMTPPassword.Enabled = chkSMTPAuth.Checked;
			txtSMTPLogin.Enabled = chkSMTPAuth.Checked;
			txtSMTPPassword.Enabled = chkSMTPAuth.Checked;
		}
	}
}
