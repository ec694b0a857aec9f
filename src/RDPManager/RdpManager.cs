/*
 * Runs a tray-icon launcher for remote desktop connections. Main picks a data folder, loads saved
 * credentials and the recent and most-used lists, builds the tray menu from one or more XML config
 * files, then enters the message loop. LoadFile and ProcessElement turn each XML file into menu
 * items and Machine entries in a dictionary keyed by hash code, with key 0 holding file-wide
 * defaults. reloadConfig rebuilds both from scratch whenever a watched file changes or the recent
 * list changes. Clicking an item calls Connect, which counts the use, writes an .rdp file that
 * merges the machine's settings with the defaults and the matching credentials, and starts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Reflection;
using System.Diagnostics;
using System.Xml;
using System.Runtime;
using System.Net;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;

namespace RDPManager
{
    /// <summary>
    /// All state is static. Menu callbacks and the watcher's posted reload run on the UI thread.
    /// The worker-thread code in Connect touches only the launched process and its .rdp file.
    /// </summary>
    static class RdpManager
    {
        /// <summary>
        /// VersionCheck parses this as a number and compares it with the published version, so it
        /// must stay a plain decimal such as 1.653.
        /// </summary>
        public const string version     = "1.653";
        /// <summary>
        /// VersionCheck loads this XML and reads the first attribute of its CurrentVersion and
        /// DownloadURL elements.
        /// </summary>
        public const string VersionXmlLoc = "http://updates.example/Version.xml";
        /// <summary>
        /// This is the manifest resource name of the embedded tray icon, so it must match the
        /// namespace-qualified name the resource is built with.
        /// </summary>
        private const string iconName   = "RDPManager.Icons.RDPManager.ico";

        static NotifyIcon _icon                 = new NotifyIcon();
        /// <summary>
        /// Keyed by the Machine hash code that ProcessElement stores in each menu item's Tag. Key 0
        /// is the Default machine, which holds the defaults read from the root attributes of the
        /// config files.
        /// </summary>
        static Dictionary<int, Machine> machines = null;
        /// <summary>
        /// The order of this list is the order of the file sections in the menu and of the Edit XML
        /// entries.
        /// </summary>
        static List<string> configFiles         = new List<string>();
        /// <summary>
        /// Holding the watchers here keeps them referenced for the life of the program, so they
        /// keep raising events.
        /// </summary>
        static List<FileSystemWatcher> fswWatcherList = new List<FileSystemWatcher>();

        /// <summary>
        /// Main sets this either to the profile folder or to the program folder. Connect writes
        /// .rdp files here and the file dialog opens here.
        /// </summary>
        static string dataPath  = "";
        static string appPath   = "";
        static string appFileName = "";
        /// <summary>
        /// The three file names below stay bare names until Main prefixes them with dataPath. After
        /// that, every Load and Save method uses the full paths.
        /// </summary>
        static string credFileName = "Passwords.bin";
        static string recentFileName = "RecentMachs.bin";
        static string MUsFileName = "MUs.bin";
        /// <summary>
        /// Keyed by connection DisplayName. LoadCreds and SaveCreds also guarantee a "Default"
        /// entry, which Connect falls back to.
        /// </summary>
        static Dictionary<string, Credentials> curCredentials = null;
        /// <summary>
        /// Insertion order stands for age: AddToRecent appends the newest entry and trims from the
        /// front.
        /// </summary>
        static Dictionary<int, Machine> recentMachines = null;
        /// <summary>
        /// Maps a Machine hash code to the number of times Connect has been called for it.
        /// </summary>
        static Dictionary<int,int> MUs = null;
        /// <summary>
        /// LoadFile overwrites this with a config file's NumRecent attribute.
        /// </summary>
        static int recentMaxCount = 10;
        /// <summary>
        /// LoadFile overwrites this with a config file's NumMUs attribute.
        /// </summary>
        static int muMaxCount = 4; //Default to 4 most used
        /// <summary>
        /// Non-null only while the manual dialog is open. ShowManualDialog uses it to bring that
        /// dialog forward instead of opening a second one.
        /// </summary>
        static dlgManualConnect manualDiag = null;
        static bool deleteOldRDPFiles = true;
        static bool showPasswords = false;
        /// <summary>
        /// Created by the first AddFileWatcher call, which runs on the UI thread. Posts made
        /// through it later land back on that thread.
        /// </summary>
        static SynchronizationContext uiContext = null;

        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // appPath and appFileName come from the executable's location, not from the current
            // directory.
            appPath = Path.GetDirectoryName(Application.ExecutablePath);
            appFileName = Path.GetFileName(Application.ExecutablePath);
            dataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RdpManager";

            // A credentials file next to the executable keeps all data files in the program
            // folder, and no question is asked.
            if (File.Exists(appPath + @"\" + credFileName))
            {
                dataPath = appPath;
            }
            else if (!System.IO.Directory.Exists(dataPath))
            {
                // Only asked when the profile folder does not exist yet. Once the folder exists,
                // later runs use it without asking.
                if (MessageBox.Show("RdpManager can now store its data files in the users profile, would you like to enable this?",
                                "RdpManager",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes )
                {
                    Directory.CreateDirectory(dataPath);
                    // The recent list is moved only inside this branch, so it moves only when an
                    // XML config also sits in the program folder.
                    if (File.Exists(appPath + @"\RdpManager.xml"))
                    {
                        if (MessageBox.Show("There is an RdpManager.xml file in the program directory, would you like to store it in the profile? This will enable easier editing.",
                                        "RdpManager",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question) == DialogResult.Yes )
                        {
                            File.Move(appPath + @"\RdpManager.xml", dataPath + @"\RdpManager.xml");
                        }
                        if (File.Exists(appPath + @"\" + credFileName) && !File.Exists(dataPath + @"\" + credFileName))
                        {
                            File.Move(appPath + @"\" + credFileName, dataPath + @"\" + credFileName);
                        }
                        if (File.Exists(appPath + @"\" + recentFileName) && !File.Exists(dataPath + @"\" + recentFileName))
                        {
                            File.Move(appPath + @"\" + recentFileName, dataPath + @"\" + recentFileName);
                        }
                    }
                }
                else
                {
                    // Declining keeps every data file in the program folder.
                    dataPath = appPath;
                }
            }

            // These must run after dataPath is final and before LoadCreds, LoadRecent and LoadMU,
            // which open these full paths.
            credFileName = dataPath + @"\" + credFileName;
            recentFileName = dataPath + @"\" + recentFileName;
            MUsFileName = dataPath + @"\" + MUsFileName;

            // Key 0 is the Default machine. LoadFile fills it from root attributes, Connect takes
            // any empty per-machine setting from it, and DefMachine returns it.
            machines = new Dictionary<int, Machine>();
            Machine defaultMachine = new Machine();
            defaultMachine.Clear();
            defaultMachine.SetHashCode(0);
            defaultMachine.MachineName = "Default";
            defaultMachine.DisplayName = "Default";
            defaultMachine.ManualCred = new Credentials();
            machines[0] = defaultMachine;

            // All three loads must come before AddDefaultMenuItems, which reads
            // recentMachines.Count and MUs.Count and would fail on null. LoadRecent runs before
            // any config file is read, so it trims to the built-in count of 10 and not to
            // NumRecent.
            LoadCreds();
            LoadRecent();
            LoadMU();

            //Load Icon
            using (System.IO.Stream st = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(iconName))
            {
                // The stream is disposed when the using block ends, after the Icon has been built
                // from it.
                _icon.Icon = new System.Drawing.Icon(st);
            }

            _icon.ContextMenu = new ContextMenu();

            // Each command-line argument is taken as a config file path. The default
            // RDPManager.xml in dataPath is used only when no arguments are given.
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    configFiles.Add(args[i]);
                }
            }
            else if (!File.Exists(dataPath + @"\RDPManager.xml"))
            {
                if (MessageBox.Show("Default configuration file RDPManager.xml not found, would you like to locate and load another file?",
                    "Config File Not Found",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // findConfigfile returns an empty string on cancel. In that case configFiles
                    // stays empty, and the menu shows only the default items.
                    String newConfigFile = findConfigfile();
                    if (newConfigFile != "")
                    {
                        configFiles.Add(newConfigFile);
                    }
                }
            }
            else
            {
                configFiles.Add(dataPath + @"\RDPManager.xml");
            }

            //Add Passed in Configfiles
            foreach(string file in configFiles)
            {
                // Each file's items are preceded by a separator, so the sections from several
                // files stay apart.
                _icon.ContextMenu.MenuItems.Add(new MenuItem("-"));

                // A missing file ends the program with exit code 0 before any menu is shown.
                if (!File.Exists(file))
                {
                    MessageBox.Show("Config file " + file + " not found, exiting...", "RDPManager Config File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _icon.Visible = false;
                    _icon.Dispose();
                    System.Environment.Exit(0);
                }
                try
                {
                    LoadFile(file, _icon.ContextMenu.MenuItems, machines);
                }
                catch(Exception)
                {
                    // LoadFile has already shown the XML error message before rethrowing, so the
                    // program exits with code 1 and shows nothing more.
                    System.Environment.Exit(1);
                }
                // A watcher on each file makes any later save trigger reloadConfig.
                AddFileWatcher(file);
            }

            // Runs after every file section, so the fixed items such as Manual Connect, Recent,
            // Manage Passwords, Edit XML, About/Options and Exit always come last.
            AddDefaultMenuItems();

            _icon.Visible = true;
            _icon.Text = "RDPManager";
            _icon.MouseClick += new MouseEventHandler(_icon_MouseClick);

            // Runs synchronously before the message loop starts. Any download or parse error is
            // swallowed inside.
            VersionCheck();

            // Runs the message loop with no main form. Only exitItem_Click or the exits above end
            // the program.
            Application.Run();
        }

        private static void fsWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Blocks the watcher's worker thread for half a second, so a file that is still being
            // written is less likely to be read half-finished. One save can raise several Changed
            // events, and each one queues its own reload.
            Thread.Sleep(500);
            // the watcher raises this on a worker thread; the menu and machines belong to the UI thread
            uiContext.Post(delegate(object state) { reloadConfig(); }, null);
        }

        static void m_Click(Object sender, EventArgs e)
        {
            // ProcessElement stores an int hash code in the Tag. Converting it through ToString
            // turns it back into the dictionary key.
            object tag = ((MenuItem)sender).Tag;
            int machNum = Convert.ToInt32(tag.ToString());

            if (machines.ContainsKey(machNum))
            {
                // Connect counts the use in MUs. AddToRecent then moves the machine to the newest
                // position and rebuilds the menu, unless the machine is already among the top
                // most-used entries.
                Connect(machines[machNum]);
                AddToRecent(machines[machNum], false);
            }
        }

        static void m_recentClick(Object sender, EventArgs e)
        {
            // The Tag holds the hash code as a string. Recent entries are looked up in
            // recentMachines, not machines, so manual connections that are not in any config can
            // still be reopened.
            string hash = ((MenuItem)sender).Tag as string;
            int machNum = Convert.ToInt32(hash);

            if (recentMachines.ContainsKey(machNum))
            {
                Connect(recentMachines[machNum]);
                AddToRecent(recentMachines[machNum], false);
                // AddToRecent returns early for machines that are among the top most-used entries.
                // This extra reload makes sure the menu is rebuilt in that case too, so the
                // changed use counts show.
                reloadConfig();
            }
        }

        static void m_MUsClick(Object sender, EventArgs e)
        {
            string hash = ((MenuItem)sender).Tag as string;
            int machNum = Convert.ToInt32(hash);

            // Most-used items always refer to configured machines, because AddDefaultMenuItems and
            // SaveMU drop counts whose key is missing from Machines.
            if (machines.ContainsKey(machNum))
            {
                Connect(machines[machNum]);
                // Connect has counted this use already
                if(MUs.ContainsKey(machNum))
                {
                    // Rebuilds the menu so the Recent submenu shows the updated order of most-used
                    // entries.
                    reloadConfig();
                }
            }
        }

        static void _icon_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                // Left mouse button.
                case MouseButtons.Left:
                    // A left click opens the manual dialog at once. The right click is left to the
                    // NotifyIcon, which shows the context menu.
                    ShowManualDialog();
                    break;
            }
        }

        //Foreach Machine with same tag
        static void m_MultiClick(Object sender, EventArgs e)
        {
             // The Tag is the list ProcessElement built by splitting MachineNames on ';'. Each
             // name is resolved by GetMachine, which matches either MachineName or DisplayName
             // without regard to case.
             List<String> Machs = ((MenuItem)sender).Tag as List<String>;

             foreach (string machName in Machs)
             {
                 Connect(GetMachine(machName));
             }
        }

        static void manualItem_Click(Object sender, EventArgs e)
        {
            ShowManualDialog();
        }

        static void addConfig_Click(Object sender, EventArgs e)
        {
            // findConfigfile returns an empty string when the dialog is cancelled, so nothing
            // changes then.
            string newConfig = findConfigfile();
            if (newConfig == "")
            {
                return;
            }
            // The watcher is added before the reload, so later edits to the new file are picked up
            // as well.
            AddFileWatcher(newConfig);

            configFiles.Add(newConfig);
            // If the new file fails to load, reloadConfig keeps the old menu, but the path stays
            // in configFiles and is tried again at the next reload.
            reloadConfig();
        }

        static void editConfig_Click(Object sender, EventArgs e)
        {
            string file = ((MenuItem)sender).Tag as string;
            // Quotes the path so names with spaces reach the editor as one argument. Saving there
            // fires the file's watcher and reloads the menu.
            Process.Start("notepad.exe", "\"" + file + "\"");
        }

        static void managePwordItem_Click(Object sender, EventArgs e)
        {
            frmPassManage chgPass = new frmPassManage();
            chgPass.ShowDialog();

            // Writes curCredentials back to disk after the dialog closes.
            SaveCreds();
        }

        static void aboutItem_Click(Object sender, EventArgs e)
        {
            try
            {
                frmAbout cnf = new frmAbout();
                cnf.Version = version;
                cnf.ShowDialog();
            }
            catch (Exception Exc)
            {
                MessageBox.Show("Error displaying about box.. Error: " + Exc.Message, "RDPManager About Display Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        static void exitItem_Click(Object sender, EventArgs e)
        {
            // Hiding the icon before disposing it removes it from the tray at once. Exit then ends
            // the process, including any pending delete workers on the thread pool.
            _icon.Visible = false;
            _icon.Dispose();
            System.Environment.Exit(0);
        }

        //Create a list of connection names in a submenu, connect to all
        static void m_MultiGroupClick(Object sender, EventArgs e)
        {
            // The Tag is the group name, and it is matched against submenu captions, which
            // ProcessElement takes from each group element's DisplayName. FindSubMenu returns an
            // empty MenuItem when nothing matches, and the Text check below skips that case.
            MenuItem tagMenu = FindSubMenu(_icon.ContextMenu.MenuItems, ((MenuItem)sender).Tag as string);
            if (tagMenu.Text != "")
            {
                ConnectSubMenu(tagMenu);
            }
        }

        public static Dictionary<int, Machine> Machines
        {
            get { return RdpManager.machines; }
            set { RdpManager.machines = value; }
        }
        public static string DataPath
        {
            get { return RdpManager.dataPath; }
            set { RdpManager.dataPath = value; }
        }

        public static List<string> ConfigFiles
        {
            get { return RdpManager.configFiles; }
            set { RdpManager.configFiles = value; }
        }

        public static Machine DefMachine
        {
            // Key 0 is filled in Main and in reloadConfig before any config is read, so this
            // always finds the Default machine. The setter ignores its value.
            get { return machines[0]; }
            set { }
        }

        public static int RecentMaxCount
        {
            get { return recentMaxCount; }
            set { recentMaxCount = value; }
        }

        public static Dictionary<int, int> MostUsedMachines
        {
            get { return MUs; }
            set { MUs = value; }
        }

        public static Dictionary<int, Machine> RecentMachines
        {
            get { return RdpManager.recentMachines; }
            set { RdpManager.recentMachines = value; }
        }

        public static int MUMaxCount
        {
            get { return muMaxCount; }
            set { muMaxCount = value; }
        }

        public static bool DeleteOldRDPFiles
        {
            get { return RdpManager.deleteOldRDPFiles; }
            set { RdpManager.deleteOldRDPFiles = value; }
        }

        public static bool ShowPasswords
        {
            get { return RdpManager.showPasswords; }
            set { RdpManager.showPasswords = value; }
        }

        public static Credentials DefaultCred
        {
            // Relies on LoadCreds or SaveCreds having added the "Default" entry. Without it, the
            // indexer get throws KeyNotFoundException.
            get { return RdpManager.curCredentials["Default"]; }
            set { RdpManager.curCredentials["Default"] = value; }
        }

        public static Dictionary<string, Credentials> CurCredentials
        {
            get { return RdpManager.curCredentials; }
            set { RdpManager.curCredentials = value; }
        }

        /// <summary>
        /// Reads one config file and applies the root element's attributes as defaults. Most of
        /// them go onto machList[0], while NumRecent, NumMUs, DeleteOldRDPFiles and ShowPasswords
        /// set global fields. ProcessElement then builds the menu items. With several files, a
        /// later file's root attributes overwrite the earlier ones.
        /// </summary>
        static void LoadFile(string FileName, Menu.MenuItemCollection menuItems, Dictionary<int, Machine> machList)
        {
            try
            {
                //Load group
                XmlDocument document = new XmlDocument();
                // FileShare.Read lets an editor keep the file open while it is read after a
                // watcher event.
                using (Stream s = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    document.Load(s);
                }

                foreach (XmlAttribute attr in document.DocumentElement.Attributes)
                {
                    switch (attr.Name)
                    {
                        case "ScreenMode":
                        {
                            machList[0].ScreenMode = attr.Value;
                            break;
                        }
                        case "DesktopWidth":
                        {
                            machList[0].DesktopWidth = attr.Value;
                            break;
                        }
                        case "DesktopHeight":
                        {
                            machList[0].DesktopHeight = attr.Value;
                            break;
                        }
                        case "SessionBpp":
                        {
                            machList[0].SessionBpp = attr.Value;
                            break;
                        }
                        case "Compression":
                        {
                            machList[0].Compression = attr.Value;
                            break;
                        }
                        case "KeyboardHook":
                        {
                            machList[0].KeyboardHook = attr.Value;
                            break;
                        }
                        case "AudioMode":
                        {
                            machList[0].AudioMode = attr.Value;
                            break;
                        }
                        case "DrivesToRedirect":
                        {
                            machList[0].DrivesToRedirect = attr.Value;
                            break;
                        }
                        case "RedirectPrinters":
                        {
                            machList[0].RedirectPrinters = attr.Value;
                            break;
                        }
                        case "RedirectComPorts":
                        {
                            machList[0].RedirectComPorts = attr.Value;
                            break;
                        }
                        case "RedirectSmartCards":
                        {
                            machList[0].RedirectSmartCards = attr.Value;
                            break;
                        }
                        case "DisableWallpaper":
                        {
                            machList[0].DisableWallpaper = attr.Value;
                            break;
                        }
                        case "DisableWindowDrag":
                        {
                            machList[0].DisableWindowDrag = attr.Value;
                            break;
                        }
                        case "DisableAnims":
                        {
                            machList[0].DisableAnims = attr.Value;
                            break;
                        }
                        case "DisableThemes":
                        {
                            machList[0].DisableThemes = attr.Value;
                            break;
                        }
                        case "DisableCursor":
                        {
                            machList[0].DisableCursor = attr.Value;
                            break;
                        }
                        case "ServerPort":
                        {
                            machList[0].ServerPort = attr.Value;
                            break;
                        }
                        case "DisplayConnectionBar":
                        {
                            machList[0].DisplayConnectionBar = attr.Value;
                            break;
                        }
                        case "ConnectToConsole":
                        {
                            machList[0].ConnectToConsole = attr.Value;
                            break;
                        }
                        case "NumRecent":
                        {
                            // A non-numeric value makes Convert.ToInt32 throw. The catch below
                            // reports it as an XML error and rethrows, so the whole file is
                            // rejected.
                            recentMaxCount = Convert.ToInt32(attr.Value);
                            break;
                        }
                        case "NumMUs":
                        {
                            muMaxCount = Convert.ToInt32(attr.Value);
                            break;
                        }
                        case "DeleteOldRDPFiles":
                        {
                            // Only the exact string "1" turns the flag on. Any other value, such
                            // as "true" or "yes", turns it off.
                            if (attr.Value.Equals("1"))
                            {
                                deleteOldRDPFiles = true;
                            }
                            else
                            {
                                deleteOldRDPFiles = false;
                            }

                            break;
                        }
                        case "ShowPasswords":
                        {
                            if (attr.Value.Equals("1"))
                            {
                                showPasswords = true;
                            }
                            else
                            {
                                showPasswords = false;
                            }

                            break;
                        }
                        case "DisableCredsSPSupport":
                        {
                            if (attr.Value.Equals("1"))
                            {
                                machList[0].DisableCredsSPSupport = true;
                            }
                            else
                            {
                                machList[0].DisableCredsSPSupport = false;
                            }

                            break;
                        }
                        default: { break; }
                    }
                }

                // Menu items are built only after all root attributes have been read.
                ProcessElement(document.DocumentElement, menuItems, machList);
            }
            catch (Exception Exc)
            {
                // The message is shown here, and the exception is rethrown so that Main or
                // reloadConfig can abandon the load.
                MessageBox.Show(String.Format("XML File error, Error in syntax of file {0}, Exception: {1} ", FileName, Exc.Message), "RDPManager XML Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw Exc;
            }
        }

        /// <summary>
        /// Walks the child elements of xmlElement recursively. RDPConnection elements become leaf
        /// items that connect to a single machine. RDPMultiConnection elements become items that
        /// connect to a list of names or to a whole submenu. Any other element becomes a submenu
        /// titled by its DisplayName, and its children are processed into that submenu.
        /// </summary>
        static void ProcessElement(XmlElement xmlElement, Menu.MenuItemCollection menuItems, Dictionary<int, Machine> machList)
        {
            Machine mach;
            foreach (XmlNode node in xmlElement)
            {
                //Must be an element
                if (node.NodeType == XmlNodeType.Element)
                {
                    XmlElement element = (XmlElement)node;
                    MenuItem newItem = new MenuItem();

                    if (element.Name == "RDPConnection")
                    {
                        //Grab attributes
                        mach = new Machine();
                        mach.MachineName   = element.GetAttribute("MachineName");
                        mach.DisplayName = element.GetAttribute("DisplayName");

                        // A host written as "name:port" is split at the first colon. For example,
                        // "srv01:3390" gives MachineName "srv01" and ServerPort "3390". A
                        // ServerPort attribute, read in the loop below, replaces that port.
                        if (mach.MachineName.Contains(":"))
                        {
                            int colonPos = mach.MachineName.IndexOf(':');
                            mach.ServerPort = mach.MachineName.Substring(colonPos + 1);
                            mach.MachineName = mach.MachineName.Substring(0, colonPos);
                        }

                        foreach (XmlAttribute attr in element.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "ScreenMode":
                                {
                                    mach.ScreenMode = attr.Value;
                                    break;
                                }
                                case "DesktopWidth":
                                {
                                    mach.DesktopWidth = attr.Value;
                                    break;
                                }
                                case "DesktopHeight":
                                {
                                    mach.DesktopHeight = attr.Value;
                                    break;
                                }
                                case "SessionBpp":
                                {
                                    mach.SessionBpp = attr.Value;
                                    break;
                                }
                                case "Compression":
                                {
                                    mach.Compression = attr.Value;
                                    break;
                                }
                                case "KeyboardHook":
                                {
                                    mach.KeyboardHook = attr.Value;
                                    break;
                                }
                                case "AudioMode":
                                {
                                    mach.AudioMode = attr.Value;
                                    break;
                                }
                                case "DrivesToRedirect":
                                {
                                    mach.DrivesToRedirect = attr.Value;
                                    break;
                                }
                                case "RedirectPrinters":
                                {
                                    mach.RedirectPrinters = attr.Value;
                                    break;
                                }
                                case "RedirectComPorts":
                                {
                                    mach.RedirectComPorts = attr.Value;
                                    break;
                                }
                                case "RedirectSmartCards":
                                {
                                    mach.RedirectSmartCards = attr.Value;
                                    break;
                                }
                                case "DisableWallpaper":
                                {
                                    mach.DisableWallpaper = attr.Value;
                                    break;
                                }
                                case "DisableWindowDrag":
                                {
                                    mach.DisableWindowDrag = attr.Value;
                                    break;
                                }
                                case "DisableAnims":
                                {
                                    mach.DisableAnims = attr.Value;
                                    break;
                                }
                                case "DisableThemes":
                                {
                                    mach.DisableThemes = attr.Value;
                                    break;
                                }
                                case "DisableCursor":
                                {
                                    mach.DisableCursor = attr.Value;
                                    break;
                                }
                                case "ServerPort":
                                {
                                    mach.ServerPort = attr.Value;
                                    break;
                                }
                                case "DisplayConnectionBar":
                                {
                                    mach.DisplayConnectionBar = attr.Value;
                                    break;
                                }
                                case "ConnectToConsole":
                                {
                                    mach.ConnectToConsole = attr.Value;
                                    break;
                                }
                                case "CmdLine":
                                {
                                    mach.CmdLine = attr.Value;
                                    // The attribute value cannot easily hold double quotes, so '~'
                                    // stands for one. For example, ~C:\Tools\run.exe~ becomes
                                    // "C:\Tools\run.exe".
                                    mach.CmdLine = mach.CmdLine.Replace('~', '"');
                                    break;
                                }
                                case "CmdArgs":
                                {
                                    mach.CmdArgs = attr.Value;
                                    mach.CmdArgs = mach.CmdArgs.Replace('~', '"');
                                    break;
                                }
                                case "DisableCredsSPSupport":
                                {
                                    if (attr.Value.Equals("1"))
                                    {
                                        mach.DisableCredsSPSupport = true;
                                    }
                                    else
                                    {
                                        mach.DisableCredsSPSupport = false;
                                    }

                                    break;
                                }
                                default: { break; }
                            }
                        }

                        // The hash code is both the dictionary key and the menu Tag. Two
                        // connections with the same hash code share one entry, and the later one
                        // wins.
                        int intHashCode = mach.GetHashCode();
                        machList[intHashCode] = mach;   //Add to Dictionary
                        newItem.Text = mach.DisplayName;
                        newItem.Tag = intHashCode;
                        newItem.Click +=new System.EventHandler(m_Click);
                        menuItems.Add(newItem);
                    }   //End of RDPConnection
                    else if (element.Name == "RDPMultiConnection")
                    {
                        //Machine Names
                        if (element.HasAttribute("MachineNames"))
                        {
                            List<String> machinesFound = new List<String>();
                            string   machinesList = element.GetAttribute("MachineNames");
                            string[] machs = machinesList.Split(';');

                            foreach (string machName in machs)
                            {
                                machinesFound.Add(machName);
                            }

                            newItem.Text = element.GetAttribute("DisplayName");
                            newItem.Tag = machinesFound;
                            newItem.Click +=new System.EventHandler(m_MultiClick);
                            menuItems.Add(newItem);
                        }
                        //Group Name
                        if (element.HasAttribute("GroupName"))
                        {
                            // The group name is resolved only when the item is clicked, by
                            // FindSubMenu. Connecting to a submenu defined after this item
                            // therefore works.
                            string groupName = element.GetAttribute("GroupName");
                            
                            newItem.Text = element.GetAttribute("DisplayName");
                            newItem.Tag = groupName;
                            newItem.Click +=new System.EventHandler(m_MultiGroupClick);
                            menuItems.Add(newItem);
                        }
                    }   //End of RDPMultiConnection
                    else
                    {
                        newItem.Text = element.GetAttribute("DisplayName");
                        menuItems.Add(newItem);
                        // Recursion puts nested elements under this submenu. There is no depth
                        // limit other than the depth of the XML.
                        ProcessElement(element, newItem.MenuItems, machList);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh machine dictionary and a fresh menu from every config file, and installs
        /// them only if all files load. A missing or broken file leaves the current menu and
        /// machines in place.
        /// </summary>
        public static void reloadConfig()
        {
            Dictionary<int, Machine> newMachList = new Dictionary<int, Machine>();
            string curFileName = "";
            // Saves the credentials first, and LoadCreds runs again at the end. Edits made since
            // the last save therefore survive the rebuild.
            SaveCreds();

            // The Default machine is rebuilt from scratch, so root attributes removed from the
            // files stop applying after a reload.
            Machine defaultMachine = new Machine();
            defaultMachine.Clear();
            defaultMachine.MachineName = "Default";
            defaultMachine.DisplayName = "Default";
            defaultMachine.SetHashCode(0);
            defaultMachine.ManualCred = new Credentials();
            newMachList[0] = defaultMachine;

            ContextMenu newMenu = new ContextMenu();
            try
            {
                foreach (string file in configFiles)
                {
                    curFileName = file;
                    if (!File.Exists(file))
                    {
                        MessageBox.Show("Can't find config file " + file + ", reverting to previous config", "RDPManager Config File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    newMenu.MenuItems.Add(new MenuItem("-"));
                    LoadFile(file, newMenu.MenuItems, newMachList);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format("Can't load config file {0}, reverting to previous config", curFileName), "RDPManager Config Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Clears the old dictionary before replacing it, so any code still holding the old
            // reference sees it empty.
            machines.Clear();
            machines = newMachList;    //validated config file successfully... load it

            ContextMenu oldMenu = _icon.ContextMenu;
            // The new menu is installed before AddDefaultMenuItems, which appends to
            // _icon.ContextMenu. The old menu is disposed only after the swap.
            _icon.ContextMenu = newMenu;
            oldMenu.Dispose();

            AddDefaultMenuItems();

            LoadCreds();
        }

        /// <summary>
        /// Counts the use first, so launches through CmdLine are counted too. A CmdLine starts that
        /// program with CmdArgs, and no .rdp file is written. Otherwise an .rdp file is written
        /// from the machine's settings, with defaults from machines[0], and opened through its file
        /// association.
        /// </summary>
        private static void Connect(Machine mach)
        {
            AddToMU(mach.GetHashCode());

            if(mach.CmdLine != "" && mach.CmdLine != null)
            {
                try
                {
                    // A failed start is reported in a message box, and no .rdp file is written
                    // afterwards.
                    Process.Start(mach.CmdLine, mach.CmdArgs);
                }
                catch(Exception e)
                {
                    MessageBox.Show("Error, could not connect: " + e.Message);
                }
                return;
            }

            FileStream   fs;
            // The file is named after DisplayName, so two machines with the same display name
            // share one file, and the later connection overwrites it.
            string currentFileName = dataPath + "\\" + mach.DisplayName + ".rdp";

            //Can we write the file?
            try
            {
                fs=new FileStream(currentFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch
            {
                // The fallbacks use relative paths, so they land in the current directory. The
                // last attempt has no catch, and its failure reaches the caller.
                try
                {
                    currentFileName = mach.MachineName + ".rdp";
                    fs=new FileStream(currentFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                }
                catch
                {
                    currentFileName = "rdpmanager.rdp";
                    fs=new FileStream(currentFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                }
            }

            using (StreamWriter sw=new StreamWriter(fs))
            {
                sw.WriteLine("full address:s:{0}", mach.MachineName);
                // Every setting below uses the machine's own value unless it is an empty string,
                // in which case the Default machine's value from the root attributes is used.
                sw.WriteLine("screen mode id:i:{0}", (mach.ScreenMode == "")? machines[0].ScreenMode : mach.ScreenMode);
                sw.WriteLine("connect to console:i:{0}", (mach.ConnectToConsole == "") ? machines[0].ConnectToConsole : mach.ConnectToConsole);
                sw.WriteLine("desktopwidth:i:{0}", (mach.DesktopWidth == "") ? machines[0].DesktopWidth : mach.DesktopWidth);
                sw.WriteLine("desktopheight:i:{0}", (mach.DesktopHeight == "") ? machines[0].DesktopHeight : mach.DesktopHeight);
                sw.WriteLine("session bpp:i:{0}", (mach.SessionBpp == "") ? machines[0].SessionBpp : mach.SessionBpp);
                sw.WriteLine("server port:i:{0}",(mach.ServerPort == "")? machines[0].ServerPort : mach.ServerPort);
                sw.WriteLine("compression:i:{0}",(mach.Compression == "")? machines[0].Compression : mach.Compression);
                sw.WriteLine("keyboardhook:i:{0}", (mach.KeyboardHook == "") ? machines[0].KeyboardHook : mach.KeyboardHook);
                sw.WriteLine("audiomode:i:{0}", (mach.AudioMode == "") ? machines[0].AudioMode : mach.AudioMode);
                sw.WriteLine("drivestoredirect:s:{0}", (mach.DrivesToRedirect == "") ? machines[0].DrivesToRedirect : mach.DrivesToRedirect);
                sw.WriteLine("redirectprinters:i:{0}", (mach.RedirectPrinters == "") ? machines[0].RedirectPrinters : mach.RedirectPrinters);
                sw.WriteLine("redirectcomports:i:{0}", (mach.RedirectComPorts == "") ? machines[0].RedirectComPorts : mach.RedirectComPorts);
                sw.WriteLine("redirectsmartcards:i:{0}", (mach.RedirectSmartCards == "") ? machines[0].RedirectSmartCards : mach.RedirectSmartCards);
                sw.WriteLine("displayconnectionbar:i:{0}", (mach.DisplayConnectionBar == "") ? machines[0].DisplayConnectionBar : mach.DisplayConnectionBar);
                sw.WriteLine("disable wallpaper:i:{0}",(mach.DisableWallpaper == "")? machines[0].DisableWallpaper : mach.DisableWallpaper);
                sw.WriteLine("disable full window drag:i:{0}",(mach.DisableWindowDrag == "")? machines[0].DisableWindowDrag : mach.DisableWindowDrag);
                sw.WriteLine("disable menu anims:i:{0}",(mach.DisableAnims == "")? machines[0].DisableAnims : mach.DisableAnims);
                sw.WriteLine("disable themes:i:{0}", (mach.DisableThemes == "")? machines[0].DisableThemes : mach.DisableThemes);
                sw.WriteLine("disable cursor setting:i:{0}", (mach.DisableCursor == "")? machines[0].DisableCursor : mach.DisableCursor);
                sw.WriteLine("bitmapcachepersistenable:i:1");
                sw.WriteLine("auto connect:i:1");
                // CredSSP is turned off when either the machine or the root defaults ask for it.
                // The line is omitted otherwise, leaving the client's own default.
                if (mach.DisableCredsSPSupport || machines[0].DisableCredsSPSupport)
                {
                    sw.WriteLine("enablecredsspsupport:i:0");
                }
                sw.WriteLine("autoreconnection enabled:i:1");
                sw.WriteLine("authentication level:i:0");
                
                Credentials creds = null;

                // A manual connection uses its own credentials only when a user name was entered.
                // Otherwise the lookup is by DisplayName, and the "Default" entry is the last
                // fallback.
                if (mach.IsManual && mach.ManualCred.UserName != "")
                {
                    creds = mach.ManualCred;
                }
                else if (!curCredentials.TryGetValue(mach.DisplayName, out creds)) //Credentials not found, use default
                {
                    creds = curCredentials["Default"];
                }

                sw.WriteLine("username:s:{0}", creds.UserName);
                // Password is written exactly as stored in the credential, with no encoding done
                // here.
                sw.WriteLine("password 51:b:{0}", creds.Password);

                // The domain line is left out when the domain is empty, so the client's default
                // applies.
                if (creds.Domain != "")
                {
                    sw.WriteLine("domain:s:{0}", creds.Domain);
                }

                sw.Flush();
            }

            // Opens the .rdp file through the shell's file association.
            Process prc = Process.Start(currentFileName);
            if (deleteOldRDPFiles)
            {
                // waits on a worker thread, so the tray stays responsive; an error there would end
                // the program, so a file that can't be deleted just stays
                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    try
                    {
                        // Waits up to ten seconds for the started process. The file is deleted
                        // only when the process has not exited by then.
                        bool exited = prc.WaitForExit(10000);
                        if (!exited)
                        {
                            File.Delete(currentFileName);
                        }
                    }
                    catch (Exception) { }
                });
            }
        }


        /// <summary>
        /// Appends the fixed tail of the tray menu. It must run after the file sections have been
        /// added to _icon.ContextMenu. The Recent submenu appears only when there are recent or
        /// most-used entries. Entries that point at machines no longer configured are removed from
        /// the stored lists as the menu is built.
        /// </summary>
        static void AddDefaultMenuItems()
        {
            _icon.ContextMenu.MenuItems.Add(new MenuItem("-"));

            MenuItem subItem = new MenuItem("Manual Connect");
            subItem.Click +=new System.EventHandler(manualItem_Click);
            _icon.ContextMenu.MenuItems.Add(subItem);

            if (recentMachines.Count > 0 || MUs.Count > 0)
            {
                subItem = new MenuItem("Recent");
                _icon.ContextMenu.MenuItems.Add(subItem);
                if (MUs.Count > 0)
                {
                    try
                    {
                        int MUcounter = 0;
                        List<KeyValuePair<int, int>> topMUs = new List<KeyValuePair<int, int>>();

                        // Takes the muMaxCount entries with the highest counts and shows them in
                        // ascending order. For example, counts A:5, B:9, C:2 with a limit of 2
                        // keep B and A and list A before B.
                        var MUMach = MUs.OrderByDescending(MUKey => MUKey.Value);
                        foreach (KeyValuePair<int, int> MUKey in MUMach)
                        {
                            if (MUcounter++ >= muMaxCount)
                            {
                                break;
                            }
                            topMUs.Add(MUKey);
                        }

                        var orderMUMach = topMUs.OrderBy(MUKey => MUKey.Value);
                        foreach (KeyValuePair<int, int> MUKey in orderMUMach)
                        {
                            // Counts whose machine is no longer configured are dropped and saved,
                            // so they do not come back at the next reload.
                            if (!Machines.ContainsKey(MUKey.Key))
                            {
                                MUs.Remove(MUKey.Key);
                                SaveMU();
                            }
                            else
                            {
                                MenuItem subsubItem = new MenuItem(Machines[MUKey.Key].DisplayName);
                                subsubItem.Tag = MUKey.Key.ToString();
                                subsubItem.Click += new System.EventHandler(m_MUsClick);
                                subItem.MenuItems.Add(subsubItem);
                            }
                        }
                        // Two separators divide the most-used entries from the recent ones.
                        subItem.MenuItems.Add("-");
                        subItem.MenuItems.Add("-");
                    }
                    catch (Exception) { }
                }

                // Iterates over a copy, because entries are removed from recentMachines inside the
                // loop.
                foreach (var machineKey in recentMachines.ToList())
                {
                    // Manual entries are kept even though they are not in Machines. Configured
                    // entries that disappeared from the files are removed and saved.
                    if (!recentMachines[machineKey.Key].IsManual && !Machines.ContainsKey(machineKey.Key))
                    {
                        recentMachines.Remove(machineKey.Key);
                        SaveRecent();
                    }
                    else
                    {
                        MenuItem subsubItem = new MenuItem(recentMachines[machineKey.Key].DisplayName);
                        subsubItem.Tag = machineKey.Key.ToString();
                        subsubItem.Click += new System.EventHandler(m_recentClick);
                        subItem.MenuItems.Add(subsubItem);
                    }
                }
            }

            _icon.ContextMenu.MenuItems.Add(new MenuItem("-"));
            subItem = new MenuItem("Manage Passwords");
            subItem.Click +=new System.EventHandler(managePwordItem_Click);
            _icon.ContextMenu.MenuItems.Add(subItem);

            subItem = new MenuItem("Edit XML");
            MenuItem subSubItem = new MenuItem("Add Config File");
            subSubItem.Click +=new System.EventHandler(addConfig_Click);
            subItem.MenuItems.Add(subSubItem);
            
            subItem.MenuItems.Add(new MenuItem("-"));
            // One Edit XML entry per config file, in configFiles order. The Tag keeps the full
            // path for editConfig_Click.
            foreach(string file in configFiles)
            {
                subSubItem = new MenuItem(Path.GetFileName(file));
                subSubItem.Tag = file;
                subSubItem.Click +=new System.EventHandler(editConfig_Click);
                subItem.MenuItems.Add(subSubItem);
            }

            _icon.ContextMenu.MenuItems.Add(subItem);

            subItem = new MenuItem("About/Options");
            subItem.Click +=new System.EventHandler(aboutItem_Click);
            _icon.ContextMenu.MenuItems.Add(subItem);

            subItem = new MenuItem("Exit");
            subItem.Click +=new System.EventHandler(exitItem_Click);
            _icon.ContextMenu.MenuItems.Add(subItem);
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled.
        /// CheckFileExists makes sure any returned path pointed to an existing file when it was
        /// chosen.
        /// </summary>
        private static string findConfigfile()
        {
            System.Windows.Forms.OpenFileDialog fileDiag = new System.Windows.Forms.OpenFileDialog();
            fileDiag.InitialDirectory = dataPath;
            fileDiag.AutoUpgradeEnabled = true;
            fileDiag.CheckFileExists = true;
            fileDiag.DefaultExt = ".xml";
            fileDiag.Filter = "XML Files (*.xml)|*.xml";
            fileDiag.DereferenceLinks = true;
            fileDiag.RestoreDirectory = true;
            fileDiag.ValidateNames = true;
            fileDiag.Multiselect = false;
            fileDiag.Title = "Locate xml file";

            if (fileDiag.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                return fileDiag.FileName;
            }
            return "";
        }

        private static void AddFileWatcher(string fName)
        {
            FileSystemWatcher fswWatcher = new FileSystemWatcher();
            // The context is created on the first call, which comes from Main or from a menu
            // click, both on the UI thread. fsWatcher_Changed relies on this to post reloads back
            // there.
            if (uiContext == null)
            {
                uiContext = new WindowsFormsSynchronizationContext();
            }

            // A bare file name has no directory part, so the watcher then watches the executable's
            // folder.
            if (Path.GetDirectoryName(fName) != "")
            {
                fswWatcher.Path = Path.GetDirectoryName(fName);
            }
            else
            {
                fswWatcher.Path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }

            // Only content writes to the one file named in Filter raise Changed.
            fswWatcher.NotifyFilter = NotifyFilters.LastWrite;
            fswWatcher.Filter = Path.GetFileName(fName);
            fswWatcher.Changed +=new FileSystemEventHandler(fsWatcher_Changed);
            fswWatcher.EnableRaisingEvents = true;

            fswWatcherList.Add(fswWatcher);
        }

        /// <summary>
        /// Connects every leaf item under the menu, depth first. Each leaf's caption is looked up
        /// with GetMachine, so the match relies on captions being DisplayNames or MachineNames.
        /// </summary>
        private static void ConnectSubMenu(MenuItem menu)
        {
            foreach (MenuItem currentItem in menu.MenuItems)
            {
                if (!currentItem.IsParent) //Not A SubMenu
                {
                    Connect(GetMachine(currentItem.Text.ToString()));
                }
                else
                {
                    ConnectSubMenu(currentItem);
                }
            }
        }

        public static void ShowManualDialog()
        {
            // ShowDialog runs its own message loop, so a tray click can come back in here while
            // the dialog is open. The non-null check then brings the open dialog forward instead
            // of opening another.
            if (manualDiag == null)
            {
                manualDiag = new dlgManualConnect();
                manualDiag.ShowDialog();

                if (manualDiag.DialogResult == DialogResult.OK)
                {
                    if (manualDiag.CurMachine.MachineName != "")
                    {
                        // AddToRecent rebuilds the menu before Connect starts the session.
                        AddToRecent(manualDiag.CurMachine, true);
                        Connect(manualDiag.CurMachine);
                    }
                }

                // Disposing and clearing the field lets the next click open a new dialog.
                manualDiag.Dispose();
                manualDiag = null;
            }
            else
            {
                manualDiag.Activate();
            }
        }

        /// <summary>
        /// Depth-first search through parent items only, returning the first submenu whose caption
        /// equals menuName. When nothing matches, it returns a new empty MenuItem, and callers test
        /// its Text instead of checking for null.
        /// </summary>
        static MenuItem FindSubMenu(Menu.MenuItemCollection menu, string menuName)
        {
            foreach (MenuItem curItem in menu)
            {
                if (curItem.IsParent)
                {
                    if (curItem.Text == menuName)
                    {
                        return curItem;
                    }
                    MenuItem foundItem = FindSubMenu(curItem.MenuItems, menuName);
                    if (foundItem.Text == menuName)
                    {
                        return foundItem;
                    }
                }
            }

            return new MenuItem();
        }

        /// <summary>
        /// Case-insensitive match on MachineName or DisplayName, in dictionary order, so the
        /// Default machine at key 0 can also match. An unknown name yields a new empty Machine,
        /// never null.
        /// </summary>
        public static Machine GetMachine(string Name)
        {
            foreach ( int machKey in machines.Keys)
            {
                if (machines[machKey].MachineName.ToUpper() == Name.ToUpper())
                {
                    return machines[machKey];
                }
                else if (machines[machKey].DisplayName.ToUpper() == Name.ToUpper())
                {
                    return machines[machKey];
                }
            }

            return new Machine();
        }

        static string GetIPAddr(string addressToResolve)
        {
            // Returns the first resolved address as text, or the input unchanged when the address
            // list is empty. Resolution errors from Dns propagate to the caller.
            IPHostEntry e = System.Net.Dns.GetHostEntry(addressToResolve);
            if (e.AddressList.Length > 0)
            {
                return e.AddressList[0].ToString();
            }
            return addressToResolve;
        }

        public static string GetEncodedPassword(string passWord)
        {
            // Encrypts the UTF-16 bytes of the password with the user key type and no extra
            // entropy. The result is returned as uppercase hex with no dashes, so bytes 0x01, 0xAB
            // become "01AB".
            byte[] secret = DPAPI.Encrypt(DPAPI.KeyType.UserKey, Encoding.Unicode.GetBytes(passWord), null, null);
            string retVal = BitConverter.ToString(secret).Replace("-", "");

            return retVal;
        }

        static void VersionCheck()
        {
            string newVer = "";
            string downloadURL = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(VersionXmlLoc);

                foreach (XmlElement element in xmlDoc.DocumentElement)
                {
                    switch (element.Name)
                    {
                        // Only the first attribute of each element is read, whatever its name.
                        case "CurrentVersion": { newVer = element.Attributes[0].Value; break; }
                        case "DownloadURL": { downloadURL = element.Attributes[0].Value; break; }
                    }
                }

                // If CurrentVersion was missing, newVer stays empty, the conversion throws, and
                // the catch below hides it. For example, a published 1.660 beats 1.653 and opens
                // the dialog.
                if (Convert.ToDouble(newVer) > Convert.ToDouble(version))
                {
                    frmVersionChk vDiag = new frmVersionChk();
                    vDiag.OldVer = version;
                    vDiag.NewVer = newVer;
                    vDiag.DownloadURL = downloadURL;
                    // Show is modeless, so startup continues into the message loop while the
                    // dialog is up.
                    vDiag.Show();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads the credential dictionary. If the file is missing, SaveCreds creates it with a
        /// default entry. If the file cannot be read, it is deleted first, so SaveCreds takes that
        /// same reset path.
        /// </summary>
        public static void LoadCreds()
        {
            FileInfo fi = new FileInfo(credFileName);
            bool resetCreds = !fi.Exists;
            if (fi.Exists)
            {
                BinaryFormatter bfLoader = new BinaryFormatter();
                FileStream fsLoadStream = File.OpenRead(credFileName);

                try
                {
                    curCredentials = (Dictionary<string, Credentials>)bfLoader.Deserialize(fsLoadStream);
                    fsLoadStream.Close();
                    
                    //In case we have an old credentials file without a default...
                    if (!curCredentials.ContainsKey("Default"))
                    {
                        Credentials defaultCred = new Credentials();
                        defaultCred.UserName = "Administrator";
                        defaultCred.Password = "Password";
                        defaultCred.Domain = "";
                        curCredentials["Default"] = defaultCred;
                    }
                }
                catch (Exception)
                {
                    fsLoadStream.Close();
                    File.Delete(credFileName);
                    resetCreds = true;
                }
            }

            if (resetCreds)
            {
                SaveCreds();
            }
        }

        /// <summary>
        /// If the file exists, it is deleted and rewritten from curCredentials. If it is missing,
        /// curCredentials is replaced by a dictionary holding only the default entry, which is
        /// written and the user is told to set it. Any error shows a message and closes the stream.
        /// </summary>
        public static void SaveCreds()
        {
            FileStream saveStream = null;
            try
            {
                FileInfo fiCheck = new FileInfo(credFileName);
                if (fiCheck.Exists)
                {
                    BinaryFormatter bfSaver = new BinaryFormatter();

                    if (File.Exists(credFileName))
                    {
                        // The file is deleted first because CreateNew fails when the file already
                        // exists.
                        File.Delete(credFileName);
                    }
                    saveStream = new FileStream(credFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                    bfSaver.Serialize(saveStream, curCredentials);
                    saveStream.Close();
                }
                else
                {
                    curCredentials = new Dictionary<string, Credentials>();
                    Credentials defaultCred = new Credentials();
                    defaultCred.UserName = "Administrator";
                    defaultCred.Password = "Password";
                    defaultCred.Domain = "";
                    curCredentials["Default"] = defaultCred;
                    BinaryFormatter bfSaver = new BinaryFormatter();
                    saveStream = new FileStream(credFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                    bfSaver.Serialize(saveStream, curCredentials);
                    saveStream.Close();
                    MessageBox.Show("Error, could not save passwords, resetting.. You need to set your default password", "RDPManager Password Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error, could not save passwords..", "RDPManager Password Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if(saveStream != null)
                    saveStream.Close();
            }
        }

       /// <summary>
       /// Machines already among the top most-used entries are not added. Otherwise the machine
       /// moves to the newest position, the oldest entries are trimmed to recentMaxCount, and the
       /// list is saved. The menu is then rebuilt.
       /// </summary>
       private static void AddToRecent(Machine machineToAdd, bool ifManual)
       {
           if(TestMUs(machineToAdd))
           {
               return;
           }

           if (recentMachines.ContainsKey(machineToAdd.GetHashCode()))
           {
               recentMachines.Remove(machineToAdd.GetHashCode());
           }

           // The dictionary is copied to a list, so the entry can be appended at the end and the
           // trimming happens in order.
           var tmpDict = recentMachines.ToList();
           recentMachines.Clear();
           tmpDict.Add(new KeyValuePair<int, Machine>(machineToAdd.GetHashCode(), machineToAdd));

           // The oldest entries are dropped from the front. For example, with a limit of 10 and 10
           // stored entries, adding one more gives 11, and index 0 is removed.
           while (tmpDict.Count > recentMaxCount)
           {
               tmpDict.RemoveAt(0);
           }

           recentMachines = tmpDict.ToDictionary(x => x.Key, y => y.Value);
           SaveRecent();

           reloadConfig();  //actually rebuild the menu for recents
        }

        /// <summary>
        /// A missing file gives an empty list. An unreadable file is reported, deleted and replaced
        /// by an empty list.
        /// </summary>
        public static void LoadRecent()
        {
            FileInfo fiCheck = new FileInfo(recentFileName);
            bool resetRecent = !fiCheck.Exists;
            if (fiCheck.Exists)
            {
                BinaryFormatter bfLoader = new BinaryFormatter();
                FileStream fsLoadStream = null;
                
                try
                {
                    fsLoadStream = File.OpenRead(recentFileName);
                    recentMachines = (Dictionary<int, Machine>)bfLoader.Deserialize(fsLoadStream);
                    fsLoadStream.Close();

                    ///Do this in case the count has decreased
                    while (recentMachines.Count > recentMaxCount)
                    {
                       KeyValuePair<int, Machine> kvp = recentMachines.First();
                       recentMachines.Remove(kvp.Key);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Error, could not load recent machines, resetting..", "RDPManager Config Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if(fsLoadStream != null)
                        fsLoadStream.Close();
                    fiCheck.Delete();
                    resetRecent = true;
                }
            }

            if (resetRecent)
            {
                recentMachines = new Dictionary<int, Machine>();
            }
        }

        /// <summary>
        /// First tries to open the existing file. If that fails, for example because the file is
        /// missing, any old file is deleted and a new one is created. An error on this second
        /// attempt is not caught here.
        /// </summary>
        public static void SaveRecent()
        {
            Stream fsSaveStream = null;
            BinaryFormatter  bfSaver   = null;

            try
            {
                bfSaver = new BinaryFormatter();
                fsSaveStream = new FileStream(recentFileName, FileMode.Open, FileAccess.Write, FileShare.None);
                bfSaver.Serialize(fsSaveStream, recentMachines);
            }
            catch (Exception)
            {
                if (recentMachines == null)
                    recentMachines = new Dictionary<int, Machine>();

                FileInfo fiCheck = new FileInfo(recentFileName);
                if (fiCheck.Exists)
                {
                    fiCheck.Delete();
                }

                fsSaveStream = new FileStream(recentFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                bfSaver.Serialize(fsSaveStream, recentMachines);
            }
            fsSaveStream.Close();
        }

        /// <summary>
        /// Empties the recent list in memory and on disk. The menu keeps its old entries until the
        /// next reload.
        /// </summary>
        public static void ResetRecent()
        {
            recentMachines.Clear();
            SaveRecent();
        }

        private static void AddToMU(int hashCode)
        {
            int MUcounter = 0;
            // TryGetValue leaves the counter at 0 for an unknown key, which selects Add with a
            // count of 1.
            MUs.TryGetValue(hashCode, out MUcounter);

            if (MUcounter != 0)
            {
                MUs[hashCode]++;
            }
            else
            {
                MUs.Add(hashCode, 1);
            }

            // Saving also prunes counts whose machine is not in Machines, so the new count
            // survives only for configured machines.
            SaveMU();
        }

        /// <summary>
        /// A missing or unreadable file gives an empty dictionary. An unreadable file is deleted
        /// without any message.
        /// </summary>
        public static void LoadMU()
        {
            FileInfo fiCheck = new FileInfo(MUsFileName);
            bool resetMUs = !fiCheck.Exists;
            if (fiCheck.Exists)
            {
                BinaryFormatter bfLoader = new BinaryFormatter();
                FileStream fsLoadStream = null;

                try
                {
                    fsLoadStream = File.OpenRead(MUsFileName);
                    MUs = (Dictionary<int, int>)bfLoader.Deserialize(fsLoadStream);
                    fsLoadStream.Close();
                }
                catch (Exception)
                {
                    if (fsLoadStream != null)
                        fsLoadStream.Close();
                    fiCheck.Delete();
                    resetMUs = true;
                }
            }

            if (resetMUs)
            {
                MUs = new Dictionary<int, int>();
            }
        }

        public static void SaveMU()
        {
            Stream fsSaveStream = null;
            BinaryFormatter bfSaver = null;

            try
            {
                // Builds a pruned copy keyed only by configured machines, then replaces MUs with
                // it. The copy is needed because MUs cannot be changed while it is being
                // enumerated.
                Dictionary<int, int> newMUs = new Dictionary<int,int>(MUs);

                foreach (KeyValuePair<int, int> MU in MUs)
                {
                    if (!Machines.ContainsKey(MU.Key))
                    {
                        newMUs.Remove(MU.Key);
                    }
                }
                MUs.Clear();
                MUs = newMUs;

                bfSaver = new BinaryFormatter();
                // First tries to open the existing file. If that fails, the file is recreated in
                // the catch below.
                fsSaveStream = new FileStream(MUsFileName, FileMode.Open, FileAccess.Write, FileShare.None);
                bfSaver.Serialize(fsSaveStream, MUs);
            }
            catch (Exception)
            {
                if (MUs == null)
                    MUs = new Dictionary<int, int>();

                FileInfo fiCheck = new FileInfo(MUsFileName);
                if (fiCheck.Exists)
                {
                    fiCheck.Delete();
                }

                fsSaveStream = new FileStream(MUsFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                bfSaver.Serialize(fsSaveStream, MUs);
            }
            fsSaveStream.Close();
        }

        /// <summary>
        /// Clears all use counts in memory and on disk.
        /// </summary>
        public static void ResetMUs()
        {
            MUs.Clear();
            SaveMU();
        }

        /// <summary>
        /// True when the machine is among the muMaxCount entries with the highest counts. For
        /// example, with counts A:5, B:9, C:2 and a limit of 2, it is true for A and B and false
        /// for C.
        /// </summary>
        public static bool TestMUs(Machine machineToTest)
        {
            int MUcounter = 0;

            var MUMach = MUs.OrderByDescending(MUKey => MUKey.Value);
            foreach (KeyValuePair<int, int> MUKey in MUMach)
            {
                if (MUcounter++ >= muMaxCount)
                {
                    break;
                }

                if (MUKey.Key == machineToTest.GetHashCode())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
