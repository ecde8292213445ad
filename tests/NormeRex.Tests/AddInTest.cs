using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the add-in in the stand-in Excel, with its own ApplicationData folder and the stand-in
/// server running with the sample data.
/// </summary>
public abstract class AddInTest
{
    protected static readonly string ServiceAddress = "http://127.0.0.1:" + StartServer("NormeRexData.csv");
    protected readonly string AppData = Path.Combine(Path.GetTempPath(), "NormeRexTest" + Guid.NewGuid());
    protected readonly RibbonControl Control = new RibbonControl("Assaysdd");
    protected Connect AddIn;
    protected ExcelWindow Excel;

    protected AddInTest()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        StartExcel(null);
    }

    protected void StartExcel(string sheetFile)
    {
        AddIn = new Connect();
        Excel = new ExcelWindow(AddIn, sheetFile);
    }

    protected static int StartServer(string dataFile)
    {
        int port = FreePort();
        NormeRexServer.Start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile));
        return port;
    }

    protected static int FreePort()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    /// <summary>
    /// Puts a browser first on the PATH that writes the address it opens to the file it names.
    /// </summary>
    protected string FakeBrowser()
    {
        string folder = Directory.CreateDirectory(Path.Combine(AppData, "browser")).FullName;
        string script = Path.Combine(folder, "xdg-open");
        File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"$0.opened\"\n");
        Process.Start("chmod", "+x " + script).WaitForExit();
        Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
        return script + ".opened";
    }

    /// <summary>
    /// Writes the text to a file of that name in the test's own folder.
    /// </summary>
    protected string WriteFile(string name, string text)
    {
        string path = Path.Combine(Directory.CreateDirectory(AppData).FullName, name);
        File.WriteAllText(path, text);
        return path;
    }

    protected void SaveUser(string password, string serviceAddress)
    {
        var user = Connect.Model.UserData.User;
        user.GUID = new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff");
        user.Name = "demo";
        user.Password = password;
        user.ServiceAddress = serviceAddress;
        Connect.Model.UserData.Save();
    }

    /// <summary>
    /// Runs the host's message loop until the condition holds.
    /// </summary>
    protected static void RunUntil(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(30);
        while (!condition() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// Does the action to the window with that title once the add-in shows it.
    /// </summary>
    protected static void WhenShown(string title, Action<Form> action)
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += delegate
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
            if (form == null) return;
            timer.Stop();
            action(form);
        };
        timer.Start();
    }

    protected static void Click(Form form, string button)
    {
        ((Button)form.Controls[button]).PerformClick();
    }
}
