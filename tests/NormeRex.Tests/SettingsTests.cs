/*
 * Drives the settings form through the add-in and checks four behaviors: values saved with OK
 * return after StartExcel, an ID that is not a GUID is refused, the connect button reports success
 * or a wrong password, and a server answering with a version line has its message shown and its
 * address opened. Each WhenShown callback is registered before the call that opens the matching
 * window.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests : AddInTest
{
    const string ID = "6f9619ff-8b86-d011-b42d-00c04fc964ff";

    [Fact]
    public void SavedSettingsComeBackWhenTheAddInConnectsAgain()
    {
        WhenShown("NormeRex Settings", form =>
        {
            FormSettings settings = (FormSettings)form;
            settings.UserName = "demo";
            settings.ID = ID;
            settings.Password = "demo123";
            settings.ServiceAddress = ServiceAddress;
            Click(form, "OKbtn");
        });
        AddIn.ShowSetting(Control);
        // StartExcel runs between the two ShowSetting calls, so the second form has to read back
        // what OK stored.
        StartExcel(null);
        string[] shown = null;
        WhenShown("NormeRex Settings", form =>
        {
            FormSettings settings = (FormSettings)form;
            shown = new[] { settings.UserName, settings.ID, settings.Password, settings.ServiceAddress };
            Click(form, "Cancelbtn");
        });
        AddIn.ShowSetting(Control);
        Assert.Equal(new[] { "demo", ID, "demo123", ServiceAddress }, shown);
    }

    [Fact]
    public void AnIdThatIsNoGuidIsRefusedAndTheOldOneComesBack()
    {
        string idAfterOK = null;
        WhenShown("NormeRex Settings", form =>
        {
            FormSettings settings = (FormSettings)form;
            // Registered before OK is clicked, so the error box that OK raises gets closed and the
            // test can continue.
            WhenShown("Incorrect GUID", box => box.Close());
            settings.ID = "not a guid";
            Click(form, "OKbtn");
            idAfterOK = settings.ID;
            Click(form, "Cancelbtn");
        });
        AddIn.ShowSetting(Control);
        // The typed text is not kept; after OK the form holds the text of Guid.Empty.
        Assert.Equal(Guid.Empty.ToString(), idAfterOK);
    }

    [Theory]
    [InlineData("demo123", "Connection successful!", 3)]
    [InlineData("wrong", "Wrong password.", 0)]
    public void ConnectButtonTestsTheAccountAgainstTheService(string password, string status, int assays)
    {
        using (FormSettings form = ShowForm(ServiceAddress, password))
        {
            // Polls until the button is enabled again before reading the status and the item
            // count.
            RunUntil(() => form.Controls["TestConnbtn"].Enabled);
            Assert.Equal(status, form.StatusText);
            Assert.Equal(assays, AddIn.GetItemCount(Control));
        }
    }

    [Fact]
    public void ARefusedVersionShowsTheServersMessageAndOpensItsAddress()
    {
        string data = WriteFile("data.csv", "version,99.0.0.0\n");
        string address = "http://127.0.0.1:" + StartServer(data);
        string opened = FakeBrowser();
        using (FormSettings form = ShowForm(address, "demo123"))
        {
            RunUntil(() => File.Exists(opened));
            Assert.StartsWith("This version of the add-in is too old", form.StatusText);
            // Trim drops surrounding whitespace, so only the address plus a trailing slash is
            // compared.
            Assert.Equal(address + "/", File.ReadAllText(opened).Trim());
        }
    }

    FormSettings ShowForm(string serviceAddress, string password)
    {
        FormSettings form = new FormSettings { UserName = "demo", ID = ID, Password = password, ServiceAddress = serviceAddress };
        form.Show();
        Click(form, "TestConnbtn");
        return form;
    }
}
