using System;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Core;
using NormeRex.Properties;

/// <summary>
/// The COM add-in that Excel creates: it connects the NormeRex model to Excel
/// and hands Excel the NormeRex ribbon, whose callbacks are in <see cref="RibbonNormeRexBase"/>.
/// </summary>
[ComVisible(true)]
public class Connect : RibbonNormeRexBase, IDTExtensibility2, IRibbonExtensibility
{
    static NormeRexModel model;

    /// <summary>
    /// Gets the add-in's model.
    /// </summary>
    public static NormeRexModel Model
    {
        get { return model; }
    }

    public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
    {
        model = new NormeRexModel((Microsoft.Office.Interop.Excel.Application)application);
    }

    public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
    {
    }

    public void OnStartupComplete(ref Array custom)
    {
    }

    public string GetCustomUI(string ribbonID)
    {
        return Resources.NormeRexRibbon;
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public void RibbonLoaded(IRibbonUI ribbon)
    {
        model.Ribbon = ribbon;
    }
}
