/*
 * Dialog that collects a text message for one recipient: the caller fills in the recipient's name,
 * shows the form, then reads Cancelled and Message once Send or Cancel hides it.
 */
using System;
using System.Windows.Forms;

namespace GoogleVoice
{
    public class TextMessageForm : Form
    {
        /// <summary>
        /// Defaults to true, so closing the window another way reads as cancelled.
        /// </summary>
        protected bool cancelled = true;

        private System.ComponentModel.IContainer components = null;
        private TextBox txtMessage;
        private Label lblInstructions;
        private Button btnSend;
        private Button btnCancel;

        public TextMessageForm()
        {
            InitializeComponent();
        }

        public string ToName
        {
            // Replaces the {name} placeholder in the label, so a second assignment normally finds
            // nothing left to replace.
            set { lblInstructions.Text = lblInstructions.Text.Replace("{name}", value); }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }

        /// <summary>
        /// Text as typed, possibly over several lines; empty if nothing was entered.
        /// </summary>
        public string Message{
            get { return txtMessage.Text; }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            cancelled = false;
            // Hides rather than closes, so Message and Cancelled stay readable afterwards.
            Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            cancelled = true;
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new System.Drawing.Point(18, 32);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new System.Drawing.Size(436, 57);
            this.txtMessage.TabIndex = 0;
            // 
            // lblInstructions
            // 
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.Location = new System.Drawing.Point(19, 9);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(205, 13);
            this.lblInstructions.TabIndex = 1;
            this.lblInstructions.Text = "Enter the text message to send to {name}:";
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(112, 97);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(289, 97);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // TextMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(474, 130);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.txtMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TextMessageForm";
            this.Text = "Send Text Message";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
