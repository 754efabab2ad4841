/*
 * Supplies in-memory contacts: the contact list is always empty, and createNew returns a fresh
 * BasicContact.
 */
using System.Collections.Generic;

namespace GoogleVoice
{
    public class BasicContactFactory : ContactFactory
    {
        public List<Contact> getAllContacts()
        {
            return new List<Contact>();
        }

        public Contact createNew()
        {
            return new BasicContact();
        }
    }
}
