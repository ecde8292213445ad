using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using NormeRex.XMLConfig;
using Excel = Microsoft.Office.Interop.Excel;

/// <summary>
/// The add-in's model behind the ribbon: Excel, the user's data and the NormeRex web service.
/// </summary>
public class NormeRexModel
{
    public NormeRexModel(Excel.Application application)
    {
        Application = application;
        NormeRexServices = new NormeRexServices();
        UserData = UserData.Load();
    }

    public Excel.Application Application { get; private set; }

    public Version Version
    {
        get { return typeof(NormeRexModel).Assembly.GetName().Version; }
    }

    public NormeRexServices NormeRexServices { get; private set; }

    public UserData UserData { get; private set; }

    /// <summary>
    /// True while a calculation runs
    /// </summary>
    public bool Calculating { get; private set; }

    /// <summary>
    /// The ribbon that Excel handed to the add-in when it loaded
    /// </summary>
    public IRibbonUI Ribbon { get; set; }

    public void ShowSettings()
    {
        var user = UserData.User;
        using (FormSettings form = new FormSettings())
        {
            form.UserName = user.Name;
            form.ID = user.GUID.ToString();
            form.Password = user.Password;
            form.ServiceAddress = user.ServiceAddress;
            form.ShowDialog();
            if (form.IsOK)
            {
                user.Name = form.UserName;
                user.GUID = new Guid(form.ID);
                user.Password = form.Password;
                user.ServiceAddress = form.ServiceAddress;
                UserData.Save();
            }
        }
    }

    public void Refresh()
    {
        NormeRexServices.GetAssayList(UserData.User, null, ShowError);
    }

    /// <summary>
    /// Keeps the assays of a comma-separated list of IDs and names, and shows them in the ribbon.
    /// </summary>
    public void PopulateAssaysList(string list)
    {
        UserData.Assays = new CSV().ParseString(list);
        UserData.Save();
        InvalidateRibbon();
    }

    /// <summary>
    /// Sends the active sheet's data to the service and opens the result.
    /// </summary>
    public void Calculate()
    {
        SetCalculating(true);
        object[,] cells = (object[,])((Excel.Worksheet)Application.ActiveSheet).UsedRange.Value2;
        StringBuilder data = new StringBuilder();
        for (int row = cells.GetLowerBound(0); row <= cells.GetUpperBound(0); row++)
        {
            for (int column = cells.GetLowerBound(1); column <= cells.GetUpperBound(1); column++)
            {
                if (column > cells.GetLowerBound(1)) data.Append(',');
                data.Append(Convert.ToString(cells[row, column], CultureInfo.InvariantCulture));
            }
            data.AppendLine();
        }
        NormeRexServices.Calculate(UserData.User, UserData.CurrentAssayID, data.ToString(),
            delegate(string resultAddress)
            {
                SetCalculating(false);
                Application.Workbooks.Open(new Downloader().Download(resultAddress));
            },
            delegate(string error)
            {
                SetCalculating(false);
                ShowError(error);
            });
    }

    public void OpenBrowser()
    {
        OpenBrowser(NormeRexServices.ValidateServiceAddress(UserData.User.ServiceAddress));
    }

    /// <summary>
    /// Opens the address in the web browser: through the shell on Windows, and with xdg-open
    /// elsewhere, where Mono's shell opens no addresses.
    /// </summary>
    public void OpenBrowser(string address)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", address);
        else Process.Start(address);
    }

    void SetCalculating(bool calculating)
    {
        Calculating = calculating;
        InvalidateRibbon();
    }

    void InvalidateRibbon()
    {
        if (Ribbon != null) Ribbon.Invalidate();
    }

    static void ShowError(string error)
    {
        MessageBox.Show(error, "NormeRex", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }
}
