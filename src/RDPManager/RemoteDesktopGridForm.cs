/*
 * Lays out each entry as one cell in a near-square grid of remote desktop controls, and starts and
 * ends their sessions from the window's events. Controls are created in list order, so the client
 * at index i belongs to entry i when connecting.
 */
using AxMSTSCLib;

namespace RdpManager
{
    /// <summary>
    /// 九宫格: the entries in a square grid, each cell a remote desktop session titled with the
    /// entry's name. Sessions connect when the window is shown and disconnect when it closes.
    /// </summary>
    public class RemoteDesktopGridForm : Form
    {
        private readonly List<ConnectionInfo> _list;
        private readonly List<AxMsRdpClient9NotSafeForScripting> _clients = new();

        public RemoteDesktopGridForm(List<ConnectionInfo> list)
        {
            _list = list;
            InitializeComponent();
            Shown += (_, _) => ConnectAll();
            FormClosing += (_, _) => DisconnectAll();
        }

        private void InitializeComponent()
        {
            Text = $"🗋 九宫格 — {_list.Count} 台";
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("微软雅黑", 9f);
            BackColor = Color.FromArgb(26, 26, 46);

            // Columns are the ceiling of the square root of the count, so nine give 3 x 3.
            int cols = (int)Math.Ceiling(Math.Sqrt(_list.Count));
            int rows = (int)Math.Ceiling(_list.Count / (double)cols);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = cols, RowCount = rows };
            for (int i = 0; i < cols; i++) table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / cols));
            for (int i = 0; i < rows; i++) table.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / rows));

            for (int i = 0; i < _list.Count; i++)
            {
                var cell = new Panel { Dock = DockStyle.Fill, Margin = new Padding(2), BackColor = Color.Black };
                var rdp = new AxMsRdpClient9NotSafeForScripting { Dock = DockStyle.Fill, ForeColor = Color.White };
                cell.Controls.Add(rdp);
                cell.Controls.Add(new Label { Text = _list[i].TypeIcon + " " + _list[i].Name, Dock = DockStyle.Top, Height = 22,
                    ForeColor = Color.White, BackColor = Color.FromArgb(24, 144, 255), TextAlign = ContentAlignment.MiddleLeft });
                table.Controls.Add(cell, i % cols, i / cols);
                _clients.Add(rdp);
            }
            Controls.Add(table);
        }

        private void ConnectAll()
        {
            for (int i = 0; i < _list.Count; i++)
            {
                var conn = _list[i];
                var rdp = _clients[i];
                rdp.Server = conn.Host;
                rdp.UserName = conn.Username;
                rdp.Domain = conn.Domain;
                rdp.AdvancedSettings9.RDPPort = conn.Port;
                rdp.AdvancedSettings9.ClearTextPassword = conn.GetPlainPassword();
                // A failing connect is swallowed so the remaining cells still connect.
                try { rdp.Connect(); } catch { }
            }
        }

        private void DisconnectAll()
        {
            foreach (var rdp in _clients)
                try { if (rdp.Connected == 1) rdp.Disconnect(); } catch { }
        }
    }
}
