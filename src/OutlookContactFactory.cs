using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace GoogleVoice
{
    /// <summary>
    /// Builds contacts from Outlook's default contacts folder.
    /// </summary>
    public class OutlookContactFactory : ContactFactory
    {
        /// <summary>
        /// Errors opening the folder are not caught here and reach the caller.
        /// </summary>
        public List<Contact> getAllContacts()
        {
            List<Contact> results = new List<Contact>();
            MAPIFolder folder = new Application().GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            // The folder may also hold distribution lists; only contact items are kept.
            foreach (object item in folder.Items)
            {
                ContactItem contactItem = item as ContactItem;
                if (contactItem != null)
                {
                    results.Add(new OutlookContact(contactItem));
                }
            }
            return results;
        }

        public Contact createNew()
        {
            return new OutlookContact((ContactItem)new Application().CreateItem(OlItemType.olContactItem));
        }
    }
}
