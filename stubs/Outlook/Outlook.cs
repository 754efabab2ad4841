// Stand-in for Outlook's interop assembly: Outlook is a host program that can't run here. It holds
// only the members that OutlookContact and OutlookContactFactory call, and keeps the default
// contacts folder in the XML file named by the environment variable OUTLOOK_CONTACTS:
//   <contacts><contact EntryID="..." FullName="..." HomeTelephoneNumber="..." /></contacts>
// Where the variable is unset or the file is missing, opening the folder throws, as it does where
// Outlook is not installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Unlike Outlook, GetNamespace here ignores its type argument.
    /// </summary>
    public enum OlDefaultFolders { olFolderContacts = 10 }

    public enum OlItemType { olContactItem = 2 }

    public class Application
    {
        public NameSpace GetNamespace(string type) { return new NameSpace(); }

        /// <summary>
        /// CreateItem ignores itemType and always returns an empty contact, unlike Outlook, which
        /// creates an item of the requested type.
        /// </summary>
        public object CreateItem(OlItemType itemType) { return new ContactItem(new XElement("contact")); }
    }

    public class NameSpace
    {
        /// <summary>
        /// GetDefaultFolder ignores its argument and always returns the contacts read from the
        /// file, unlike Outlook, which returns the requested default folder.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            MAPIFolder result = new MAPIFolder();
            result.Items.AddRange(ContactItem.Open().Root.Elements("contact").Select(e => new ContactItem(e)));
            return result;
        }
    }

    public class MAPIFolder
    {
        public Items Items { get; } = new Items();
    }

    public class Items : List<object> { }

    public class ContactItem
    {
        private XElement element;

        internal ContactItem(XElement element) { this.element = new XElement(element); }

        public string FullName { get { return Get("FullName"); } set { Set("FullName", value); } }
        public string HomeTelephoneNumber { get { return Get("HomeTelephoneNumber"); } set { Set("HomeTelephoneNumber", value); } }
        public string BusinessTelephoneNumber { get { return Get("BusinessTelephoneNumber"); } set { Set("BusinessTelephoneNumber", value); } }
        public string MobileTelephoneNumber { get { return Get("MobileTelephoneNumber"); } set { Set("MobileTelephoneNumber", value); } }
        public string OtherTelephoneNumber { get { return Get("OtherTelephoneNumber"); } set { Set("OtherTelephoneNumber", value); } }

        private string Get(string name) { return (string)element.Attribute(name) ?? ""; }

        private void Set(string name, string value) { element.SetAttributeValue(name, string.IsNullOrEmpty(value) ? null : value); }

        internal static XDocument Open()
        {
            string path = Environment.GetEnvironmentVariable("OUTLOOK_CONTACTS");
            if (path == null || !File.Exists(path))
            {
                throw new COMException("Outlook's contacts folder could not be opened");
            }
            return XDocument.Load(path);
        }

        public void Save()
        {
            XDocument doc = Open();
            if (element.Attribute("EntryID") == null)
            {
                element.SetAttributeValue("EntryID", Guid.NewGuid().ToString());
                doc.Root.Add(new XElement(element));
            }
            else
            {
                Stored(doc).ReplaceWith(new XElement(element));
            }
            doc.Save(Environment.GetEnvironmentVariable("OUTLOOK_CONTACTS"));
        }

        public void Delete()
        {
            XDocument doc = Open();
            Stored(doc).Remove();
            doc.Save(Environment.GetEnvironmentVariable("OUTLOOK_CONTACTS"));
        }

        private XElement Stored(XDocument doc)
        {
            XElement stored = doc.Root.Elements("contact").FirstOrDefault(e => (string)e.Attribute("EntryID") == (string)element.Attribute("EntryID"));
            if (stored == null)
            {
                throw new COMException("The item has been moved or deleted");
            }
            return stored;
        }
    }
}
