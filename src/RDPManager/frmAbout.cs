/*
 * An About and maintenance dialog that shows the version and two display limits, opens web pages
 * from its link labels, and exposes tools that act on the static RdpManager state. When the form
 * is shown, About_Shown reads the version string and the RdpManager limits, so Version must be set
 * before the form is displayed. The buttons create a startup shortcut through ShellShortcut,
 * reload the configuration, clear the recent list, write every known machine name into the current
 * user's Terminal Server Client registry key, and open two modal dialogs.
 */
namespace RDPManager {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Summary description for frmAbout.
    /// </summary>
    public class frmAbout : System.Windows.Forms.Form {
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.LinkLabel llblQuasaLix;
        private System.Windows.Forms.LinkLabel llblLorraRel;
        private System.Windows.Forms.Label lblAuthors;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnShortcut;
        private System.Windows.Forms.Label lblShortcut;
        private System.Windows.Forms.LinkLabel linkWebsite;
        /// <summary>
        /// Stays empty until Version is assigned, and About_Shown prefixes it with "Version ", so
        /// an unset value leaves the label reading just "Version ".
        /// </summary>
        private string version = "";
        private string mainWebsite = "http://sourceforge.net/projects/rdpmanager/";
        private string quasaLixSite = "http://www.author-one.example";
        private string lorraRelSite = "http://author-two.example/";
        private System.Windows.Forms.Label lblThanks;
        private System.Windows.Forms.Label lblCody;
        private System.Windows.Forms.Label lblDave;
        private System.Windows.Forms.Label lblPinto;
        private System.Windows.Forms.Label lblRecent;
        private System.Windows.Forms.TextBox txtRecent;
        private System.Windows.Forms.Button btnReloadConfig;
        private System.Windows.Forms.Button btnResetRecent;
        private System.Windows.Forms.Button btnAddtoRegistry;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDisplayMRU;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtMRUs;
        private Button btnShowMach;
        /// <summary>
        /// Non-null only while the modal dialog's ShowDialog call is running; btnShowMach_Click
        /// resets it to null afterwards so the next click builds a fresh dialog.
        /// </summary>
        private dlgShowMachineSettings dlgDispManual;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmAbout() {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// Read only when the Shown event fires, so assigning it after the form is visible does not
        /// update the label.
        /// </summary>
        public string Version {
            get {
                return this.version;
            }
            set {
                this.version = value;
            }
        }
        #endregion


        /// <summary>
        /// Process.Start with a URL string hands it to the shell, which opens it with the default
        /// handler.
        /// </summary>
        private void linkWebsite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // Go to the main RDPManager website page
            Process.Start(this.mainWebsite);
        }

        private void llblQuasaLix_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // go to the first author's website
            Process.Start(this.quasaLixSite);
        }

