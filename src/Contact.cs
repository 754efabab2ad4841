using System.Collections.Generic;

namespace GoogleVoice
{
    /* this interface was added so that we can support retrieving contacts from additional
     * sources (e.g., GoogleContacts, or MS Outlook) */

    /// <summary>
    /// A person with an email address and a phone number
    /// </summary>
    public interface Contact
    {
        /// <summary>
        /// Tracks unsaved edits; implementations decide when it is set and cleared, so callers
        /// should not assume save() resets it.
        /// </summary>
        bool Dirty { get; set; }
        string Name { get; set; }
        PhoneNumber HomeNumber { get; set; }
        PhoneNumber WorkNumber { get; set; }
        PhoneNumber CellNumber { get; set; }
        PhoneNumber GVNumber { get; set; }//the number that Google has assigned to send/receive sms through
        /// <summary>
        /// Returns false rather than throwing when the source rejects the change.
        /// </summary>
        bool save();
        bool delete();
    }

    /// <summary>
    /// creates instances of Contact objects for a particular source, e.g. Outlook, Gmail, etc.
    /// </summary>
    public interface ContactFactory
    {
        /// <summary>
        /// Loads every contact this source holds.
        /// </summary>
        List<Contact> getAllContacts();
        Contact createNew();
    }
}
