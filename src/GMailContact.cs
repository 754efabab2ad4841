/*
 * Adapts a Google Contacts entry to the program's Contact type. For an existing entry, load picks
 * one phone number per kind into fields; the four number properties then read those fields and
 * write through them, adding to or removing from the entry's number list. save either updates the
 * entry on the server or, for a new contact, inserts it and rebuilds the fields from the returned
 * entry, and delete removes it. Request failures are logged and reported as false rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using Google.GData.Contacts;
using Google.GData.Client;
using Google.GData.Extensions;
using log4net;

namespace GoogleVoice
{
    public class GMailContact : Contact
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GMailContact));

        /// <summary>
        /// True until the entry has been inserted on the server; it decides whether save inserts or
        /// updates.
        /// </summary>
        protected bool newContact;
        protected bool dirty;
        /// <summary>
        /// The phone fields below point at objects inside this entry's Phonenumbers list, so they
        /// must be refreshed whenever this reference changes.
        /// </summary>
        protected ContactEntry contactEntry;
        /// <summary>
        /// One reference per kind of number, null when the entry holds none of that kind.
        /// </summary>
        protected Google.GData.Extensions.PhoneNumber homePhoneNumber;
        protected Google.GData.Extensions.PhoneNumber workPhoneNumber;
        protected Google.GData.Extensions.PhoneNumber cellPhoneNumber;
        protected Google.GData.Extensions.PhoneNumber gvPhoneNumber;
        public GMailContact(ContactEntry contactEntry)
            : this(contactEntry, false) { }

        /// <summary>
        /// A new contact skips load, since a blank entry has no numbers, and leaves every phone
        /// field null.
        /// </summary>
        public GMailContact(ContactEntry contactEntry, bool newContact)
        {
            this.contactEntry = contactEntry;

            this.newContact = newContact;

            if (!this.newContact)
            {
                load();
            }
        }

        /// <summary>
        /// Takes the first number of each kind in list order; later numbers of the same kind and
        /// numbers of any other kind are ignored but stay in the entry. The 'other' kind is what
        /// this class treats as the GV number. Only fields that are still null get filled.
        /// </summary>
        private void load()
        {
            foreach (Google.GData.Extensions.PhoneNumber number in this.contactEntry.Phonenumbers)
            {
                if ((number.Rel == "http://schemas.google.com/g/2005#home") && this.homePhoneNumber == null)
                {
                    this.homePhoneNumber = number;
                }
                else if ((number.Rel == "http://schemas.google.com/g/2005#work") && this.workPhoneNumber == null)
                {
                    this.workPhoneNumber = number;
                }
                else if ((number.Rel == "http://schemas.google.com/g/2005#mobile") && this.cellPhoneNumber == null)
                {
                    this.cellPhoneNumber = number;
                }
                else if ((number.Rel == "http://schemas.google.com/g/2005#other") && this.gvPhoneNumber == null)
                {
                    this.gvPhoneNumber = number;
                }
            }
        }

        /// <summary>
        /// Stored only; nothing else in this class sets or reads it.
        /// </summary>
        public bool Dirty
        {
            set { this.dirty = value; }
            get { return this.dirty; }
        }

        /// <summary>
        /// The getter falls back to the first e-mail address when the title is missing or empty,
        /// and to null when there is no e-mail either; the setter writes the title text directly.
        /// </summary>
        public string Name
        {
            set { contactEntry.Title.Text = value; }
            get
            {
                if (contactEntry.Title != null && contactEntry.Title.Text != null && contactEntry.Title.Text.Length > 0)
                {
                    return contactEntry.Title.Text;
                }
                else if(contactEntry.Emails.Count > 0)
                {
                    return contactEntry.Emails[0].Address;
                }
                else
                {
                    return null;
                }
                
            }
        }

        public PhoneNumber HomeNumber
        {
            set
            {
                // A null value, or one whose Stripped text is empty, removes the home number from
                // the entry; otherwise the formatted text is written, creating and appending a
                // number of this kind if none exists yet.
                if (value != null && !string.IsNullOrEmpty(value.Stripped))
                {
                    if (homePhoneNumber != null)
                    {
                        homePhoneNumber.Value = value.Formatted;
                    }
                    else
                    {
                        homePhoneNumber = new Google.GData.Extensions.PhoneNumber();
                        homePhoneNumber.Rel = "http://schemas.google.com/g/2005#home";
                        homePhoneNumber.Value = value.Formatted;
                        this.contactEntry.Phonenumbers.Add(homePhoneNumber);
                    }
                }
                else
                {
                    if (homePhoneNumber != null)
                    {
                        this.contactEntry.Phonenumbers.Remove(homePhoneNumber);
                        homePhoneNumber = null;
                    }
                }
            }
            // Builds a fresh PhoneNumber from the stored text, or from empty text, so edits to the
            // returned object do not reach the entry until it is assigned back through the setter.
            get { return new PhoneNumber((homePhoneNumber != null ? homePhoneNumber.Value : "")); }
        }

        /// <summary>
        /// Same rules as HomeNumber, for the work kind.
        /// </summary>
        public PhoneNumber WorkNumber
        {
            set
            {
                if (value != null && !string.IsNullOrEmpty(value.Stripped))
                {
                    if (workPhoneNumber != null)
                    {
                        workPhoneNumber.Value = value.Formatted;
                    }
                    else
                    {
                        workPhoneNumber = new Google.GData.Extensions.PhoneNumber();
                        workPhoneNumber.Rel = "http://schemas.google.com/g/2005#work";
                        workPhoneNumber.Value = value.Formatted;
                        this.contactEntry.Phonenumbers.Add(workPhoneNumber);
                    }
                }
                else
                {
                    if (workPhoneNumber != null)
                    {
                        this.contactEntry.Phonenumbers.Remove(workPhoneNumber);
                        workPhoneNumber = null;
                    }
                }
            }
            get { return new PhoneNumber((workPhoneNumber != null ? workPhoneNumber.Value : "")); }
        }

        /// <summary>
        /// Same rules as HomeNumber, for the mobile kind.
        /// </summary>
        public PhoneNumber CellNumber
        {
            set
            {
                if (value != null && !string.IsNullOrEmpty(value.Stripped))
                {
                    if (cellPhoneNumber != null)
                    {
                        cellPhoneNumber.Value = value.Formatted;
                    }
                    else
                    {
                        cellPhoneNumber = new Google.GData.Extensions.PhoneNumber();
                        cellPhoneNumber.Rel = "http://schemas.google.com/g/2005#mobile";
                        cellPhoneNumber.Value = value.Formatted;
                        this.contactEntry.Phonenumbers.Add(cellPhoneNumber);
                    }
                }
                else
                {
                    if (cellPhoneNumber != null)
                    {
                        this.contactEntry.Phonenumbers.Remove(cellPhoneNumber);
                        cellPhoneNumber = null;
                    }
                }
            }
            get { return new PhoneNumber((cellPhoneNumber != null ? cellPhoneNumber.Value : "")); }
        }

        /// <summary>
        /// Same rules as HomeNumber, stored under the 'other' kind that load also reads back as the
        /// GV number.
        /// </summary>
        public PhoneNumber GVNumber
        {
            set
            {
                if (value != null && !string.IsNullOrEmpty(value.Stripped))
                {
                    if (gvPhoneNumber != null)
                    {
                        gvPhoneNumber.Value = value.Formatted;
                    }
                    else
                    {
                        gvPhoneNumber = new Google.GData.Extensions.PhoneNumber();
                        gvPhoneNumber.Rel = "http://schemas.google.com/g/2005#other";
                        gvPhoneNumber.Value = value.Formatted;
                        this.contactEntry.Phonenumbers.Add(gvPhoneNumber);
                    }
                }
                else
                {
                    if (gvPhoneNumber != null)
                    {
                        this.contactEntry.Phonenumbers.Remove(gvPhoneNumber);
                        gvPhoneNumber = null;
                    }
                }
            }
            get { return new PhoneNumber((gvPhoneNumber != null ? gvPhoneNumber.Value : "")); }
        }

        /// <summary>
        /// Only GDataRequestException is caught; any other exception reaches the caller.
        /// </summary>
        public bool save()
        {
            try
            {
                // An existing entry is sent back through its own Update call.
                if (!newContact)
                {
                    contactEntry.Update();
                }
                else
                {
                    // A new contact is inserted into the default user's contacts feed by a service
                    // logged in with the GMail user settings.
                    ContactsService requestService = new ContactsService("GoogleVoice");
                    requestService.setUserCredentials(Driver.Instance.UserSettings.GMail_UserName, Driver.Instance.UserSettings.GMail_Password);
                    Uri postUri = new Uri(ContactsQuery.CreateContactsUri("default"));
                    // The inserted entry replaces the local one so later updates and deletes use
                    // the server's copy, and the phone fields are taken from it again.
                    contactEntry = requestService.Insert<ContactEntry>(postUri, contactEntry);
                    // load only fills null fields, so without clearing them they would keep
                    // pointing into the discarded local entry.
                    homePhoneNumber = workPhoneNumber = cellPhoneNumber = gvPhoneNumber = null;
                    load();
                    // From here on save updates instead of inserting again.
                    newContact = false;
                }
                return true;
            }
            catch (GDataRequestException e)
            {
                log.Error("Error updating contact: " + e.Message);
                return false;
            }
        }

        public bool delete()
        {
            try
            {
                // As in save, exceptions other than GDataRequestException propagate to the caller.
                contactEntry.Delete();
                return true;
            }
            catch (GDataRequestException e)
            {
                log.Error("Error deleting contact: " + e.Message);
                return false;
            }
        }
    }
}