        private void llblLorraRel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // go to the second author's website
            Process.Start(this.lorraRelSite);
        }

        private void About_Shown(object sender, System.EventArgs e) {

            // Set the version label
            this.lblVersion.Text = "Version " + this.version;

            // show the author's name instead of the site name
            this.llblQuasaLix.AutoSize = true;
            // The link label's designer text is replaced at show time, and AutoSize above lets the
            // label grow to fit the new text.
            this.llblQuasaLix.Text = "Sam Porter";
            // Makes the first ten characters clickable, which is the whole replacement text.
            this.llblQuasaLix.LinkArea = new LinkArea(0, 10);

            // show the author's name instead of the site name
            this.llblLorraRel.AutoSize = true;
            this.llblLorraRel.Text = "Alex Turner";
            this.llblLorraRel.LinkArea = new LinkArea(0, 15);

            // Both text boxes are read-only and are refilled from the static RdpManager limits
            // each time the form is shown.
            this.txtRecent.Text = RdpManager.RecentMaxCount.ToString();
            this.txtMRUs.Text = RdpManager.MUMaxCount.ToString();
        }

        private void btnOK_Click(object sender, System.EventArgs e) {
            this.Close();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit dispose; the base class is
            // disposed in both cases.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblVersion = new System.Windows.Forms.Label();
            this.llblQuasaLix = new System.Windows.Forms.LinkLabel();
            this.llblLorraRel = new System.Windows.Forms.LinkLabel();
            this.lblAuthors = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnShortcut = new System.Windows.Forms.Button();
            this.lblShortcut = new System.Windows.Forms.Label();
            this.linkWebsite = new System.Windows.Forms.LinkLabel();
            this.lblThanks = new System.Windows.Forms.Label();
            this.lblCody = new System.Windows.Forms.Label();
            this.lblDave = new System.Windows.Forms.Label();
            this.lblPinto = new System.Windows.Forms.Label();
            this.lblRecent = new System.Windows.Forms.Label();
            this.txtRecent = new System.Windows.Forms.TextBox();
            this.btnReloadConfig = new System.Windows.Forms.Button();
            this.btnResetRecent = new System.Windows.Forms.Button();
            this.btnAddtoRegistry = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnDisplayMRU = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMRUs = new System.Windows.Forms.TextBox();
            this.btnShowMach = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(20, 29);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(41, 13);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "version";
            // 
            // llblQuasaLix
            // 
            this.llblQuasaLix.AutoSize = true;
            this.llblQuasaLix.Location = new System.Drawing.Point(173, 47);
            this.llblQuasaLix.Name = "llblQuasaLix";
            this.llblQuasaLix.Size = new System.Drawing.Size(55, 13);
            this.llblQuasaLix.TabIndex = 1;
            this.llblQuasaLix.TabStop = true;
            this.llblQuasaLix.Text = "linkLabel1";
            this.llblQuasaLix.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblQuasaLix_LinkClicked);
            // 
            // llblLorraRel
            // 
            this.llblLorraRel.AutoSize = true;
            this.llblLorraRel.Location = new System.Drawing.Point(173, 29);
            this.llblLorraRel.Name = "llblLorraRel";
            this.llblLorraRel.Size = new System.Drawing.Size(55, 13);
            this.llblLorraRel.TabIndex = 2;
            this.llblLorraRel.TabStop = true;
            this.llblLorraRel.Text = "linkLabel2";
            this.llblLorraRel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblLorraRel_LinkClicked);
            // 
            // lblAuthors
            // 
            this.lblAuthors.AutoSize = true;
            this.lblAuthors.Location = new System.Drawing.Point(159, 14);
            this.lblAuthors.Name = "lblAuthors";
            this.lblAuthors.Size = new System.Drawing.Size(46, 13);
            this.lblAuthors.TabIndex = 3;
            this.lblAuthors.Text = "Authors:";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(136, 315);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnShortcut
            // 
            this.btnShortcut.Location = new System.Drawing.Point(23, 84);
            this.btnShortcut.Name = "btnShortcut";
            this.btnShortcut.Size = new System.Drawing.Size(95, 23);
            this.btnShortcut.TabIndex = 0;
            this.btnShortcut.Text = "Shortcut";
            this.btnShortcut.UseVisualStyleBackColor = true;
            this.btnShortcut.Click += new System.EventHandler(this.btnShortcut_Click);
            // 
            // lblShortcut
            // 
            this.lblShortcut.AutoSize = true;
            this.lblShortcut.Location = new System.Drawing.Point(124, 89);
            this.lblShortcut.Name = "lblShortcut";
            this.lblShortcut.Size = new System.Drawing.Size(121, 13);
            this.lblShortcut.TabIndex = 7;
            this.lblShortcut.Text = "Create Startup Shortcut:";
            // 
            // linkWebsite
            // 
            this.linkWebsite.AutoSize = true;
            this.linkWebsite.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkWebsite.Location = new System.Drawing.Point(20, 9);
            this.linkWebsite.Name = "linkWebsite";
            this.linkWebsite.Size = new System.Drawing.Size(106, 20);
            this.linkWebsite.TabIndex = 8;
            this.linkWebsite.TabStop = true;
            this.linkWebsite.Text = "RDPManager";
            this.linkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkWebsite_LinkClicked);
            // 
            // lblThanks
            // 
            this.lblThanks.AutoSize = true;
            this.lblThanks.Location = new System.Drawing.Point(236, 14);
            this.lblThanks.Name = "lblThanks";
            this.lblThanks.Size = new System.Drawing.Size(100, 13);
            this.lblThanks.TabIndex = 9;
            this.lblThanks.Text = "Special Thanks To:";
            // 
            // lblCody
            // 
            this.lblCody.AutoSize = true;
            this.lblCody.Location = new System.Drawing.Point(272, 32);
            this.lblCody.Name = "lblCody";
            this.lblCody.Size = new System.Drawing.Size(66, 13);
            this.lblCody.TabIndex = 10;
            this.lblCody.Text = "Kim Fisher";
            // 
            // lblDave
            // 
            this.lblDave.AutoSize = true;
            this.lblDave.Location = new System.Drawing.Point(272, 48);
            this.lblDave.Name = "lblDave";
            this.lblDave.Size = new System.Drawing.Size(67, 13);
            this.lblDave.TabIndex = 11;
            this.lblDave.Text = "Pat Holden";
            // 
            // lblPinto
            // 
            this.lblPinto.AutoSize = true;
            this.lblPinto.Location = new System.Drawing.Point(272, 64);
            this.lblPinto.Name = "lblPinto";
            this.lblPinto.Size = new System.Drawing.Size(57, 13);
            this.lblPinto.TabIndex = 12;
            this.lblPinto.Text = "Ray Nolan";
            // 
            // lblRecent
            // 
            this.lblRecent.AutoSize = true;
            this.lblRecent.Location = new System.Drawing.Point(124, 253);
            this.lblRecent.Name = "lblRecent";
            this.lblRecent.Size = new System.Drawing.Size(134, 13);
            this.lblRecent.TabIndex = 13;
            this.lblRecent.Text = "Num. of Recent to Display:";
            // 
            // txtRecent
            // 
            this.txtRecent.Location = new System.Drawing.Point(72, 250);
            this.txtRecent.Name = "txtRecent";
            this.txtRecent.ReadOnly = true;
            this.txtRecent.Size = new System.Drawing.Size(46, 20);
            this.txtRecent.TabIndex = 14;
            this.txtRecent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnReloadConfig
            // 
            this.btnReloadConfig.Location = new System.Drawing.Point(23, 113);
            this.btnReloadConfig.Name = "btnReloadConfig";
            this.btnReloadConfig.Size = new System.Drawing.Size(95, 23);
            this.btnReloadConfig.TabIndex = 1;
            this.btnReloadConfig.Text = "Reload Config";
            this.btnReloadConfig.UseVisualStyleBackColor = true;
            this.btnReloadConfig.Click += new System.EventHandler(this.btnReloadConfig_Click);
            // 
            // btnResetRecent
            // 
            this.btnResetRecent.Location = new System.Drawing.Point(23, 141);
            this.btnResetRecent.Name = "btnResetRecent";
            this.btnResetRecent.Size = new System.Drawing.Size(95, 23);
            this.btnResetRecent.TabIndex = 2;
            this.btnResetRecent.Text = "Reset Recent";
            this.btnResetRecent.UseVisualStyleBackColor = true;
            this.btnResetRecent.Click += new System.EventHandler(this.btnResetRecent_Click);
            // 
            // btnAddtoRegistry
            // 
            this.btnAddtoRegistry.Location = new System.Drawing.Point(23, 168);
            this.btnAddtoRegistry.Name = "btnAddtoRegistry";
            this.btnAddtoRegistry.Size = new System.Drawing.Size(95, 23);
            this.btnAddtoRegistry.TabIndex = 3;
            this.btnAddtoRegistry.Text = "Add To Registry";
            this.btnAddtoRegistry.UseVisualStyleBackColor = true;
            this.btnAddtoRegistry.Click += new System.EventHandler(this.btnAddtoRegistry_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(124, 173);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "Add All Servers to Registry";
            // 
            // btnDisplayMRU
            // 
            this.btnDisplayMRU.Location = new System.Drawing.Point(23, 221);
            this.btnDisplayMRU.Name = "btnDisplayMRU";
            this.btnDisplayMRU.Size = new System.Drawing.Size(95, 23);
            this.btnDisplayMRU.TabIndex = 5;
            this.btnDisplayMRU.Text = "Conn. Stats";
            this.btnDisplayMRU.UseVisualStyleBackColor = true;
            this.btnDisplayMRU.Click += new System.EventHandler(this.btnDisplayMRU_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(124, 280);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Num MUs to Display";
            // 
            // txtMRUs
            // 
            this.txtMRUs.Location = new System.Drawing.Point(71, 277);
            this.txtMRUs.Name = "txtMRUs";
            this.txtMRUs.ReadOnly = true;
            this.txtMRUs.Size = new System.Drawing.Size(46, 20);
            this.txtMRUs.TabIndex = 22;
            this.txtMRUs.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnShowMach
            // 
            this.btnShowMach.Location = new System.Drawing.Point(23, 194);
            this.btnShowMach.Name = "btnShowMach";
            this.btnShowMach.Size = new System.Drawing.Size(95, 23);
            this.btnShowMach.TabIndex = 4;
            this.btnShowMach.Text = "Show Machines";
            this.btnShowMach.UseVisualStyleBackColor = true;
            this.btnShowMach.Click += new System.EventHandler(this.btnShowMach_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(124, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(144, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Reloads all configuration files";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(124, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(132, 13);
            this.label4.TabIndex = 25;
            this.label4.Text = "Remove all Recent entries";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(124, 199);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(119, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Show Machine Settings";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(124, 226);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(136, 13);
            this.label6.TabIndex = 27;
            this.label6.Text = "Show Connection Statistics";
            // 
            // frmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 350);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnShowMach);
            this.Controls.Add(this.txtMRUs);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnDisplayMRU);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAddtoRegistry);
            this.Controls.Add(this.btnResetRecent);
            this.Controls.Add(this.btnReloadConfig);
            this.Controls.Add(this.txtRecent);
            this.Controls.Add(this.lblRecent);
            this.Controls.Add(this.lblPinto);
            this.Controls.Add(this.lblDave);
            this.Controls.Add(this.lblCody);
            this.Controls.Add(this.lblThanks);
            this.Controls.Add(this.linkWebsite);
            this.Controls.Add(this.lblShortcut);
            this.Controls.Add(this.btnShortcut);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblAuthors);
            this.Controls.Add(this.llblLorraRel);
            this.Controls.Add(this.llblQuasaLix);
            this.Controls.Add(this.lblVersion);
            this.Name = "frmAbout";
            this.Text = "About";
            this.Shown += new System.EventHandler(this.About_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void btnShortcut_Click(object sender, EventArgs e) {
            try {
                OpenFileDialog dlg = new OpenFileDialog();
                // The start folder is the user profile's Startup folder. If USERPROFILE is unset,
                // the null concatenates as empty and the path becomes a bare relative-looking
                // path.
                dlg.InitialDirectory = Environment.GetEnvironmentVariable("USERPROFILE") + @"\Start Menu\Programs\Startup";
                dlg.FileName = "RdpManager.lnk";

                dlg.AutoUpgradeEnabled = true;
                // The dialog is used to choose where to save, so the named shortcut does not have
                // to exist yet.
                dlg.CheckFileExists = false;
                dlg.DefaultExt = ".lnk";
                // With dereferencing off, picking an existing .lnk returns the shortcut file
                // itself rather than its target.
                dlg.DereferenceLinks = false;
                dlg.RestoreDirectory = true;
                dlg.ValidateNames = true;
                dlg.Multiselect = false;
                dlg.AddExtension = true;
                dlg.Filter = "Shortcuts (*.lnk)|*.lnk";
                dlg.Title = "Locate xml file";
                if (dlg.ShowDialog() != DialogResult.Cancel) {
                    ShellShortcut shortcut = new ShellShortcut(dlg.FileName);
                    shortcut.Description = "Launch RDP Manager";
                    // The executable path is wrapped in quotes so a path containing spaces stays a
                    // single command.
                    shortcut.Path = string.Format("\"{0}\"", Application.ExecutablePath);
                    shortcut.IconPath = Application.ExecutablePath;
                    shortcut.IconIndex = 0;
                    if (MessageBox.Show("Do you want to set the configuration files RDPManager is currently using as arguments?", "RDPManager Start Menu Shortcut", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                        // Arguments are cleared first, then each config file is appended quoted
                        // and followed by a space. For example, a.xml and b.xml give "a.xml"
                        // "b.xml" with a trailing space. Answering No leaves Arguments unset.
                        shortcut.Arguments = "";
                        foreach (string paths in RdpManager.ConfigFiles) {
                            shortcut.Arguments += "\"" + paths + "\" ";
                        }
                    }
                    shortcut.Save();
                    MessageBox.Show("Shortcut Created!", "Shortcut Created", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            } catch (Exception ex) {
                // Any failure from the dialog, the shortcut setup or Save lands here, and the full
                // exception text is shown.
                MessageBox.Show("Could not create shortcut, error: " + ex.ToString(), "Shortcut not created", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnReloadConfig_Click(object sender, EventArgs e) {
            RdpManager.reloadConfig();
        }

        private void btnResetRecent_Click(object sender, EventArgs e) {
            RdpManager.ResetRecent();
            // The reload runs after the reset, so it picks up the state the reset left.
            RdpManager.reloadConfig();
        }

        private void btnAddtoRegistry_Click(object sender, EventArgs e) {
            RegistryKey hkcu = Registry.CurrentUser;
            RegistryKey subkey = null;

            int machinecount = 0;

            if (MessageBox.Show("This will import all the machines RDPManager knows about into the registry, which will suppress the unknown publisher warning dialog box. Continue?", "Import machines into registry", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No) { return; }

            try {
                // The key is opened writable because SetValue is called on it below; if it is
                // absent, it is created.
                subkey = hkcu.OpenSubKey(@"SOFTWARE\Microsoft\Terminal Server Client\LocalDevices", true);
                if (subkey == null) {
                    subkey = hkcu.CreateSubKey(@"SOFTWARE\Microsoft\Terminal Server Client\LocalDevices");
                    if (subkey == null) {
                        MessageBox.Show("Error, could not create terminal services client subkey, null", "Error, could not open subkey", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            } catch (Exception) {
                MessageBox.Show("Error, could not open or create terminal services client subkey", "Error, could not open subkey", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failure opening or creating the key ends the import before any machine is
                // touched.
                return;
            }

            foreach (Machine mach in RdpManager.Machines.Values) {
                // The machine named "Default" is never written to the registry.
                if (mach.MachineName == "Default") { continue; }
                try {
                    // A missing value makes GetValue return null, so the int cast throws and
                    // control moves to the catch, which writes the entry. A value of another type
                    // also throws and is overwritten. Existing int values are left as they are and
                    // are not counted.
                    int val = (int)subkey.GetValue(mach.MachineName);
                } catch (Exception) {
                    try {
                        // Each new entry is a DWORD 0xff named after the machine.
                        subkey.SetValue(mach.MachineName, 0xff, RegistryValueKind.DWord);
                        machinecount++;
                    } catch (Exception e2) {
                        MessageBox.Show(string.Format("Error, could not create reg entry for machine {0}, Error {1} ", mach.MachineName, e2.ToString()), "Error, could not create reg value", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            subkey.Close();
            // The count covers only newly written entries. With three machines of which one
            // already has a value, it reports 2.
            MessageBox.Show(string.Format("Registry import completed, {0} machines imported", machinecount), "Registry Import Done", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void btnDisplayMRU_Click(object sender, EventArgs e) {
            frmDisplayMUs muDlg = new frmDisplayMUs();
            muDlg.ShowDialog();
            // A form shown with ShowDialog is not disposed on close, so it is disposed explicitly
            // here.
            muDlg.Dispose();

        }

        private void btnShowMach_Click(object sender, EventArgs e) {
            if (this.dlgDispManual == null) {
                this.dlgDispManual = new dlgShowMachineSettings();
                this.dlgDispManual.ShowDialog();
                this.dlgDispManual.Dispose();
                this.dlgDispManual = null;
            } else {
                this.dlgDispManual.BringToFront();
            }
        }
    }
}
