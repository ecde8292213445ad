/*
 * Ribbon callbacks, exposed to COM so Office can call them, that forward button clicks to
 * Connect.Model and feed the assay drop-down from Connect.Model.UserData. The item callbacks index
 * into the same Assays list, so index i gives one assay's label and ID, and the chosen item is
 * stored back as CurrentAssayID.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using NormeRex.Properties;

[ComVisible(true)]
public class RibbonNormeRexBase
{
    #region Callbacks

    public void ShowSetting(IRibbonControl control)
    {
        Connect.Model.ShowSettings();
    }

    public void Refresh_Click(IRibbonControl control)
    {
        Connect.Model.Refresh();
    }

    public void Calculate_Click(IRibbonControl control)
    {
        Connect.Model.Calculate();
    }

    public void Open_Click(IRibbonControl control)
    {
        Connect.Model.OpenBrowser();
    }

    public object GetImage(IRibbonControl control)
    {
        switch (control.Id)
        {
            case "Refreshbtn":
                return Resources.Refresh;
            case "Calculatebtn":
                return Resources.Calculator;
            case "Settingsbtn":
                return Resources.Keys;
            case "Openbtn":
                return Resources.Browser;
            default:
                // A control id other than the four listed buttons throws instead of getting an
                // image.
                throw new ArgumentException("Control ID is not recognised");
        }
    }

    #region DropDown callbacks
    
    /// <summary>
    /// Called by ribbon
    /// </summary>
    public int GetItemCount(IRibbonControl control)
    {
        return Connect.Model.UserData.Assays.Count;
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public string GetItemLabel(IRibbonControl control, int index)
    {
        return Connect.Model.UserData.Assays[index].Name;
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public int GetItemID(IRibbonControl control, int index)
    {
        return Connect.Model.UserData.Assays[index].ID;
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public int GetSelectedItemID(IRibbonControl control)
    {
        return Connect.Model.UserData.CurrentAssayID;
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public void DropDownOnAction(IRibbonControl control, string selectedId, int selectedIndex)
    {
        int id;
        // selectedId is the item's ID as text; a value that is not an integer leaves the current
        // assay unchanged.
        if (int.TryParse(selectedId, out id))
        {
            Connect.Model.UserData.CurrentAssayID = id;
        }
    }

    /// <summary>
    /// Called by ribbon
    /// </summary>
    public bool GetCalculateEnabled(IRibbonControl control)
    {
        // Calculate is enabled only when at least one assay is loaded and no calculation is in
        // progress; for example, three assays during a calculation gives false.
        return (GetItemCount(control) > 0) && !Connect.Model.Calculating;
    }

    #endregion
    #endregion
}
