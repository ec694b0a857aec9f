/*
 * A window that runs an interactive SSH shell for one saved connection through SSH.NET. Once the
 * form is first shown, it connects with the stored password, checks the server key through
 * NetworkHelper.CheckHostKey, opens an xterm shell stream and starts a read loop that appends
 * output to the text box. Lines typed in the input box go to the shell on Enter or the send
 * button. Closing or disposing the form cancels the loop and closes the stream and client. All
 * text reaches the output box through AppendText, which moves to the UI thread when needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Renci.SshNet;

namespace RdpManager
{
    public class SshTerminalForm : Form
    {
        private readonly ConnectionInfo _conn;
        private RichTextBox _txtOutput;
        private TextBox _txtInput;
        private Label _lblStatus;
        /// <summary>
        /// Created in ConnectAsync and released in Disconnect; null until a connect has begun.
        /// </summary>
        private SshClient _client;
        private ShellStream _shell;
        /// <summary>
        /// Created only after a successful connect; cancelling it stops ReadShellAsync.
        /// </summary>
        private CancellationTokenSource _cts;
        private ContextMenuStrip _cmdMenu;

        public SshTerminalForm(ConnectionInfo conn)
        {
            _conn = conn;
            InitializeForm();
            // The connect starts on Shown, after every control exists, and runs once because Shown
            // fires only on first display.
            Shown += async (_, _) => await ConnectAsync();
        }

        /// <summary>
        /// Output sits above and the input panel below. The bottom controls are placed by
        /// LayoutBottom rather than by docking, so any change to the input height must be followed
        /// by a LayoutBottom call.
        /// </summary>
        private void InitializeForm()
        {
            Text = $"🐧 SSH: {_conn.Name} ({_conn.Host}:{_conn.Port})";
            Size = new Size(900, 650);
            MinimumSize = new Size(600, 400);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("Consolas", 10f);
            BackColor = Color.FromArgb(30, 30, 30);

            // The distance comes from the client height of the 900 by 650 form at this point,
            // leaving about 160 pixels for the bottom panel.
            var split = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Horizontal,
                BackColor = Color.FromArgb(40, 40, 40),
                SplitterWidth = 6,
                SplitterDistance = ClientSize.Height - 160
            };

            _txtOutput = new RichTextBox
            {
                Dock = DockStyle.Fill,
                BackColor = Color.FromArgb(20, 20, 20),
                ForeColor = Color.FromArgb(0, 220, 0),
                Font = new Font("Consolas", 10f),
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                WordWrap = false,
                Text = $"连接到 {_conn.Host}:{_conn.Port} ...\n"
            };
            split.Panel1.Controls.Add(_txtOutput);

            var bottomPanel = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.FromArgb(40, 40, 40),
                Padding = new Padding(4)
            };

            // The Location set here is replaced by the first LayoutBottom call.
            _lblStatus = new Label
            {
                Text = "⚪ 未连接",
                ForeColor = Color.Gray,
                Font = new Font("微软雅黑", 9f),
                Location = new Point(6, 80),
                AutoSize = true
            };
            bottomPanel.Controls.Add(_lblStatus);

            var btnCmds = new Button
            {
                Text = "🛠️ 常用命令",
                Font = new Font("微软雅黑", 9f),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(60, 60, 70),
                ForeColor = Color.FromArgb(0, 220, 0),
                FlatAppearance = { BorderSize = 0 },
                Cursor = Cursors.Hand,
                Size = new Size(100, 26)
            };
            btnCmds.Click += (_, _) => ShowCmdMenu(btnCmds);
            bottomPanel.Controls.Add(btnCmds);

            // 输入框可拖动调高
            _txtInput = new TextBox
            {
                Font = new Font("Consolas", 10f),
                BackColor = Color.FromArgb(30, 30, 30),
                ForeColor = Color.FromArgb(0, 220, 0),
                BorderStyle = BorderStyle.FixedSingle,
                Multiline = true,
                Location = new Point(6, 4),
                Size = new Size(bottomPanel.Width - 12, 24),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            _txtInput.KeyDown += TxtInput_KeyDown;
            bottomPanel.Controls.Add(_txtInput);

            var btnSend = new Button
            {
                Text = "发送",
                Font = new Font("微软雅黑", 9f),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(0, 120, 0),
                ForeColor = Color.White,
                FlatAppearance = { BorderSize = 0 },
                Cursor = Cursors.Hand,
                Size = new Size(60, 26)
            };
            btnSend.Click += async (_, _) => await SendCommandAsync();
            bottomPanel.Controls.Add(btnSend);

            // 垂直布局：输入框在上，按钮行在下
            void LayoutBottom()
            {
                // Example: an input height of 24 gives row 30, so both buttons sit at y 30 and the
                // label at y 60. At the cap of 120, row is 126 and the label 156.
                int inputH = Math.Max(_txtInput.Height, 24);
                int row = inputH + 6;
                btnCmds.Location = new Point(6, row);
                btnSend.Location = new Point(112, row);
                _lblStatus.Location = new Point(6, row + 30);
            }
            _txtInput.MouseMove += (_, e) => {
                if (e.Y > _txtInput.Height - 6 && e.Y < _txtInput.Height)
                    _txtInput.Cursor = Cursors.SizeNS;
            };
            _txtInput.MouseDown += (_, e) => {
                if (e.Y > _txtInput.Height - 6 && e.Y < _txtInput.Height)
                {
                    // Each press on that strip grows the box by 10 pixels, capped at 120: from 24,
                    // nine presses reach 114 and the tenth stops at 120. Only the splitter handler
                    // below lowers the height.
                    _txtInput.Height = Math.Min(Math.Max(_txtInput.Height + 10, 24), 120);
                    LayoutBottom();
                }
            };

            split.Panel2.Controls.Add(bottomPanel);
            Controls.Add(split);

            // 初始布局
            LayoutBottom();

            // Dispose later calls Disconnect again; that is harmless because every step there has
            // a null check or a try block.
            FormClosing += (_, _) => Disconnect();
            split.SplitterMoved += (_, _) => {
                // The input height follows the lower panel, leaving 70 pixels for the button row
                // and label, and never goes below 24.
                _txtInput.Height = Math.Max(split.Panel2.Height - 70, 24);
                LayoutBottom();
            };
        }

        /// <summary>
        /// The first entry of each group is a disabled heading. Picking a command puts it in the
        /// input box with the caret at the end but does not send it, so entries ending in a space
        /// wait for an argument.
        /// </summary>
        private void ShowCmdMenu(Button btn)
        {
            // The menu of the last click is released when a new one is made.
            _cmdMenu?.Dispose();
            var menu = _cmdMenu = new ContextMenuStrip();
            var cmds = new[]
            {
                new[]{"📁 文件操作", "ls -la", "cd ..", "pwd", "mkdir test", "rm -rf ", "cp -a ", "mv ", "chmod 755 ", "chown user:group "},
                new[]{"💾 磁盘/内存", "df -h", "du -sh *", "free -m", "top", "htop", "uptime"},
                new[]{"🌐 网络", "ip a", "netstat -tlnp", "ss -tlnp", "ping -c 4 ", "curl -v ", "wget "},
                new[]{"⚙️ 系统/服务", "systemctl status ", "journalctl -xe", "tail -20 /var/log/syslog", "dmesg | tail", "cat /etc/os-release", "uname -a"},
                new[]{"🔒 进程/用户", "ps aux | head -20", "who", "w", "id", "passwd"},
            };
            foreach (var group in cmds)
            {
                var title = new ToolStripMenuItem(group[0]) { Enabled = false };
                menu.Items.Add(title);
                for (int i = 1; i < group.Length; i++)
                {
                    // Copied to a local on each pass so each click handler keeps its own command.
                    var cmd = group[i];
                    menu.Items.Add(cmd, null, (_, _) =>
                    {
                        _txtInput.Text = cmd;
                        _txtInput.SelectionStart = _txtInput.Text.Length;
                        _txtInput.Focus();
                    });
                }
                menu.Items.Add(new ToolStripSeparator());
            }
            // Opens just below the button.
            menu.Show(btn, new Point(0, btn.Height));
        }

        /// <summary>
        /// Runs on the UI thread up to the await. The blocking Connect runs on the thread pool, and
        /// the rest resumes on the UI thread, so the direct label updates that follow are allowed
        /// there.
        /// </summary>
        private async Task ConnectAsync()
        {
            try
            {
                // An empty password stops the connect here.
                string password = _conn.GetPlainPassword();

                if (string.IsNullOrEmpty(password))
                {
                    AppendText("❌ 未设置密码\n", Color.Red);
                    _lblStatus.Text = "🔴 无密码";
                    return;
                }

                var authMethod = new PasswordAuthenticationMethod(_conn.Username, password);
                var connInfo = new Renci.SshNet.ConnectionInfo(_conn.Host, _conn.Port, _conn.Username, authMethod);
                _client = new SshClient(connInfo);
                _client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                // Raised during Connect with the server's key. CanTrust false makes the connect
                // fail and lands in the catch below; a key seen for the first time is written to
                // known_hosts by CheckHostKey.
                _client.HostKeyReceived += (_, e) => e.CanTrust = NetworkHelper.CheckHostKey(_conn.Host, _conn.Port, e.HostKey);

                await Task.Run(() => _client.Connect());

                AppendText($"✅ 已连接 {_conn.Host}:{_conn.Port}\n", Color.Green);
                _lblStatus.Text = "🟢 已连接";
                _lblStatus.ForeColor = Color.Green;

                _cts = new CancellationTokenSource();
                // Terminal type xterm with 80 columns, 24 rows, 800 by 600 pixels and a 1024-byte
                // buffer.
                _shell = _client.CreateShellStream("xterm", 80, 24, 800, 600, 1024);

                // Not awaited: the loop runs until cancel or end of stream, and its own catch
                // reports its errors.
                _ = ReadShellAsync(_cts.Token);
            }
            catch (Exception ex)
            {
                AppendText($"❌ 连接失败: {ex.Message}\n", Color.Red);
                _lblStatus.Text = "🔴 连接失败";
                _lblStatus.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Started from the UI thread, so its continuations come back there; AppendText also
        /// marshals the call if they do not.
        /// </summary>
        private async Task ReadShellAsync(CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested && _shell != null && _shell.CanRead)
                {
                    var buffer = new byte[4096];
                    int read = await _shell.ReadAsync(buffer, 0, buffer.Length, ct);
                    if (read > 0)
                    {
                        string output = Encoding.UTF8.GetString(buffer, 0, read);
                        AppendText(output, Color.FromArgb(200, 200, 200));
                    }
                    else
                    {
                        // Zero bytes: the remote shell has ended.
                        _lblStatus.Text = "🔴 已断开";
                        _lblStatus.ForeColor = Color.Red;
                        break;
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                AppendText($"\n⚠️ 连接中断: {ex.Message}\n", Color.Yellow);
                _lblStatus.Text = "🔴 已断开";
                _lblStatus.ForeColor = Color.Red;
            }
        }

        private async Task SendCommandAsync()
        {
            // Surrounding spaces are trimmed, so Enter on an empty or blank box sends nothing.
            var cmd = _txtInput.Text.Trim();
            if (string.IsNullOrEmpty(cmd) || _shell == null || !_shell.CanWrite)
                return;

            _txtInput.Clear();
            // Echoes the command in blue before the remote output arrives through the read loop.
            AppendText($"> {cmd}\n", Color.FromArgb(0, 180, 255));

            try
            {
                // A multi-line input made with Shift+Enter is written in this one call.
                _shell.WriteLine(cmd);
                await Task.Delay(300);
            }
            catch (Exception ex)
            {
                AppendText($"❌ 发送失败: {ex.Message}\n", Color.Red);
            }
        }

        /// <summary>
        /// Enter sends the text and is suppressed so no newline enters the box; Shift+Enter keeps
        /// its newline.
        /// </summary>
        private void TxtInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (e.Shift)
                {
                    e.SuppressKeyPress = false; // Shift+Enter 允许换行
                }
                else
                {
                    e.SuppressKeyPress = true;
                    _ = SendCommandAsync();
                }
            }
        }

        /// <summary>
        /// Can be called from any thread: off the UI thread it runs itself again through Invoke and
        /// waits. Moving the selection to the end and setting SelectionColor before AppendText
        /// colours only the new text.
        /// </summary>
        private void AppendText(string text, Color color)
        {
            if (_txtOutput.InvokeRequired)
            {
                _txtOutput.Invoke(new Action(() => AppendText(text, color)));
                return;
            }
            _txtOutput.SelectionStart = _txtOutput.TextLength;
            _txtOutput.SelectionLength = 0;
            _txtOutput.SelectionColor = color;
            _txtOutput.AppendText(text);
            _txtOutput.ScrollToCaret();
        }

        /// <summary>
        /// Cancels first so the read loop stops, then closes the stream before the client. Each
        /// step is wrapped so one failure does not skip the rest, and null fields are skipped, so
        /// calling it more than once does no harm.
        /// </summary>
        public void Disconnect()
        {
            _cts?.Cancel();
            try { _shell?.Close(); } catch { }
            try { _client?.Disconnect(); } catch { }
            try { _client?.Dispose(); } catch { }
        }

        /// <summary>
        /// Runs Disconnect only when managed resources are being released, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) Disconnect();
            base.Dispose(disposing);
        }
    }
}
