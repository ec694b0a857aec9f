/*
 * Main window of a connection manager that holds RDP and SSH entries, filters them by group, and
 * lets the user add, edit, delete, check reachability, connect, send Wake-on-LAN, import and
 * export. The constructor builds every control and then loads the configuration, which fills the
 * group box and the grid. Every change goes to the shared _config list, is written with Save, and
 * is followed by RefreshGroups and RefreshGrid, so both views are rebuilt from that list. Each
 * grid row carries its ConnectionInfo in Tag. Most batch actions use the checked rows, else the
 * highlighted rows, else the whole filtered list.
 */
using System.Net.Sockets;
using System.Text.Json;

namespace RdpManager
{
    public class MainForm : Form
    {
        private DataGridView _dgv = null!;
        private ComboBox _cbGroup = null!;
        private Label _lblStatus = null!;
        private CheckBox _chkSelectAll = null!;
        private Button _btnToggleView = null!;
        private System.Windows.Forms.Timer _autoTimer = null!;
        private CheckBox _chkAutoDetect = null!;
        private NumericUpDown _numAutoMinutes = null!;
        private ProgressBar _progressBar = null!;
        /// <summary>
        /// Connections in this object are the single source that every view is rebuilt from. It is
        /// not null once LoadData returns, because a load failure ends the process.
        /// </summary>
        private ConfigData _config = null!;
        /// <summary>
        /// Entries shown under the current group filter, rebuilt by RefreshGrid. Batch actions fall
        /// back to this list when nothing is checked or highlighted.
        /// </summary>
        private List<ConnectionInfo> _displayList = new();
        /// <summary>
        /// An empty string means no filter, which is the state when the first combo item, the
        /// all-groups entry, is chosen.
        /// </summary>
        private string _currentGroup = "";
        private Button _btnCheck = null!;
        private Button _btnConnect = null!;
        private Button _btnWOL = null!;
        private Button _btnAdd = null!;
        private Button _btnEdit = null!;
        private Button _btnDelete = null!;
        private Button _btnExport = null!;
        private Button _btnImport = null!;
        private Panel _toolPanel = null!;
        /// <summary>
        /// Menu from the last right click, kept so it can be disposed when the next one is built.
        /// </summary>
        private ContextMenuStrip? _rowMenu;

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        public MainForm()
        {
            // The controls must exist before LoadData runs, because LoadData fills _cbGroup and
            // _dgv.
            InitializeComponent();
            LoadData();
            // Any exception from this native call is swallowed and its return code is ignored, so
            // it never stops the form from opening.
            try { int dark = 2; DwmSetWindowAttribute(Handle, 33, ref dark, 4); } catch { }
        }

        /// <summary>
        /// Toolbar controls are placed by hand from left to right, each at y = 8 with height 32.
        /// Each x is the previous x plus the previous width plus 4, so Add (width 75) sits at 8 and
        /// Edit at 87. The timer interval is minutes × 60 × 1000, so the default 5 gives 300,000,
        /// and the 1–60 range stays well within int. Only the checkbox column may enter edit mode.
        /// A click there flips the value and calls EndEdit, so GetSelected sees the change at once.
        /// The grid is added first so it fills whatever space the docked bars leave.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "批量远程管理工具 v1.5 — 北辰软件 出品必属精品！";
            Size = new Size(1200, 750);
            MinimumSize = new Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("微软雅黑", 10F);
            BackColor = Color.FromArgb(240, 242, 245);

            _toolPanel = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = Color.FromArgb(26, 26, 46),
                Padding = new Padding(8, 0, 8, 0) };

