/*
 * Settings form
 * 
 * This is the place where the users settings are set:
 *   - username
 *   - ID
 *   - password
 *   - service address
 */

using System;
using System.Windows.Forms;
using System.Drawing;
using NormeRex.XMLConfig;
using System.Diagnostics;
using NormeRex.NormeRexWebService;
using NormeRex.Properties;

/// <summary>
/// The NormeRex Settings form.
/// </summary>
public class FormSettings : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private TextBox Usernamebox;
    private TextBox UserIDbox;
    private TextBox ServiceAddressbox;
    private TextBox Passwordbox;
    private Label Userlbl;
    private Label IDlbl;
    private Label Passwordlbl;
    private Label ServiceAddresslbl;
    private Button OKbtn;
    private Button Cancelbtn;
    private Button TestConnbtn;
    private PictureBox Statuspct;
    private Label ConnStatuslbl;
    private Label labelVersion;

    /// <summary>
    /// Set true only when OK is pressed and the ID parses as a GUID; Cancel sets it false.
    /// </summary>
    private bool isOK;
    /// <summary>
    /// ID text captured when the form loads; OK puts it back when the typed ID is not a valid GUID.
    /// </summary>
    private string lastGUID;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initializes the form's components
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
        this.Usernamebox = new System.Windows.Forms.TextBox();
        this.UserIDbox = new System.Windows.Forms.TextBox();
        this.ServiceAddressbox = new System.Windows.Forms.TextBox();
        this.Passwordbox = new System.Windows.Forms.TextBox();
        this.Userlbl = new System.Windows.Forms.Label();
        this.IDlbl = new System.Windows.Forms.Label();
        this.Passwordlbl = new System.Windows.Forms.Label();
        this.ServiceAddresslbl = new System.Windows.Forms.Label();
        this.OKbtn = new System.Windows.Forms.Button();
        this.Cancelbtn = new System.Windows.Forms.Button();
        this.TestConnbtn = new System.Windows.Forms.Button();
        this.Statuspct = new System.Windows.Forms.PictureBox();
        this.ConnStatuslbl = new System.Windows.Forms.Label();
        this.labelVersion = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.Statuspct)).BeginInit();
        this.SuspendLayout();
        // 
        // Usernamebox
        // 
        this.Usernamebox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.Usernamebox.Location = new System.Drawing.Point(103, 10);
        this.Usernamebox.Name = "Usernamebox";
        this.Usernamebox.Size = new System.Drawing.Size(344, 20);
        this.Usernamebox.TabIndex = 1;
        // 
        // UserIDbox
        // 
        this.UserIDbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.UserIDbox.Location = new System.Drawing.Point(103, 38);
        this.UserIDbox.Name = "UserIDbox";
        this.UserIDbox.Size = new System.Drawing.Size(344, 20);
        this.UserIDbox.TabIndex = 2;
        // 
        // ServiceAddressbox
        // 
        this.ServiceAddressbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.ServiceAddressbox.Location = new System.Drawing.Point(103, 90);
        this.ServiceAddressbox.Name = "ServiceAddressbox";
        this.ServiceAddressbox.Size = new System.Drawing.Size(344, 20);
        this.ServiceAddressbox.TabIndex = 4;
        // 
        // Passwordbox
        // 
        this.Passwordbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.Passwordbox.Location = new System.Drawing.Point(103, 64);
        this.Passwordbox.Name = "Passwordbox";
        this.Passwordbox.Size = new System.Drawing.Size(344, 20);
        this.Passwordbox.TabIndex = 3;
        this.Passwordbox.UseSystemPasswordChar = true;
        // 
        // Userlbl
        // 
        this.Userlbl.AutoSize = true;
        this.Userlbl.Location = new System.Drawing.Point(9, 16);
        this.Userlbl.Name = "Userlbl";
        this.Userlbl.Size = new System.Drawing.Size(55, 13);
        this.Userlbl.TabIndex = 1;
        this.Userlbl.Text = "Username";
        // 
        // IDlbl
        // 
        this.IDlbl.AutoSize = true;
        this.IDlbl.Location = new System.Drawing.Point(9, 44);
        this.IDlbl.Name = "IDlbl";
        this.IDlbl.Size = new System.Drawing.Size(18, 13);
        this.IDlbl.TabIndex = 2;
        this.IDlbl.Text = "ID";
        // 
        // Passwordlbl
        // 
        this.Passwordlbl.AutoSize = true;
        this.Passwordlbl.Location = new System.Drawing.Point(9, 70);
        this.Passwordlbl.Name = "Passwordlbl";
        this.Passwordlbl.Size = new System.Drawing.Size(53, 13);
        this.Passwordlbl.TabIndex = 3;
        this.Passwordlbl.Text = "Password";
        // 
        // ServiceAddresslbl
        // 
        this.ServiceAddresslbl.AutoSize = true;
        this.ServiceAddresslbl.Location = new System.Drawing.Point(9, 96);
        this.ServiceAddresslbl.Name = "ServiceAddresslbl";
        this.ServiceAddresslbl.Size = new System.Drawing.Size(84, 13);
        this.ServiceAddresslbl.TabIndex = 4;
        this.ServiceAddresslbl.Text = "Service Address";
        // 
        // OKbtn
        // 
        this.OKbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
        this.OKbtn.Location = new System.Drawing.Point(144, 166);
        this.OKbtn.Name = "OKbtn";
        this.OKbtn.Size = new System.Drawing.Size(80, 23);
        this.OKbtn.TabIndex = 7;
        this.OKbtn.Text = "OK";
        this.OKbtn.UseVisualStyleBackColor = true;
        this.OKbtn.Click += new System.EventHandler(this.OKbtn_Click);
        // 
        // Cancelbtn
        // 
        this.Cancelbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
        this.Cancelbtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Cancelbtn.Location = new System.Drawing.Point(245, 166);
        this.Cancelbtn.Name = "Cancelbtn";
        this.Cancelbtn.Size = new System.Drawing.Size(80, 23);
        this.Cancelbtn.TabIndex = 8;
        this.Cancelbtn.Text = "Cancel";
        this.Cancelbtn.UseVisualStyleBackColor = true;
        this.Cancelbtn.Click += new System.EventHandler(this.Cancelbtn_Click);
        // 
        // TestConnbtn
        // 
        this.TestConnbtn.Location = new System.Drawing.Point(103, 121);
        this.TestConnbtn.Name = "TestConnbtn";
        this.TestConnbtn.Size = new System.Drawing.Size(107, 29);
        this.TestConnbtn.TabIndex = 6;
        this.TestConnbtn.Text = "Connect";
        this.TestConnbtn.UseVisualStyleBackColor = true;
        this.TestConnbtn.Click += new System.EventHandler(this.TestConnbtn_Click);
        // 
        // Statuspct
        // 
        this.Statuspct.Location = new System.Drawing.Point(216, 121);
        this.Statuspct.Name = "Statuspct";
        this.Statuspct.Size = new System.Drawing.Size(32, 29);
        this.Statuspct.TabIndex = 9;
        this.Statuspct.TabStop = false;
        // 
        // ConnStatuslbl
        // 
        this.ConnStatuslbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.ConnStatuslbl.AutoSize = true;
        this.ConnStatuslbl.Location = new System.Drawing.Point(242, 121);
        this.ConnStatuslbl.MaximumSize = new System.Drawing.Size(215, 60);
        this.ConnStatuslbl.Name = "ConnStatuslbl";
        this.ConnStatuslbl.Size = new System.Drawing.Size(65, 13);
        this.ConnStatuslbl.TabIndex = 10;
        this.ConnStatuslbl.Text = "Conn Status";
        // 
        // labelVersion
        // 
        this.labelVersion.AutoSize = true;
        this.labelVersion.Location = new System.Drawing.Point(358, 189);
        this.labelVersion.Name = "labelVersion";
        this.labelVersion.Size = new System.Drawing.Size(94, 13);
        this.labelVersion.TabIndex = 11;
        this.labelVersion.Text = "v999.999.999.999";
        this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // FormSettings
        // 
        this.AllowDrop = true;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
        this.ClientSize = new System.Drawing.Size(464, 202);
        this.Controls.Add(this.labelVersion);
        this.Controls.Add(this.ConnStatuslbl);
        this.Controls.Add(this.Statuspct);
        this.Controls.Add(this.TestConnbtn);
        this.Controls.Add(this.Cancelbtn);
        this.Controls.Add(this.OKbtn);
        this.Controls.Add(this.ServiceAddresslbl);
        this.Controls.Add(this.Passwordlbl);
        this.Controls.Add(this.IDlbl);
        this.Controls.Add(this.Userlbl);
        this.Controls.Add(this.Passwordbox);
        this.Controls.Add(this.ServiceAddressbox);
        this.Controls.Add(this.UserIDbox);
        this.Controls.Add(this.Usernamebox);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(2000, 240);
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(480, 240);
        this.Name = "FormSettings";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "NormeRex Settings";
        this.Load += new System.EventHandler(this.FormSettings_Load);
        ((System.ComponentModel.ISupportInitialize)(this.Statuspct)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// Initializes a new instance of the FormSettings class
    /// </summary>
    public FormSettings()
    {
        // Builds the controls and wires the OK, Cancel, Connect and Load handlers.
        InitializeComponent();
    }

    #region Properties
    /// <summary>
    /// Gets or sets the user's username
    /// </summary>
    public string UserName
    {
        // Reads and writes the text box directly, so a value set before the form is shown appears
        // in it.
        set
        {
            Usernamebox.Text = value;
        }

        get
        {
            return Usernamebox.Text;
        }
    }

    /// <summary>
    /// Gets or sets the user's ID
    /// </summary>
    public string ID
    {
        set
        {
            UserIDbox.Text = value;
        }

        get
        {
            return UserIDbox.Text;
        }
    }

    /// <summary>
    /// Gets or sets the user's password
    /// </summary>
    public string Password
    {
        set
        {
            Passwordbox.Text = value;
        }

        get
        {
            return Passwordbox.Text;
        }
    }

    /// <summary>
    /// Gets or sets the user's service address
    /// </summary>
    public string ServiceAddress
    {
        set
        {
            ServiceAddressbox.Text = value;
        }
        get
        {
            return ServiceAddressbox.Text;
        }
    }

    /// <summary>
    /// Gets whether the user has pressed OK
    /// </summary>
    public bool IsOK
    {
        get
        {
            return isOK;
        }
    }

    /// <summary>
    /// Gets or sets the status picture
    /// </summary>
    public Image StatusPicture
    {
        set
        {
            Statuspct.Image = value;
        }
        get
        {
            return Statuspct.Image;
        }
    }

    /// <summary>
    /// Gets or sets the status text
    /// </summary>
    public string StatusText
    {
        set
        {
            ConnStatuslbl.Text = value;
        }
        get
        {
            return ConnStatuslbl.Text;
        }
    }

    #endregion
    #region Methods

    void Connect()
    {
        ConnStatuslbl.Text = "Attempting connection...";
        ConnStatuslbl.Invalidate();
        Statuspct.Image = Resources.Connect;

        NormeRexServices services = global::Connect.Model.NormeRexServices;
        ServiceAddress = services.ValidateServiceAddress(ServiceAddress);
        TestConnbtn.Enabled = false;
        services.TestClientVersion(ServiceAddress, delegate(bool canUse, string userMessage, string urlToVisit)
        {
            if (canUse)
            {
                // Reached only when the server accepts this client version; the version message is
                // kept and appended to the success text.
                services.GetAssayList(ServiceAddress,
                    ID, UserName, Password, delegate()
                    {
                        ConnStatuslbl.Text = "Connection successful!";
                        if (!string.IsNullOrEmpty(userMessage))
                        {
                            ConnStatuslbl.Text += string.Format(" ({0})", userMessage);
                        }
                        Statuspct.Image = Resources.Ok;
                        TestConnbtn.Enabled = true;
                    },
                    delegate(string error)
                    {
                        ConnStatuslbl.Text = error;
                        Statuspct.Image = Resources.Exclamation;
                        TestConnbtn.Enabled = true;
                    });
            }
            else
            {
                Statuspct.Image = Resources.Exclamation;
                ConnStatuslbl.Text = userMessage;
                TestConnbtn.Enabled = true;
                Uri link;
                // The browser opens only for an absolute http or https URL; any other value is
                // ignored and only the message is shown.
                if (!string.IsNullOrEmpty(urlToVisit)
                    && Uri.TryCreate(urlToVisit, UriKind.Absolute, out link)
                    && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    global::Connect.Model.OpenBrowser(link.AbsoluteUri);
                }
            }
        },
        delegate(string error)
        {
            ConnStatuslbl.Text = error;
            Statuspct.Image = Resources.Exclamation;
            TestConnbtn.Enabled = true;
        });
    }

    #endregion
    #region Events

    private void OKbtn_Click(object sender, EventArgs e)
    {
        try
        {
            // The Guid constructor throws for text that is not a GUID, which skips closing and
            // falls to the catch.
            Guid theguid = new Guid(ID);
            isOK = true;
            Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Incorrect GUID", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Restores the ID shown when the form loaded, discarding the invalid entry.
            ID = lastGUID;
        }
    }

    private void Cancelbtn_Click(object sender, EventArgs e)
    {
        // Cancel's DialogResult is also Cancel; isOK is cleared so an earlier OK on this form is
        // not reported.
        isOK = false;
        Close();
    }

    private void FormSettings_Load(object sender, EventArgs e)
    {
        // Taken at load, so an ID set by the caller before showing the form becomes the fallback
        // for an invalid OK.
        lastGUID = ID;
        ConnStatuslbl.Text = "";
        // Replaces the designer's placeholder version text with the add-in version from
        // Connect.Model.
        labelVersion.Text = string.Format("v{0}",
            global::Connect.Model.Version.ToString());
    }
    #endregion

    private void TestConnbtn_Click(object sender, EventArgs e)
    {
        Connect();
    }

}
