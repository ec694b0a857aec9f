/*
 * Edits entries in the shared CurCredentials table, keyed by the names shown in the list box. Load
 * lists Default and each machine's display name. Choosing a name fills the boxes from its entry,
 * Save replaces that entry with the boxes' values, and Remove deletes it. A stored password is
 * never put back into the box; a placeholder stands for it, so saving with the placeholder
 * unchanged keeps the stored encoded password.
 */
namespace RDPManager {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Manage Passwords: the stored user name, password and domain of "Default" and of each
    /// configured machine. The caller saves the credentials file when the form closes.
    /// </summary>
    public class frmPassManage : System.Windows.Forms.Form {
        /// <summary>
        /// Shown in place of a stored password, and Save compares the box against it to tell a kept
        /// password from a new one.
        /// </summary>
        private const string passwordMark = "(Password)";

        private System.Windows.Forms.ListBox lbMachines;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtDomain;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnClose;

        public frmPassManage() {
            this.InitializeComponent();
        }

        private void InitializeComponent() {
            this.lbMachines = new System.Windows.Forms.ListBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtDomain = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.lbMachines.Location = new System.Drawing.Point(12, 12);
            this.lbMachines.Size = new System.Drawing.Size(160, 160);
            this.lbMachines.Name = "lbMachines";
            this.lbMachines.SelectedIndexChanged += new System.EventHandler(this.lbMachines_SelectedIndexChanged);

            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(184, 15);
            this.lblUserName.Text = "User Name:";
            this.txtUserName.Location = new System.Drawing.Point(254, 12);
            this.txtUserName.Size = new System.Drawing.Size(150, 20);
            this.txtUserName.Name = "txtUserName";

            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(184, 41);
            this.lblPassword.Text = "Password:";
            this.txtPassword.Location = new System.Drawing.Point(254, 38);
            this.txtPassword.Size = new System.Drawing.Size(150, 20);
            this.txtPassword.Name = "txtPassword";

            this.lblDomain.AutoSize = true;
            this.lblDomain.Location = new System.Drawing.Point(184, 67);
            this.lblDomain.Text = "Domain:";
            this.txtDomain.Location = new System.Drawing.Point(254, 64);
            this.txtDomain.Size = new System.Drawing.Size(150, 20);
            this.txtDomain.Name = "txtDomain";

            this.btnSave.Location = new System.Drawing.Point(254, 94);
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.Name = "btnSave";
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);

            this.btnRemove.Location = new System.Drawing.Point(329, 94);
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);

            this.btnClose.Location = new System.Drawing.Point(329, 149);
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

            this.ClientSize = new System.Drawing.Size(416, 184);
            this.Controls.Add(this.lbMachines);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.txtDomain);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Name = "frmPassManage";
            this.Text = "Manage Passwords";
            this.Load += new System.EventHandler(this.frmPassManage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void frmPassManage_Load(object sender, EventArgs e) {
            this.txtPassword.UseSystemPasswordChar = !RdpManager.ShowPasswords;

            this.lbMachines.Items.Add("Default");
            foreach (KeyValuePair<int, Machine> KVP in RdpManager.Machines) {
                // Key 0 is left out, and machines that share a display name get one row, since
                // credentials are keyed by that name.
                if (KVP.Key != 0 && !this.lbMachines.Items.Contains(KVP.Value.DisplayName)) {
                    this.lbMachines.Items.Add(KVP.Value.DisplayName);
                }
            }
            // Selecting the first row fires the selection handler, so Default's entry fills the
            // boxes when the form opens.
            this.lbMachines.SelectedIndex = 0;
        }

        private void lbMachines_SelectedIndexChanged(object sender, EventArgs e) {
            Credentials cred;
            // The boxes are cleared first, so a name with no entry shows empty boxes.
            this.txtUserName.Text = "";
            this.txtPassword.Text = "";
            this.txtDomain.Text = "";
            if (this.lbMachines.SelectedItem != null && RdpManager.CurCredentials.TryGetValue((string)this.lbMachines.SelectedItem, out cred)) {
                this.txtUserName.Text = cred.UserName;
                this.txtDomain.Text = cred.Domain;
                if (cred.Password != "") {
                    this.txtPassword.Text = passwordMark;
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e) {
            string name = (string)this.lbMachines.SelectedItem;
            if (name == null) { return; }
            if (this.txtUserName.Text.Trim() == "") {
                MessageBox.Show("Please enter a user name", "RDPManager Passwords", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            Credentials cred = new Credentials();
            cred.UserName = this.txtUserName.Text.Trim();
            cred.Domain = this.txtDomain.Text.Trim();
            // The mark stands for the password already stored, which is kept.
            if (this.txtPassword.Text == passwordMark && RdpManager.CurCredentials.ContainsKey(name)) {
                cred.Password = RdpManager.CurCredentials[name].Password;
            } else {
                // Any other text, an empty box included, is passed to GetEncodedPassword and the
                // result is stored.
                cred.Password = RdpManager.GetEncodedPassword(this.txtPassword.Text);
            }
            RdpManager.CurCredentials[name] = cred;
            // The box shows the mark again, so a second Save keeps what was just stored.
            this.txtPassword.Text = passwordMark;
        }

        private void btnRemove_Click(object sender, EventArgs e) {
            string name = (string)this.lbMachines.SelectedItem;
            // Default is what every other machine falls back to, so it is never removed.
            if (name == null || name == "Default") { return; }
            RdpManager.CurCredentials.Remove(name);
            // Running the handler again clears the boxes, because the name no longer has an entry.
            this.lbMachines_SelectedIndexChanged(sender, e);
        }

        private void btnClose_Click(object sender, EventArgs e) {
            this.Close();
        }
    }
}
