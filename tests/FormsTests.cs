/*
 * Drives the WinForms dialogs in-process. Each test finds controls by name, sets them, clicks
 * buttons with PerformClick, and then checks the form's Cancelled and Visible state and the shared
 * UserSettings. The constructor installs a WindowsFormsSynchronizationContext on the test thread
 * before any form is made. The log test attaches LogForm to log4net and pumps messages until a
 * line logged on a pool thread shows up in its text box.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GoogleVoice;
using log4net.Config;
using Xunit;

public class FormsTests
{
    static T Find<T>(Form form, string name) where T : Control
    {
        // Searches nested controls too. The [0] throws if no control has that name.
        return (T)form.Controls.Find(name, true)[0];
    }

    public FormsTests()
    {
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
    }

    [Fact]
    public void SettingsSaveWritesIntoUserSettingsAndCancelLeavesThem()
    {
        // These settings are changed before the form is created, so the form starts from these
        // values.
        UserSettings settings = Driver.Instance.UserSettings;
        settings.GMail_LoadContacts = false;
        settings.SMS_Enable = false;
        settings.Monitor_Clipboard = true;

        SettingsForm form = new SettingsForm();
        form.Show();
        Find<CheckBox>(form, "chkMonitorClipboard").Checked = false;
        Find<CheckBox>(form, "chkLoadOutlook").Checked = true;
        Find<TextBox>(form, "txtSMTPServer").Text = "mail.example.com:2525";
        Find<Button>(form, "btnSave").PerformClick();
        Assert.False(form.Cancelled);
        Assert.False(settings.Monitor_Clipboard);
        Assert.True(settings.Outlook_LoadContacts);
        Assert.Equal("mail.example.com:2525", settings.SMS_SMTPServer);

        form = new SettingsForm();
        form.Show();
        Find<CheckBox>(form, "chkMonitorClipboard").Checked = true;
        Find<Button>(form, "btnCancel").PerformClick();
        Assert.True(form.Cancelled);
        // Cancel left the earlier saved value false, even though its box was ticked.
        Assert.False(settings.Monitor_Clipboard);

        // With the GV credentials ticked the disabled GMail fields are not asked for; a refusal
        // would show a message box, which the timer closes.
        settings.GMail_LoadContacts = settings.GMail_UseGVCredentials = true;
        settings.GMail_UserName = settings.GMail_Password = "";
        // The Forms timer ticks on this thread's message loop, which the modal message box keeps
        // running while PerformClick waits.
        System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 2000, Enabled = true };
        closer.Tick += delegate { foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Error").ToArray()) open.Close(); };
        form = new SettingsForm();
        form.Show();
        Find<Button>(form, "btnSave").PerformClick();
        closer.Dispose();
        // A hidden form means the save went through even though the GMail fields were empty.
        Assert.False(form.Visible);
    }

    [Fact]
    public void TextMessageReadsAsCancelledUnlessSent()
    {
        TextMessageForm form = new TextMessageForm();
        form.Show();
        form.Close();
        Assert.True(form.Cancelled);

        form = new TextMessageForm();
        form.Show();
        // Clicking Send clears Cancelled even with nothing typed.
        Find<Button>(form, "btnSend").PerformClick();
        Assert.False(form.Cancelled);
    }

    [Fact]
    public void DialerCallsOnlyWithToAndFromAndCancelEndsIt()
    {
        DialerForm dialer = new DialerForm();
        dialer.Show();
        dialer.To = "";
        dialer.AddFrom("Home", "+15555550101");
        // The first click has no To number. The second has one, but AddFrom does not select a From
        // number. Both clicks leave the dialer open.
        Find<Button>(dialer, "btnCall").PerformClick();
        Assert.True(dialer.Visible);
        dialer.To = "5555550199";
        Find<Button>(dialer, "btnCall").PerformClick();
        Assert.True(dialer.Visible);

        dialer.SelectFromNumber("+15555550101");
        Find<Button>(dialer, "btnCall").PerformClick();
        Assert.False(dialer.Visible);
        Assert.False(dialer.Cancelled);
        Assert.Equal("+15555550101", dialer.From);

        // The same dialer is shown again. Cancel hides it and sets Cancelled.
        dialer.Show();
        Find<Button>(dialer, "btnCancel").PerformClick();
        Assert.False(dialer.Visible);
        Assert.True(dialer.Cancelled);
    }

    [Fact]
    public void LogFormShowsEventsLoggedOnPoolThreads()
    {
        LogForm logForm = new LogForm();
        // LogForm is itself a log4net appender, so errors from any thread are written to its
        // txtLog.
        BasicConfigurator.Configure(logForm);
        try
        {
            // Nothing listens on a fresh free port, so the check fails and logs its error from a
            // pool thread.
            ThreadPool.QueueUserWorkItem(delegate(object state) { Utils.isValidSMTPServer("127.0.0.1", GoogleVoiceUtilsTests.FreePort()); });
            TextBox text = Find<TextBox>(logForm, "txtLog");
            // Pumps messages for up to 100 × 50 ms, or 5 seconds, so text passed over to the UI
            // thread reaches the box.
            for (int i = 0; i < 100 && !text.Text.Contains("Unable to connect"); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.Contains("ERROR GoogleVoice.Utils - Unable to connect to 127.0.0.1", text.Text);
        }
        finally
        {
            // Detaches the form, so later tests do not log into it.
            log4net.LogManager.ResetConfiguration();
        }
    }
}
