/*
 * Drives the program's forms end to end: the connection edit dialog, the SSH terminal and SFTP
 * forms against a local sshd, the remote desktop grid, and the main form's group filter and batch
 * check. Each test builds a form, sets its private controls through Priv and calls the handler the
 * form's own events would call. It then pumps the message loop through WaitFor until the
 * asynchronous work shows in a label, list or text box. Tests that build MainForm first write the
 * configuration with ConfigHelper.Save, since the form fills its grid from it before it is even
 * shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxMSTSCLib;
using RDPManager.Tests;
using Xunit;

namespace RdpManager.Tests
{
    public class BatchTests
    {
        // tests/run.sh starts sshd on 127.0.0.1:2222 with this throwaway user.
        static ConnectionInfo Ssh(string password) => new ConnectionInfo
        { Name = "local", ConnectionType = "SSH", Host = "127.0.0.1", Port = 2222, Username = "rdptest", Password = password };

        /// <summary>
        /// Fails the test with "timed out" when done has not held within ms, 15 s by default.
        /// Wait.Until pumps events while waiting, so work the forms post back to the UI thread can
        /// still run.
        /// </summary>
        static void WaitFor(Func<bool> done, int ms = 15000)
        {
            Assert.True(Wait.Until(done, ms), "timed out");
        }

        /// <summary>
        /// Opens the dialog for conn, or for a new entry when conn is null, and fills each named
        /// private text box in the given order. It then runs Confirm as the OK button would and
        /// returns the dialog undisposed, so callers can check DialogResult, Result and visibility.
        /// </summary>
        static ConnectionEditForm Edit(ConnectionInfo conn, params (string box, string text)[] input)
        {
            var form = new ConnectionEditForm(conn);
            form.Show();
            foreach (var (box, text) in input) Priv.Get<TextBox>(form, box).Text = text;
            Priv.Call(form, "Confirm");
            return form;
        }

        [Fact]
        public void EditDialogAddsEditsKeepsPasswordAndRefuses()
        {
            using (var added = Edit(null, ("_txtName", "db"), ("_txtHost", "127.0.0.1"), ("_txtPort", "3390"), ("_txtPassword", "pw1"), ("_txtGroup", "Lab")))
            {
                Assert.Equal(DialogResult.OK, added.DialogResult);
                var c = added.Result;
                Assert.Equal(("db", "127.0.0.1:3390", "pw1", "Lab", "RDP"), (c.Name, c.HostPort, c.Password, c.Group, c.ConnectionType));
                Assert.NotEqual(default, c.CreatedAt);

                var cfg = new ConfigData();
                cfg.Connections.Add(c);
                ConfigHelper.Save(cfg);
                // After a save and load, the password lives only in CipherPwd and Password is
                // empty, which the edit below must keep.
                var saved = ConfigHelper.Load().Connections.Single();
                var created = saved.CreatedAt;

                // Changing only the name edits the loaded object in place. The empty password box
                // must leave the stored cipher and CreatedAt as they were.
                using (var edited = Edit(saved, ("_txtName", "db2")))
                {
                    Assert.Same(saved, edited.Result);
                    Assert.Equal(("db2", "", created), (saved.Name, saved.Password, saved.CreatedAt));
                    Assert.Equal("pw1", CryptoHelper.Decrypt(saved.CipherPwd));
                }
            }

            // Each case breaks one rule: a blank name, an empty host, port 0, port 65536 just
            // above the 16-bit range, and a port that is not a number. Every one must raise
            // exactly one message box and leave the dialog open with no result.
            foreach (var bad in new[] { ("_txtName", " "), ("_txtHost", ""), ("_txtPort", "0"), ("_txtPort", "65536"), ("_txtPort", "x") })
                using (var answers = new MessageBoxAnswerer())
                using (var form = Edit(null, ("_txtName", "n"), ("_txtHost", "h"), bad))
                {
                    Assert.Single(answers.Captions);
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.True(form.Visible);
                }
        }

        [Fact]
        public void SshTerminalRunsTypedCommand()
        {
            using (var form = new SshTerminalForm(Ssh("Rdp-test-1")))
            {
                form.Show();
                var output = Priv.Get<RichTextBox>(form, "_txtOutput");
                WaitFor(() => output.Text.Contains("已连接"));
                // The shell expands $((6*7)) itself, so sum=42 only appears if the remote shell
                // ran the line, not from the typed text being echoed.
                Priv.Get<TextBox>(form, "_txtInput").Text = "echo sum=$((6*7))";
                Priv.Call(form, "SendCommandAsync");
                WaitFor(() => output.Text.Contains("sum=42"));

                // The shell's end stops the reader and shows the session as closed.
                Priv.Get<TextBox>(form, "_txtInput").Text = "exit";
                Priv.Call(form, "SendCommandAsync");
                WaitFor(() => Priv.Get<Label>(form, "_lblStatus").Text == "🔴 已断开");
            }
        }

        [Fact]
        public void SshAndSftpRefuseAChangedHostKey()
        {
            // This first connection records the server's key in ~/.ssh/known_hosts, which is
            // altered next.
            using (var first = new SshTerminalForm(Ssh("Rdp-test-1")))
            {
                first.Show();
                WaitFor(() => Priv.Get<RichTextBox>(first, "_txtOutput").Text.Contains("已连接"));
            }
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh", "known_hosts");
            string stored = File.ReadAllText(file);
            // A host on a non-default port is stored as [host]:port. The third space-separated
            // field is the base64 key, whose last byte is flipped so the entry no longer matches
            // the server.
            var fields = stored.Split('\n').Single(l => l.StartsWith("[127.0.0.1]:2222 ")).Split(' ');
            var blob = Convert.FromBase64String(fields[2]);
            blob[blob.Length - 1] ^= 1;
            File.WriteAllText(file, stored.Replace(fields[2], Convert.ToBase64String(blob)));
            try
            {
                using (var form = new SshTerminalForm(Ssh("Rdp-test-1")))
                {
                    form.Show();
                    var output = Priv.Get<RichTextBox>(form, "_txtOutput");
                    // The refusal must show without a 已连接 line ever appearing, so no session was
                    // opened before the key check.
                    WaitFor(() => output.Text.Contains("连接失败"));
                    Assert.DoesNotContain("已连接", output.Text);
                }
                // SFTP reads the same known_hosts and must refuse as well.
                using (var form = new SftpForm(Ssh("Rdp-test-1")))
                {
                    form.Show();
                    var status = Priv.Get<Label>(form, "_lblStatus");
                    WaitFor(() => status.Text.StartsWith("❌", StringComparison.Ordinal));
                    Assert.StartsWith("❌ 连接失败", status.Text, StringComparison.Ordinal);
                }
            }
            finally { File.WriteAllText(file, stored); }
        }

        [Fact]
        public void SftpListsUploadsAndDownloads()
        {
            using (var form = new SftpForm(Ssh("Rdp-test-1")))
            {
                form.Show();
                var files = Priv.Get<ListView>(form, "_lvFiles");
                var status = Priv.Get<Label>(form, "_lblStatus");
                WaitFor(() => status.Text.StartsWith("🟢", StringComparison.Ordinal));
                Assert.Equal("/home/rdptest", Priv.Get<string>(form, "_currentDir"));

                // A new GUID in the name keeps the listing check from matching a file left by an
                // earlier run.
                string name = "up-" + Guid.NewGuid().ToString("N") + ".bin";
                string local = Path.Combine(Path.GetTempPath(), name);
                // Byte i is (i * 7) mod 256; for example i = 40 gives 280 - 256 = 24. Any dropped
                // or shifted block therefore changes the content compared after the download.
                var bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(local, bytes);
                Priv.Call(form, "UploadFile", local);
                WaitFor(() => files.Items.Cast<ListViewItem>().Any(i => i.Text.EndsWith(name)));

                string back = local + ".back";
                // The bytes are compared right after the call with no wait, so the download must
                // be finished when DownloadFile returns.
                Priv.Call(form, "DownloadFile", "/home/rdptest/" + name, back);
                Assert.Equal(bytes, File.ReadAllBytes(back));
            }
        }

        [Fact]
        public void SftpShowsWrongPassword()
        {
            using (var form = new SftpForm(Ssh("wrong")))
            {
                form.Show();
                var status = Priv.Get<Label>(form, "_lblStatus");
                WaitFor(() => status.Text.StartsWith("❌", StringComparison.Ordinal));
                Assert.StartsWith("❌ 连接失败", status.Text, StringComparison.Ordinal);
            }
        }

        [Fact]
        public void GridOfNineIsThreeByThreeAndConnectsEachCell()
        {
            var list = Enumerable.Range(1, 9).Select(i => new ConnectionInfo { Name = "pc" + i, Host = "10.9.0." + i, Port = 3300 + i, Username = "u" + i }).ToList();
            using (var form = new RemoteDesktopGridForm(list))
            {
                form.Show();
                Application.DoEvents();
                var table = form.Controls.OfType<TableLayoutPanel>().Single();
                Assert.Equal((3, 3), (table.ColumnCount, table.RowCount));
                var clients = Priv.Get<List<AxMsRdpClient9NotSafeForScripting>>(form, "_clients");
                for (int i = 0; i < 9; i++)
                {
                    // Entry i sits at column i % 3, row i / 3. For i = 5 that is column 2, row 1,
                    // so the cells fill row by row.
                    var cell = table.GetControlFromPosition(i % 3, i / 3);
                    Assert.Contains(clients[i], cell.Controls.Cast<Control>());
                    // Connected is 1 only after Connect, so every client must have been connected
                    // with its entry's host, port and user.
                    Assert.Equal((list[i].Host, list[i].Port, list[i].Username, (short)1),
                        (clients[i].Server, clients[i].AdvancedSettings9.RDPPort, clients[i].UserName, clients[i].Connected));
                }
            }
        }

        [Fact]
        public void MainFormLoadsConfigAndFiltersByGroup()
        {
            var cfg = new ConfigData();
            cfg.Connections.Add(new ConnectionInfo { Name = "a", Host = "h1", Group = "Lab" });
            cfg.Connections.Add(new ConnectionInfo { Name = "b", Host = "h2", Group = "Office" });
            cfg.Connections.Add(new ConnectionInfo { Name = "c", Host = "h3", Group = "Lab" });
            ConfigHelper.Save(cfg);
            using (var form = new MainForm())
            {
                var grid = Priv.Get<DataGridView>(form, "_dgv");
                Assert.Equal(3, grid.Rows.Count);
                // Setting SelectedItem refilters at once, keeping a and c in saved order. Each
                // row's Tag holds its ConnectionInfo.
                Priv.Get<ComboBox>(form, "_cbGroup").SelectedItem = "Lab";
                Assert.Equal(new[] { "a", "c" }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((ConnectionInfo)r.Tag).Name));
            }
        }

        [Fact]
        public void BatchCheckSurvivesTheGridRebuiltMeanwhile()
        {
            // 192.0.2.1 stays unanswered inside the tests' namespace, so its check waits out the timeout.
            var cfg = new ConfigData();
            cfg.Connections.Add(new ConnectionInfo { Name = "a", Host = "127.0.0.1", Group = "A" });
            cfg.Connections.Add(new ConnectionInfo { Name = "b", Host = "192.0.2.1", Group = "B" });
            ConfigHelper.Save(cfg);
            using (var form = new MainForm())
            {
                form.Show();
                var grid = Priv.Get<DataGridView>(form, "_dgv");
                // The returned Task is kept so its final state can be checked after the grid is
                // rebuilt under it.
                var check = (System.Threading.Tasks.Task)Priv.Call(form, "BatchCheck");
                WaitFor(() => !((string)grid.Rows[0].Cells["colStatus"].Value).StartsWith("⏳", StringComparison.Ordinal));
                // Once row 0 has its result, choosing group A rebuilds the grid while b's check
                // still waits. The check must still run to completion and re-enable _btnCheck.
                Priv.Get<ComboBox>(form, "_cbGroup").SelectedItem = "A";
                WaitFor(() => check.IsCompleted);
                Assert.Equal(System.Threading.Tasks.TaskStatus.RanToCompletion, check.Status);
                Assert.True(Priv.Get<Button>(form, "_btnCheck").Enabled);
            }
        }
    }
}
