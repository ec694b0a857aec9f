/*
 * Shows the settings of every loaded machine in a dialog that cannot change them. On load,
 * LoadMachList fills the list box with the entry at key 0 first and the rest in DisplayName order.
 * Selecting an entry stores it in curMachine and calls LoadControlsFromCurMach, which copies its
 * fields into the text boxes and check boxes. A field holding an empty string disables its control
 * and label instead of showing a value. Each check box's CheckedChanged handler writes back the
 * value derived from curMachine, so a click is undone at once and the boxes always match the
 * stored settings.
 */
namespace RDPManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;

    public partial class dlgShowMachineSettings : Form
    {

        /// <summary>
        /// Only builds the controls and hooks their events; nothing is selected yet, so curMachine
        /// stays null until the Load handler assigns it.
        /// </summary>
        public dlgShowMachineSettings()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read by LoadControlsFromCurMach and by every CheckedChanged handler. It must be assigned
        /// before any check box's Checked value is set, because setting Checked raises the handler
        /// that reads it.
        /// </summary>
        Machine curMachine = null; /* Used to keep track of the machine currently being displayed */

        
        /// <summary>
        /// Close out when we are finished.
        /// </summary>
        /// <param name="sender">System object which invoked this procedure.</param>
        /// <param name="e">Arguments specific to the event which invoked this procedure.</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        /**
         * Load the controls from the item that is currently selected
         */
        private void LoadControlsFromCurMach()
        {
            // Every block below follows one rule: an empty string means the setting is absent, so
            // the control is cleared and disabled along with its label. Any other value enables
            // the control and shows that value.
            if (this.curMachine.MachineName != "")
            {
                this.txtMachName.Text = this.curMachine.MachineName;
                this.txtMachName.Enabled = true;
                this.lblMachName.Enabled = true;
            }
            else
            {
                this.txtMachName.Text = "";
                this.txtMachName.Enabled = false;
                this.lblMachName.Enabled = false;
            }

            if (this.curMachine.ScreenMode != "")
            {
                this.cbFullScreen.Enabled = true;
                // Only "2" counts as full screen; any other non-empty value, such as "1", leaves
                // the box enabled but unchecked.
                if (this.curMachine.ScreenMode == "2")
                {
                    // Setting Checked here raises cbFullScreen_CheckedChanged, which derives the
                    // same answer from curMachine and so leaves the box as it is.
                    this.cbFullScreen.Checked = true;
                }
                else
                {
                    this.cbFullScreen.Checked = false;
                }
            }
            else
            {
                this.cbFullScreen.Enabled = false;
                this.cbFullScreen.Checked = false;
            }

            if (this.curMachine.ConnectToConsole != "")
            {
                this.cbConsole.Enabled = true;
                // For this flag and the ones after it, only "1" checks the box; "0" or any other
                // non-empty text shows an enabled, unchecked box.
                if (this.curMachine.ConnectToConsole == "1")
                {
                    this.cbConsole.Checked = true;
                }
                else
                {
                    this.cbConsole.Checked = false;
                }
            }
            else
            {
                this.cbConsole.Enabled = false;
                this.cbConsole.Checked = false;
            }

            if (this.curMachine.DisableAnims != "")
            {
                this.cbDisAnims.Enabled = true;
                if (this.curMachine.DisableAnims == "1")
                {
                    this.cbDisAnims.Checked = true;
                }
                else
                {
                    this.cbDisAnims.Checked = false;
                }
            }
            else
            {
                this.cbDisAnims.Enabled = false;
                this.cbDisAnims.Checked = false;
            }

            if (this.curMachine.DisableCursor != "")
            {
                this.cbDisCursor.Enabled = true;
                if (this.curMachine.DisableCursor == "1")
                {
                    this.cbDisCursor.Checked = true;
                }
                else
                {
                    this.cbDisCursor.Checked = false;
                }
            }
            else
            {
                this.cbDisCursor.Enabled = false;
                this.cbDisCursor.Checked = false;
            }

            if (this.curMachine.DisableWallpaper != "")
            {
                this.cbDisWallpaper.Enabled = true;
                if (this.curMachine.DisableWallpaper == "1")
                {
                    this.cbDisWallpaper.Checked = true;
                }
                else
                {
                    this.cbDisWallpaper.Checked = false;
                }
            }
            else
            {
                this.cbDisWallpaper.Enabled = false;
                this.cbDisWallpaper.Checked = false;
            }

            if (this.curMachine.DisableWindowDrag != "")
            {
                this.cbDisWindowDrag.Enabled = true;
                if (this.curMachine.DisableWindowDrag == "1")
                {
                    this.cbDisWindowDrag.Checked = true;
                }
                else
                {
                    this.cbDisWindowDrag.Checked = false;
                }
            }
            else
            {
                this.cbDisWindowDrag.Enabled = false;
                this.cbDisWindowDrag.Checked = false;
            }

            if (this.curMachine.DisableThemes != "")
            {
                this.cbDisTheme.Enabled = true;
                if (this.curMachine.DisableThemes == "1")
                {
                    this.cbDisTheme.Checked = true;
                }
                else
                {
                    this.cbDisTheme.Checked = false;
                }
            }
            else
            {
                this.cbDisTheme.Enabled = false;
                this.cbDisTheme.Checked = false;
            }


            if (this.curMachine.RedirectComPorts != "")
            {
                this.cbRedirComs.Enabled = true;
                if (this.curMachine.RedirectComPorts == "1")
                {
                    this.cbRedirComs.Checked = true;
                }
                else
                {
                    this.cbRedirComs.Checked = false;
                }
            }
            else
            {
                this.cbRedirComs.Enabled = false;
                this.cbRedirComs.Checked = false;
            }

            if (this.curMachine.RedirectSmartCards != "")
            {
                this.cbRedirSmartcards.Enabled = true;
                if (this.curMachine.RedirectSmartCards == "1")
                {
                    this.cbRedirSmartcards.Checked = true;
                }
                else
                {
                    this.cbRedirSmartcards.Checked = false;
                }
            }
            else
            {
                this.cbRedirSmartcards.Enabled = false;
                this.cbRedirSmartcards.Checked = false;
            }

            if (this.curMachine.RedirectPrinters != "")
            {
                this.cbRedirectPrinters.Enabled = true;
                if (this.curMachine.RedirectPrinters == "1")
                {
                    this.cbRedirectPrinters.Checked = true;
                }
                else
                {
                    this.cbRedirectPrinters.Checked = false;
                }
            }
            else
            {
                this.cbRedirectPrinters.Enabled = false;
                this.cbRedirectPrinters.Checked = false;
            }

            if (this.curMachine.Compression != "")
            {
                this.cbCompression.Enabled = true;
                if (this.curMachine.Compression == "1")
                {
                    this.cbCompression.Checked = true;
                }
                else
                {
                    this.cbCompression.Checked = false;
                }
            }
            else
            {
                this.cbCompression.Enabled = false;
                this.cbCompression.Checked = false;
            }

            if (this.curMachine.DisplayConnectionBar != "")
            {
                this.cbConnBar.Enabled = true;
                if (this.curMachine.DisplayConnectionBar == "1")
                {
                    this.cbConnBar.Checked = true;
                }
                else
                {
                    this.cbConnBar.Checked = false;
                }
            }
            else
            {
                this.cbConnBar.Enabled = false;
                this.cbConnBar.Checked = false;
            }

            // Credentials come from the shared RdpManager.CurCredentials map and are keyed by
            // DisplayName, not MachineName. An entry with no credentials there gets a blank,
            // disabled user name box.
            if (RdpManager.CurCredentials.ContainsKey(this.curMachine.DisplayName))
            {
                if (RdpManager.CurCredentials[this.curMachine.DisplayName].Domain != "")
                {
                    this.txtUserName.Text = RdpManager.CurCredentials[this.curMachine.DisplayName].Domain +
                        "\\" + RdpManager.CurCredentials[this.curMachine.DisplayName].UserName;
                }
                else
                {
                    this.txtUserName.Text = RdpManager.CurCredentials[this.curMachine.DisplayName].UserName;
                }
                this.txtUserName.Enabled = true;
                this.lblUserName.Enabled = true;
            }
            else
            {
                this.txtUserName.Text = "";
                this.txtUserName.Enabled = false;
                this.lblUserName.Enabled = false;
            }


            // This setting is a bool, not a string, so it has no absent state. False both disables
            // and clears the box, and true enables and checks it.
            if (this.curMachine.DisableCredsSPSupport != false)
            {
                this.cbDisableCredsSP.Enabled = true;
                this.cbDisableCredsSP.Checked = true;
            }
            else
            {
                this.cbDisableCredsSP.Enabled = false;
                this.cbDisableCredsSP.Checked = false;
            }

            // The delete-old-files option is one global flag, not a per-machine value, so it
            // appears only against the entry whose MachineName is "Default". Every other entry
            // shows the box disabled and clear.
            if (this.curMachine.MachineName == "Default")
            {
                this.cbDeleteOld.Enabled = true;
                if (RdpManager.DeleteOldRDPFiles == true)
                {
                    this.cbDeleteOld.Checked = true;
                }
                else
                {
                    this.cbDeleteOld.Checked = false;
                }
            }
            else
            {
                this.cbDeleteOld.Enabled = false;
                this.cbDeleteOld.Checked = false;
            }

            // Port, colour depth, window size, drives and command line are all shown as text
            // boxes, using the same empty-string rule as the check boxes.
            if (this.curMachine.ServerPort != "")
            {
                this.txtPort.Text = this.curMachine.ServerPort;
                this.txtPort.Enabled = true;
                this.lblPort.Enabled = true;
            }
            else
            {
                this.txtPort.Text = "";
                this.txtPort.Enabled = false;
                this.lblPort.Enabled = false;
            }

            if (this.curMachine.SessionBpp != "")
            {
                this.txtColors.Text = this.curMachine.SessionBpp;
                this.txtColors.Enabled = true;
                this.lblColors.Enabled = true;
            }
            else
            {
                this.txtColors.Text = "";
                this.txtColors.Enabled = false;
                this.lblColors.Enabled = false;
            }

            // Only the width decides whether the size is shown. DesktopWidth "1024" with
            // DesktopHeight "768" gives "1024x768", and an empty height would give "1024x".
            if (this.curMachine.DesktopWidth != "")
            {
                this.txtWindowSize.Text = this.curMachine.DesktopWidth + "x" + this.curMachine.DesktopHeight;
                this.txtWindowSize.Enabled = true;
                this.lblWindowSize.Enabled = true;
            }
            else
            {
                this.txtWindowSize.Text = "";
                this.txtWindowSize.Enabled = false;
                this.lblWindowSize.Enabled = false;
            }

            // Audio codes map to fixed phrases: "0", "1" and "2" each have their own text. Any
            // other non-empty code enables the box but leaves it blank.
            if (this.curMachine.AudioMode != "")
            {
                this.txtAudioMode.Enabled = true;
                this.lblAudioMode.Enabled = true;
                switch (this.curMachine.AudioMode)
                {
                    case "0":
                        this.txtAudioMode.Text = "Bring to this computer";
                        break;
                    case "1":
                        this.txtAudioMode.Text = "Leave at remote computer";
                        break;
                    case "2":
                        this.txtAudioMode.Text = "Do not play";
                        break;
                    default:
                        this.txtAudioMode.Text = "";
                        break;
                }
            }
            else
            {
                this.txtAudioMode.Text = "";
                this.txtAudioMode.Enabled = false;
                this.lblAudioMode.Enabled = false;
            }

            // Keyboard hook codes use the same mapping rule; an unknown non-empty code enables the
            // box with empty text.
            if (this.curMachine.KeyboardHook != "")
            {
                this.txtKeyHook.Enabled = true;
                this.lblKeyHook.Enabled = true;
                switch (this.curMachine.KeyboardHook)
                {
                    case "0":
                        this.txtKeyHook.Text = "To the local computer";
                        break;
                    case "1":
                        this.txtKeyHook.Text = "To the remote computer";
                        break;
                    case "2":
                        this.txtKeyHook.Text = "In fullscreen mode only";
                        break;
                    default:
                        this.txtKeyHook.Text = "";
                        break;
                }
            }
            else
            {
                this.txtKeyHook.Text = "";
                this.txtKeyHook.Enabled = false;
                this.lblKeyHook.Enabled = false;
            }


            // The arguments follow after one space, so an empty CmdArgs leaves a trailing space.
            // Only CmdLine decides whether the box is shown.
            if (this.curMachine.CmdLine != "")
            {
                this.txtCmdLine.Text = this.curMachine.CmdLine + " " + this.curMachine.CmdArgs;
                this.txtCmdLine.Enabled = true;
                this.lblCmdLine.Enabled = true;
            }
            else
            {
                this.txtCmdLine.Text = "";
                this.txtCmdLine.Enabled = false;
                this.lblCmdLine.Enabled = false;
            }

            if (this.curMachine.DrivesToRedirect != "")
            {
                this.txtDrivesToRedirect.Text = this.curMachine.DrivesToRedirect;
                this.txtDrivesToRedirect.Enabled = true;
                this.lblDrivesToRedirect.Enabled = true;
            }
            else
            {
                this.txtDrivesToRedirect.Text = "";
                this.txtDrivesToRedirect.Enabled = false;
                this.lblDrivesToRedirect.Enabled = false;
            }

            // Counts every entry in RdpManager.Machines, whatever is selected, so each selection
            // rewrites the same number.
            this.txtNumMachines.Text = RdpManager.Machines.Count.ToString();


        }


        /**
         * Load the Machine List to the ListBox.
         * Sorts the machines by display name so they appear in the order the user
         * expects them to be in.  We put the default settings at the top so that the user does not
         * get confused.
         */ 
        private void LoadMachList()
        {
            // Clearing first keeps a repeated call from duplicating entries.
            this.lbMachines.Items.Clear();
            // The entry at key 0 goes first, ahead of the sort. Machines is indexed by int key, so
            // this is a key lookup, not a position.
            this.lbMachines.Items.Add(RdpManager.Machines[0]);
            // Entries are sorted by DisplayName.
            foreach (KeyValuePair<int, Machine> KVP in RdpManager.Machines.OrderBy(MachKey => MachKey.Value.DisplayName))
            {
                // The sorted pass also visits key 0. Skipping each entry whose MachineName is
                // "Default" keeps that entry from appearing twice when it sits at key 0. Display
                // names "web", "db" and "app" would follow it as app, db, web.
                if (RdpManager.Machines[KVP.Key].MachineName != "Default")
                {
                    // The Machine objects themselves go into the list, so the selection handler
                    // can cast SelectedItem straight back to Machine.
                    this.lbMachines.Items.Add(RdpManager.Machines[KVP.Key]);
                }
            }
        }

        /**
         * When we are loaded select the default settings
         */
        private void dlgShowMachineSettings_Load(object sender, EventArgs e)
        {
            // The list must be filled before an index can be selected.
            this.LoadMachList();
            // This is overwritten almost at once. Moving the selection from -1 to 0 raises
            // lbMachines_SelectedIndexChanged, which sets this label to the selected entry's
            // DisplayName and loads the controls.
            this.lblCurMachine.Text = "Default";
            this.lbMachines.SelectedIndex = 0;
            // Reassigns the entry the selection handler has just stored and loads the controls a
            // second time, with the same result.
            this.curMachine = RdpManager.Machines[0];
            this.LoadControlsFromCurMach();
        }

        /**
         * When we change the selected index of the lbMachines list, we want to change the settings
         * to the appropriate machine.  We also want to set the curMachine variable to the selected
         * machine.
         */
        private void lbMachines_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast relies on LoadMachList having filled the list with Machine objects.
            // curMachine is assigned before the load so that the CheckedChanged handlers raised
            // during it read the new entry.
            this.curMachine = (Machine)lbMachines.SelectedItem;
            // The label shows DisplayName; the address goes to txtMachName during the load.
            this.lblCurMachine.Text =((Machine)lbMachines.SelectedItem).DisplayName;
            this.LoadControlsFromCurMach();
        }

        /// <summary>
        /// Any change to Checked, from a click or from code, is forced back to the value derived
        /// from curMachine. The reset after a click changes Checked once more and raises this
        /// handler again, which finds the value already right. CheckBox raises CheckedChanged only
        /// when Checked changes, so the chain stops there.
        /// </summary>
        private void cbConsole_CheckedChanged(object sender, EventArgs e)
        {
            // Uses the same "1" test as LoadControlsFromCurMach. If the two disagreed, a value set
            // during a load would be overridden here.
            if (this.curMachine.ConnectToConsole == "1")
            {
                this.cbConsole.Checked = true;
            }
            else
            {
                this.cbConsole.Checked = false;
            }
        }

        private void cbDisableCredsSP_CheckedChanged(object sender, EventArgs e)
        {
            // Follows the bool exactly as the load does, so a click on this box is always undone.
            if (this.curMachine.DisableCredsSPSupport != false)
            {
                this.cbDisableCredsSP.Checked = true;
            }
            else
            {
                this.cbDisableCredsSP.Checked = false;
            }
        }

        private void cbDisAnims_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisableAnims == "1")
            {
                this.cbDisAnims.Checked = true;
            }
            else
            {
                this.cbDisAnims.Checked = false;
            }
        }

        private void cbDisCursor_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisableCursor == "1")
            {
                this.cbDisCursor.Checked = true;
            }
            else
            {
                this.cbDisCursor.Checked = false;
            }
        }

        private void cbDisTheme_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisableThemes == "1")
            {
                this.cbDisTheme.Checked = true;
            }
            else
            {
                this.cbDisTheme.Checked = false;
            }
        }

        private void cbDisWallpaper_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisableWallpaper == "1")
            {
                this.cbDisWallpaper.Checked = true;
            }
            else
            {
                this.cbDisWallpaper.Checked = false;
            }
        }

        private void cbDisWindowDrag_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisableWindowDrag == "1")
            {
                this.cbDisWindowDrag.Checked = true;
            }
            else
            {
                this.cbDisWindowDrag.Checked = false;
            }
        }

        private void cbFullScreen_CheckedChanged(object sender, EventArgs e)
        {
            // Full screen is the only flag tested against "2", matching the load.
            if (this.curMachine.ScreenMode == "2")
            {
                this.cbFullScreen.Checked = true;
            }
            else
            {
                this.cbFullScreen.Checked = false;
            }
        }

        private void cbRedirComs_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.RedirectComPorts == "1")
            {
                this.cbRedirComs.Checked = true;
            }
            else
            {
                this.cbRedirComs.Checked = false;
            }
        }

        private void cbRedirSmartcards_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.RedirectSmartCards == "1")
            {
                this.cbRedirSmartcards.Checked = true;
            }
            else
            {
                this.cbRedirSmartcards.Checked = false;
            }
        }

        private void cbRedirectPrinters_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.RedirectPrinters == "1")
            {
                this.cbRedirectPrinters.Checked = true;
            }
            else
            {
                this.cbRedirectPrinters.Checked = false;
            }
        }

        private void cbCompression_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.Compression == "1")
            {
                this.cbCompression.Checked = true;
            }
            else
            {
                this.cbCompression.Checked = false;
            }
        }

        private void cbConnBar_CheckedChanged(object sender, EventArgs e)
        {
            // The same "1" test as the load; a click is reverted.
            if (this.curMachine.DisplayConnectionBar == "1")
            {
                this.cbConnBar.Checked = true;
            }
            else
            {
                this.cbConnBar.Checked = false;
            }
        }

        /// <summary>
        /// This reads the global RdpManager flag and not curMachine, and shows it only against the
        /// "Default" entry, as LoadControlsFromCurMach does; every other entry leaves it clear.
        /// </summary>
        private void cbDeleteOld_CheckedChanged(object sender, EventArgs e)
        {
            if (RdpManager.DeleteOldRDPFiles == true && this.curMachine.MachineName == "Default")
            {
                this.cbDeleteOld.Checked = true;
            }
            else
            {
                this.cbDeleteOld.Checked = false;
            }
        }


    }
}
