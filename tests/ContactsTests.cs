/*
 * Tests the contact classes against two file-backed stores: the GData store named by
 * GDATA_CONTACTS and the Outlook stub named by OUTLOOK_CONTACTS. It also checks how PhoneNumber
 * formats numbers. Every test writes a fresh temp file and points the variable at it. All tests
 * share Driver.Instance.UserSettings and the process environment, so the assembly attribute turns
 * off parallel runs; a test that ran alongside another could find its settings or store path
 * replaced. Contacts are loaded through the factories directly, or through ContactManager, whose
 * reload finishes on another thread and reports to AfterUpdateDelegate.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using GoogleVoice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ContactsTests
{
    /// <summary>
    /// GData rel value for a home phone. Both phones written by GData() use it, so the one entry
    /// holds two home numbers.
    /// </summary>
    const string Home = "http://schemas.google.com/g/2005#home";

    /// <summary>
    /// Returns the path so a test can read back what save and delete wrote into the file.
    /// </summary>
    static string WriteFile(string variable, string xml)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, xml);
        Environment.SetEnvironmentVariable(variable, path);
        return path;
    }

    /// <summary>
    /// The GMail user and password set here match the user and password attributes written into the
    /// file. The entry's title is empty, which the load test relies on when the name falls back to
    /// the email address.
    /// </summary>
    static string GData()
    {
        Driver.Instance.UserSettings.GMail_UseGVCredentials = false;
        Driver.Instance.UserSettings.GMail_UserName = "me";
        Driver.Instance.UserSettings.GMail_Password = "pw";
        return WriteFile("GDATA_CONTACTS", "<contacts user='me' password='pw'><entry id='1' title=''><email address='ann@example.com'/>"
            + "<phone rel='" + Home + "' value='555-555-0101'/><phone rel='" + Home + "' value='555-555-0102'/></entry></contacts>");
    }

    [Fact]
    public void PhoneNumberFormatsAsTheContactsUseIt()
    {
        // Trace: "+1 555.123.4567 x12" loses the leading country 1 and the extension and formats
        // as ten digits, while Stripped in the next line keeps the 1. A number with fewer than ten
        // digits, such as "12345", is left unchanged.
        Assert.Equal("(555) 123-4567", new PhoneNumber("+1 555.123.4567 x12").Formatted);
        Assert.Equal("15551234567", new PhoneNumber("1 (555) 123-4567").Stripped);
        Assert.Equal("", new PhoneNumber(null).ToString());
        Assert.Equal("12345", new PhoneNumber("12345").Formatted);
    }

    [Fact]
    public void GMailContactLoadsTheFirstNumberOfEachKindAndSavesChanges()
    {
        string path = GData();
        // Only the first of the two home numbers is loaded.
        Contact contact = new GMailContactFactory().getAllContacts().Single();
        Assert.Equal("ann@example.com", contact.Name);
        Assert.Equal("(555) 555-0101", contact.HomeNumber.Formatted);

        contact.CellNumber = new PhoneNumber("5555550103");
        contact.HomeNumber = new PhoneNumber("");
        Assert.True(contact.save());
        // After the save, the file holds the second home number, which was never loaded, followed
        // by the new cell number in formatted form. Clearing HomeNumber removed only the first
        // home phone.
        string[] values = XDocument.Load(path).Descendants("phone").Select(p => (string)p.Attribute("value")).ToArray();
        Assert.Equal(new[] { "555-555-0102", "(555) 555-0103" }, values);
    }

    [Fact]
    public void NewGMailContactIsInsertedThenUpdatedThenDeleted()
    {
        string path = GData();
        // The first save inserts the new contact. The second save updates that same entry, so the
        // Single lookup below finds exactly one "Bea".
        Contact contact = new GMailContactFactory().createNew();
        contact.Name = "Bea";
        contact.WorkNumber = new PhoneNumber("5555550104");
        Assert.True(contact.save());
        contact.WorkNumber = new PhoneNumber("5555550105");
        Assert.True(contact.save());
        XElement stored = XDocument.Load(path).Root.Elements("entry").Single(e => (string)e.Attribute("title") == "Bea");
        Assert.Equal("(555) 555-0105", (string)stored.Element("phone").Attribute("value"));

        Assert.True(contact.delete());
        Assert.Single(XDocument.Load(path).Root.Elements("entry"));
        // A second delete of the same contact reports false instead of throwing.
        Assert.False(contact.delete());
    }

    [Fact]
    public void GMailSaveRefusedByTheStoreReturnsFalse()
    {
        GData();
        Contact contact = new GMailContactFactory().createNew();
        // The password is changed after the factory is made, so the store refuses the save, and
        // save returns false rather than throwing.
        Driver.Instance.UserSettings.GMail_Password = "wrong";
        Assert.False(contact.save());
    }

    /// <summary>
    /// Waits up to 10 seconds for the asynchronous reload to call AfterUpdateDelegate. Returns the
    /// exception it was given, which is null on success.
    /// </summary>
    static Exception Reload(ContactManager manager)
    {
        Exception result = null;
        ManualResetEvent done = new ManualResetEvent(false);
        manager.AfterUpdateDelegate = delegate(ContactManager m, Exception e) { result = e; done.Set(); };
        manager.reloadContactsAsync();
        Assert.True(done.WaitOne(10000));
        return result;
    }

    [Fact]
    public void OutlookContactsLoadThroughContactManagerAndDropWhenSwitchedOff()
    {
        // The GMail store is prepared here as well, because the second reload switches to it.
        GData();
        WriteFile("OUTLOOK_CONTACTS", "<contacts><contact EntryID='1' FullName='Cy' MobileTelephoneNumber='5555550106'/></contacts>");
        Driver.Instance.UserSettings.Outlook_LoadContacts = true;
        Driver.Instance.UserSettings.GMail_LoadContacts = false;
        ContactManager manager = new ContactManager();
        Assert.Null(Reload(manager));
        Contact contact = manager.Contacts.Single();
        Assert.IsType<OutlookContact>(contact);
        Assert.Equal("(555) 555-0106", contact.CellNumber.Formatted);

        // After the sources are swapped, the reload replaces the Outlook contact instead of adding
        // to it, so Single still holds.
        Driver.Instance.UserSettings.Outlook_LoadContacts = false;
        Driver.Instance.UserSettings.GMail_LoadContacts = true;
        Assert.Null(Reload(manager));
        Assert.IsType<GMailContact>(manager.Contacts.Single());
    }

    [Fact]
    public void OutlookContactsSaveAndDeleteThroughTheFile()
    {
        string path = WriteFile("OUTLOOK_CONTACTS", "<contacts><contact EntryID='1' FullName='Cy' HomeTelephoneNumber='5555550107'/></contacts>");
        OutlookContactFactory factory = new OutlookContactFactory();
        Contact contact = factory.getAllContacts().Single();
        // GVNumber is kept in OtherTelephoneNumber, and setting HomeNumber to null removes its
        // attribute entirely, as asserted below.
        contact.GVNumber = new PhoneNumber("555 555 0108");
        contact.HomeNumber = null;
        Assert.True(contact.save());
        // A new contact is appended after the existing one, so it is stored[1].
        Contact created = factory.createNew();
        created.Name = "Di";
        Assert.True(created.save());
        XElement[] stored = XDocument.Load(path).Root.Elements("contact").ToArray();
        Assert.Equal("(555) 555-0108", (string)stored[0].Attribute("OtherTelephoneNumber"));
        Assert.Null(stored[0].Attribute("HomeTelephoneNumber"));
        Assert.Equal("Di", (string)stored[1].Attribute("FullName"));

        Assert.True(contact.delete());
        // The stub throws COMException for an EntryID that is no longer in the file, and delete
        // reports this as false.
        Assert.False(contact.delete());
        Assert.Equal("Di", (string)XDocument.Load(path).Root.Element("contact").Attribute("FullName"));
    }

    [Fact]
    public void MissingOutlookFolderReachesAfterUpdateDelegate()
    {
        // Nothing exists at this path, so opening the stub folder throws. The exception is
        // expected to reach AfterUpdateDelegate rather than escape reloadContactsAsync.
        Environment.SetEnvironmentVariable("OUTLOOK_CONTACTS", Path.Combine(Path.GetTempPath(), "missing.xml"));
        Driver.Instance.UserSettings.Outlook_LoadContacts = true;
        Driver.Instance.UserSettings.GMail_LoadContacts = false;
        Assert.NotNull(Reload(new ContactManager()));
    }
}
