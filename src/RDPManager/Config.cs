/*
 * Keeps the saved connections in a JSON file in the user's profile and opens those connections.
 * Save moves any plain Password into CipherPwd through CryptoHelper before writing. That cipher is
 * AES with the IV placed in front, then wrapped in Windows data protection for the current user,
 * and Decrypt removes these layers in reverse order. Load reads the file or, when there is none,
 * writes and returns sample connections. NetworkHelper probes hosts, sends Wake-on-LAN packets,
 * checks SSH host keys against known_hosts, and starts ssh or mstsc for a connection, storing RDP
 * credentials with cmdkey first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace RdpManager
{
    /// <summary>
    /// Root object of the JSON file; with the camelCase policy its properties are written as
    /// connections and version.
    /// </summary>
    public class ConfigData
    {
        public List<ConnectionInfo> Connections { get; set; } = new();
        public string Version { get; set; } = "1.5";
    }

    public static class CryptoHelper
    {
        /// <summary>
        /// Filled by the first GetKey call and reused for the rest of the process, so the machine
        /// and user names are read once.
        /// </summary>
        private static byte[]? _key;

        /// <summary>
        /// Returns a 32-byte key, which makes the AES cipher AES-256; the same machine and user
        /// always derive the same key.
        /// </summary>
        private static byte[] GetKey()
        {
            if (_key != null) return _key;
            // The key comes from the machine name, the user name and a constant, which anyone can
            // learn; what keeps a stored password to this user is the data protection layer that
            // Encrypt puts around the result.
            string plain = Environment.MachineName + "_" + Environment.UserName + "_RDP_MGR_2024";
            using var sha = System.Security.Cryptography.SHA256.Create();
            _key = sha.ComputeHash(Encoding.UTF8.GetBytes(plain));
            return _key;
        }

        /// <summary>
        /// Null or empty input gives empty text, so nothing is produced for a blank password.
        /// Before the final Base64 step the bytes are a fresh IV followed by the padded CBC cipher,
        /// and the whole is wrapped by ProtectedData for the current user.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return "";
            using var aes = System.Security.Cryptography.Aes.Create();
            aes.Key = GetKey();
            // A new IV on each call makes two encryptions of the same password give different
            // text.
            aes.GenerateIV();
            using var enc = aes.CreateEncryptor();
            var plain = Encoding.UTF8.GetBytes(plainText);
            var encrypted = enc.TransformFinalBlock(plain, 0, plain.Length);
            // Example: a 5-byte password pads to one 16-byte block, so result is 16 IV bytes plus
            // 16 cipher bytes, 32 in all.
            var result = new byte[aes.IV.Length + encrypted.Length];
            Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
            Buffer.BlockCopy(encrypted, 0, result, aes.IV.Length, encrypted.Length);
            return Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(result, null, System.Security.Cryptography.DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Reverses Encrypt: Base64 decode, unwrap, split the first block of bytes off as the IV,
        /// then decrypt the rest with the same derived key.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return "";
            try
            {
                var bytes = Convert.FromBase64String(cipherText);
                // A cipher saved before the data protection layer is read as it stands.
                try { bytes = System.Security.Cryptography.ProtectedData.Unprotect(bytes, null, System.Security.Cryptography.DataProtectionScope.CurrentUser); }
                catch (System.Security.Cryptography.CryptographicException) { }
                using var aes = System.Security.Cryptography.Aes.Create();
                aes.Key = GetKey();
                // BlockSize is in bits, 128 for AES, so the IV is 16 bytes, matching what Encrypt
                // put in front.
                var iv = new byte[aes.BlockSize / 8];
                // A decoded input shorter than 16 bytes throws here, and the outer catch turns
                // that into empty text.
                Buffer.BlockCopy(bytes, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using var dec = aes.CreateDecryptor();
                var cipher = new byte[bytes.Length - iv.Length];
                Buffer.BlockCopy(bytes, iv.Length, cipher, 0, cipher.Length);
                var decrypted = dec.TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(decrypted);
            }
            // A cipher that cannot be decrypted gives no password, never a stand-in text.
            catch { return ""; }
        }
    }

    public static class ConfigHelper
    {
        /// <summary>
        /// The .rdp-manager folder in the user profile, worked out again on each use.
        /// </summary>
        private static string ConfigDir
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rdp-manager");
        private static string ConfigPath => Path.Combine(ConfigDir, "connections.json");
        /// <summary>
        /// Shared by save, load, export and import, so all of them read and write the same indented
        /// camelCase shape.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        };

        /// <summary>
        /// Three outcomes: the parsed file, sample data when no file exists (already saved by
        /// NewWithSamples), or an exception when a file exists but cannot be read or parsed.
        /// </summary>
        public static ConfigData Load()
        {
            try
            {
                // An error here is swallowed by the filter below only while no file exists, and
                // the sample path then runs.
                Directory.CreateDirectory(ConfigDir);
                if (File.Exists(ConfigPath))
                {
                    var json = File.ReadAllText(ConfigPath);
                    var cfg = JsonSerializer.Deserialize<ConfigData>(json, JsonOpts);
                    // A file that holds JSON null is replaced by sample data, and that sample data
                    // is saved over the file.
                    return cfg ?? NewWithSamples();
                }
            }
            // A file that cannot be read or parsed is left as it is, and the error goes to the
            // caller.
            catch when (!File.Exists(ConfigPath)) { }
            return NewWithSamples();
        }

        /// <summary>
        /// Builds three sample connections and writes them to disk at once, so the next Load reads
        /// them back rather than making them again.
        /// </summary>
        private static ConfigData NewWithSamples()
        {
            var cfg = new ConfigData();
            cfg.Connections.AddRange(new[]
            {
                new ConnectionInfo { Name = "示例-服务器A", Host = "192.168.1.100", Username = "administrator", Group = "生产环境", Desc = "示例数据" },
                new ConnectionInfo { Name = "示例-服务器B", Host = "192.168.1.101", Username = "administrator", Group = "生产环境", Desc = "示例数据" },
                new ConnectionInfo { Name = "示例-办公PC", Host = "10.0.0.50", Username = "admin", Group = "办公区", Desc = "示例数据" },
            });
            Save(cfg);
            return cfg;
        }

        public static void Save(ConfigData cfg)
        {
            // Each non-empty Password moves into CipherPwd and the plain field is blanked, on the
            // caller's own connection objects. A connection whose Password is empty keeps whatever
            // CipherPwd it already had.
            foreach (var c in cfg.Connections)
                if (!string.IsNullOrEmpty(c.Password))
                {
                    c.CipherPwd = CryptoHelper.Encrypt(c.Password);
                    c.Password = "";
                }
            Directory.CreateDirectory(ConfigDir);
            var json = JsonSerializer.Serialize(cfg, JsonOpts);
            File.WriteAllText(ConfigPath, json);
        }

        /// <summary>
        /// Unlike Save, it does not move Password into CipherPwd; the output holds whatever both
        /// fields hold now.
        /// </summary>
        public static string ExportToJson(ConfigData cfg)
            => JsonSerializer.Serialize(cfg, JsonOpts);

        /// <summary>
        /// JSON null gives an empty config; malformed JSON throws to the caller.
        /// </summary>
        public static ConfigData ImportFromJson(string json)
            => JsonSerializer.Deserialize<ConfigData>(json, JsonOpts) ?? new ConfigData();
    }

    public static class NetworkHelper
    {
        /// <summary>
        /// Runs the ping and then the TCP connect, each limited by timeoutMs. An exception in
        /// either probe makes only that result false, and the other probe still runs.
        /// </summary>
        public static async Task<(bool online, bool portOpen)> CheckHost(string host, int port, int timeoutMs = 2000)
        {
            bool online = false, portOpen = false;
            try
            {
                using var ping = new Ping();
                var reply = await ping.SendPingAsync(host, timeoutMs);
                online = reply.Status == IPStatus.Success;
            }
            catch { }
            try
            {
                using var tcp = new TcpClient();
                var task = tcp.ConnectAsync(host, port);
                // Whichever task finishes first decides; if the delay wins, portOpen stays false.
                if (await Task.WhenAny(task, Task.Delay(timeoutMs)) == task)
                    portOpen = tcp.Connected;
            }
            catch { }
            return (online, portOpen);
        }

        public static bool WakeOnLAN(string macAddress)
        {
            try
            {
                // Accepts the MAC with dashes, colons or no separators. Anything other than 12
                // characters after stripping returns false, and a pair that is not hex throws and
                // is caught as false.
                macAddress = macAddress.Replace("-", "").Replace(":", "").Trim();
                if (macAddress.Length != 12) return false;
                var macBytes = new byte[6];
                for (int i = 0; i < 6; i++) macBytes[i] = Convert.ToByte(macAddress.Substring(i * 2, 2), 16);
                // Magic packet: six 0xFF bytes, then the MAC repeated 16 times, 6 + 16 × 6 = 102
                // bytes.
                var packet = new byte[102];
                for (int i = 0; i < 6; i++) packet[i] = 0xFF;
                for (int i = 1; i <= 16; i++) Buffer.BlockCopy(macBytes, 0, packet, i * 6, 6);
                using var client = new UdpClient();
                // Goes to the limited broadcast address on UDP port 9, which routers do not
                // forward, so only the local segment receives it.
                client.Connect(new IPEndPoint(IPAddress.Broadcast, 9));
                client.Send(packet, packet.Length);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// The rule that ssh's StrictHostKeyChecking=accept-new keeps, on the same
        /// ~/.ssh/known_hosts: a host that has keys of this type stored must offer one of them, and
        /// a host with none has its key stored on first contact. key is the server's public key
        /// blob, which begins with its type name.
        /// </summary>
        public static bool CheckHostKey(string host, int port, byte[] key)
        {
            var name = port == 22 ? host : $"[{host}]:{port}";
            // The blob begins with a big-endian length and then the type name; the length is built
            // from its third and fourth bytes.
            var type = Encoding.ASCII.GetString(key, 4, key[3] | key[2] << 8);
            var blob = Convert.ToBase64String(key);
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh", "known_hosts");
            bool known = false;
            // Each line holds the host field, the key type and the Base64 key. Shorter lines,
            // other key types and other hosts are skipped.
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                var f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 3 || f[1] != type || !HostMatches(f[0], name)) continue;
                // Any stored key of this type that equals the offered one accepts the host at
                // once, even if other stored keys of that type differ.
                if (f[2] == blob) return true;
                known = true;
            }
            // Stored keys of this type exist and none matched, so the host is rejected and the
            // file stays unchanged.
            if (known) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            // On first contact the host is appended in plain, unhashed form, so the next check
            // finds this line.
            File.AppendAllText(file, $"{name} {type} {blob}\n");
            return true;
        }

        /// <summary>A host field is a comma list of names, or |1|salt|hash, an HMAC-SHA1 of the name.</summary>
        private static bool HostMatches(string field, string name)
        {
            // The hashed form splits into four parts: empty, 1, the Base64 salt and the Base64
            // hash. The plain form needs an exact, case-sensitive entry in its comma list.
            var hashed = field.Split('|');
            if (!field.StartsWith("|1|") || hashed.Length != 4) return field.Split(',').Contains(name);
            try
            {
                // The decoded salt is the HMAC key; a salt that is not valid Base64 counts as no
                // match.
                using var hmac = new System.Security.Cryptography.HMACSHA1(Convert.FromBase64String(hashed[2]));
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(name))) == hashed[3];
            }
            catch (FormatException) { return false; }
        }

        /// <summary>
        /// Starts a windowless process and waits up to 5 seconds for it. A failure to start is
        /// ignored, and a process still running after the wait is left running.
        /// </summary>
        private static void ExecHidden(string file, params string[] args)
        {
            try
            {
                var psi = new ProcessStartInfo(file)
                { WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true, UseShellExecute = false };
                // Each argument is quoted, so a value with spaces stays one argument.
                psi.Arguments = "\"" + string.Join("\" \"", args) + "\"";
                using var p = Process.Start(psi);
                p?.WaitForExit(5000);
            }
            catch { }
        }

        /// <summary>
        /// SSH starts the system ssh in its own window and returns at once; every other type goes
        /// the RDP way. True means only that a process was started, not that a session came up.
        /// </summary>
        public static bool ConnectRDP(ConnectionInfo conn)
        {
            try
            {
                if (conn.ConnectionType == "SSH")
                {
                    var sshPsi = new ProcessStartInfo
                    {
                        FileName = "ssh",
                        UseShellExecute = true,
                        Arguments = $"-o StrictHostKeyChecking=accept-new \"{conn.Username}@{conn.Host}\" -p {conn.Port}"
                    };
                    Process.Start(sshPsi);
                    return true;
                }

                var password = conn.GetPlainPassword();
                // A credential is stored only when both password and user name are set; otherwise
                // no cmdkey call is made.
                if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(conn.Username))
                {
                    // Deleting first lets the add below replace any entry under the same
                    // TERMSRV/host target.
                    ExecHidden("cmdkey", "/delete:TERMSRV/" + conn.Host);
                    ExecHidden("cmdkey", $"/generic:TERMSRV/{conn.Host}", $"/user:{conn.Username}", $"/pass:{password}");
                    System.Threading.Thread.Sleep(500);
                }

                // One file per host name in the temp folder, so connecting to the same host again
                // overwrites it.
                var rdpFile = Path.Combine(Path.GetTempPath(), "rdp_" + conn.Host + ".rdp");
                var lines = new List<string>
                {
                    $"full address:s:{conn.Host}:{conn.Port}",
                    $"username:s:{conn.Username}",
                    "authentication level:i:2",
                    "enablecredsspsupport:i:1",
                    "connection type:i:7",
                    "session bpp:i:32",
                    "disable wallpaper:i:1"
                };
                if (!string.IsNullOrEmpty(conn.Domain)) lines.Add("domain:s:" + conn.Domain);
                File.WriteAllText(rdpFile, string.Join("\r\n", lines));

                var psi = new ProcessStartInfo { FileName = "mstsc", UseShellExecute = true, Arguments = "\"" + rdpFile + "\"" };
                Process.Start(psi);
                return true;
            }
            catch { return false; }
        }
    }
}
