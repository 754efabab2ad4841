/*
 * Keeps the program's contact list, the user's Google Voice numbers and the user's own GV number,
 * each refreshed on thread-pool threads. Each contact load fetches a full list from one source's
 * factory, then, under a lock on the contact list, swaps that source's old entries for the new
 * ones. Callers learn of results only through the delegate properties, which are invoked on the
 * worker thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace GoogleVoice
{
	public class ContactManager
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ContactManager));
		
		/// <summary>
		/// Shared with every background load and handed out live by Contacts; loads add and remove
		/// entries while holding a lock on this list.
		/// </summary>
		protected List<Contact> contacts;
		/// <summary>
		/// Cleared and refilled in place under its own lock, so the list object GVNumbers returns
		/// stays the same across reloads.
		/// </summary>
		protected List<GoogleVoiceNumber> gvNumbers;
		protected string myGVNumber;
		
		protected ContactManagerBeforeUpdateDelegate beforeUpdateDelegate;
		protected ContactManagerAfterUpdateDelegate afterUpdateDelegate;
		
		protected ContactManagerMyNumbersUpdatedDelegate myNumbersDelegate;
		
		protected ContactManagerMyGVNumberDelegate myGVNumberDelegate;
		
		public ContactManager()
		{
			this.contacts = new List<Contact>();
			this.gvNumbers = new List<GoogleVoiceNumber>();
		}
		
		public List<Contact> Contacts
		{
			get { return this.contacts; }
		}
		public List<GoogleVoiceNumber> GVNumbers
		{
			get { return this.gvNumbers; }
		}
		
		public string MyGVNumber
		{
			get { return myGVNumber; }
		}
		
		public ContactManagerAfterUpdateDelegate AfterUpdateDelegate
		{
			get { return this.afterUpdateDelegate; }
			set { this.afterUpdateDelegate = value; }
		}
		public ContactManagerBeforeUpdateDelegate BeforeUpdateDelegate
		{
			get { return this.beforeUpdateDelegate; }
			set { this.beforeUpdateDelegate = value; }
		}
		public ContactManagerMyNumbersUpdatedDelegate MyNumbersUpdatedDelegate
		{
			get { return this.myNumbersDelegate; }
			set { this.myNumbersDelegate = value; }
		}

		public ContactManagerMyGVNumberDelegate MyGVNumberDelegate
		{
			get { return this.myGVNumberDelegate; }
			set { this.myGVNumberDelegate = value; }
		}

		public void reloadContactsAsync()
		{
			// With both sources enabled, two loads run at once; the lock in _reloadContacts keeps
			// their merges from interleaving.
			if (Driver.Instance.UserSettings.Outlook_LoadContacts == true)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(_reloadContacts), "outlook");
				
			}
			if (Driver.Instance.UserSettings.GMail_LoadContacts == true)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(_reloadContacts), "gmail");
			}
		}
		
		protected void _reloadContacts(Object source)
		{
			// Any other state, or a source name outside the two cases, leaves factory null and the
			// call does nothing.
			if (source is string)
			{
				ContactFactory factory = null;
				Type type = null;
				
				switch ((string)source)
				{
					case "outlook":
						factory = new OutlookContactFactory();
						type = typeof(OutlookContact);
						break;
					
					case "gmail":
						factory = new GMailContactFactory();
						type = typeof(GMailContact);
						break;
				}

				if (factory != null && type != null)
				{
					log.Debug("Beginning load of contacts from " + factory.GetType().Name + ".");
				
					try
					{
						List<Contact> contacts = factory.getAllContacts();
					
						log.Debug("Loaded " + contacts.Count + " contacts from " + factory.GetType().Name + ".");
					
					    if (this.beforeUpdateDelegate != null)
						{
							this.beforeUpdateDelegate.Invoke(this);
						}
						
					    lock (this.contacts)
					    {
							List<Contact> removeList = new List<Contact>();
							
						    foreach (Contact c in this.contacts)
						    {
						    	// Drops entries of exactly the loaded type, plus entries of any
						    	// source now switched off in settings; e.g. an Outlook load with
						    	// GMail loading off also removes all GMail contacts.
						    	if ((c.GetType() == type) || (Driver.Instance.UserSettings.GMail_LoadContacts == false && c.GetType() == typeof(GMailContact)) || (Driver.Instance.UserSettings.Outlook_LoadContacts == false && c.GetType() == typeof(OutlookContact)))
						    	{
						    		removeList.Add(c);
						    	}
						    }
							// Removal runs as a second pass because changing a List<T> while
							// enumerating it throws.
							foreach(Contact c in removeList)
						    {
								this.contacts.Remove(c);
						    }

						    this.contacts.AddRange(contacts);
					    }
					    if (this.afterUpdateDelegate != null)
						{
							this.afterUpdateDelegate.Invoke(this, null);
						}
					}
					catch (Exception e)
					{
						// The after-update delegate gets the exception here, while a successful
						// load passes null, so listeners can tell the two apart.
						log.Error("Exception loading contacts from " + source, e);
					
						if (this.afterUpdateDelegate != null)
						{
							afterUpdateDelegate.Invoke(this, e);
						}
					}
				}
			}
		}

		public void reloadMyNumbers()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(_reloadMyNumbers));
		}
		
		protected void _reloadMyNumbers(Object state)
		{
			log.Debug("Beginning load of GV numbers.");
			
			// There is no catch here, so if GetMyNumbers throws, the old numbers stay in place and
			// the delegate is not invoked.
			List<GoogleVoiceNumber> gvNumbers = (new GoogleVoiceUtils()).GetMyNumbers();
			
			lock (this.gvNumbers)
			{
				this.gvNumbers.Clear();
				this.gvNumbers.AddRange(gvNumbers);
			}
			
			log.Debug("Loaded " + gvNumbers.Count + " of my numbers from GoogleVoice");
			
			if (this.myNumbersDelegate != null)
			{
				this.myNumbersDelegate.Invoke(this, null);
			}
		}

		public void getMyGVNumber()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(_getMyGVNumber));
		}
		
		protected void _getMyGVNumber(Object state)
		{
			log.Debug("Beginning to get my GV number.");
			
			// Stored without a lock and may be null; the delegate receives the same value as its
			// third argument.
			myGVNumber = (new GoogleVoiceUtils()).GetMyGVNumber();
			
			if (myGVNumber != null)
			{
				log.Debug("Got my GV number - " + myGVNumber);
			}
			else
			{
				log.Debug("Unable to get my GV number");
			}
			
			if (myGVNumberDelegate != null)
			{
				myGVNumberDelegate.Invoke(this, null, myGVNumber);
			}
		}
	}
}
