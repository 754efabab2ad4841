using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Config;

namespace GoogleVoice
{
	/// <summary>
	/// The program's start: the settings, the GV login, and the tray icon whose menu lists the
	/// contacts and opens the dialer, the settings and the log. It has no main form.
	/// </summary>
	public class Driver
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(Driver));
		
		private static Driver instance;
		
		protected UserSettings userSettings;
		protected SynchronizationContext synchronizationContext;
		protected ContactManager contactManager;
		protected NotifyIcon notifyIcon;
		protected ContextMenu contextMenu;
		protected MenuItem separator;
		protected MenuItem viewLogItem;
		protected LogForm logForm;
		protected System.Windows.Forms.Timer clipboardTimer;
		protected string lastClipboardText;
		protected string lastFromNumber;
		
		protected Driver()
		{
			userSettings = new UserSettings();
			
			if (userSettings.CallUpgrade)
			{
				// Brings the settings of an earlier version forward, once.
				userSettings.Upgrade();
				userSettings.CallUpgrade = false;
				userSettings.Save();
			}
		}
		
		/// <summary>
		/// Made on first use, which must be on the UI thread.
		/// </summary>
		public static Driver Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Driver();
				}
				return instance;
			}
		}
		
		public UserSettings UserSettings
		{
			get { return userSettings; }
		}
		
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			
			if (Instance.start())
			{
				Application.Run();
			}
		}
		
		/// <summary>
		/// Returns false when the user cancels the GV login.
		/// </summary>
		protected bool start()
		{
			// The log window is the first control, so it also installs the UI thread's context.
			logForm = new LogForm();
			BasicConfigurator.Configure(logForm);
			synchronizationContext = SynchronizationContext.Current;
			
			if (!loginGV())
			{
				return false;
			}
			
			separator = new MenuItem("-");
			viewLogItem = new MenuItem("View Log", new EventHandler(viewLog_Click));
			contextMenu = new ContextMenu(new MenuItem[] { separator, new MenuItem("Dial...", new EventHandler(dial_Click)), new MenuItem("Settings...", new EventHandler(settings_Click)), viewLogItem, new MenuItem("Exit", new EventHandler(exit_Click)) });
			
			notifyIcon = new NotifyIcon();
			notifyIcon.Icon = (Icon)new ComponentResourceManager(typeof(DialerForm)).GetObject("$this.Icon");
			notifyIcon.Text = "Google Voice";
			notifyIcon.ContextMenu = contextMenu;
			notifyIcon.DoubleClick += new EventHandler(dial_Click);
			notifyIcon.Visible = true;
			
			logForm.VisibleChanged += new EventHandler(logForm_VisibleChanged);
			logForm.Visible = userSettings.View_Log;
			
			contactManager = new ContactManager();
			contactManager.AfterUpdateDelegate = new ContactManagerAfterUpdateDelegate(contactsUpdated);
			contactManager.MyGVNumberDelegate = new ContactManagerMyGVNumberDelegate(myGVNumberUpdated);
			contactManager.reloadContactsAsync();
			contactManager.getMyGVNumber();
			
			// A number already on the clipboard at start is not newly copied.
			lastClipboardText = clipboardText();
			clipboardTimer = new System.Windows.Forms.Timer();
			clipboardTimer.Interval = 1000;
			clipboardTimer.Tick += new EventHandler(clipboardTimer_Tick);
			clipboardTimer.Start();
			
			return true;
		}
		
		/// <summary>
		/// Asks for the credentials while they are missing or refused; false when the user cancels.
		/// </summary>
		protected bool loginGV()
		{
			bool refused = false;
			
			while (true)
			{
				if (!string.IsNullOrEmpty(userSettings.GV_UserName) && !string.IsNullOrEmpty(userSettings.GV_Password))
				{
					if (new GoogleVoiceUtils().login())
					{
						return true;
					}
					refused = true;
				}
				
				LoginForm loginForm = new LoginForm();
				loginForm.UserName = userSettings.GV_UserName;
				loginForm.Refused = refused;
				loginForm.ShowDialog();
				
				if (loginForm.Cancelled)
				{
					return false;
				}
				userSettings.GV_UserName = loginForm.UserName;
				userSettings.GV_Password = loginForm.Password;
			}
		}
		
		protected void contactsUpdated(ContactManager contactManager, Exception exception)
		{
			synchronizationContext.Post(delegate(object state)
			                            {
			                            	if (exception != null)
			                            	{
			                            		notifyIcon.ShowBalloonTip(5000, "Google Voice", "Contacts could not be loaded: " + exception.Message, ToolTipIcon.Error);
			                            	}
			                            	
			                            	List<Contact> contacts;
			                            	lock (contactManager.Contacts)
			                            	{
			                            		contacts = new List<Contact>(contactManager.Contacts);
			                            	}
			                            	contacts.Sort(delegate(Contact a, Contact b) { return string.Compare(a.Name, b.Name); });
			                            	
			                            	// The contacts stand above the separator.
			                            	while (contextMenu.MenuItems[0] != separator)
			                            	{
			                            		contextMenu.MenuItems.RemoveAt(0);
			                            	}
			                            	for (int i = 0; i < contacts.Count; i++)
			                            	{
			                            		contextMenu.MenuItems.Add(i, contactMenu(contacts[i]));
			                            	}
			                            }, null);
		}
		
		protected MenuItem contactMenu(Contact contact)
		{
			MenuItem item = new MenuItem(contact.Name);
			
			addCallItem(item, "Home", contact.HomeNumber);
			addCallItem(item, "Work", contact.WorkNumber);
			addCallItem(item, "Cell", contact.CellNumber);
			
			if (userSettings.SMS_Enable && contact.GVNumber.Stripped.Length > 0)
			{
				item.MenuItems.Add(new MenuItem("Send Text...", delegate(object sender, EventArgs e) { sendText(contact); }));
			}
			return item;
		}
		
		protected void addCallItem(MenuItem item, string kind, PhoneNumber number)
		{
			if (number.Stripped.Length > 0)
			{
				// Reduced to the formatted digits, as DialerForm does, so the mask places them.
				item.MenuItems.Add(new MenuItem(kind + ": " + number.Formatted, delegate(object sender, EventArgs e) { showDialer(Utils.stripNonNumbers(number.Formatted)); }));
			}
		}
		
		protected void myGVNumberUpdated(ContactManager contactManager, Exception exception, string myGVNumber)
		{
			if (myGVNumber != null)
			{
				synchronizationContext.Post(delegate(object state) { notifyIcon.Text = "Google Voice: " + Utils.formatPhoneNumber(myGVNumber); }, null);
			}
		}
		
		/// <summary>
		/// Shows a new dialer, with To set when a number is given, and places the call it collects.
		/// </summary>
		protected void showDialer(string to)
		{
			DialerForm dialer = new DialerForm();
			
			if (to != null)
			{
				dialer.To = to;
			}
			
			contactManager.MyNumbersUpdatedDelegate = delegate(ContactManager manager, Exception exception)
			{
				lock (manager.GVNumbers)
				{
					foreach (GoogleVoiceNumber number in manager.GVNumbers)
					{
						dialer.AddFrom(number.Name, number.Number);
					}
				}
				synchronizationContext.Post(delegate(object state) { dialer.SelectFromNumber(lastFromNumber); }, null);
			};
			contactManager.reloadMyNumbers();
			
			// The dialer is not modal: its buttons hide it, and closing the window by its own
			// button places no call.
			bool closed = false;
			dialer.FormClosing += delegate(object sender, FormClosingEventArgs e) { closed = true; };
			dialer.VisibleChanged += delegate(object sender, EventArgs e)
			{
				if (!dialer.Visible && !closed && !dialer.Cancelled)
				{
					placeCall(dialer.To, dialer.From);
				}
			};
			dialer.Show();
		}
		
		protected void placeCall(string to, string from)
		{
			lastFromNumber = from;
			
			ThreadPool.QueueUserWorkItem(delegate(object state)
			                             {
			                             	if (!new GoogleVoiceUtils().Call(to, from))
			                             	{
			                             		synchronizationContext.Post(delegate(object s) { notifyIcon.ShowBalloonTip(5000, "Google Voice", "The call to " + to + " was refused.", ToolTipIcon.Error); }, null);
			                             	}
			                             });
		}
		
		protected void sendText(Contact contact)
		{
			TextMessageForm textMessageForm = new TextMessageForm();
			textMessageForm.ToName = contact.Name;
			textMessageForm.ShowDialog();
			
			if (!textMessageForm.Cancelled && !new GoogleVoiceUtils().SendText(contact.GVNumber.Stripped, textMessageForm.Message))
			{
				MessageBox.Show("The text message to " + contact.Name + " could not be sent.",
				                "Error",
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Error);
			}
		}
		
		protected void dial_Click(object sender, EventArgs e)
		{
			showDialer(null);
		}
		
		protected void settings_Click(object sender, EventArgs e)
		{
			SettingsForm settingsForm = new SettingsForm();
			settingsForm.ShowDialog();
			
			if (!settingsForm.Cancelled)
			{
				userSettings.Save();
				contactManager.reloadContactsAsync();
			}
		}
		
		protected void viewLog_Click(object sender, EventArgs e)
		{
			logForm.Visible = !logForm.Visible;
			userSettings.Save();
		}
		
		protected void logForm_VisibleChanged(object sender, EventArgs e)
		{
			// Kept in the settings here, and saved by the menu item or at exit.
			viewLogItem.Checked = logForm.Visible;
			userSettings.View_Log = logForm.Visible;
		}
		
		protected string clipboardText()
		{
			return (Clipboard.ContainsText() ? Clipboard.GetText() : "");
		}
		
		protected void clipboardTimer_Tick(object sender, EventArgs e)
		{
			string text = clipboardText();
			
			if (text != lastClipboardText)
			{
				lastClipboardText = text;
				
				// Read each time, so a change in the settings applies at once. The dialer's Shown
				// handler puts the number in To.
				if (userSettings.Monitor_Clipboard && Utils.isPhoneNumber(text))
				{
					showDialer(null);
				}
			}
		}
		
		protected void exit_Click(object sender, EventArgs e)
		{
			if (!userSettings.GV_SavePassword)
			{
				userSettings.GV_Password = "";
			}
			userSettings.Save();
			
			log.Debug("Exiting.");
			
			notifyIcon.Visible = false;
			Application.Exit();
		}
	}
}
