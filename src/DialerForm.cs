/*
 * A small dialog that collects a number to call and one of the user's numbers to call from.
 * Callers fill the From list through AddFrom, which may run on any thread, then show the form and,
 * after it hides, read Cancelled, To and From. On showing, a phone number found on the clipboard
 * is copied into the To box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace GoogleVoice
{
	public class DialerForm : System.Windows.Forms.Form
	{
		private bool cancelled;
		private SynchronizationContext synchronizationContext;
		private System.Windows.Forms.Button btnCall;
		private System.Windows.Forms.Label lblFrom;
		private System.Windows.Forms.Label lblTo;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbFrom;
		private System.Windows.Forms.MaskedTextBox txtTo;
		private System.ComponentModel.Container components;
		
		public DialerForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// Captured on the creating thread after InitializeComponent; AddFrom routes its
			// inserts through it with Send, which blocks until the insert has run there.
			synchronizationContext = SynchronizationContext.Current;
			
			cancelled = false;
		}
		
		private void btnCall_Click(object sender, System.EventArgs e)
		{
			// The form hides only when To's text is non-empty and a selected From item has a
			// non-empty Value; otherwise the click does nothing.
			if (txtTo.Text.Length > 0 && cmbFrom.SelectedItem != null && ((ComboBoxElement)cmbFrom.SelectedItem).Value.Length > 0)
			{
				cancelled = false;
				
				this.Hide();
			}
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			cancelled = true;
			
			this.Hide();
		}
		
		public string To
		{
			get { return txtTo.Text; }
			set { txtTo.Text = value; }
		}
		public string From
		{
			// Precondition: an item must be selected, or the cast yields null and reading Value
			// throws.
			get { return ((ComboBoxElement)cmbFrom.SelectedItem).Value; }
		}
		public bool Cancelled
		{
			get { return cancelled; }
		}
		
		public void AddFrom(string name, string number)
		{
			synchronizationContext.Send(delegate(object state)
			                            {
			                            	ComboBoxElement element = new ComboBoxElement();
			                            	
			                            	// For example, name Home and number 5551234567 show as
			                            	// Home: 5551234567, while Value keeps only the number.
			                            	element.Display = name + ": " + number;
			                            	element.Value = number;
			                            	
			                            	cmbFrom.Items.Add(element);
			                            }, null);
		}
		
		public void SelectFromNumber(string number)
		{
			// Touches the combo box directly, so unlike AddFrom it must run on the form's thread;
			// with duplicates the last match stays selected, with none the selection is unchanged.
			foreach (ComboBoxElement element in cmbFrom.Items)
			{
				if (element.Value.Equals(number))
				{
					cmbFrom.SelectedItem = element;
				}
			}
		}

		private void DialerForm_Shown(object sender, System.EventArgs e)
		{
			//if there is a phone number in the clipboard, add it to the dial box
			if (System.Windows.Forms.Clipboard.ContainsText() == true)
			{
				string text = System.Windows.Forms.Clipboard.GetText();
				
				if (Utils.isPhoneNumber(text) == true)
				{
					// The number is formatted and then stripped to digits before it goes into the
					// masked To box.
					txtTo.Text = Utils.stripNonNumbers(Utils.formatPhoneNumber(text));
				}
			}
		}
		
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
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialerForm));
			this.btnCall = new System.Windows.Forms.Button();
			this.lblFrom = new System.Windows.Forms.Label();
			this.lblTo = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbFrom = new System.Windows.Forms.ComboBox();
			this.txtTo = new System.Windows.Forms.MaskedTextBox();
			this.SuspendLayout();
			//
			// btnCall
			//
			this.btnCall.Location = new System.Drawing.Point(79, 97);
			this.btnCall.Name = "btnCall";
			this.btnCall.Size = new System.Drawing.Size(62, 20);
			this.btnCall.TabIndex = 16;
			this.btnCall.Text = "Call";
			this.btnCall.Click += new System.EventHandler(this.btnCall_Click);
			//
			// lblFrom
			//
			this.lblFrom.Location = new System.Drawing.Point(20, 51);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size(83, 19);
			this.lblFrom.TabIndex = 15;
			this.lblFrom.Text = "From:";
			//
			// lblTo
			//
			this.lblTo.Location = new System.Drawing.Point(20, 21);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new System.Drawing.Size(83, 20);
			this.lblTo.TabIndex = 14;
			this.lblTo.Text = "To:";
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(168, 97);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(62, 20);
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// cmbFrom
			//
			this.cmbFrom.DisplayMember = "Display";
			this.cmbFrom.Location = new System.Drawing.Point(107, 51);
			this.cmbFrom.Name = "cmbFrom";
			this.cmbFrom.Size = new System.Drawing.Size(166, 21);
			this.cmbFrom.TabIndex = 18;
			this.cmbFrom.ValueMember = "Value";
			//
			// txtTo
			//
			this.txtTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtTo.Location = new System.Drawing.Point(107, 19);
			this.txtTo.Mask = "(999) 000-0000";
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(166, 26);
			this.txtTo.TabIndex = 19;
			//
			// DialerForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(307, 135);
			this.Controls.Add(this.txtTo);
			this.Controls.Add(this.cmbFrom);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnCall);
			this.Controls.Add(this.lblFrom);
			this.Controls.Add(this.lblTo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialerForm";
			this.Text = "Dialer";
			this.Shown += new System.EventHandler(this.DialerForm_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
