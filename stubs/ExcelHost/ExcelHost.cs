// Stand-in for Excel: it loads the NormeRex add-in as Excel does (creates Connect, OnConnection with
// its Application, GetCustomUI, the ribbon's onLoad, OnStartupComplete, OnDisconnection when it closes),
// shows the ribbon's tab from that XML and calls its callbacks, and shows a status bar and the active
// sheet: the CSV file named on its command line, or the last one opened with Workbooks.Open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

public class ExcelWindow : Form, Excel.Application, Excel.Workbooks, Excel.Workbook, Excel.Worksheet, Excel.Range, IRibbonUI
{
    readonly object addIn;
    readonly XElement customUI;
    readonly GroupBox tab = new GroupBox { Dock = DockStyle.Top, Height = 110 };
    readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Fill };
    readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
    readonly StatusStrip statusStrip = new StatusStrip();
    readonly ToolStripStatusLabel status = new ToolStripStatusLabel("Ready");
    object[,] cells = new object[0, 0];

    [STAThread]
    static void Main(string[] args)
    {
        Application.Run(new ExcelWindow(new Connect(), args.Length > 0 ? args[0] : null));
    }

    public ExcelWindow(object addIn, string sheetFile)
    {
        Text = "Excel";
        Size = new Size(900, 500);
        tab.Controls.Add(ribbon);
        statusStrip.Items.Add(status);
        Controls.AddRange(new Control[] { grid, tab, statusStrip });
        if (sheetFile != null) Open(sheetFile);
        this.addIn = addIn;
        Array custom = new object[0];
        ((IDTExtensibility2)addIn).OnConnection(this, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
        customUI = XElement.Parse(((IRibbonExtensibility)addIn).GetCustomUI("Microsoft.Excel.Workbook"));
        Call(customUI, "onLoad", this);
        ShowRibbon();
        ((IDTExtensibility2)addIn).OnStartupComplete(ref custom);
        FormClosed += delegate { ((IDTExtensibility2)addIn).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom); };
    }

    public object StatusBar
    {
        get { return status.Text == "Ready" ? (object)false : status.Text; }
        set { status.Text = false.Equals(value) ? "Ready" : value.ToString(); }
    }

    /// <summary>
    /// The window itself stands for the one workbook, worksheet and range there are, and Open
    /// returns it too instead of a new workbook.
    /// </summary>
    public object ActiveSheet { get { return this; } }

    public Excel.Workbooks Workbooks { get { return this; } }

    public Excel.Range UsedRange { get { return this; } }

    /// <summary>
    /// This is always a 1-based two-dimensional array, 0 by 0 when no sheet is open. Excel instead
    /// gives the bare value for a one-cell used range, which is null on an empty sheet.
    /// </summary>
    public object Value2 { get { return cells; } }

    /// <summary>
    /// Opens a CSV file as the active sheet: numbers as doubles, the rest as text.
    /// </summary>
    public Excel.Workbook Open(string Filename)
    {
        // Lines are split at every comma with no quoting, and empty lines are dropped. Excel's CSV
        // import differs: it honours quoted fields and keeps blank rows.
        List<string[]> rows = File.ReadAllLines(Filename).Where(line => line.Length > 0).Select(line => line.Split(',')).ToList();
        cells = (object[,])Array.CreateInstance(typeof(object), new[] { rows.Count, rows.Select(r => r.Length).DefaultIfEmpty(0).Max() }, new[] { 1, 1 });
        grid.Rows.Clear();
        grid.ColumnCount = cells.GetLength(1);
        for (int row = 0; row < rows.Count; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                double number;
                string text = rows[row][column];
                cells[row + 1, column + 1] = double.TryParse(text, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out number) ? (object)number : text;
            }
            grid.Rows.Add(rows[row]);
        }
        Text = Path.GetFileName(Filename) + " - Excel";
        return this;
    }

    /// <summary>
    /// Shows the tab again, asking the add-in's callbacks anew.
    /// </summary>
    void IRibbonUI.Invalidate()
    {
        // Rebuilds the whole tab at once and calls every callback again. Excel only marks the
        // controls and asks their callbacks when it next shows them.
        if (InvokeRequired) BeginInvoke(new MethodInvoker(ShowRibbon));
        else ShowRibbon();
    }

    void ShowRibbon()
    {
        XElement tabElement = customUI.Descendants().First(e => e.Name.LocalName == "tab");
        tab.Text = (string)tabElement.Attribute("label");
        ribbon.Controls.Clear();
        foreach (XElement element in tabElement.Descendants().Where(e => e.Attribute("id") != null && e.Name.LocalName != "group"))
        {
            RibbonControl control = new RibbonControl((string)element.Attribute("id"));
            if (element.Name.LocalName == "dropDown")
            {
                ComboBox box = new ComboBox { Name = control.Id, DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
                List<string> ids = new List<string>();
                int count = (int)Call(element, "getItemCount", control);
                for (int i = 0; i < count; i++)
                {
                    ids.Add(Convert.ToString(Call(element, "getItemID", control, i)));
                    box.Items.Add(Call(element, "getItemLabel", control, i));
                }
                box.SelectedIndex = ids.IndexOf(Convert.ToString(Call(element, "getSelectedItemID", control)));
                box.SelectionChangeCommitted += delegate { Call(element, "onAction", control, ids[box.SelectedIndex], box.SelectedIndex); };
                ribbon.Controls.Add(new Label { Text = (string)element.Attribute("label"), AutoSize = true });
                ribbon.Controls.Add(box);
            }
            else
            {
                Button button = new Button { Name = control.Id, Text = (string)element.Attribute("label"), Size = new Size(80, 70) };
                button.Image = (Image)Call(element, "getImage", control);
                button.TextImageRelation = TextImageRelation.ImageAboveText;
                button.Enabled = (bool)(Call(element, "getEnabled", control) ?? true);
                button.Click += delegate { Call(element, "onAction", control); };
                ribbon.Controls.Add(button);
            }
        }
    }

    /// <summary>
    /// Calls the add-in's callback that the element's attribute names, if it names one.
    /// </summary>
    object Call(XElement element, string attribute, params object[] args)
    {
        string name = (string)element.Attribute(attribute);
        return name == null ? null : addIn.GetType().GetMethod(name).Invoke(addIn, args);
    }
}

public class RibbonControl : IRibbonControl
{
    public RibbonControl(string id) { Id = id; }

    public string Id { get; private set; }
}
