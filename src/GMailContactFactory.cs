/*
 * Loads every contact from the signed-in user's Google contacts feed, choosing credentials from
 * the user settings, and creates blank Google-backed contacts that are only inserted on their
 * first save.
 */
using System;
using System.Collections.Generic;
using Google.GData.Contacts;
using Google.GData.Client;

namespace GoogleVoice
{
    public class GMailContactFactory : ContactFactory
    {
        /// <summary>
        /// Passed as the number of entries the query asks for; contacts beyond this count are not
        /// returned.
        /// </summary>
        protected int MAX_CONTACTS = 10000;

        public List<Contact> getAllContacts()
        {
            List<Contact> results = new List<Contact>();
            ContactsService requestService = new ContactsService("GoogleVoice");
            bool loginFailed = false;
            // With Google Voice credentials the login is tried first; if it fails no query is made
            // and the method returns an empty list, the same result as an account with no
            // contacts.
            if (Driver.Instance.UserSettings.GMail_UseGVCredentials)
            {
                GoogleVoiceUtils gvLogin = new GoogleVoiceUtils();

                if (gvLogin.login())
                {
                    requestService.setUserCredentials(Driver.Instance.UserSettings.GV_UserName, Driver.Instance.UserSettings.GV_Password);
                }
                else
                {
                    loginFailed = true;
                }
            }
            else
            {
                requestService.setUserCredentials(Driver.Instance.UserSettings.GMail_UserName, Driver.Instance.UserSettings.GMail_Password);
            }

            if (!loginFailed)
            {
                ContactsQuery query = new ContactsQuery();
                query.Uri = new Uri(ContactsQuery.CreateContactsUri("default"));
                query.NumberToRetrieve = MAX_CONTACTS;
                ContactsFeed feed = requestService.Query(query);
                // Each entry is wrapped as an existing contact, so its phone numbers are loaded at
                // once.
                foreach (ContactEntry contactEntry in feed.Entries)
                {
                    results.Add(new GMailContact(contactEntry));
                }
            }
            return results;
        }

        public Contact createNew()
        {
            //need "true" here, otherwise it won't insert the contact to Google
            return new GMailContact(new ContactEntry(), true);
        }
    }
}
