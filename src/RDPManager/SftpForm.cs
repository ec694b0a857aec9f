/*
 * Browses and transfers files on one saved connection over SFTP, with a single client shared by
 * every action. Showing the window connects with the stored password and lists the server's
 * working directory, and closing it disconnects. ListAsync alone fills the list and sets
 * _currentDir, which refresh, double-click navigation and upload all reuse. Each list item carries
 * its ISftpFile in Tag for the actions to read, and errors are shown in the status bar instead of
 * being thrown.
 */
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace RdpManager
{
    /// <summary>
    /// SFTP files of one saved connection: lists the remote home folder, opens folders, downloads
    /// and uploads files.
    /// </summary>
    public class SftpForm : Form
    {
        private readonly ConnectionInfo _conn;
        private ListView _lvFiles = null!;
        private Label _lblStatus = null!;
        private SftpClient? _client;
        private string _currentDir = "";

        public SftpForm(ConnectionInfo conn)
        {
            _conn = conn;
            InitializeForm();
            // As in SshTerminalForm, connecting starts once the window is visible.
            Shown += async (_, _) => await ConnectAsync();
            FormClosing += (_, _) => Disconnect();
        }

        private void InitializeForm()
        {
            Text = $"📁 SFTP: {_conn.Name} ({_conn.Host}:{_conn.Port})";
            Size = new Size(800, 560);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("微软雅黑", 9.5f);

            var toolPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(6), BackColor = Color.FromArgb(26, 26, 46) };
            // The refresh lambda discards the task, so its errors appear only through the status
            // bar that ListAsync sets.
            foreach (var (text, action) in new (string, Action)[] { ("📥 下载", Download), ("📤 上传", Upload), ("🔄 刷新", () => _ = ListAsync(_currentDir)) })
            {
                var btn = new Button { Text = text, Width = 85, Height = 28, FlatStyle = FlatStyle.Flat, ForeColor = Color.White,
                    BackColor = Color.FromArgb(24, 144, 255), FlatAppearance = { BorderSize = 0 } };
                btn.Click += (_, _) => action();
                toolPanel.Controls.Add(btn);
            }

            _lvFiles = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
            _lvFiles.Columns.Add("名称", 380);
            _lvFiles.Columns.Add("大小", 120, HorizontalAlignment.Right);
            _lvFiles.Columns.Add("修改时间", 160);
            _lvFiles.DoubleClick += async (_, _) =>
            {
                // Only a directory row navigates, and the '..' row goes up by trimming the current
                // path rather than by following its own path.
                if (_lvFiles.SelectedItems.Count == 1 && _lvFiles.SelectedItems[0].Tag is ISftpFile f && f.IsDirectory)
                    await ListAsync(f.Name == ".." ? ParentOf(_currentDir) : f.FullName);
            };

            _lblStatus = new Label { Dock = DockStyle.Bottom, Height = 26, Text = "⚪ 未连接", ForeColor = Color.Gray,
                TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0) };

            Controls.Add(_lvFiles);
            Controls.Add(toolPanel);
            Controls.Add(_lblStatus);
        }

        private void SetStatus(string text, Color color)
        {
            _lblStatus.Text = text;
            _lblStatus.ForeColor = color;
        }

        /// <summary>
        /// Cuts at the last slash after dropping a trailing one: "/home/user/" gives "/home", and
        /// "/home" or a path with no slash gives "/".
        /// </summary>
        private static string ParentOf(string dir)
        {
            var idx = dir.TrimEnd('/').LastIndexOf('/');
            return idx <= 0 ? "/" : dir.Substring(0, idx);
        }

        private async Task ConnectAsync()
        {
            try
            {
                string password = _conn.GetPlainPassword();
                // Without a stored password no client is made, so _client stays null and listing
                // returns at once.
                if (string.IsNullOrEmpty(password)) { SetStatus("❌ 未设置密码", Color.Red); return; }

                SetStatus($"⏳ 连接到 {_conn.Host}:{_conn.Port} ...", Color.Gray);
                _client = new SftpClient(new Renci.SshNet.ConnectionInfo(_conn.Host, _conn.Port, _conn.Username,
                    new PasswordAuthenticationMethod(_conn.Username, password)) { Timeout = TimeSpan.FromSeconds(10) });
                // The host key is trusted only when NetworkHelper.CheckHostKey says so, and a
                // refusal makes Connect throw into the catch below.
                _client.HostKeyReceived += (_, e) => e.CanTrust = NetworkHelper.CheckHostKey(_conn.Host, _conn.Port, e.HostKey);
                // Connect blocks, so it runs on the thread pool to keep the window responsive.
                await Task.Run(() => _client.Connect());
                await ListAsync(_client.WorkingDirectory);
            }
            catch (Exception ex) { SetStatus("❌ 连接失败: " + ex.Message, Color.Red); }
        }

        private async Task ListAsync(string dir)
        {
            if (_client == null || !_client.IsConnected) return;
            try
            {
                // The '.' entry is dropped here, while '..' is kept as the way up.
                var files = await Task.Run(() => _client.ListDirectory(dir).Where(f => f.Name != ".").ToList());
                // The current folder changes only after a listing succeeds, so a folder that fails
                // to open leaves the view where it was.
                _currentDir = dir;
                _lvFiles.Items.Clear();
                // False sorts before true, so '..' comes first, then folders, then files, each
                // group by name.
                foreach (var f in files.OrderBy(f => f.Name != "..").ThenBy(f => !f.IsDirectory).ThenBy(f => f.Name))
                {
                    var item = new ListViewItem(new[] { (f.IsDirectory ? "📁 " : "📄 ") + f.Name,
                        f.IsDirectory ? "" : f.Length.ToString("N0"), f.LastWriteTime.ToString("yyyy-MM-dd HH:mm") }) { Tag = f };
                    _lvFiles.Items.Add(item);
                }
                SetStatus($"🟢 {dir}  ({files.Count(f => f.Name != "..")} 项)", Color.Green);
            }
            catch (Exception ex) { SetStatus("❌ 列表失败: " + ex.Message, Color.Red); }
        }

        private void Download()
        {
            if (_lvFiles.SelectedItems.Count != 1 || _lvFiles.SelectedItems[0].Tag is not ISftpFile f || f.IsDirectory)
            { SetStatus("请先选择一个文件", Color.Orange); return; }
            using var dlg = new SaveFileDialog { FileName = f.Name };
            if (dlg.ShowDialog() == DialogResult.OK) DownloadFile(f.FullName, dlg.FileName);
        }

        private void DownloadFile(string remotePath, string localPath)
        {
            try
            {
                // The download runs on the UI thread, and the local file is created before any
                // data is read.
                using (var fs = File.Create(localPath)) _client!.DownloadFile(remotePath, fs);
                SetStatus("✅ 已下载: " + localPath, Color.Green);
            }
            catch (Exception ex) { SetStatus("❌ 下载失败: " + ex.Message, Color.Red); }
        }

        private void Upload()
        {
            using var dlg = new OpenFileDialog { Title = "选择要上传的文件" };
            if (dlg.ShowDialog() == DialogResult.OK) _ = UploadFile(dlg.FileName);
        }

        private async Task UploadFile(string localPath)
        {
            try
            {
                // The upload runs on the calling thread before the first await, and trimming the
                // slash makes "/" plus "a.txt" give "/a.txt" rather than "//a.txt".
                using (var fs = File.OpenRead(localPath))
                    _client!.UploadFile(fs, _currentDir.TrimEnd('/') + "/" + Path.GetFileName(localPath));
                await ListAsync(_currentDir);
                SetStatus("✅ 已上传: " + Path.GetFileName(localPath), Color.Green);
            }
            catch (Exception ex) { SetStatus("❌ 上传失败: " + ex.Message, Color.Red); }
        }

        private void Disconnect()
        {
            // Each call has its own try, so Dispose still runs when Disconnect throws, and a
            // client that was never made is skipped.
            try { _client?.Disconnect(); } catch { }
            try { _client?.Dispose(); } catch { }
        }
    }
}
