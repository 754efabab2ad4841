using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using log4net.Appender;
using log4net.Core;

namespace GoogleVoice
{
	/// <summary>
	/// The program's log window and the log4net appender that fills it: each event, from any
	/// thread, becomes one line. Closing the window by its button hides it.
	/// </summary>
	public class LogForm : System.Windows.Forms.Form, IAppender
	{
		private SynchronizationContext synchronizationContext;
		private System.Windows.Forms.TextBox txtLog;
		private System.ComponentModel.Container components;
		
		public LogForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// Must be constructed on the UI thread; events are posted through this context.
			synchronizationContext = SynchronizationContext.Current;
		}
		
		public void DoAppend(LoggingEvent loggingEvent)
		{
			string line = loggingEvent.TimeStamp.ToString("HH:mm:ss") + " " + loggingEvent.Level + " " + loggingEvent.LoggerName + " - " + loggingEvent.RenderedMessage + (loggingEvent.ExceptionObject != null ? " " + loggingEvent.ExceptionObject.Message : "") + Environment.NewLine;
			
			synchronizationContext.Post(delegate(object state) { txtLog.AppendText(line); }, null);
		}
		
		void IAppender.Close()
		{
		}
		
		private void LogForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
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
			this.txtLog = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// txtLog
			//
			this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtLog.TabIndex = 0;
			this.txtLog.WordWrap = false;
			//
			// LogForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(600, 300);
			this.Controls.Add(this.txtLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "LogForm";
			this.Text = "Log";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
