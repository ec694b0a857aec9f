/*
 * Collects one connection's fields in a fixed dialog, checks them on OK and writes them into an
 * entry. The constructor keeps the entry, builds the rows, then copies the entry's values into the
 * boxes and leaves the password box empty. Confirm refuses a blank name or host or a bad port,
 * then fills the entry, sets Result and closes with OK. Cancel closes through the button's
 * DialogResult and leaves Result null.
 */
namespace RdpManager
{
    /// <summary>
    /// Adds or edits one connection. An existing entry is changed in place and is the Result; null
    /// makes a new entry. A blank password keeps the stored one.
    /// </summary>
    public class ConnectionEditForm : Form
    {
        private readonly ConnectionInfo? _conn;
        private TextBox _txtName = null!, _txtHost = null!, _txtPort = null!, _txtUser = null!, _txtPassword = null!,
            _txtDomain = null!, _txtGroup = null!, _txtMAC = null!, _txtDesc = null!;
        private ComboBox _cbType = null!;

        public ConnectionInfo Result { get; private set; } = null!;

        public ConnectionEditForm(ConnectionInfo? conn)
        {
            _conn = conn;
            InitializeComponent();
            if (conn == null) return;
            _txtName.Text = conn.Name;
            _cbType.SelectedItem = conn.ConnectionType;
            _txtHost.Text = conn.Host;
            _txtPort.Text = conn.Port.ToString();
            _txtUser.Text = conn.Username;
            _txtDomain.Text = conn.Domain;
            _txtGroup.Text = conn.Group;
            _txtMAC.Text = conn.MAC;
            _txtDesc.Text = conn.Desc;
        }

        private void InitializeComponent()
        {
            Text = _conn == null ? "➕ 添加连接" : "✏️ 编辑连接";
            ClientSize = new Size(380, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Font = new Font("微软雅黑", 9.5F);

            _cbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            _cbType.Items.AddRange(new object[] { "RDP", "SSH" });
            _cbType.SelectedIndex = 0;
            var fields = new (string label, Control box)[]
            {
                ("名称", _txtName = new TextBox()),
                ("类型", _cbType),
                ("主机", _txtHost = new TextBox()),
                ("端口", _txtPort = new TextBox { Text = "3389" }),
                ("用户名", _txtUser = new TextBox()),
                ("密码", _txtPassword = new TextBox { UseSystemPasswordChar = true }),
                ("域", _txtDomain = new TextBox()),
                ("分组", _txtGroup = new TextBox()),
                ("MAC", _txtMAC = new TextBox()),
                ("备注", _txtDesc = new TextBox()),
            };
            int y = 12;
            foreach (var (label, box) in fields)
            {
                Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
                box.Location = new Point(90, y);
                box.Width = 270;
                Controls.Add(box);
                y += 32;
            }
            if (_conn != null && _conn.HasPassword)
                Controls.Add(new Label { Text = "留空则保留原密码", ForeColor = Color.Gray, Location = new Point(90, y), AutoSize = true });

            var btnOK = new Button { Text = "确定", Location = new Point(200, y + 28), Size = new Size(75, 30) };
            btnOK.Click += (_, _) => Confirm();
            var btnCancel = new Button { Text = "取消", Location = new Point(285, y + 28), Size = new Size(75, 30), DialogResult = DialogResult.Cancel };
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void Confirm()
        {
            if (string.IsNullOrWhiteSpace(_txtName.Text)) { Refuse("名称不能为空", _txtName); return; }
            if (string.IsNullOrWhiteSpace(_txtHost.Text)) { Refuse("主机不能为空", _txtHost); return; }
            // The port is trimmed before parsing, so " 8080 " passes, while "0", "70000" or
            // letters are refused and focus goes back to the box.
            if (!int.TryParse(_txtPort.Text.Trim(), out var port) || port < 1 || port > 65535)
            { Refuse("端口必须是 1-65535 之间的数字", _txtPort); return; }

            // Only a new entry gets CreatedAt, so editing keeps the first creation time while
            // UpdatedAt moves on.
            var c = _conn ?? new ConnectionInfo { CreatedAt = DateTime.Now };
            c.Name = _txtName.Text.Trim();
            c.ConnectionType = _cbType.SelectedItem?.ToString() ?? "RDP";
            c.Host = _txtHost.Text.Trim();
            c.Port = port;
            c.Username = _txtUser.Text.Trim();
            // A blank box keeps the stored password; a typed one is encrypted when the list is saved.
            if (_txtPassword.Text != "") c.Password = _txtPassword.Text;
            c.Domain = _txtDomain.Text.Trim();
            c.Group = _txtGroup.Text.Trim();
            c.MAC = _txtMAC.Text.Trim();
            c.Desc = _txtDesc.Text.Trim();
            c.UpdatedAt = DateTime.Now;
            Result = c;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Refuse(string msg, Control box)
        {
            MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            box.Focus();
        }
    }
}
