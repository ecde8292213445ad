/*
 * Runs Calculate against the test server with a three-column sheet and the second assay chosen,
 * then checks where the answer lands. With the right password it is a CSV saved under the test's
 * own AppData and opened as the active sheet. With a wrong password an error box appears and no
 * file is written.
 */
using System.IO;
using Xunit;

public class CalculateTests : AddInTest
{
    string ResultFolder
    {
        get { return Path.Combine(AppData, "NormeRex"); }
    }

    void StartWithSheet(string password)
    {
        StartExcel(WriteFile("Sheet.csv", "Sample,A,B\nS1,1,10\nS2,2,x\nS3,6,20\n"));
        SaveUser(password, ServiceAddress);
        Connect.Model.PopulateAssaysList("1,Glucose,2,Total Cholesterol");
        AddIn.DropDownOnAction(Control, "2", 1);
    }

    [Fact]
    public void CalculateSavesTheResultAndOpensIt()
    {
        StartWithSheet("demo123");
        AddIn.Calculate_Click(Control);
        Assert.False(Excel.Controls.Find("Calculatebtn", true)[0].Enabled);
        RunUntil(() => !Connect.Model.Calculating);
        // Column 1 holds no numbers. Column 2 holds 1, 2 and 6, so the count is 3 and the mean is
        // 3. Column 3 holds 10 and 20, with x skipped, so the mean is 15.
        Assert.Equal("Total Cholesterol\nColumn,Count,Mean\n1,0,\n2,3,3\n3,2,15\n",
            File.ReadAllText(Path.Combine(ResultFolder, "NormeRex Result.csv")));
        Assert.Equal("Total Cholesterol", ((object[,])Excel.UsedRange.Value2)[1, 1]);
        Assert.True(Excel.Controls.Find("Calculatebtn", true)[0].Enabled);
        AddIn.Calculate_Click(Control);
        RunUntil(() => !Connect.Model.Calculating);
        // A second result takes a numbered name instead of replacing the first.
        Assert.True(File.Exists(Path.Combine(ResultFolder, "NormeRex Result (1).csv")));
    }

    [Fact]
    public void CalculateWithAWrongPasswordOpensNothing()
    {
        StartWithSheet("wrong");
        bool reported = false;
        WhenShown("NormeRex", box => { reported = true; box.Close(); });
        AddIn.Calculate_Click(Control);
        RunUntil(() => reported && !Connect.Model.Calculating);
        Assert.Empty(Directory.GetFiles(ResultFolder, "NormeRex Result*"));
        Assert.Equal("Sample", ((object[,])Excel.UsedRange.Value2)[1, 1]);
    }
}
