/*
 * Lists machines by connection count, highest first, reading the shared MostUsedMachines counts
 * and the Machines table on each load. Counts whose machine key is no longer configured are
 * skipped.
 */
namespace RDPManager {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Connection statistics: how often each configured machine was connected to, most used first.
    /// </summary>
    public class frmDisplayMUs : System.Windows.Forms.Form {
        private System.Windows.Forms.ListView lvMUs;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnOK;

        public frmDisplayMUs() {
            this.InitializeComponent();
        }

        private void InitializeComponent() {
            this.lvMUs = new System.Windows.Forms.ListView();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.lvMUs.Location = new System.Drawing.Point(12, 12);
            this.lvMUs.Size = new System.Drawing.Size(300, 200);
            this.lvMUs.Name = "lvMUs";
            this.lvMUs.View = System.Windows.Forms.View.Details;
            this.lvMUs.FullRowSelect = true;
            this.lvMUs.Columns.Add("Machine", 200);
            this.lvMUs.Columns.Add("Connections", 90);

            this.btnReset.Location = new System.Drawing.Point(12, 222);
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.Name = "btnReset";
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);

            this.btnOK.Location = new System.Drawing.Point(237, 222);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            this.ClientSize = new System.Drawing.Size(324, 257);
            this.Controls.Add(this.lvMUs);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Name = "frmDisplayMUs";
            this.Text = "Show Connection Statistics";
            this.Load += new System.EventHandler(this.frmDisplayMUs_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void frmDisplayMUs_Load(object sender, EventArgs e) {
            // Clearing first lets the reset handler call this again to refill the list.
            this.lvMUs.Items.Clear();
            // Counts are keyed by machine number, and the row shows that machine's DisplayName.
            foreach (KeyValuePair<int, int> MU in RdpManager.MostUsedMachines.OrderByDescending(MUKey => MUKey.Value)) {
                if (RdpManager.Machines.ContainsKey(MU.Key)) {
                    ListViewItem item = new ListViewItem(RdpManager.Machines[MU.Key].DisplayName);
                    item.SubItems.Add(MU.Value.ToString());
                    this.lvMUs.Items.Add(item);
                }
            }
        }

        private void btnReset_Click(object sender, EventArgs e) {
            // The config is reloaded after the reset, as Reset Recent does.
            RdpManager.ResetMUs();
            RdpManager.reloadConfig();
            // Refilling at once shows the counts as they stand after the reload.
            this.frmDisplayMUs_Load(sender, e);
        }

        private void btnOK_Click(object sender, EventArgs e) {
            this.Close();
        }
    }
}