            _btnAdd = MakeBtn("➕ 添加", 75);
            _btnAdd.Click += (_, _) => ShowEditForm(null);
            _btnEdit = MakeBtn("✏️ 编辑", 75);
            _btnEdit.Click += (_, _) => EditSelected();
            _btnDelete = MakeBtn("🗑️ 删除", 75);
            _btnDelete.Click += (_, _) => DeleteSelected();
            _btnCheck = MakeBtn("🔍 检测", 85);
            _btnCheck.Click += async (_, _) => await BatchCheck();
            _btnConnect = MakeBtn("🔗 批量连接", 95);
            _btnConnect.Click += (_, _) => BatchConnect();
            _btnWOL = MakeBtn("🔌 WOL", 75);
            _btnWOL.Click += (_, _) => BatchWOL();
            _btnExport = MakeBtn("📤 导出", 75);
            _btnExport.Click += (_, _) => ExportData();
            _btnImport = MakeBtn("📥 导入", 75);
            _btnImport.Click += (_, _) => ImportData();

            _cbGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140, FlatStyle = FlatStyle.Flat, BackColor = Color.White };
            _cbGroup.SelectedIndexChanged += (_, _) =>
            {
                _currentGroup = _cbGroup.SelectedIndex <= 0 ? "" : _cbGroup.SelectedItem.ToString()!;
                RefreshGrid();
            };

            _chkSelectAll = new CheckBox { Text = "全选", ForeColor = Color.White, FlatStyle = FlatStyle.Flat,
                Padding = new Padding(4), AutoSize = true };
            _chkSelectAll.CheckedChanged += (_, _) =>
            {
                foreach (DataGridViewRow row in _dgv.Rows)
                    if (row.Cells["colCheck"] is DataGridViewCheckBoxCell c) c.Value = _chkSelectAll.Checked;
            };

            _btnToggleView = MakeBtn("🗋 九宫格", 80);
            _btnToggleView.BackColor = Color.FromArgb(82, 196, 26);
            _btnToggleView.Click += (_, _) => ToggleView();

            _chkAutoDetect = new CheckBox { Text = "自动检测", ForeColor = Color.White, FlatStyle = FlatStyle.Flat,
                AutoSize = true, Padding = new Padding(4, 4, 4, 4) };

            _numAutoMinutes = new NumericUpDown { Minimum = 1, Maximum = 60, Value = 5, Width = 50, Height = 28,
                Font = new Font("微软雅黑", 10f, FontStyle.Bold), BackColor = Color.White };
            if (_numAutoMinutes.Controls[1] is TextBox tb) tb.TextAlign = HorizontalAlignment.Center;

            _autoTimer = new System.Windows.Forms.Timer { Interval = 300_000 };
            _chkAutoDetect.CheckedChanged += (_, _) =>
            {
                if (_chkAutoDetect.Checked)
                {
                    _autoTimer.Interval = ((int)_numAutoMinutes.Value) * 60 * 1000;
                    _autoTimer.Start();
                }
                else _autoTimer.Stop();
            };
            _numAutoMinutes.ValueChanged += (_, _) =>
            {
                if (_chkAutoDetect.Checked)
                    _autoTimer.Interval = ((int)_numAutoMinutes.Value) * 60 * 1000;
            };
            _autoTimer.Tick += async (_, _) =>
            {
                // A check that is still running keeps the button disabled; the tick then waits for the next one.
                if (_btnCheck.Enabled) await BatchCheck();
            };

            _toolPanel.Controls.AddRange(new Control[] { _btnAdd, _btnEdit, _btnDelete, Sep(),
                _btnCheck, _btnConnect, _btnWOL, Sep(), _btnToggleView, Sep(), _btnExport, _btnImport, Sep(), _cbGroup, Sep(),
                _chkAutoDetect, _numAutoMinutes, new Label { Text = "分钟", ForeColor = Color.FromArgb(150, 170, 200), Font = new Font("微软雅黑", 9f), AutoSize = true },
                _chkSelectAll });

            int lx = 8;
            foreach (Control c in _toolPanel.Controls)
            { c.Location = new Point(lx, 8); c.Height = 32; lx += c.Width + 4; }

            _progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 3, Visible = false,
                Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 30 };

            _dgv = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
                ReadOnly = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = true, BackgroundColor = Color.White, BorderStyle = BorderStyle.None,
                RowTemplate = new DataGridViewRow { Height = 34 },
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                GridColor = Color.FromArgb(240, 240, 240),
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            _dgv.CellMouseClick += Dgv_CellMouseClick;
            _dgv.CellMouseDoubleClick += Dgv_CellMouseDoubleClick;
            _dgv.CellBeginEdit += (s, e) =>
            {
                if (_dgv.Columns[e.ColumnIndex].Name != "colCheck")
                    e.Cancel = true;
            };
            _dgv.CellClick += (s, e) =>
            {
                if (_dgv.Columns[e.ColumnIndex].Name == "colCheck" && e.RowIndex >= 0)
                {
                    if (_dgv.Rows[e.RowIndex].Cells["colCheck"] is DataGridViewCheckBoxCell cell)
                    {
                        cell.Value = !(cell.Value is bool b && b);
                        _dgv.EndEdit();
                    }
                }
            };

            _dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                new DataGridViewCheckBoxColumn { Name = "colCheck", HeaderText = "", Width = 36, FillWeight = 2f, Resizable = DataGridViewTriState.False },
                new DataGridViewTextBoxColumn { Name = "colName", HeaderText = "名称", FillWeight = 15f },
                new DataGridViewTextBoxColumn { Name = "colHost", HeaderText = "主机", FillWeight = 16f },
                new DataGridViewTextBoxColumn { Name = "colPort", HeaderText = "端口", Width = 60, FillWeight = 4f },
                new DataGridViewTextBoxColumn { Name = "colUser", HeaderText = "用户", FillWeight = 12f },
                new DataGridViewTextBoxColumn { Name = "colGroup", HeaderText = "分组", FillWeight = 10f },
                new DataGridViewTextBoxColumn { Name = "colStatus", HeaderText = "状态", FillWeight = 10f },
                new DataGridViewTextBoxColumn { Name = "colMAC", HeaderText = "MAC", FillWeight = 14f },
                new DataGridViewTextBoxColumn { Name = "colDesc", HeaderText = "备注", FillWeight = 12f },
            });

            _dgv.EnableHeadersVisualStyles = false;
            _dgv.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            { BackColor = Color.FromArgb(24, 144, 255), ForeColor = Color.White,
              Font = new Font("微软雅黑", 9f, FontStyle.Bold), Padding = new Padding(0, 8, 0, 8), SelectionBackColor = Color.FromArgb(24, 144, 255) };
            _dgv.ColumnHeadersHeight = 38;
            _dgv.AlternatingRowsDefaultCellStyle = new DataGridViewCellStyle { BackColor = Color.FromArgb(245, 247, 250) };
            _dgv.RowTemplate.DefaultCellStyle = new DataGridViewCellStyle
            { SelectionBackColor = Color.FromArgb(230, 240, 255), SelectionForeColor = Color.FromArgb(26, 26, 46) };

            _dgv.CellMouseEnter += (s, e) => { if (e.RowIndex >= 0) _dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.FromArgb(235, 240, 250); };
            _dgv.CellMouseLeave += (s, e) => { if (e.RowIndex >= 0) _dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Empty; };

            _lblStatus = new Label { Dock = DockStyle.Bottom, Height = 28, BackColor = Color.FromArgb(26, 26, 46),
                ForeColor = Color.FromArgb(136, 153, 176), Font = new Font("微软雅黑", 9f),
                Padding = new Padding(12, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(_dgv);
            Controls.Add(_progressBar);
            Controls.Add(_toolPanel);
            Controls.Add(_lblStatus);
        }

        /// <summary>
        /// Builds a flat blue toolbar button. Its MouseEnter and MouseLeave handlers switch it to
        /// the hover shade and back.
        /// </summary>
        private Button MakeBtn(string text, int w)
        {
            var btn = new Button { Text = text, Width = w, FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(24, 144, 255), ForeColor = Color.White,
                FlatAppearance = { BorderSize = 0, MouseOverBackColor = Color.FromArgb(64, 169, 255) },
                Font = new Font("微软雅黑", 10f), Cursor = Cursors.Hand, UseVisualStyleBackColor = false };
            btn.MouseEnter += (_, _) => btn.BackColor = Color.FromArgb(64, 169, 255);
            btn.MouseLeave += (_, _) => btn.BackColor = Color.FromArgb(24, 144, 255);
            return btn;
        }

        /// <summary>
        /// A separator panel one pixel wide. The toolbar layout loop still gives it height 32 and a
        /// 4-pixel gap.
        /// </summary>
        private Panel Sep() => new Panel { Width = 1, BackColor = Color.FromArgb(60, 60, 80) };

        #region Data & UI

        private void LoadData()
        {
            try { _config = ConfigHelper.Load(); }
            catch (Exception ex)
            {
                // The file is left as it is; nothing is saved over it.
                MsgBox("加载失败: " + ex.Message);
                // The process ends with exit code 1 after the message, so no later code runs with
                // a null _config.
                Environment.Exit(1);
            }
            // The group selection, and with it _currentGroup, is settled before the grid is
            // filtered.
            RefreshGroups();
            RefreshGrid();
            SetStatus($"已加载 {_config.Connections.Count} 条记录");
        }

        /// <summary>
        /// Writes the whole in-memory configuration. Every add, edit, delete and import calls this
        /// before the views are refreshed.
        /// </summary>
        private void Save() => ConfigHelper.Save(_config);

        /// <summary>
        /// Rebuilds the list from the distinct Group values of all connections, sorted, with the
        /// all-groups entry at index 0, and tries to keep the earlier choice.
        /// </summary>
        private void RefreshGroups()
        {
            // Index 0 is the all-groups entry, so only a real group name is remembered.
            var prev = _cbGroup.SelectedIndex > 0 ? _cbGroup.SelectedItem.ToString() : "";
            _cbGroup.Items.Clear();
            _cbGroup.Items.Add("📂 全部分组");
            foreach (var g in _config.Connections.Select(c => c.Group).Distinct().OrderBy(x => x))
                _cbGroup.Items.Add(g);
            var idx = _cbGroup.Items.IndexOf(prev);
            // A group that no longer has any connections gives -1, which falls back to index 0.
            // When the index changes, the handler from InitializeComponent resets _currentGroup
            // and rebuilds the grid.
            _cbGroup.SelectedIndex = idx >= 0 ? idx : 0;
        }

        private void RefreshGrid()
        {
            _displayList = string.IsNullOrEmpty(_currentGroup)
                ? _config.Connections.ToList()
                : _config.Connections.Where(c => c.Group == _currentGroup).ToList();

            // Rebuilding clears all checkbox ticks and earlier check results. Every row starts
            // unchecked and marked as not yet checked.
            _dgv.Rows.Clear();
            foreach (var c in _displayList)
            {
                var idx = _dgv.Rows.Add(false, c.TypeIcon + " " + c.Name, c.HostPort, c.Port.ToString(),
                    c.Username + (c.HasPassword ? " 🔒" : ""), c.Group, "❓ 未检测", c.MAC, c.Desc);
                // The row keeps a reference to the very object in _config.Connections. Selection,
                // menus, checks and deletion all map rows back through this Tag.
                _dgv.Rows[idx].Tag = c;
            }
            SetStatus($"共 {_displayList.Count} 台");
        }

        private void SetStatus(string msg) => _lblStatus.Text = "  " + msg + "    |    北辰软件 www.beichen.example";

        #endregion

        #region Context Menu

        /// <summary>
        /// Selects only the right-clicked row and shows a menu built for that row's connection.
        /// </summary>
        private void Dgv_CellMouseClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            _dgv.ClearSelection();
            _dgv.Rows[e.RowIndex].Selected = true;
            var conn = _dgv.Rows[e.RowIndex].Tag as ConnectionInfo;
            if (conn == null) return;

            // The menu of the last right click is released when a new one is made.
            _rowMenu?.Dispose();
            var menu = _rowMenu = new ContextMenuStrip();
            // SSH entries get terminal and SFTP items. Any other type gets an RDP item.
            if (conn.ConnectionType == "SSH")
            {
                menu.Items.Add("🐧 SSH 终端", null, (_, _) => OpenSshTerminal(conn));
                menu.Items.Add("📁 SFTP 文件", null, (_,_) => OpenSftp(conn));
            }
            else
                menu.Items.Add("🔗 RDP 连接", null, (_, _) => ConnectSingle(conn));
            // The row index is captured here. CheckSingle checks it against the current row count,
            // since the grid may be rebuilt before the item is clicked.
            menu.Items.Add("📡 检测", null, async (_, _) => await CheckSingle(conn, e.RowIndex));
            menu.Items.Add(new ToolStripSeparator());
            // The wake item is shown only when a MAC is set.
            if (!string.IsNullOrEmpty(conn.MAC))
                menu.Items.Add("🔌 远程唤醒", null, (_, _) => WOLSingle(conn));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("✏️ 编辑", null, (_, _) => ShowEditForm(conn));
            menu.Items.Add("🗑️ 删除", null, (_, _) => DeleteSingle(conn));
            menu.Show(Cursor.Position);
        }

        private void Dgv_CellMouseDoubleClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            // ColumnIndex >= 1 leaves out the checkbox column, so a double-click there does not
            // open a connection.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 1 && _dgv.Rows[e.RowIndex].Tag is ConnectionInfo conn)
            {
                if (conn.ConnectionType == "SSH")
                    OpenSshTerminal(conn);
                else
                    ConnectSingle(conn);
            }
        }

        #endregion

        #region Edit / Add / Delete

        private void ShowEditForm(ConnectionInfo? conn)
        {
            var form = new ConnectionEditForm(conn);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Only a new entry's Result is appended. For an existing entry the list keeps the
                // object that was passed to the form.
                if (conn == null) _config.Connections.Add(form.Result);
                Save();
                RefreshGroups();
                RefreshGrid();
                SetStatus($"已保存: {form.Result.Name}");
            }
        }

        /// <summary>
        /// Uses only the first highlighted row and ignores the checkboxes.
        /// </summary>
        private void EditSelected()
        {
            if (_dgv.SelectedRows.Count == 0) { MsgBox("请先选择一行"); return; }
            if (_dgv.SelectedRows[0].Tag is ConnectionInfo conn) ShowEditForm(conn);
        }

        private void DeleteSelected()
        {
            var list = GetSelected();
            if (list.Count == 0) { MsgBox("请先选择要删除的连接"); return; }
            if (MessageBox.Show($"确认删除选中的 {list.Count} 条？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // Removal is by reference, so only the exact objects taken from the row Tags are
            // deleted.
            foreach (var c in list) _config.Connections.Remove(c);
            Save(); RefreshGroups(); RefreshGrid();
            SetStatus($"已删除 {list.Count} 条");
        }

        /// <summary>
        /// Unlike DeleteSelected, this leaves the status line showing the row count set by
        /// RefreshGrid.
        /// </summary>
        private void DeleteSingle(ConnectionInfo conn)
        {
            if (MessageBox.Show("确认删除「" + conn.Name + "」？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            _config.Connections.Remove(conn);
            Save(); RefreshGroups(); RefreshGrid();
        }

        private void MsgBox(string msg) => MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

        #endregion

        #region Views

        private void ToggleView()
        {
            var toShow = GetSelected();
            var list = toShow.Count > 0 ? toShow : _displayList;
            if (list.Count == 0) { MsgBox("请先选择要显示的服务器"); return; }
            // The window is non-modal and owned by this form, so the main window stays usable.
            var grid = new RemoteDesktopGridForm(list);
            grid.Show(this);
        }

        /// <summary>
        /// Ticked checkboxes win. Highlighted rows are used only when no box is ticked, and the
        /// result is empty when there are neither.
        /// </summary>
        private List<ConnectionInfo> GetSelected()
        {
            var list = new List<ConnectionInfo>();
            foreach (DataGridViewRow row in _dgv.Rows)
            {
                // Only a boolean true counts as checked; null or unset cells count as unchecked.
                bool on = row.Cells["colCheck"] is DataGridViewCheckBoxCell cell && cell.Value is bool b && b;
                if (on && row.Tag is ConnectionInfo c) list.Add(c);
            }
            if (list.Count == 0)
                foreach (DataGridViewRow row in _dgv.SelectedRows)
                    if (row.Tag is ConnectionInfo c) list.Add(c);
            return list;
        }

        private void ConnectSingle(ConnectionInfo conn)
        {
            // A false result from NetworkHelper shows a message box naming this entry.
            if (NetworkHelper.ConnectRDP(conn))
                SetStatus("🔗 正在连接: " + conn.Name);
            else
                MsgBox("连接失败: " + conn.Name);
        }

        private void OpenSshTerminal(ConnectionInfo conn)
        {
            // Non-modal and owned by this form, so several terminals can be open at once.
            var form = new SshTerminalForm(conn);
            form.Show(this);
        }

        private void OpenSftp(ConnectionInfo conn)
        {
            var form = new SftpForm(conn);
            form.Show(this);
        }

        private void BatchConnect()
        {
            var selected = GetSelected();
            var list = selected.Count > 0 ? selected : _displayList;
            if (list.Count == 0) { MsgBox("没有可连接的服务器"); return; }
            // The user is asked once for all entries. Each failure then shows its own box, and the
            // status reports how many were started, not how many succeeded.
            if (MessageBox.Show($"同时打开 {list.Count} 个 RDP 连接？", "批量连接", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            foreach (var c in list) ConnectSingle(c);
            SetStatus($"🔗 已发起 {list.Count} 个 RDP 连接");
        }

        #endregion

        #region Detection

        private async Task CheckSingle(ConnectionInfo conn, int rowIndex)
        {
            // Rows may have been cleared since the menu was built, so an index out of range is
            // ignored.
            if (rowIndex < 0 || rowIndex >= _dgv.Rows.Count) return;
            var cell = _dgv.Rows[rowIndex].Cells["colStatus"];
            cell.Value = "⏳ 检测中...";
            cell.Style.ForeColor = Color.Gray;
            var (online, portOpen) = await NetworkHelper.CheckHost(conn.Host, conn.Port, 2000);
            // An open port gives green. A reachable host with a closed port gives yellow. Anything
            // else gives red.
            if (portOpen) { cell.Value = "🟢 在线"; cell.Style.ForeColor = Color.Green; }
            else if (online) { cell.Value = "🟡 端口未开"; cell.Style.ForeColor = Color.Orange; }
            else { cell.Value = "🔴 离线"; cell.Style.ForeColor = Color.Red; }
        }

        /// <summary>
        /// Hosts are checked one after another, so the total time grows with the row count. The
        /// Check button stays disabled for the whole run, which lets the timer tick skip
        /// overlapping runs.
        /// </summary>
        private async Task BatchCheck()
        {
            if (_displayList.Count == 0) { MsgBox("没有可检测的服务器"); return; }
            _progressBar.Visible = true;
            _btnCheck.Enabled = false;

            for (int i = 0; i < _dgv.Rows.Count; i++)
                _dgv.Rows[i].Cells["colStatus"].Value = "⏳...";

            // online counts hosts that answered but whose port was closed. portOpen counts hosts
            // with the port open, and offline counts the rest.
            int online = 0, portOpen = 0, offline = 0;
            for (int i = 0; i < _dgv.Rows.Count; i++)
            {
                // Rows without a ConnectionInfo Tag are skipped but still move the progress
                // forward.
                if (_dgv.Rows[i].Tag is ConnectionInfo conn)
                {
                    // The cell is taken before the wait, since the grid may be rebuilt meanwhile.
                    var cell = _dgv.Rows[i].Cells["colStatus"];
                    var (alive, pOpen) = await NetworkHelper.CheckHost(conn.Host, conn.Port, 2000);
                    if (pOpen) { cell.Value = "🟢 在线"; cell.Style.ForeColor = Color.Green; portOpen++; }
                    else if (alive) { cell.Value = "🟡 端口未开"; cell.Style.ForeColor = Color.Orange; online++; }
                    else { cell.Value = "🔴 离线"; cell.Style.ForeColor = Color.Red; offline++; }
                }

                // Progress is a percentage of rows done. For example, with 3 rows the values are
                // 33, 66 and 100. Math.Max prevents division by zero, and Math.Min a value past 100
                // when the grid was rebuilt with fewer rows.
                _progressBar.Value = Math.Min((i + 1) * 100 / Math.Max(_dgv.RowCount, 1), 100);
            }

            SetStatus($"检测完成: 🟢{portOpen} 在线 | 🟡{online} Ping通 | 🔴{offline} 离线");
            _progressBar.Visible = false;
            _btnCheck.Enabled = true;
        }

        #endregion

        #region WOL / Import / Export

        private void WOLSingle(ConnectionInfo conn)
        {
            if (string.IsNullOrEmpty(conn.MAC)) { MsgBox("未配置 MAC 地址"); return; }
            // Only the status line reports the result; failures do not open a message box.
            SetStatus(NetworkHelper.WakeOnLAN(conn.MAC) ? "🔌 WOL 已发送: " + conn.Name : "WOL 发送失败");
        }

        private void BatchWOL()
        {
            var selected = GetSelected();
            // Entries without a MAC are dropped first, so the count in the prompt covers only
            // hosts that can be woken. Each send overwrites the status, leaving the last result.
            var list = (selected.Count > 0 ? selected : _displayList).Where(c => !string.IsNullOrEmpty(c.MAC)).ToList();
            if (list.Count == 0) { MsgBox("没有配置 MAC 地址的服务器"); return; }
            if (MessageBox.Show($"发送 WOL 到 {list.Count} 台主机？", "批量唤醒", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            foreach (var c in list) WOLSingle(c);
        }

        private void ExportData()
        {
            // The whole configuration is exported, not the filtered or selected rows. The
            // suggested name carries the current date as yyyyMMdd.
            using var dlg = new SaveFileDialog
            {
                Filter = "JSON 文件|*.json",
                FileName = $"rdp-connections-{DateTime.Now:yyyyMMdd}.json"
            };
            if (dlg.ShowDialog() != DialogResult.OK) return;
            File.WriteAllText(dlg.FileName, ConfigHelper.ExportToJson(_config));
            MsgBox($"已导出 {_config.Connections.Count} 条至:\n{dlg.FileName}");
        }

        private void ImportData()
        {
            using var dlg = new OpenFileDialog { Filter = "JSON 文件|*.json", Title = "选择导入文件" };
            if (dlg.ShowDialog() != DialogResult.OK) return;
            // Any exception from reading, parsing, encrypting or saving is shown in a message box
            // instead of ending the program.
            try
            {
                var imported = ConfigHelper.ImportFromJson(File.ReadAllText(dlg.FileName));
                // A file with no connections stops here, and nothing is saved.
                if (imported.Connections.Count == 0) { MsgBox("文件中没有有效数据"); return; }
                // Entries are appended with no duplicate check, so importing the same file twice
                // doubles its entries.
                foreach (var c in imported.Connections)
                {
                    // A plain-text password from the file is encrypted into CipherPwd and then
                    // cleared, so only the cipher form is kept and saved.
                    if (!string.IsNullOrEmpty(c.Password)) { c.CipherPwd = CryptoHelper.Encrypt(c.Password); c.Password = ""; }
                    // Both timestamps are set to the import time, replacing the values from the
                    // file.
                    c.CreatedAt = DateTime.Now; c.UpdatedAt = DateTime.Now;
                    _config.Connections.Add(c);
                }
                Save(); RefreshGroups(); RefreshGrid();
                SetStatus($"已导入 {imported.Connections.Count} 条");
            }
            catch (Exception ex) { MsgBox("导入失败: " + ex.Message); }
        }

        #endregion
    }
}
