/*
 * Tests the layer below the forms. It covers ConfigHelper's save, load, sample data and JSON
 * export, CryptoHelper's round trip, NetworkHelper's port check, Wake-on-LAN packet and program
 * launches, ColumnDef repair, and ConnectionInfo.Clone. Save and Load work on a file under the
 * user profile's .rdp-manager folder, so each test writes or removes that file first. The launch
 * tests put shell scripts ahead on PATH that append their arguments to a log, then assert on the
 * logged lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RDPManager.Tests;
using Xunit;

namespace RdpManager.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The folder and file ConfigHelper uses, read or replaced here directly to check what it
        /// wrote.
        /// </summary>
        static readonly string ConfigDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rdp-manager");
        static readonly string ConfigPath = Path.Combine(ConfigDir, "connections.json");

        static ConnectionInfo Entry(string name, string password) =>
            new ConnectionInfo { Name = name, Host = "127.0.0.1", Port = 3390, Username = "ops", Password = password, Domain = "LAN", Group = "Lab", MAC = "00-11-22-33-44-55", Desc = "note" };

        [Fact]
        public void SaveEncryptsPasswordsAndLoadReadsBack()
        {
            var cfg = new ConfigData();
            cfg.Connections.Add(Entry("a", "pl41n-secret"));
            ConfigHelper.Save(cfg);

            // The password must not reach the file in plain text; loaded back, it is found only in
            // CipherPwd.
            Assert.DoesNotContain("pl41n-secret", File.ReadAllText(ConfigPath));
            var back = ConfigHelper.Load().Connections.Single();
            Assert.Equal("", back.Password);
            Assert.Equal("pl41n-secret", CryptoHelper.Decrypt(back.CipherPwd));
            Assert.Equal(("a", "127.0.0.1:3390", "LAN", "Lab", "00-11-22-33-44-55", "note"), (back.Name, back.HostPort, back.Domain, back.Group, back.MAC, back.Desc));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("null")]
        public void MissingOrNullFileGivesSamplesAndWritesThem(string content)
        {
            // A missing file and a file holding the JSON literal null must both give the three
            // sample entries. The second Load must still see those three samples.
            if (File.Exists(ConfigPath)) File.Delete(ConfigPath);
            if (content != null) { Directory.CreateDirectory(ConfigDir); File.WriteAllText(ConfigPath, content); }

            Assert.Equal(3, ConfigHelper.Load().Connections.Count);
            Assert.Equal(3, ConfigHelper.Load().Connections.Count(c => c.Desc == "示例数据"));
        }

        [Fact]
        public void UnreadableFileIsReportedAndKept()
        {
            Directory.CreateDirectory(ConfigDir);
            File.WriteAllText(ConfigPath, "{ not json");
            // Malformed JSON surfaces as a JsonException instead of sample data, and the file is
            // left byte for byte as it was.
            Assert.ThrowsAny<System.Text.Json.JsonException>(() => ConfigHelper.Load());
            Assert.Equal("{ not json", File.ReadAllText(ConfigPath));
        }

        [Fact]
        public void ExportKeepsPlainPasswordsAndImportReadsThem()
        {
            var cfg = new ConfigData();
            cfg.Connections.Add(Entry("a", "unsaved"));
            // Export keeps Password in plain text, so an entry that was never saved keeps its
            // password through ImportFromJson.
            var imported = ConfigHelper.ImportFromJson(ConfigHelper.ExportToJson(cfg)).Connections.Single();
            Assert.Equal("unsaved", imported.Password);
            Assert.Equal("LAN", imported.Domain);
        }

        [Fact]
        public void CryptoRoundTripsWithFreshIvAndReportsBadInput()
        {
            var one = CryptoHelper.Encrypt("密码 p@ss");
            Assert.Equal("密码 p@ss", CryptoHelper.Decrypt(one));
            // Encrypting the same text twice must give different results.
            Assert.NotEqual(one, CryptoHelper.Encrypt("密码 p@ss"));
            // Kept under the data protection API's user scope.
            System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(one), null, System.Security.Cryptography.DataProtectionScope.CurrentUser);
            // Decrypt answers "" instead of throwing, both for text that is not base64 and for 40
            // bytes that do not unprotect.
            Assert.Equal("", CryptoHelper.Decrypt("not base64!"));
            Assert.Equal("", CryptoHelper.Decrypt(Convert.ToBase64String(new byte[40])));
        }

        [Fact]
        public void CheckHostTellsOpenFromClosedPort()
        {
            // Port 0 lets the system pick a free port. After the listener stops, the same port is
            // closed, so the second check must report false.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int open = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(NetworkHelper.CheckHost("127.0.0.1", open, 2000).Result.portOpen);
            }
            finally { listener.Stop(); }
            Assert.False(NetworkHelper.CheckHost("127.0.0.1", open, 2000).Result.portOpen);
        }

        [Fact]
        public void WakeOnLanSendsMagicPacket()
        {
            // Listening on UDP port 9 receives what WakeOnLAN sends. Each packet is six 0xFF bytes
            // followed by the MAC 16 times: 6 + 16 × 6 = 102.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 9)))
            {
                udp.Client.ReceiveTimeout = 3000;
                // Dash and colon separators and mixed case must all give the same six bytes.
                foreach (var mac in new[] { "00-11-22-aa-BB-cc", "00:11:22:aa:BB:cc" })
                {
                    Assert.True(NetworkHelper.WakeOnLAN(mac));
                    IPEndPoint from = null;
                    var packet = udp.Receive(ref from);
                    Assert.Equal(102, packet.Length);
                    Assert.All(packet.Take(6), b => Assert.Equal(0xFF, b));
                    for (int i = 1; i <= 16; i++)
                        Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0xAA, 0xBB, 0xCC }, packet.Skip(i * 6).Take(6));
                }
            }
            // Five groups, or a group that is not hex, make WakeOnLAN return false.
            Assert.False(NetworkHelper.WakeOnLAN("00-11-22-33-44"));
            Assert.False(NetworkHelper.WakeOnLAN("00-11-22-33-44-GG"));
        }

        /// <summary>
        /// Puts tmp first on PATH so its ssh recorder wins, then the stubs bin folder, and names
        /// the log through STUBS_LOG. It waits up to 5 s for expectLines lines and returns whatever
        /// was logged by then. PATH is restored afterwards, but STUBS_LOG stays set.
        /// </summary>
        static List<string> RunWithStubs(ConnectionInfo conn, int expectLines)
        {
            string tmp = Path.Combine(Path.GetTempPath(), "stubs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tmp);
            // ssh is a real program here; the test puts a recorder in its place.
            File.WriteAllText(Path.Combine(tmp, "ssh"), "#!/bin/sh\necho \"ssh $*\" >> \"$STUBS_LOG\"\n");
            // Without the execute bit, the script on PATH could not be started as ssh.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(tmp, "ssh")).WaitForExit();
            string log = Path.Combine(tmp, "log");
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", tmp + ":" + Path.Combine(Wait.StubsDir(), "bin") + ":" + path);
            Environment.SetEnvironmentVariable("STUBS_LOG", log);
            try
            {
                Assert.True(NetworkHelper.ConnectRDP(conn));
                Wait.Until(() => File.Exists(log) && File.ReadAllLines(log).Length >= expectLines, 5000);
                return File.ReadAllLines(log).ToList();
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
        }

        [Fact]
        public void ConnectRdpStoresCredentialsAndWritesRdpFile()
        {
            var log = RunWithStubs(Entry("a", "pa ss"), 9);
            var rdp = Path.Combine(Path.GetTempPath(), "rdp_127.0.0.1.rdp");
            // The old credential is deleted and the new one stored with cmdkey before mstsc opens
            // the .rdp file named after the host in the temp folder. The mstsc| lines carry that
            // file's settings.
            Assert.Equal(new[] { "cmdkey /delete:TERMSRV/127.0.0.1", "cmdkey /generic:TERMSRV/127.0.0.1 /user:ops /pass:pa ss", "mstsc " + rdp }, log.Take(3));
            Assert.Contains("mstsc| full address:s:127.0.0.1:3390", log);
            Assert.Contains("mstsc| username:s:ops", log);
            Assert.Contains("mstsc| domain:s:LAN", log);

            // A cipher that cannot be decrypted stores no credential.
            var noPass = Entry("b", "");
            // "AAAA" is valid base64 but no valid cipher, so no credential is stored. With the
            // empty domain also writing no line, 8 lines are expected instead of 9.
            noPass.CipherPwd = "AAAA";
            noPass.Domain = "";
            log = RunWithStubs(noPass, 8);
            Assert.Equal("mstsc " + rdp, log[0]);
            Assert.DoesNotContain(log, l => l.StartsWith("cmdkey") || l.StartsWith("mstsc| domain"));
        }

        [Fact]
        public void ConnectSshStartsSshWithUserHostAndPort()
        {
            var conn = Entry("s", "x");
            conn.ConnectionType = "SSH";
            conn.Port = 2222;
            Assert.Equal("ssh -o StrictHostKeyChecking=accept-new ops@127.0.0.1 -p 2222", RunWithStubs(conn, 1).Single());
        }

        [Fact]
        public void EnsureCompleteRepairsColumns()
        {
            // The unknown field, the null and the second Notes are dropped. The kept Notes comes
            // first with header 备注, width 100 and visible. The seven other known fields follow
            // hidden, giving eight distinct fields.
            var fixedCols = ColumnDef.EnsureComplete(new List<ColumnDef>
            {
                new ColumnDef { Field = "Bogus", Header = "x", Width = 50, Visible = true },
                new ColumnDef { Field = ColumnDef.Notes, Header = " ", Width = 5, Visible = false },
                new ColumnDef { Field = ColumnDef.Notes, Header = "dup", Width = 80, Visible = true },
                null,
            });
            Assert.Equal(8, fixedCols.Count);
            Assert.Equal(ColumnDef.Notes, fixedCols[0].Field);
            Assert.Equal(("备注", 100, true), (fixedCols[0].Header, fixedCols[0].Width, fixedCols[0].Visible));
            Assert.All(fixedCols.Skip(1), c => Assert.False(c.Visible));
            Assert.Equal(8, fixedCols.Select(c => c.Field).Distinct().Count());

            // Null gives DefaultColumns in their order, with only the first column visible.
            var defaults = ColumnDef.EnsureComplete(null);
            Assert.Equal(ColumnDef.DefaultColumns().Select(c => c.Field), defaults.Select(c => c.Field));
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, defaults.Select(c => c.Visible));
        }

        [Fact]
        public void CloneCopiesEverythingButId()
        {
            var a = Entry("a", "p");
            a.ConnectionType = "SSH";
            a.CipherPwd = "c";
            var b = a.Clone();
            Assert.NotEqual(a.Id, b.Id);
            // Reflection covers every public property, so one that Clone leaves out fails here.
            foreach (var prop in typeof(ConnectionInfo).GetProperties().Where(p => p.Name != "Id"))
                Assert.Equal(prop.GetValue(a), prop.GetValue(b));
        }
    }
}
