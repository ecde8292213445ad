// Stand-in for Office's own assemblies (office.dll, Extensibility.dll and the Excel interop):
// only the types and members that the add-in and the stand-in Excel call.
using System;

namespace Microsoft.Office.Core
{
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}

namespace Extensibility
{
    /// <summary>
    /// Only the startup mode is declared here, while the Extensibility enum also has
    /// ext_cm_AfterStartup, ext_cm_External and others.
    /// </summary>
    public enum ext_ConnectMode { ext_cm_Startup = 1 }

    public enum ext_DisconnectMode { ext_dm_HostShutdown = 0 }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnStartupComplete(ref Array custom);
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        object StatusBar { get; set; }
        object ActiveSheet { get; }
        Workbooks Workbooks { get; }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename);
    }

    public interface Workbook
    {
    }

    public interface Worksheet
    {
        Range UsedRange { get; }
    }

    public interface Range
    {
        object Value2 { get; }
    }
}
