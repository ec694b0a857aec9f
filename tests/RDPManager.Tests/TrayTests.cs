/*
 * Tests the tray program RdpManager and its dialogs through static state that every test shares:
 * Machines, CurCredentials, RecentMachines and MostUsedMachines. Each test therefore starts with
 * Tray.Reset, which points the data files at a new temp folder, before Tray.Load writes and loads
 * an XML config into the tray icon's menu. Connect writes DisplayName.rdp into DataPath, and the
 * tests read it back as key/value pairs. Machines with a CmdLine start a program in the current
 * folder, and the tests wait for the files that program creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RDPManager.Tests
{
    public class TrayTests
    {
        /// <summary>
        /// Root attributes are the defaults every machine falls back to, and NumRecent caps the
        /// recent list. Db overrides the width and carries its port after a colon, while Tool runs
        /// a command instead of a session. Both names machines by display name, and All Lab names a
        /// group.
        /// </summary>
        const string Config = @"<RDPManager ScreenMode=""2"" DesktopWidth=""1280"" DesktopHeight=""1024"" SessionBpp=""24"" ServerPort=""3389"" NumRecent=""2"">
  <RDPConnection DisplayName=""Web"" MachineName=""web.lan"" />
  <RDPConnection DisplayName=""Db"" MachineName=""db.lan:3390"" DesktopWidth=""800"" />
  <RDPConnection DisplayName=""Tool"" CmdLine=""sh"" CmdArgs=""-c ~echo ran &gt; tool.out~"" />
  <RDPMultiConnection DisplayName=""Both"" MachineNames=""Web;Db"" />
  <Group DisplayName=""Lab"">
    <RDPConnection DisplayName=""Lab1"" MachineName=""lab1"" />
  </Group>
  <RDPMultiConnection DisplayName=""All Lab"" GroupName=""Lab"" />
</RDPManager>";

        /// <summary>Config with Web replaced by Mail, as an edit of the loaded file.</summary>
        static readonly string MailConfig = Config.Replace(@"DisplayName=""Web"" MachineName=""web.lan""", @"DisplayName=""Mail"" MachineName=""mail.lan""");

        /// <summary>
        /// Single throws unless exactly one machine has that display name.
        /// </summary>
        static Machine Named(string name) => RdpManager.Machines.Values.Single(m => m.DisplayName == name);

        /// <summary>
        /// Reads the written file line by line, splitting at the last colon. For example, "full
        /// address:s:db.lan" becomes key "full address:s" with value "db.lan".
        /// </summary>
        static Dictionary<string, string> Connect(Machine mach)
        {
            // Opening the written .rdp file is left to the desktop, which Mono cannot reach.
            try { Priv.CallStatic(typeof(RdpManager), "Connect", mach); } catch (Exception) { }
            string file = Path.Combine(RdpManager.DataPath, mach.DisplayName + ".rdp");
            return File.ReadAllLines(file).ToDictionary(l => l.Substring(0, l.LastIndexOf(':')), l => l.Substring(l.LastIndexOf(':') + 1));
        }

        /// <summary>Stores the machine in Manual Connect's saved list, as its OK button does.</summary>
        static void SaveManual(Machine saved)
        {
            // The list is loaded first so earlier entries are kept. Entries are keyed by
            // MachineName, so a repeated name replaces the old one.
            using (dlgManualConnect dlg = new dlgManualConnect())
            {
                Priv.Call(dlg, "LoadList");
                Priv.Get<Dictionary<string, Machine>>(dlg, "savedMachines")[saved.MachineName] = saved;
                dlg.SaveList();
            }
        }

        static string Decode(string hex)
        {
            // Each pair of hex digits becomes one byte, so "4A" gives 74. The bytes are then
            // unprotected under the current user and read as UTF-16.
            byte[] bytes = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            return Encoding.Unicode.GetString(ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser));
        }

        [Fact]
        public void LoadFileFillsDefaultsMachinesAndMenu()
        {
            Tray.Reset();
            Menu.MenuItemCollection menu = Tray.Load(Config);

            // Root attributes are kept as strings on DefMachine, and NumRecent="2" sets
            // RecentMaxCount.
            Assert.Equal("2", RdpManager.DefMachine.ScreenMode);
            Assert.Equal("1280", RdpManager.DefMachine.DesktopWidth);
            Assert.Equal(2, RdpManager.RecentMaxCount);
            // "db.lan:3390" is split into the host and ServerPort.
            Assert.Equal("db.lan", Named("Db").MachineName);
            Assert.Equal("3390", Named("Db").ServerPort);
            // The XML parser turns &gt; into >, and the loader turns each ~ into a double quote.
            Assert.Equal("-c \"echo ran > tool.out\"", Named("Tool").CmdArgs);
            // Items follow file order, and the group becomes a submenu. A multi-connection's Tag
            // is its list of names or its group name.
            Assert.Equal(new[] { "Web", "Db", "Tool", "Both", "Lab", "All Lab" }, menu.Cast<MenuItem>().Select(i => i.Text));
            Assert.Equal(new List<string> { "Web", "Db" }, menu[3].Tag);
            Assert.Equal("Lab", menu[5].Tag);
            Assert.Equal("Lab1", menu[4].MenuItems[0].Text);
        }

        [Fact]
        public void ConnectWritesRdpFileFromDefaultsAndCredentials()
        {
            Tray.Reset();
            Tray.Load(Config);
            RdpManager.CurCredentials["Db"] = new Credentials { UserName = "dbadmin", Password = RdpManager.GetEncodedPassword("s3cret"), Domain = "LAN" };

            // Db takes its own width, the root's height and screen mode, and the credentials
            // stored under its display name.
            Dictionary<string, string> db = Connect(Named("Db"));
            Assert.Equal("db.lan", db["full address:s"]);
            Assert.Equal("3390", db["server port:i"]);
            Assert.Equal("800", db["desktopwidth:i"]);
            Assert.Equal("1024", db["desktopheight:i"]);
            Assert.Equal("2", db["screen mode id:i"]);
            Assert.Equal("dbadmin", db["username:s"]);
            Assert.Equal("LAN", db["domain:s"]);
            Assert.Equal("s3cret", Decode(db["password 51:b"]));

            // Web has no credentials of its own, so it gets Default's. Default has no domain, so
            // no domain line is written.
            Dictionary<string, string> web = Connect(Named("Web"));
            Assert.Equal("3389", web["server port:i"]);
            Assert.Equal("Administrator", web["username:s"]);
            Assert.Equal("Password", Decode(web["password 51:b"]));
            Assert.False(web.ContainsKey("domain:s"));
        }

        [Fact]
        public void ConnectRunsCmdLineAndCountsUse()
        {
            string dir = Tray.Reset();
            Tray.Load(Config);
            // RunAndWait switches the current folder to dir, so tool.out is created there. A
            // CmdLine machine writes no .rdp file and counts one use under its hash code.
            Tray.RunAndWait(dir, () => Priv.CallStatic(typeof(RdpManager), "Connect", Named("Tool")), "tool.out");
            Assert.Equal("ran", File.ReadAllText(Path.Combine(dir, "tool.out")).Trim());
            Assert.False(File.Exists(Path.Combine(dir, "Tool.rdp")));
            Assert.Equal(1, RdpManager.MostUsedMachines[Named("Tool").GetHashCode()]);
        }

        [Fact]
        public void MultiConnectRunsEachNamedMachine()
        {
            string dir = Tray.Reset();
            Menu.MenuItemCollection menu = Tray.Load(@"<RDPManager>
  <RDPConnection DisplayName=""A"" CmdLine=""touch"" CmdArgs=""A.ran"" />
  <Group DisplayName=""G"">
    <RDPConnection DisplayName=""B"" CmdLine=""touch"" CmdArgs=""B.ran"" />
    <RDPConnection DisplayName=""C"" CmdLine=""touch"" CmdArgs=""C.ran"" />
  </Group>
  <RDPMultiConnection DisplayName=""A and B"" MachineNames=""A;B"" />
  <RDPMultiConnection DisplayName=""All G"" GroupName=""G"" />
</RDPManager>");

            // "A and B" starts both machines by display name, finding B inside group G. "All G"
            // starts every machine in G.
            Tray.RunAndWait(dir, () => menu[2].PerformClick(), "A.ran", "B.ran");
            Assert.Equal(new[] { "A.ran", "B.ran" }, Directory.GetFiles(dir, "*.ran").Select(Path.GetFileName).OrderBy(f => f));

            // Clearing the outputs lets the second run be judged only by the files it creates.
            foreach (string f in Directory.GetFiles(dir, "*.ran")) File.Delete(f);
            Tray.RunAndWait(dir, () => menu[3].PerformClick(), "B.ran", "C.ran");
            Assert.Equal(new[] { "B.ran", "C.ran" }, Directory.GetFiles(dir, "*.ran").Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void ReloadConfigTakesTheChangedFile()
        {
            Tray.Reset();
            Tray.Load(Config);
            File.WriteAllText(RdpManager.ConfigFiles[0], MailConfig);
            // The rebuilt menu starts with a "-" separator. Each item's Tag is the machine's key
            // in Machines.
            RdpManager.reloadConfig();

            Assert.Equal("mail.lan", Named("Mail").MachineName);
            Assert.DoesNotContain(RdpManager.Machines.Values, m => m.DisplayName == "Web");
            Menu.MenuItemCollection menu = Tray.Icon.ContextMenu.MenuItems;
            Assert.Equal(new[] { "-", "Mail", "Db" }, menu.Cast<MenuItem>().Take(3).Select(i => i.Text));
            Assert.DoesNotContain("Web", menu.Cast<MenuItem>().Select(i => i.Text));
            Assert.Same(Named("Mail"), RdpManager.Machines[(int)menu[1].Tag]);
        }

        [Fact]
        public void RecentKeepsTheNewestAndSkipsMostUsed()
        {
            Tray.Reset();
            Tray.Load(Config);
            // With MUMaxCount 1, only the machine with the highest count, Web with 5, is most
            // used; Db with 1 is not.
            RdpManager.MUMaxCount = 1;
            RdpManager.MostUsedMachines[Named("Web").GetHashCode()] = 5;
            RdpManager.MostUsedMachines[Named("Db").GetHashCode()] = 1;

            Machine[] machs = new[] { "Web", "Db", "Tool", "Lab1" }.Select(Named).ToArray();
            Assert.True(RdpManager.TestMUs(machs[0]));
            Assert.False(RdpManager.TestMUs(machs[1]));

            // Web is the most used, so it stays out of the recent list; NumRecent="2" keeps two.
            foreach (Machine mach in machs)
                Priv.CallStatic(typeof(RdpManager), "AddToRecent", mach, false);
            Assert.Equal(new[] { "Tool", "Lab1" }, RdpManager.RecentMachines.Values.Select(m => m.DisplayName));
            // Clearing the list and calling LoadRecent shows that the two recent machines were
            // written to disk in order.
            RdpManager.RecentMachines = null;
            RdpManager.LoadRecent();
            Assert.Equal(new[] { "Tool", "Lab1" }, RdpManager.RecentMachines.Values.Select(m => m.DisplayName));
        }

        [Fact]
        public void PasswordsFileRoundTripsAndGainsDefault()
        {
            string dir = Tray.Reset();
            // The password string is stored as given; SaveCreds and LoadCreds round-trip it
            // unchanged.
            RdpManager.CurCredentials["Db"] = new Credentials { UserName = "dbadmin", Password = "AB12", Domain = "LAN" };
            RdpManager.SaveCreds();
            RdpManager.CurCredentials = null;
            RdpManager.LoadCreds();
            Assert.Equal("dbadmin", RdpManager.CurCredentials["Db"].UserName);
            Assert.Equal("AB12", RdpManager.CurCredentials["Db"].Password);
            Assert.Equal("LAN", RdpManager.CurCredentials["Db"].Domain);

            // An older file without a Default entry gets one.
            RdpManager.CurCredentials.Remove("Default");
            RdpManager.SaveCreds();
            RdpManager.LoadCreds();
            Assert.Equal("Administrator", RdpManager.DefaultCred.UserName);
        }

        [Fact]
        public void ManualConnectMachinesFileRoundTrips()
        {
            Tray.Reset();
            Machine saved = new Machine();
            saved.MachineName = "manual.lan";
            saved.ServerPort = "3391";
            saved.ManualCred.UserName = "me";
            SaveManual(saved);
            using (dlgManualConnect dlg = new dlgManualConnect())
            {
                Priv.Call(dlg, "LoadList");
                Machine back = Priv.Get<Dictionary<string, Machine>>(dlg, "savedMachines")["manual.lan"];
                Assert.Equal("3391", back.ServerPort);
                Assert.Equal("me", back.ManualCred.UserName);
                Assert.Equal("manual.lan", Priv.Get<ComboBox>(dlg, "cbInput").Items[0]);
            }

            // A truncated file is dropped and the list starts empty.
            string file = Path.Combine(RdpManager.DataPath, "Machines.bin");
            // Cut to 40 bytes, the file fails to load, so the list starts empty and the file is
            // deleted.
            File.WriteAllBytes(file, File.ReadAllBytes(file).Take(40).ToArray());
            using (dlgManualConnect dlg = new dlgManualConnect())
            {
                Priv.Call(dlg, "LoadList");
                Assert.Empty(Priv.Get<Dictionary<string, Machine>>(dlg, "savedMachines"));
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void ManualConnectSavesCustomDefaultSizeAndDefaultCredentials()
        {
            Tray.Reset();
            // The root's own size is 1152x864, while the saved machine uses 800x600 and its own
            // user.
            Tray.Load(@"<RDPManager ScreenMode=""1"" DesktopWidth=""1152"" DesktopHeight=""864"" SessionBpp=""16"" AudioMode=""0"" ServerPort=""3389"" />");
            Machine saved = new Machine();
            saved.MachineName = saved.DisplayName = "manual.lan";
            saved.DesktopWidth = "800";
            saved.DesktopHeight = "600";
            saved.ManualCred.UserName = "me";
            SaveManual(saved);
            using (dlgManualConnect dlg = new dlgManualConnect())
            {
                dlg.Show();
                Priv.Get<ComboBox>(dlg, "cbInput").Text = "manual.lan";
                // Leaving the box fills the controls from the saved entry: size index 1, and
                // default credentials unchecked because the entry has its own user.
                Priv.Call(dlg, "cbInput_Leave", null, EventArgs.Empty);
                ComboBox size = Priv.Get<ComboBox>(dlg, "cboWindowSize");
                CheckBox defaultCreds = Priv.Get<CheckBox>(dlg, "cbDefaultCreds");
                Assert.Equal(1, size.SelectedIndex);
                Assert.False(defaultCreds.Checked);

                // The fifth size is the root's own 1152x864; default credentials drop the saved ones.
                size.SelectedIndex = 4;
                defaultCreds.Checked = true;
                // Choosing the root's size and default credentials makes OK store blank width,
                // height and user name.
                Priv.Call(dlg, "btnOK_Click", null, EventArgs.Empty);
                Assert.Equal(("", "", ""), (dlg.CurMachine.DesktopWidth, dlg.CurMachine.DesktopHeight, dlg.CurMachine.ManualCred.UserName));
            }
        }

        [Fact]
        public void ChangedConfigFileReloadsOnTheUiThread()
        {
            Tray.Reset();
            Tray.Load(Config);
            // The change must wait for the UI thread. Two seconds without pumping leave Web in
            // place, and Mail appears only once Wait.Until pumps events.
            Priv.CallStatic(typeof(RdpManager), "AddFileWatcher", RdpManager.ConfigFiles[0]);
            List<FileSystemWatcher> watchers = Priv.Get<List<FileSystemWatcher>>(typeof(RdpManager), null, "fswWatcherList");
            try
            {
                File.WriteAllText(RdpManager.ConfigFiles[0], MailConfig);
                // Nothing is pumped here, so a reload on the watcher's own thread would show now.
                System.Threading.Thread.Sleep(2000);
                Assert.Contains(RdpManager.Machines.Values, m => m.DisplayName == "Web");
                Assert.True(Wait.Until(() => RdpManager.Machines.Values.Any(m => m.DisplayName == "Mail"), 5000));
                // Further pumping lets any repeated watcher events finish before the watchers are
                // disposed.
                Wait.Until(() => false, 1500);
            }
            finally
            {
                // Disposing and clearing the watchers stops this file from triggering reloads in
                // later tests.
                foreach (FileSystemWatcher w in watchers) w.Dispose();
                watchers.Clear();
            }
        }

        [Fact]
        public void AddToRegistryWritesEachMachineButDefault()
        {
            Tray.Reset();
            Tray.Load(Config);
            const string keyName = @"SOFTWARE\Microsoft\Terminal Server Client\LocalDevices";
            // The false argument deletes the key without an error when it is absent, so any values
            // read later come only from this import.
            Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
            using (frmAbout about = new frmAbout())
            using (MessageBoxAnswerer answers = new MessageBoxAnswerer(DialogResult.Yes, DialogResult.OK))
            {
                Priv.Call(about, "btnAddtoRegistry_Click", null, EventArgs.Empty);
                Assert.Equal("Registry Import Done", answers.Captions.Last());
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
            {
                // Each machine's host name is written as 0xff; Db is written without its port, and
                // Default gets no value.
                Assert.Equal(0xff, key.GetValue("db.lan"));
                Assert.Equal(0xff, key.GetValue("web.lan"));
                Assert.Null(key.GetValue("Default"));
            }
        }

        [Fact]
        public void ManagePasswordsRules()
        {
            Tray.Reset();
            Tray.Load(Config);
            using (frmPassManage form = new frmPassManage())
            {
                form.Show();
                ListBox list = Priv.Get<ListBox>(form, "lbMachines");
                TextBox user = Priv.Get<TextBox>(form, "txtUserName");
                TextBox pass = Priv.Get<TextBox>(form, "txtPassword");
                TextBox domain = Priv.Get<TextBox>(form, "txtDomain");
                // The password box is masked, and a stored password shows as the placeholder
                // (Password), never its text.
                Assert.True(pass.UseSystemPasswordChar);
                Assert.Equal("Default", list.Items[0]);
                Assert.Contains("Lab1", list.Items.Cast<string>());
                Assert.Equal("(Password)", pass.Text);

                // Db has no credentials, so the fields are blank. Saving blank fields raises one
                // message and stores nothing.
                list.SelectedItem = "Db";
                Assert.Equal("", user.Text);
                using (MessageBoxAnswerer answers = new MessageBoxAnswerer())
                {
                    Priv.Click(form, "btnSave");
                    Assert.Single(answers.Captions);
                }
                Assert.False(RdpManager.CurCredentials.ContainsKey("Db"));

                user.Text = "dbadmin"; pass.Text = "s3cret"; domain.Text = "LAN";
                Priv.Click(form, "btnSave");
                string stored = RdpManager.CurCredentials["Db"].Password;
                // The saved password is kept DPAPI-protected as hex, which Decode reverses.
                Assert.Equal("s3cret", Decode(stored));

                // Switching away and back shows the placeholder again. Saving with the placeholder
                // keeps the stored password and updates only the domain.
                list.SelectedItem = "Web";
                list.SelectedItem = "Db";
                Assert.Equal("(Password)", pass.Text);
                domain.Text = "LAN2";
                Priv.Click(form, "btnSave");
                Assert.Equal(stored, RdpManager.CurCredentials["Db"].Password);
                Assert.Equal("LAN2", RdpManager.CurCredentials["Db"].Domain);

                Priv.Click(form, "btnRemove");
                Assert.False(RdpManager.CurCredentials.ContainsKey("Db"));
                // Removing Default leaves it in place.
                list.SelectedItem = "Default";
                Priv.Click(form, "btnRemove");
                Assert.True(RdpManager.CurCredentials.ContainsKey("Default"));
            }
        }

        [Fact]
        public void ConnectionStatsListMostUsedFirstAndReset()
        {
            Tray.Reset();
            Tray.Load(Config);
            RdpManager.MostUsedMachines[Named("Web").GetHashCode()] = 2;
            RdpManager.MostUsedMachines[Named("Db").GetHashCode()] = 7;
            // Key 12345 matches no machine and is left out. The others are listed by count,
            // highest first.
            RdpManager.MostUsedMachines[12345] = 9;
            using (frmDisplayMUs form = new frmDisplayMUs())
            {
                form.Show();
                ListView list = Priv.Get<ListView>(form, "lvMUs");
                Assert.Equal(new[] { "Db:7", "Web:2" }, list.Items.Cast<ListViewItem>().Select(i => i.Text + ":" + i.SubItems[1].Text));
                // Reset empties both the list and MostUsedMachines.
                Priv.Click(form, "btnReset");
                Assert.Empty(list.Items);
                Assert.Empty(RdpManager.MostUsedMachines);
            }
        }

        [Fact]
        public void VersionCheckShowsNewerVersion()
        {
            // tests/run.sh maps the update host to loopback; this serves the stand-in file there.
            byte[] xml = File.ReadAllBytes(Path.Combine(Wait.StubsDir(), "updates", "Version.xml"));
            System.Net.HttpListener http = new System.Net.HttpListener();
            // The listener serves VersionXmlLoc's folder and answers a single request.
            http.Prefixes.Add(RdpManager.VersionXmlLoc.Replace("Version.xml", ""));
            http.Start();
            http.BeginGetContext(ar =>
            {
                System.Net.HttpListenerContext ctx = http.EndGetContext(ar);
                ctx.Response.OutputStream.Write(xml, 0, xml.Length);
                ctx.Response.Close();
            }, null);
            try
            {
                // The check finishes synchronously: the frmVersionChk it opens is already in
                // OpenForms, with the current version, the newer one and the download address from
                // the served file.
                Priv.CallStatic(typeof(RdpManager), "VersionCheck");
                frmVersionChk shown = Application.OpenForms.OfType<frmVersionChk>().Single();
                Assert.Equal(("1.653", "1.700", "http://updates.example/RDPManager-1.700.zip"), (shown.OldVer, shown.NewVer, shown.DownloadURL));
                shown.Close();
            }
            finally { http.Close(); }
        }
    }
}
