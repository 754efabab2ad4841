using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using log4net;

namespace GoogleVoice
{
    /// <summary>
    /// Wraps an Outlook contact item: its home, business and mobile telephone numbers, and its
    /// "other" number used as the GV number, as GMailContact keeps it under the "other" kind.
    /// </summary>
    public class OutlookContact : Contact
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OutlookContact));

        protected bool dirty;
        protected ContactItem contactItem;

        public OutlookContact(ContactItem contactItem)
        {
            this.contactItem = contactItem;
        }

        public bool Dirty
        {
            set { this.dirty = value; }
            get { return this.dirty; }
        }

        public string Name
        {
            set { contactItem.FullName = value; }
            get { return contactItem.FullName; }
        }

        // Each setter writes the formatted number, or clears the field for a null value or one with
        // no digits; each getter returns a new object, as GMailContact's do.
        public PhoneNumber HomeNumber
        {
            set { contactItem.HomeTelephoneNumber = toField(value); }
            get { return new PhoneNumber(contactItem.HomeTelephoneNumber); }
        }

        public PhoneNumber WorkNumber
        {
            set { contactItem.BusinessTelephoneNumber = toField(value); }
            get { return new PhoneNumber(contactItem.BusinessTelephoneNumber); }
        }

        public PhoneNumber CellNumber
        {
            set { contactItem.MobileTelephoneNumber = toField(value); }
            get { return new PhoneNumber(contactItem.MobileTelephoneNumber); }
        }

        public PhoneNumber GVNumber
        {
            set { contactItem.OtherTelephoneNumber = toField(value); }
            get { return new PhoneNumber(contactItem.OtherTelephoneNumber); }
        }

        protected static string toField(PhoneNumber number)
        {
            return (number != null && !string.IsNullOrEmpty(number.Stripped) ? number.Formatted : "");
        }

        /// <summary>
        /// Returns false and logs when Outlook refuses the change.
        /// </summary>
        public bool save()
        {
            try
            {
                contactItem.Save();
                return true;
            }
            catch (COMException e)
            {
                log.Error("Error saving Outlook contact: " + e.Message);
                return false;
            }
        }

        public bool delete()
        {
            try
            {
                contactItem.Delete();
                return true;
            }
            catch (COMException e)
            {
                log.Error("Error deleting Outlook contact: " + e.Message);
                return false;
            }
        }
    }
}
