// Stand-in for Google's GData client library and Google's contacts server, which can't be had here.
// It holds only the members that GMailContact and GMailContactFactory call, and keeps the address
// book in the XML file named by the environment variable GDATA_CONTACTS:
//   <contacts user="..." password="...">
//     <entry id="..." title="..."><email address="..."/><phone rel="..." value="..."/></entry>
//   </contacts>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Google.GData.Client
{
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message) : base(message) { }
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }
}

namespace Google.GData.Extensions
{
    public class PhoneNumber
    {
        public string Rel { get; set; }
        public string Value { get; set; }
    }

    public class EMail
    {
        public string Address { get; set; }
    }
}

namespace Google.GData.Contacts
{
    using Google.GData.Client;
    using Google.GData.Extensions;

    public class ContactsQuery
    {
        /// <summary>
        /// This stub gives a made-up path, unlike the real library, which builds the contacts feed
        /// address; Query here ignores the Uri and reads the file named by GDATA_CONTACTS instead.
        /// </summary>
        public static string CreateContactsUri(string user) { return "gdata:contacts/" + user; }

        public Uri Uri { get; set; }
        public int NumberToRetrieve { get; set; }
    }

    public class ContactsFeed
    {
        public List<ContactEntry> Entries { get; set; }
    }

    public class ContactEntry
    {
        internal string id, user, password;

        public ContactEntry()
        {
            Title = new AtomTextConstruct();
            Emails = new List<EMail>();
            Phonenumbers = new List<PhoneNumber>();
        }

        public AtomTextConstruct Title { get; set; }
        public List<EMail> Emails { get; private set; }
        public List<PhoneNumber> Phonenumbers { get; private set; }

        public void Update() { Write(false); }

        public void Delete() { Write(true); }

        private void Write(bool delete)
        {
            XDocument doc = ContactsService.Open(user, password);
            XElement stored = doc.Root.Elements("entry").FirstOrDefault(e => id != null && (string)e.Attribute("id") == id);
            if (stored == null)
            {
                throw new GDataRequestException("Entry not found: " + Title.Text);
            }
            if (delete)
            {
                stored.Remove();
            }
            else
            {
                stored.ReplaceWith(ToElement());
            }
            doc.Save(Environment.GetEnvironmentVariable("GDATA_CONTACTS"));
        }

        internal XElement ToElement()
        {
            return new XElement("entry", new XAttribute("id", id ?? ""), new XAttribute("title", Title.Text ?? ""),
                Emails.Select(m => new XElement("email", new XAttribute("address", m.Address))),
                Phonenumbers.Select(p => new XElement("phone", new XAttribute("rel", p.Rel), new XAttribute("value", p.Value))));
        }

        internal static ContactEntry FromElement(XElement e, string user, string password)
        {
            ContactEntry entry = new ContactEntry { id = (string)e.Attribute("id"), user = user, password = password };
            entry.Title.Text = (string)e.Attribute("title");
            entry.Emails.AddRange(e.Elements("email").Select(m => new EMail { Address = (string)m.Attribute("address") }));
            entry.Phonenumbers.AddRange(e.Elements("phone").Select(p => new PhoneNumber { Rel = (string)p.Attribute("rel"), Value = (string)p.Attribute("value") }));
            return entry;
        }
    }

    public class ContactsService
    {
        private string user, password;

        /// <summary>
        /// The application name is ignored in this stub; the real ContactsService keeps it and
        /// sends it with its requests.
        /// </summary>
        public ContactsService(string applicationName) { }

        public void setUserCredentials(string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        internal static XDocument Open(string user, string password)
        {
            XDocument doc = XDocument.Load(Environment.GetEnvironmentVariable("GDATA_CONTACTS"));
            if (user == null || (string)doc.Root.Attribute("user") != user || (string)doc.Root.Attribute("password") != password)
            {
                throw new GDataRequestException("Invalid credentials");
            }
            return doc;
        }

        public ContactsFeed Query(ContactsQuery query)
        {
            return new ContactsFeed { Entries = Open(user, password).Root.Elements("entry").Take(query.NumberToRetrieve).Select(e => ContactEntry.FromElement(e, user, password)).ToList() };
        }

        public T Insert<T>(Uri uri, T entry) where T : ContactEntry
        {
            XDocument doc = Open(user, password);
            XElement stored = entry.ToElement();
            stored.SetAttributeValue("id", Guid.NewGuid().ToString());
            doc.Root.Add(stored);
            doc.Save(Environment.GetEnvironmentVariable("GDATA_CONTACTS"));
            return (T)ContactEntry.FromElement(stored, user, password);
        }
    }
}
