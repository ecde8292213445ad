/*
 * Checks three things about the ribbon. Every callback named in the ribbon XML must exist on
 * Connect with the exact parameter types the host passes. Each getImage control must yield an
 * Image, and an unknown id must throw. Calculate must start disabled.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Xunit;

public class LoadTests : AddInTest
{
    [Fact]
    public void RibbonCallbacksExistInTheFormTheHostCallsThemAndGiveImages()
    {
        XElement ui = XElement.Parse(AddIn.GetCustomUI("Microsoft.Excel.Workbook"));
        foreach (XElement element in ui.DescendantsAndSelf())
        {
            foreach (XAttribute callback in element.Attributes().Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")))
            {
                Type[] parameters = { typeof(IRibbonControl) };
                // onLoad gets the ribbon. getItem callbacks other than getItemCount also get the
                // item index. A dropDown's onAction also gets the chosen item's ID and index.
                // Every other callback gets only the control.
                if (callback.Name.LocalName == "onLoad") parameters = new[] { typeof(IRibbonUI) };
                else if (callback.Name.LocalName.StartsWith("getItem") && callback.Name.LocalName != "getItemCount")
                    parameters = new[] { typeof(IRibbonControl), typeof(int) };
                else if (element.Name.LocalName == "dropDown" && callback.Name.LocalName == "onAction")
                    parameters = new[] { typeof(IRibbonControl), typeof(string), typeof(int) };
                // GetMethod with parameter types finds only an exact match, so a callback with
                // another signature fails here.
                Assert.NotNull(typeof(Connect).GetMethod(callback.Value, parameters));
            }
        }
        foreach (XElement element in ui.Descendants().Where(e => e.Attribute("getImage") != null))
        {
            Assert.IsAssignableFrom<Image>(AddIn.GetImage(new RibbonControl((string)element.Attribute("id"))));
        }
        Assert.Throws<ArgumentException>(() => AddIn.GetImage(new RibbonControl("Unknownbtn")));
        Assert.False(Excel.Controls.Find("Calculatebtn", true)[0].Enabled);
    }
}
