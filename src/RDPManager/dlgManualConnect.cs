/*
 * Lets the user pick or type a machine name, adjust connection options and credentials, and hand
 * the result back to the caller through CurMachine. Saved per-machine settings live in a
 * dictionary keyed by machine name, read from a BinaryFormatter file when the form loads and
 * rewritten on Connect or Clear. Controls are first filled from RdpManager.DefMachine by
 * SetControlsFromDefault. LoadControlsFromCurMach then applies only the non-empty fields of a
 * saved machine on top of them. SaveControlsToCurMach does the reverse and blanks every field that
 * matches the default, so a stored machine keeps only its overrides.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace RDPManager
{
    public partial class dlgManualConnect : Form
    {
        /// <summary>
        /// Keyed by the trimmed combo box text, which is also stored as MachineName; filled by
        /// LoadList and never null after the form has loaded.
        /// </summary>
        private Dictionary<string, Machine> savedMachines;
        /// <summary>
        /// Machine being edited. It is replaced with a saved entry when a known name is chosen, and
        /// with a fresh instance when an unknown name is typed.
        /// </summary>
        private Machine curMachine = new Machine();
        /// <summary>
        /// Bare file name until the constructor prefixes it with the data directory, giving
        /// DataPath\Machines.bin.
        /// </summary>
        string MachFileName = "Machines.bin";

        /// <summary>
        /// The path is built here, once per dialog, so LoadList and SaveList both see the full path
        /// by the time Load fires.
        /// </summary>
        public dlgManualConnect()
        {
            InitializeComponent();
            MachFileName = RdpManager.DataPath + "\\" + MachFileName;
        }

        /// <summary>
        /// Read by the caller after the dialog returns OK to get the settings chosen for the
        /// connection.
        /// </summary>
        public Machine CurMachine
        {
            set { curMachine = value; }
            get { return curMachine; }
        }

        /// <summary>
        /// Order matters here: each combo box must hold its items before SetControlsFromDefault
        /// assigns SelectedIndex, or the assignment throws ArgumentOutOfRangeException.
        /// </summary>
        private void dlgManualConnect_Load(object sender, EventArgs e)
        {
            // When passwords are shown, checking the box runs cbShowPassword_CheckedChanged, which
            // unmasks the field and puts the placeholder text into the still-empty box.
            if (RdpManager.ShowPasswords != true)
                txtPass.UseSystemPasswordChar = true;
            else
                cbShowPassword.Checked = true;

            // fill the combo box
            LoadList();

            // build bits per pixel combobox
            cboColors.Items.Add("256");
            // Item positions 0 to 4 are the indexes that the SessionBpp switches in
            // SetControlsFromDefault and LoadControlsFromCurMach select by.
            cboColors.Items.Add("15 bit");
            cboColors.Items.Add("16 bit");
            cboColors.Items.Add("24 bit");
            cboColors.Items.Add("32 bit");


            // build window size combobox
            cboWindowSize.Items.Add("640x480");
            // The four standard sizes take indexes 0 to 3; the width switches rely on this order.
            cboWindowSize.Items.Add("800x600");
            cboWindowSize.Items.Add("1024x768");
            cboWindowSize.Items.Add("1280x1024");
            // insert default window size if it isn't already a standard setting
            string winsize = string.Format("{0}x{1}", 
                                           RdpManager.DefMachine.DesktopWidth, 
                                           RdpManager.DefMachine.DesktopHeight);
            // A non-standard default becomes index 4, which the width switches use as their
            // fallback. For example, a default of 1152x864 adds "1152x864" at index 4, and width
            // "1152" then falls to the default case and selects it.
            if (winsize != "640x480" && winsize != "800x600" && winsize != "1024x768" && winsize != "1280x1024")
                cboWindowSize.Items.Add(winsize);

            // build audio mode combobox
            cboAudioMode.Items.Add("Bring to this computer");
            // The index of each entry is stored as AudioMode, so 0, 1 and 2 map to these three
            // items in this order.
            cboAudioMode.Items.Add("Play on remote computer");
            cboAudioMode.Items.Add("Do not play");

            // Starts from an empty machine so that nothing from a caller-supplied CurMachine leaks
            // into the defaults shown.
            curMachine.Clear();
            SetControlsFromDefault();
        }

        /// <summary>
        /// SaveControlsToCurMach sets DisplayName to the trimmed combo text, so the entry is
        /// persisted only when a machine name was entered.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveControlsToCurMach();
            if( curMachine.DisplayName != "" )
            {
                // Indexer assignment adds a new name or overwrites an existing one, so saving the
                // same name twice keeps a single entry.
                savedMachines[curMachine.MachineName] = curMachine;
                SaveList();
            }
            // flag manual connection
            curMachine.DisplayName = cbInput.Text.Trim() + "  (m)";
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Wipes the whole saved list, both in memory and on disk, not just the current entry, then
        /// shows the defaults again.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            curMachine.Clear();
            cbInput.Items.Clear();
            cbInput.ResetText();
            SetControlsFromDefault();
            savedMachines.Clear();
            SaveList();
        }

        /// <summary>
        /// Any exception while applying saved settings, such as a non-numeric AudioMode reaching
        /// Convert.ToInt32, shows a message and closes the dialog.
        /// </summary>
        private void cbInput_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                string mName = cbInput.Text.Trim();
                // Controls are not reset to defaults first, so fields that the saved machine
                // leaves empty keep whatever the controls showed before.
                if ( savedMachines.ContainsKey(mName ))
                {
                    curMachine = savedMachines[mName];
                    LoadControlsFromCurMach();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(string.Format("Err opening machine settings, Errmsg: {0}, Source: {1}", ex.Message, ex.Source),
                               "RDPManager Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Close();
            }
        }

        /// <summary>
        /// Handles names typed rather than picked. A known name loads its settings; an unknown name
        /// resets the controls and starts a fresh Machine. Empty text leaves everything untouched.
        /// </summary>
        private void cbInput_Leave(object sender, EventArgs e)
        {
            if (cbInput.Text != "")
            {
                string mName = cbInput.Text.Trim();
                if (savedMachines.ContainsKey(mName))
                {
                    curMachine = savedMachines[mName];
                    LoadControlsFromCurMach();
                }
                else
                {
                    // Controls are reset before curMachine is replaced; SetControlsFromDefault
                    // only reads DefMachine, so the order does not change the result.
                    SetControlsFromDefault();
                    curMachine = new Machine();
                }
            }
        }

        /// <summary>
        /// A full-screen session has no window size, so the size combo is disabled but keeps its
        /// selection.
        /// </summary>
        private void cbFullScreen_CheckedChanged(object sender, EventArgs e)
        {
            if (cbFullScreen.Checked == true)
            {
                cboWindowSize.Enabled = false;
            }
            else
            {
                cboWindowSize.Enabled = true;
            }
        }

        /// <summary>
        /// Checking the box fills the fields from RdpManager.DefaultCred and shows a placeholder
        /// instead of the real password. Unchecking only re-enables the fields and leaves their
        /// text in place.
        /// </summary>
        private void cbDefaultCreds_CheckedChanged(object sender, EventArgs e)
        {
            // disable controls when checked
            if (cbDefaultCreds.Checked)
            {
                txtUserName.Text = RdpManager.DefaultCred.UserName;
                // This placeholder is recognised by SaveControlsToCurMach, which then leaves the
                // stored password unchanged.
                txtPass.Text = "(Password)";
                txtDomain.Text = RdpManager.DefaultCred.Domain;

                txtUserName.Enabled = false;
                txtPass.Enabled = false;
                txtDomain.Enabled = false;
            }
            // enable controls when unchecked
            else
            {
                txtUserName.Enabled = true;
                txtPass.Enabled = true;
                txtDomain.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on keyboard focus; the matching MouseClick handler covers clicks, since a click
        /// places the caret after focus arrives.
        /// </summary>
        private void txtPass_Enter(object sender, EventArgs e)
        {
            // select contents to easily overwrite default/saved pass 
            if (txtPass.Text.Length > 0)
                txtPass.SelectAll();
        }

        /// <summary>
        /// Convert.ToInt32 throws on empty or non-numeric text and on values outside Int32. The
        /// empty catch sends those cases to the same error path as an out-of-range number. For
        /// example, "70000" passes parsing, fails the upper bound, and is reverted.
        /// </summary>
        private void txtPort_Leave(object sender, EventArgs e)
        {
            try
            {
                // validate port number
                if (Convert.ToInt32(txtPort.Text) >= 1 && Convert.ToInt32(txtPort.Text) <= 65535)
                    return;
            }
            catch (Exception) {}

            // if we get here, entry is incorrect
            MessageBox.Show( "Port must be a number between 1 and 65535", "RDPManager Port Error", 
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            // Reverts to the machine's own port when it has one, otherwise to the default port,
            // then refocuses the box so the user can correct it.
            if (curMachine.ServerPort != "")
                txtPort.Text = curMachine.ServerPort;
            else
                txtPort.Text = RdpManager.DefMachine.ServerPort;
            txtPort.Focus();
            txtPort.SelectAll();
        }

        #region Controls Data Modification

        // initializes the form controls with default values
        void SetControlsFromDefault()
        {
            // Unknown values fall back to index 2, shown as "16 bit".
            switch (RdpManager.DefMachine.SessionBpp)
            {
                case "256": cboColors.SelectedIndex = 0; break;
                case "15": cboColors.SelectedIndex = 1; break;
                case "16": cboColors.SelectedIndex = 2; break;
                case "24": cboColors.SelectedIndex = 3; break;
                case "32": cboColors.SelectedIndex = 4; break;
                default: cboColors.SelectedIndex = 2; break;
            }
            // Matches on width alone; index 4 is the custom default size that Load appends only
            // when the default is not one of the four standard sizes.
            switch (RdpManager.DefMachine.DesktopWidth)
            {
                case "640": cboWindowSize.SelectedIndex = 0; break;
                case "800": cboWindowSize.SelectedIndex = 1; break;
                case "1024": cboWindowSize.SelectedIndex = 2; break;
                case "1280": cboWindowSize.SelectedIndex = 3; break;
                default: cboWindowSize.SelectedIndex = 4; break;
            }
            // AudioMode must parse to 0, 1 or 2, matching the three items added in Load.
            cboAudioMode.SelectedIndex = Convert.ToInt32(RdpManager.DefMachine.AudioMode);

            // ScreenMode "2" means full screen; SaveControlsToCurMach writes "1" otherwise.
            if (RdpManager.DefMachine.ScreenMode == "2")
                cbFullScreen.Checked = true;
            else
                cbFullScreen.Checked = false;
            if (RdpManager.DefMachine.ConnectToConsole == "1")
                cbConsole.Checked = true;
            else
                cbConsole.Checked = false;
            if (RdpManager.DefMachine.DisableAnims == "1")
                cbDisAnims.Checked = true;
            else
                cbDisAnims.Checked = false;
            if (RdpManager.DefMachine.DisableCursor == "1")
                cbDisCursor.Checked = true;
            else
                cbDisCursor.Checked = false;
            if (RdpManager.DefMachine.DisableWallpaper == "1")
                cbDisWallpaper.Checked = true;
            else
                cbDisWallpaper.Checked = false;
            if (RdpManager.DefMachine.DisableWindowDrag == "1")
                cbDisWindowDrag.Checked = true;
            else
                cbDisWindowDrag.Checked = false;
            if (RdpManager.DefMachine.DisableThemes == "1")
                cbDisTheme.Checked = true;
            else
                cbDisTheme.Checked = false;
            if (RdpManager.DefMachine.RedirectPrinters == "1")
                cbRedirectPrinters.Checked = true;
            else
                cbRedirectPrinters.Checked = false;
            if (RdpManager.DefMachine.Compression == "1")
                cbCompression.Checked = true;
            else
                cbCompression.Checked = false;
            if (RdpManager.DefMachine.DisplayConnectionBar == "1")
                cbConnBar.Checked = true;
            else
                cbConnBar.Checked = false;

            // Set before the full-screen check below, which cannot depend on the CheckedChanged
            // event having run if the checked state did not change.
            txtPort.Text = RdpManager.DefMachine.ServerPort;

            // disable window size combo if fullscreen
            if (cbFullScreen.Checked == true)
                cboWindowSize.Enabled = false;
            else
                cboWindowSize.Enabled = true;

            // Checking this box runs cbDefaultCreds_CheckedChanged, which fills and disables the
            // credential fields. If the box is already checked, no event fires and the fields keep
            // their current text.
            cbDefaultCreds.Checked = true;
        }

        // initializes the form from some known good values
        // only sets controls if not default value
        void LoadControlsFromCurMach()
        {
            // fullscreen
            if (curMachine.ScreenMode != "")
            {
                // Each setting is applied only when non-empty, because an empty field means the
                // machine uses the default value already shown.
                if (curMachine.ScreenMode == "2")
                    cbFullScreen.Checked = true;
                else
                    cbFullScreen.Checked = false;
            }
            // console
            if (curMachine.ConnectToConsole != "")
            {
                if (curMachine.ConnectToConsole == "1")
                    cbConsole.Checked = true;
                else
                    cbConsole.Checked = false;
            }
            // animations
            if (curMachine.DisableAnims != "")
            {
                if (curMachine.DisableAnims == "1")
                    cbDisAnims.Checked = true;
                else
                    cbDisAnims.Checked = false;
            }
            // cursor
            if (curMachine.DisableCursor != "")
            {
                if (curMachine.DisableCursor == "1")
                    cbDisCursor.Checked = true;
                else
                    cbDisCursor.Checked = false;
            }
            // wallpaper
            if (curMachine.DisableWallpaper != "")
            {
                if (curMachine.DisableWallpaper == "1")
                    cbDisWallpaper.Checked = true;
                else
                    cbDisWallpaper.Checked = false;
            }
            // window drag
            if (curMachine.DisableWindowDrag != "")
            {
                if (curMachine.DisableWindowDrag == "1")
                    cbDisWindowDrag.Checked = true;
                else
                    cbDisWindowDrag.Checked = false;
            }
            // theme
            if (curMachine.DisableThemes != "")
            {
                if (curMachine.DisableThemes == "1")
                    cbDisTheme.Checked = true;
                else
                    cbDisTheme.Checked = false;
            }
            // redirect printers
            if (curMachine.RedirectPrinters != "")
            {
                if (curMachine.RedirectPrinters == "1")
                    cbRedirectPrinters.Checked = true;
                else
                    cbRedirectPrinters.Checked = false;
            }
            // compression
            if (curMachine.Compression != "")
            {
                if (curMachine.Compression == "1")
                    cbCompression.Checked = true;
                else
                    cbCompression.Checked = false;
            }
            // display connection bar
            if (curMachine.DisplayConnectionBar != "")
            {
                if (curMachine.DisplayConnectionBar == "1")
                    cbConnBar.Checked = true;
                else
                    cbConnBar.Checked = false;
            }
           
            // disable window size combo if fullscreen
            if (cbFullScreen.Checked == true)
                cboWindowSize.Enabled = false;
            else
                cboWindowSize.Enabled = true;

            // port
            if ( curMachine.ServerPort != "")
                txtPort.Text = curMachine.ServerPort;

            // connection bpp
            if (curMachine.SessionBpp != "")
            {
                // Same mapping as SetControlsFromDefault, with unknown values showing as "16 bit".
                switch (curMachine.SessionBpp)
                {
                    case "256": cboColors.SelectedIndex = 0; break;
                    case "15": cboColors.SelectedIndex = 1; break;
                    case "16": cboColors.SelectedIndex = 2; break;
                    case "24": cboColors.SelectedIndex = 3; break;
                    case "32": cboColors.SelectedIndex = 4; break;
                    default: cboColors.SelectedIndex = 2; break;
                }
            }
            // desired window size
            if (curMachine.DesktopWidth != "")
            {
                // A width of 1280 selects index 3 (1280x1024), whatever height is stored.
                switch (curMachine.DesktopWidth)
                {
                    case "640": cboWindowSize.SelectedIndex = 0; break;
                    case "800": cboWindowSize.SelectedIndex = 1; break;
                    case "1024": cboWindowSize.SelectedIndex = 2; break;
                    case "1280": cboWindowSize.SelectedIndex = 3; break;
                    default: cboWindowSize.SelectedIndex = 4; break;
                }
            }
            // audio mode
            if (curMachine.AudioMode != "")
                cboAudioMode.SelectedIndex = Convert.ToInt32(curMachine.AudioMode);

            // default user ID/password
            if (curMachine.ManualCred == null)
                curMachine.ManualCred = new Credentials();
            // An empty user name means default credentials. A user name and domain that both equal
            // the defaults leave the checkbox as it is.
            if (curMachine.ManualCred.UserName == "")
                cbDefaultCreds.Checked = true;
            else
            {
                // if its not the same as default, load passwords
                if ((curMachine.ManualCred.UserName != RdpManager.DefaultCred.UserName) || (curMachine.ManualCred.Domain != RdpManager.DefaultCred.Domain))
                {
                    // Unchecking runs CheckedChanged to re-enable the fields before they are
                    // filled.
                    cbDefaultCreds.Checked = false;
                    txtUserName.Text = curMachine.ManualCred.UserName;
                    txtPass.Text = "(Password)";
                    txtDomain.Text = curMachine.ManualCred.Domain;
                }
            }
        }

        // updates the curMachine with control values
        void SaveControlsToCurMach()
        {
            // The trimmed combo text is both the dictionary key and the display name; btnOK_Click
            // later appends the manual flag to DisplayName only.
            curMachine.MachineName = cbInput.Text.Trim();
            curMachine.DisplayName = cbInput.Text.Trim();

            // Each flag is written as "1" or "0", then cleared to "" when it equals the default.
            // For example, with a default Compression of "0", an unchecked box stores "", while a
            // checked one stores "1".
            if (cbConnBar.Checked)
                curMachine.DisplayConnectionBar = "1";
            else
                curMachine.DisplayConnectionBar = "0";
            if (RdpManager.DefMachine.DisplayConnectionBar == curMachine.DisplayConnectionBar)
                curMachine.DisplayConnectionBar = "";

            if (cbCompression.Checked)
                curMachine.Compression = "1";
            else
                curMachine.Compression = "0";
            if (RdpManager.DefMachine.Compression == curMachine.Compression)
                curMachine.Compression = "";

            if (cbRedirectPrinters.Checked)
                curMachine.RedirectPrinters = "1";
            else
                curMachine.RedirectPrinters = "0";
            if (RdpManager.DefMachine.RedirectPrinters == curMachine.RedirectPrinters)
                curMachine.RedirectPrinters = "";

            if (cbDisTheme.Checked)
                curMachine.DisableThemes = "1";
            else
                curMachine.DisableThemes = "0";
            if (RdpManager.DefMachine.DisableThemes == curMachine.DisableThemes)
                curMachine.DisableThemes = "";

            if (cbDisWindowDrag.Checked)
                curMachine.DisableWindowDrag = "1";
            else
                curMachine.DisableWindowDrag = "0";
            if (RdpManager.DefMachine.DisableWindowDrag == curMachine.DisableWindowDrag)
                curMachine.DisableWindowDrag = "";

            if (cbDisWallpaper.Checked)
                curMachine.DisableWallpaper = "1";
            else
                curMachine.DisableWallpaper = "0";
            if (RdpManager.DefMachine.DisableWallpaper == curMachine.DisableWallpaper)
                curMachine.DisableWallpaper = "";

            if (cbDisCursor.Checked)
                curMachine.DisableCursor = "1";
            else
                curMachine.DisableCursor = "0";
            if (RdpManager.DefMachine.DisableCursor == curMachine.DisableCursor)
                curMachine.DisableCursor = "";

            if (cbDisAnims.Checked)
                curMachine.DisableAnims = "1";
            else
                curMachine.DisableAnims = "0";
            if (RdpManager.DefMachine.DisableAnims == curMachine.DisableAnims)
                curMachine.DisableAnims = "";

            if (cbFullScreen.Checked)
                curMachine.ScreenMode = "2";
            else
                curMachine.ScreenMode = "1";
            if (RdpManager.DefMachine.ScreenMode == curMachine.ScreenMode)
                curMachine.ScreenMode = "";

            if (cbConsole.Checked)
                curMachine.ConnectToConsole = "1";
            else
                curMachine.ConnectToConsole = "0";
            if (RdpManager.DefMachine.ConnectToConsole == curMachine.ConnectToConsole)
                curMachine.ConnectToConsole = "";

            // An empty port box leaves the previous ServerPort in place rather than clearing it.
            if (txtPort.Text != "")
                curMachine.ServerPort = txtPort.Text;
            if (RdpManager.DefMachine.ServerPort == curMachine.ServerPort)
                curMachine.ServerPort = "";

            // window size
            switch (cboWindowSize.SelectedIndex)
            {
                // Index 4, the appended default size, copies the default width and height, which
                // the checks below then blank. Any index maps to "" when it equals the default.
                case 0: curMachine.DesktopWidth = "640"; curMachine.DesktopHeight = "480"; break;
                case 1: curMachine.DesktopWidth = "800"; curMachine.DesktopHeight = "600"; break;
                case 2: curMachine.DesktopWidth = "1024"; curMachine.DesktopHeight = "768"; break;
                case 3: curMachine.DesktopWidth = "1280"; curMachine.DesktopHeight = "1024"; break;
                case 4: curMachine.DesktopWidth = RdpManager.DefMachine.DesktopWidth; curMachine.DesktopHeight = RdpManager.DefMachine.DesktopHeight; break;
            }
            // Width and height are compared separately, so one can be stored while the other is
            // blanked.
            if (RdpManager.DefMachine.DesktopWidth == curMachine.DesktopWidth)
                curMachine.DesktopWidth = "";
            if (RdpManager.DefMachine.DesktopHeight == curMachine.DesktopHeight)
                curMachine.DesktopHeight = "";

            // session bpp
            switch ((string)cboColors.SelectedItem)
            {
                // Maps display text back to the numeric form that the load switches expect; "256"
                // keeps its text as is.
                case "256": curMachine.SessionBpp = "256"; break;
                case "15 bit": curMachine.SessionBpp = "15"; break;
                case "16 bit": curMachine.SessionBpp = "16"; break;
                case "24 bit": curMachine.SessionBpp = "24"; break;
                case "32 bit": curMachine.SessionBpp = "32"; break;
                default: curMachine.SessionBpp = "16"; break;
            }

            // audio mode
            curMachine.AudioMode = cboAudioMode.SelectedIndex.ToString();

            if (RdpManager.DefMachine.SessionBpp == curMachine.SessionBpp)
                curMachine.SessionBpp = "";

            curMachine.IsManual = true;

            // default Credentials
            if (cbDefaultCreds.Checked == false)
            {
                // The password is encoded only when the user replaced the placeholder, so an
                // untouched "(Password)" keeps the previously stored password.
                curMachine.ManualCred.UserName = txtUserName.Text;
                if (txtPass.Text != "(Password)")
                    curMachine.ManualCred.Password = RdpManager.GetEncodedPassword(txtPass.Text);
                curMachine.ManualCred.Domain = txtDomain.Text;
            }
            else
                curMachine.ManualCred = new Credentials();
        }
        #endregion
        
        #region Machines Data File Manipulation

        // open an existing file
        private void LoadList()
        {
            // Called once from Load, before any handler reads savedMachines.
            FileInfo MachFile = new FileInfo( MachFileName );

            // if the file exists, read it into our memory
            if (MachFile.Exists)
            {
                // The stream is opened before the try, so only deserialization failures go through
                // the delete-and-reset path.
                BinaryFormatter bf = new BinaryFormatter();
                FileStream serializationFileStream = File.OpenRead(MachFileName);
                
                try
                {
                    // store saved machines (savedMachines is a dictionary<string machineName, Machine> )
                    savedMachines = (Dictionary<string, Machine>)bf.Deserialize(serializationFileStream);

                }
                catch (Exception)
                {
                    // if the file was unreadable or not of the proper type, delete it and start fresh
                    serializationFileStream.Close();
                    // An unreadable or wrong-typed file is removed and replaced with an empty
                    // list; the return skips filling the combo box.
                    File.Delete(MachFileName);
                    // now we can safely create a pristine list
                    savedMachines = new Dictionary<string, Machine>();
                    return;
                }

                serializationFileStream.Close();
                // Keys are added to the combo box in the reverse of the dictionary's enumeration
                // order.
                List<string> keyList = new List<string>(savedMachines.Keys);
                // reverse the list so they appear in the same order the were saved (since dupicates ARE removed)
                keyList.Reverse();

                // populate the combo box
                foreach (string s in keyList)
                    cbInput.Items.Add(s);
            }
            // if it does not exist, create it
            else
            {
                // create empty data structure for new list
                savedMachines = new Dictionary<string, Machine>();
            }
        }

        // write the current list
        public void SaveList()
        {
            // sanity check - make sure we have a list to save, create if not
            if (savedMachines == null)
            {
                // Guards against being called before LoadList has created the dictionary.
                savedMachines = new Dictionary<string, Machine>();
            }

            // delete the saved file if it exists
            FileInfo finf = new FileInfo(MachFileName);
            if (finf.Exists)
            {
                // Removing the old file first is required, because FileMode.CreateNew below throws
                // if the file already exists.
                finf.Delete();
            }
            // open a new copy for writing
            BinaryFormatter bf = new BinaryFormatter();
            // The whole dictionary is written each time, so the file always mirrors the in-memory
            // list.
            Stream serializationStream = new FileStream(MachFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);

            // write all the machines
            bf.Serialize(serializationStream, savedMachines);

            // finish
            serializationStream.Close();
        }
        #endregion

        /// <summary>
        /// Mouse counterpart of txtPass_Enter: a click places the caret, so the selection is redone
        /// after the click.
        /// </summary>
        private void txtPass_MouseClick(object sender, MouseEventArgs e)
        {
            // select contents to easily overwrite default/saved pass
            if (txtPass.Text.Length > 0)
                txtPass.SelectAll();
        }

        private void txtUserName_MouseClick(object sender, MouseEventArgs e)
        {
            // select contents to easily overwrite default/saved name
            if (txtUserName.Text.Length > 0)
                txtUserName.SelectAll();
        }

        private void txtUserName_Enter(object sender, EventArgs e)
        {
            // select contents to easily overwrite default/saved name
            if (txtUserName.Text.Length > 0)
                txtUserName.SelectAll();
        }

        private void txtDomain_MouseClick(object sender, MouseEventArgs e)
        {
            // select contents to easily overwrite default/saved name
            if (txtDomain.Text.Length > 0)
                txtDomain.SelectAll();
        }

        private void txtDomain_Enter(object sender, EventArgs e)
        {
            // select contents to easily overwrite default/saved name
            if (txtDomain.Text.Length > 0)
                txtDomain.SelectAll();
        }

        /// <summary>
        /// Unmasking an empty field shows the placeholder text, which the save logic treats as
        /// "keep the stored password".
        /// </summary>
        private void cbShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (cbShowPassword.Checked == true)
            {
                txtPass.UseSystemPasswordChar = false;
                if (txtPass.Text == "")
                    txtPass.Text = "(Password)";
            }
            else
            {
                txtPass.UseSystemPasswordChar = true;
            }
        }

        
    }
}
