/*
 * Tests the Refresh button against the test server. The status bar names the request while it runs
 * and clears afterwards. The assays fill the dropdown and enable Calculate, and punctuation in an
 * assay name is kept. A chosen assay survives a new start, and an unreachable server gives an
 * error box while the earlier list stays.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class RefreshTests : AddInTest
{
    [Fact]
    public void RefreshFillsTheAssayListAndTheRibbonAsksAgain()
    {
        SaveUser("demo123", ServiceAddress);
        AddIn.Refresh_Click(Control);
        Assert.Equal("Getting assay list from " + ServiceAddress, Excel.StatusBar);
        // The count reaching 3 marks that the server's answer has been handled, so the asserts
        // after it see the new list.
        RunUntil(() => AddIn.GetItemCount(Control) == 3);
        Assert.Equal(false, Excel.StatusBar);
        Assert.Equal(new[] { "Glucose", "Total Cholesterol", "Creatinine" }, Enumerable.Range(0, 3).Select(i => AddIn.GetItemLabel(Control, i)));
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(i => AddIn.GetItemID(Control, i)));
        Assert.Equal(3, ((ComboBox)Excel.Controls.Find("Assaysdd", true)[0]).Items.Count);
        Assert.True(Excel.Controls.Find("Calculatebtn", true)[0].Enabled);
    }

    [Fact]
    public void RefreshKeepsThePunctuationOfAnAssayName()
    {
        // The assay name holds a space, brackets and a percent sign, and the label must show them
        // unchanged.
        string data = WriteFile("data.csv", "version,1.0.0.0\naccount,6f9619ff-8b86-d011-b42d-00c04fc964ff,demo,demo123\nassay,5,HbA1c (%)\n");
        SaveUser("demo123", "http://127.0.0.1:" + StartServer(data));
        AddIn.Refresh_Click(Control);
        RunUntil(() => AddIn.GetItemCount(Control) == 1);
        Assert.Equal("HbA1c (%)", AddIn.GetItemLabel(Control, 0));
    }

    [Fact]
    public void ChoosingAnAssayMakesItTheSelectedOneAfterAStartAgain()
    {
        AddIn.DropDownOnAction(Control, "2", 1);
        // The new Connect and host load user data from the same AppData folder, so the earlier
        // choice must be read back.
        StartExcel(null);
        Assert.Equal(2, AddIn.GetSelectedItemID(Control));
    }

    [Fact]
    public void RefreshWithTheServerStoppedReportsTheErrorAndKeepsTheList()
    {
        Connect.Model.PopulateAssaysList("1,Glucose");
        // FreePort returns a port it has just released, so no server listens there.
        SaveUser("demo123", "http://127.0.0.1:" + FreePort());
        bool reported = false;
        WhenShown("NormeRex", box => { reported = true; box.Close(); });
        AddIn.Refresh_Click(Control);
        RunUntil(() => reported);
        Assert.Equal("Glucose", AddIn.GetItemLabel(Control, 0));
    }
}
