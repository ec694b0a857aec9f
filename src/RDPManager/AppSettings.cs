/*
 * Holds the application's settings with their starting values, plus the list-column definitions
 * and the logic that repairs a saved column list. The AppSettings constructor fills the defaults,
 * including a fresh column set from ColumnDef.DefaultColumns, so a new instance is usable without
 * loading anything. ColumnDef.EnsureComplete takes a possibly partial or stale column list and
 * does several things: it drops unknown and repeated fields, fills blank headers and too-narrow
 * widths, appends any missing known columns as hidden, and makes sure at least one column is
 * visible. TranslateHeader also serves as the test of whether a field is known.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace RdpManager
{
    /// <summary>
    /// Properties the constructor leaves alone keep their type defaults: MasterPasswordEnabled and
    /// IdleLockEnabled start false, WinX, WinY, WinW and WinH start at zero, and ColumnWidths
    /// starts null.
    /// </summary>
    public class AppSettings
    {
        public const string ResolutionFit = "适应窗口";
        public const string ResolutionFull = "全屏";

        public AppSettings()
        {
            Resolution = ResolutionFit;
            ColorDepth = 32;
            AudioMode = 0;
            ShareClipboard = true;
            RedirectDrives = false;
            RedirectPrinters = false;
            NetworkLevelAuth = true;
            AlwaysKeepConnected = true;
            ServerAuthWarning = false;
            SmartSizing = true;
            AutoTileOnConnect = true;
            OpenMaximized = false;
            KeyboardHookMode = 0;
            SyncUseSendKeys = false;
            ConnectionSpeed = 6;
            AutoReconnectAfterReboot = true;     // 默认开启
            MonitorOnline = true;                // 自动监控在线
            MonitorIntervalSec = 30;
            MappedDrives = new List<string>();
            // Each instance gets its own newly built column objects, so changing one instance's
            // columns does not affect another's.
            Columns = ColumnDef.DefaultColumns();
            MasterPasswordHash = String.Empty;
            MasterPasswordSalt = String.Empty;
            IdleLockMinutes = 10;                // 空闲 10 分钟自动锁
            IdleLockSkipWhenConnected = true;    // 远程控制中不算空闲
            BackupKeep = 20;                     // 备份自动保留最近 20 个
        }

        public bool MonitorOnline { get; set; }
        public Int32 MonitorIntervalSec { get; set; }
        public bool AutoReconnectAfterReboot { get; set; }
        public Int32 ConnectionSpeed { get; set; }
        public List<string> MappedDrives { get; set; }
        public List<ColumnDef> Columns { get; set; }

        // 总密码（保护软件）
        public bool MasterPasswordEnabled { get; set; }
        public string MasterPasswordHash { get; set; }
        public string MasterPasswordSalt { get; set; }

        // 空闲自动锁定
        public bool IdleLockEnabled { get; set; }
        public Int32 IdleLockMinutes { get; set; }
        public bool IdleLockSkipWhenConnected { get; set; }

        // 备份
        public Int32 BackupKeep { get; set; }

        public Int32 KeyboardHookMode { get; set; }
        public bool SyncUseSendKeys { get; set; }

        public string Resolution { get; set; }
        public Int32 ColorDepth { get; set; }
        public Int32 AudioMode { get; set; }
        public bool ShareClipboard { get; set; }
        public bool RedirectDrives { get; set; }
        public bool RedirectPrinters { get; set; }
        public bool NetworkLevelAuth { get; set; }
        public bool AlwaysKeepConnected { get; set; }
        public bool ServerAuthWarning { get; set; }
        public bool SmartSizing { get; set; }
        public bool AutoTileOnConnect { get; set; }
        public bool OpenMaximized { get; set; }

        public Int32 WinX { get; set; }
        public Int32 WinY { get; set; }
        public Int32 WinW { get; set; }
        public Int32 WinH { get; set; }
        public bool WinMax { get; set; }

        public List<Int32> ColumnWidths { get; set; }
    }

    public class ColumnDef
    {
        public string Field { get; set; }
        public string Header { get; set; }

        /// <summary>
        /// Maps each of the eight field constants to its Chinese header and returns any other
        /// string unchanged, including null. EnsureComplete relies on this pass-through: a field is
        /// known only when the returned text differs from the input.
        /// </summary>
        public static string TranslateHeader(string header)
        {
            switch (header)
            {
                case ColumnDef.Name: return "名称";
                case ColumnDef.Computer: return "计算机";
                case ColumnDef.Port: return "端口";
                case ColumnDef.Username: return "用户名";
                case ColumnDef.Group: return "分组";
                case ColumnDef.Password: return "密码";
                case ColumnDef.Notes: return "备注";
                case ColumnDef.Status: return "状态";
                default: return header;
            }
        }
        public int Width { get; set; }
        public bool Visible { get; set; }

        public ColumnDef() { }

        public const string Name = "Name";
        public const string Computer = "Computer";
        public const string Port = "Port";
        public const string Username = "Username";
        public const string Password = "Password";
        public const string Group = "Group";
        public const string Notes = "Notes";
        public const string Status = "Status";

        /// <summary>
        /// Every call builds new objects, so callers may change them freely. EnsureComplete does
        /// exactly that when it hides the defaults it appends. Five columns start visible and three
        /// start hidden.
        /// </summary>
        public static List<ColumnDef> DefaultColumns()
        {
            return new List<ColumnDef>
            {
                new ColumnDef { Field = ColumnDef.Name, Header = "名称", Width = 230, Visible = true },
                new ColumnDef { Field = ColumnDef.Computer, Header = "计算机", Width = 160, Visible = true },
                new ColumnDef { Field = ColumnDef.Username, Header = "用户名", Width = 128, Visible = true },
                new ColumnDef { Field = ColumnDef.Notes, Header = "备注", Width = 270, Visible = true },
                new ColumnDef { Field = ColumnDef.Status, Header = "状态", Width = 110, Visible = true },
                new ColumnDef { Field = ColumnDef.Port, Header = "端口", Width = 60, Visible = false },
                new ColumnDef { Field = ColumnDef.Password, Header = "密码", Width = 100, Visible = false },
                new ColumnDef { Field = ColumnDef.Group, Header = "分组", Width = 90, Visible = false }
            };
        }

        /// <summary>
        /// Keeps and edits the caller's own objects in place. Example: the input [Status, Name,
        /// Name, "Foo"] drops Foo and the second Name. It keeps Status and then Name, then appends
        /// Computer, Username, Notes, Port, Password and Group, all hidden. The result always holds
        /// exactly eight columns, one per known field.
        /// </summary>
        public static List<ColumnDef> EnsureComplete(List<ColumnDef> cols)
        {
            List<ColumnDef> result = new List<ColumnDef>();
            HashSet<string> have = new HashSet<string>();
            if (cols != null)
            {
                foreach (ColumnDef c in cols)
                {
                    // A null Field also lands here, because TranslateHeader returns null for it
                    // and null equals null. A null entry passes this check and is skipped by the
                    // next one.
                    if (c != null && TranslateHeader(c.Field) == c.Field)
                        continue; // 未知列，丢弃
                    // HashSet.Add returns false on a repeat, so the first occurrence of a field
                    // wins and later duplicates are dropped.
                    if (c != null && have.Add(c.Field))
                    {
                        if (String.IsNullOrWhiteSpace(c.Header))
                            c.Header = TranslateHeader(c.Field);
                        // Widths below 20, including the zero of an unset value, reset to 100. For
                        // example, 15 becomes 100, while 20 is kept.
                        if (c.Width < 20)
                            c.Width = 100;
                        result.Add(c);
                    }
                }
            }
            foreach (ColumnDef d in DefaultColumns())
            {
                if (have.Add(d.Field))
                {
                    // Fields missing from the saved list are added hidden, so a restored layout
                    // shows no columns the user did not have.
                    d.Visible = false;
                    result.Add(d);
                }
            }
            // If every column ended up hidden, the first one is shown. The result always has eight
            // entries at this point, so result[0] exists.
            if (!result.Exists(delegate(ColumnDef c) { return c.Visible; }))
                result[0].Visible = true;
            return result;
        }
    }
}
