/*
 * Shows the running and newer version numbers and the download address, then opens that address
 * when the link is clicked. The caller sets OldVer, NewVer and DownloadURL after construction. The
 * texts are built in the Shown handler, so the values set before the form is shown are the ones
 * that appear.
 */
namespace RDPManager {
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Tells that a newer version is out, with a link to its download.
    /// </summary>
    public class frmVersionChk : System.Windows.Forms.Form {
        private System.Windows.Forms.Label lblVersions;
        private System.Windows.Forms.LinkLabel llblDownload;
        private System.Windows.Forms.Button btnOK;
        private string oldVer = "";
        private string newVer = "";
        private string downloadURL = "";

        public frmVersionChk() {
            this.InitializeComponent();
        }

        #region Properties
        public string OldVer {
            get { return this.oldVer; }
            set { this.oldVer = value; }
        }
        public string NewVer {
            get { return this.newVer; }
            set { this.newVer = value; }
        }
        public string DownloadURL {
            get { return this.downloadURL; }
            set { this.downloadURL = value; }
        }
        #endregion

        private void InitializeComponent() {
            this.lblVersions = new System.Windows.Forms.Label();
            this.llblDownload = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.lblVersions.AutoSize = true;
            this.lblVersions.Location = new System.Drawing.Point(12, 12);
            this.lblVersions.Name = "lblVersions";

            this.llblDownload.AutoSize = true;
            this.llblDownload.Location = new System.Drawing.Point(12, 84);
            this.llblDownload.Name = "llblDownload";
            this.llblDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblDownload_LinkClicked);

            this.btnOK.Location = new System.Drawing.Point(140, 112);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            this.ClientSize = new System.Drawing.Size(360, 147);
            this.Controls.Add(this.lblVersions);
            this.Controls.Add(this.llblDownload);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Name = "frmVersionChk";
            this.Text = "RDPManager Update";
            this.Shown += new System.EventHandler(this.frmVersionChk_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void frmVersionChk_Shown(object sender, EventArgs e) {
            this.lblVersions.Text = "A new version of RDPManager is available.\n\nYour version: " + this.oldVer + "\nNew version: " + this.newVer;
            this.llblDownload.Text = this.downloadURL;
        }

        private void llblDownload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // Process.Start is given the stored address, not the link label's text.
            Process.Start(this.downloadURL);
        }

        private void btnOK_Click(object sender, EventArgs e) {
            this.Close();
        }
    }
}
