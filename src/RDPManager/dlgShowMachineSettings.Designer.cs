namespace RDPManager
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class dlgShowMachineSettings
    {


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbConnBar = new System.Windows.Forms.CheckBox();
            this.cbRedirectPrinters = new System.Windows.Forms.CheckBox();
            this.cbDisWindowDrag = new System.Windows.Forms.CheckBox();
            this.cbDisWallpaper = new System.Windows.Forms.CheckBox();
            this.cbDisTheme = new System.Windows.Forms.CheckBox();
            this.cbDisCursor = new System.Windows.Forms.CheckBox();
            this.cbDisAnims = new System.Windows.Forms.CheckBox();
            this.cbCompression = new System.Windows.Forms.CheckBox();
            this.lblAudioMode = new System.Windows.Forms.Label();
            this.cbFullScreen = new System.Windows.Forms.CheckBox();
            this.txtNumMachines = new System.Windows.Forms.TextBox();
            this.cbConsole = new System.Windows.Forms.CheckBox();
            this.lblNumMachines = new System.Windows.Forms.Label();
            this.lblWindowSize = new System.Windows.Forms.Label();
            this.lblColors = new System.Windows.Forms.Label();
            this.txtDrivesToRedirect = new System.Windows.Forms.TextBox();
            this.lblDrivesToRedirect = new System.Windows.Forms.Label();
            this.lblKeyHook = new System.Windows.Forms.Label();
            this.cbRedirSmartcards = new System.Windows.Forms.CheckBox();
            this.cbRedirComs = new System.Windows.Forms.CheckBox();
            this.cbDisableCredsSP = new System.Windows.Forms.CheckBox();
            this.cbDeleteOld = new System.Windows.Forms.CheckBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.lbMachines = new System.Windows.Forms.ListBox();
            this.txtWindowSize = new System.Windows.Forms.TextBox();
            this.txtColors = new System.Windows.Forms.TextBox();
            this.txtAudioMode = new System.Windows.Forms.TextBox();
            this.txtKeyHook = new System.Windows.Forms.TextBox();
            this.lblCurMachLabel = new System.Windows.Forms.Label();
            this.lblCurMachine = new System.Windows.Forms.Label();
            this.txtCmdLine = new System.Windows.Forms.TextBox();
            this.lblCmdLine = new System.Windows.Forms.Label();
            this.txtMachName = new System.Windows.Forms.TextBox();
            this.lblMachName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbConnBar
            // 
            this.cbConnBar.AutoSize = true;
            this.cbConnBar.Location = new System.Drawing.Point(358, 388);
            this.cbConnBar.Name = "cbConnBar";
            this.cbConnBar.Size = new System.Drawing.Size(136, 17);
            this.cbConnBar.TabIndex = 29;
            this.cbConnBar.Text = "Display Connection Bar";
            this.cbConnBar.UseVisualStyleBackColor = true;
            this.cbConnBar.CheckedChanged += new System.EventHandler(this.cbConnBar_CheckedChanged);
            // 
            // cbRedirectPrinters
            // 
            this.cbRedirectPrinters.AutoSize = true;
            this.cbRedirectPrinters.Location = new System.Drawing.Point(358, 344);
            this.cbRedirectPrinters.Name = "cbRedirectPrinters";
            this.cbRedirectPrinters.Size = new System.Drawing.Size(104, 17);
            this.cbRedirectPrinters.TabIndex = 23;
            this.cbRedirectPrinters.Text = "Redirect Printers";
            this.cbRedirectPrinters.UseVisualStyleBackColor = true;
            this.cbRedirectPrinters.CheckedChanged += new System.EventHandler(this.cbRedirectPrinters_CheckedChanged);
            // 
            // cbDisWindowDrag
            // 
            this.cbDisWindowDrag.AutoSize = true;
            this.cbDisWindowDrag.Location = new System.Drawing.Point(178, 410);
            this.cbDisWindowDrag.Name = "cbDisWindowDrag";
            this.cbDisWindowDrag.Size = new System.Drawing.Size(129, 17);
            this.cbDisWindowDrag.TabIndex = 27;
            this.cbDisWindowDrag.Text = "Disable Window Drag";
            this.cbDisWindowDrag.UseVisualStyleBackColor = true;
            this.cbDisWindowDrag.CheckedChanged += new System.EventHandler(this.cbDisWindowDrag_CheckedChanged);
            // 
            // cbDisWallpaper
            // 
            this.cbDisWallpaper.AutoSize = true;
            this.cbDisWallpaper.Location = new System.Drawing.Point(178, 388);
            this.cbDisWallpaper.Name = "cbDisWallpaper";
            this.cbDisWallpaper.Size = new System.Drawing.Size(112, 17);
            this.cbDisWallpaper.TabIndex = 25;
            this.cbDisWallpaper.Text = "Disable Wallpaper";
            this.cbDisWallpaper.UseVisualStyleBackColor = true;
            this.cbDisWallpaper.CheckedChanged += new System.EventHandler(this.cbDisWallpaper_CheckedChanged);
            // 
            // cbDisTheme
            // 
            this.cbDisTheme.AutoSize = true;
            this.cbDisTheme.Location = new System.Drawing.Point(178, 365);
            this.cbDisTheme.Name = "cbDisTheme";
            this.cbDisTheme.Size = new System.Drawing.Size(102, 17);
            this.cbDisTheme.TabIndex = 28;
            this.cbDisTheme.Text = "Disable Themes";
            this.cbDisTheme.UseVisualStyleBackColor = true;
            this.cbDisTheme.CheckedChanged += new System.EventHandler(this.cbDisTheme_CheckedChanged);
            // 
            // cbDisCursor
            // 
            this.cbDisCursor.AutoSize = true;
            this.cbDisCursor.Location = new System.Drawing.Point(178, 344);
            this.cbDisCursor.Name = "cbDisCursor";
            this.cbDisCursor.Size = new System.Drawing.Size(94, 17);
            this.cbDisCursor.TabIndex = 26;
            this.cbDisCursor.Text = "Disable Cursor";
            this.cbDisCursor.UseVisualStyleBackColor = true;
            this.cbDisCursor.CheckedChanged += new System.EventHandler(this.cbDisCursor_CheckedChanged);
            // 
            // cbDisAnims
            // 
            this.cbDisAnims.AutoSize = true;
            this.cbDisAnims.Location = new System.Drawing.Point(178, 322);
            this.cbDisAnims.Name = "cbDisAnims";
            this.cbDisAnims.Size = new System.Drawing.Size(110, 17);
            this.cbDisAnims.TabIndex = 24;
            this.cbDisAnims.Text = "Disable Animation";
            this.cbDisAnims.UseVisualStyleBackColor = true;
            this.cbDisAnims.CheckedChanged += new System.EventHandler(this.cbDisAnims_CheckedChanged);
            // 
            // cbCompression
            // 
            this.cbCompression.AutoSize = true;
            this.cbCompression.Location = new System.Drawing.Point(358, 365);
            this.cbCompression.Name = "cbCompression";
            this.cbCompression.Size = new System.Drawing.Size(86, 17);
            this.cbCompression.TabIndex = 22;
            this.cbCompression.Text = "Compression";
            this.cbCompression.UseVisualStyleBackColor = true;
            this.cbCompression.CheckedChanged += new System.EventHandler(this.cbCompression_CheckedChanged);
            // 
            // lblAudioMode
            // 
            this.lblAudioMode.AutoSize = true;
            this.lblAudioMode.Location = new System.Drawing.Point(177, 156);
            this.lblAudioMode.Name = "lblAudioMode";
            this.lblAudioMode.Size = new System.Drawing.Size(64, 13);
            this.lblAudioMode.TabIndex = 32;
            this.lblAudioMode.Text = "Audio Mode";
            // 
            // cbFullScreen
            // 
            this.cbFullScreen.AutoSize = true;
            this.cbFullScreen.Location = new System.Drawing.Point(358, 278);
            this.cbFullScreen.Name = "cbFullScreen";
            this.cbFullScreen.Size = new System.Drawing.Size(76, 17);
            this.cbFullScreen.TabIndex = 21;
            this.cbFullScreen.Text = "FullScreen";
            this.cbFullScreen.UseVisualStyleBackColor = true;
            this.cbFullScreen.CheckedChanged += new System.EventHandler(this.cbFullScreen_CheckedChanged);
            // 
            // txtNumMachines
            // 
            this.txtNumMachines.Location = new System.Drawing.Point(60, 426);
            this.txtNumMachines.Name = "txtNumMachines";
            this.txtNumMachines.ReadOnly = true;
            this.txtNumMachines.Size = new System.Drawing.Size(52, 20);
            this.txtNumMachines.TabIndex = 31;
            // 
            // cbConsole
            // 
            this.cbConsole.AutoSize = true;
            this.cbConsole.Location = new System.Drawing.Point(178, 278);
            this.cbConsole.Name = "cbConsole";
            this.cbConsole.Size = new System.Drawing.Size(64, 17);
            this.cbConsole.TabIndex = 20;
            this.cbConsole.Text = "Console";
            this.cbConsole.UseVisualStyleBackColor = true;
            this.cbConsole.CheckedChanged += new System.EventHandler(this.cbConsole_CheckedChanged);
            // 
            // lblNumMachines
            // 
            this.lblNumMachines.AutoSize = true;
            this.lblNumMachines.Location = new System.Drawing.Point(12, 410);
            this.lblNumMachines.Name = "lblNumMachines";
            this.lblNumMachines.Size = new System.Drawing.Size(144, 13);
            this.lblNumMachines.TabIndex = 33;
            this.lblNumMachines.Text = "Number of Machines Loaded";
            // 
            // lblWindowSize
            // 
            this.lblWindowSize.AutoSize = true;
            this.lblWindowSize.Location = new System.Drawing.Point(177, 102);
            this.lblWindowSize.Name = "lblWindowSize";
            this.lblWindowSize.Size = new System.Drawing.Size(69, 13);
            this.lblWindowSize.TabIndex = 34;
            this.lblWindowSize.Text = "Window Size";
            // 
            // lblColors
            // 
            this.lblColors.AutoSize = true;
            this.lblColors.Location = new System.Drawing.Point(177, 128);
            this.lblColors.Name = "lblColors";
            this.lblColors.Size = new System.Drawing.Size(36, 13);
            this.lblColors.TabIndex = 35;
            this.lblColors.Text = "Colors";
            // 
            // txtDrivesToRedirect
            // 
            this.txtDrivesToRedirect.Location = new System.Drawing.Point(269, 204);
            this.txtDrivesToRedirect.Name = "txtDrivesToRedirect";
            this.txtDrivesToRedirect.ReadOnly = true;
            this.txtDrivesToRedirect.Size = new System.Drawing.Size(70, 20);
            this.txtDrivesToRedirect.TabIndex = 38;
            // 
            // lblDrivesToRedirect
            // 
            this.lblDrivesToRedirect.AutoSize = true;
            this.lblDrivesToRedirect.Location = new System.Drawing.Point(176, 206);
            this.lblDrivesToRedirect.Name = "lblDrivesToRedirect";
            this.lblDrivesToRedirect.Size = new System.Drawing.Size(87, 13);
            this.lblDrivesToRedirect.TabIndex = 39;
            this.lblDrivesToRedirect.Text = "Drive to Redirect";
            // 
            // lblKeyHook
            // 
            this.lblKeyHook.AutoSize = true;
            this.lblKeyHook.Location = new System.Drawing.Point(177, 231);
            this.lblKeyHook.Name = "lblKeyHook";
            this.lblKeyHook.Size = new System.Drawing.Size(186, 13);
            this.lblKeyHook.TabIndex = 41;
            this.lblKeyHook.Text = "Send Special Keys ( CTRL, ALT, etc )";
            // 
            // cbRedirSmartcards
            // 
            this.cbRedirSmartcards.AutoSize = true;
            this.cbRedirSmartcards.Location = new System.Drawing.Point(358, 324);
            this.cbRedirSmartcards.Name = "cbRedirSmartcards";
            this.cbRedirSmartcards.Size = new System.Drawing.Size(122, 17);
            this.cbRedirSmartcards.TabIndex = 42;
            this.cbRedirSmartcards.Text = "Redirect Smartcards";
            this.cbRedirSmartcards.UseVisualStyleBackColor = true;
            this.cbRedirSmartcards.CheckedChanged += new System.EventHandler(this.cbRedirSmartcards_CheckedChanged);
            // 
            // cbRedirComs
            // 
            this.cbRedirComs.AutoSize = true;
            this.cbRedirComs.Location = new System.Drawing.Point(358, 301);
            this.cbRedirComs.Name = "cbRedirComs";
            this.cbRedirComs.Size = new System.Drawing.Size(120, 17);
            this.cbRedirComs.TabIndex = 43;
            this.cbRedirComs.Text = "Redirect COM Ports";
            this.cbRedirComs.UseVisualStyleBackColor = true;
            this.cbRedirComs.CheckedChanged += new System.EventHandler(this.cbRedirComs_CheckedChanged);
            // 
            // cbDisableCredsSP
            // 
            this.cbDisableCredsSP.AutoSize = true;
            this.cbDisableCredsSP.Location = new System.Drawing.Point(177, 301);
            this.cbDisableCredsSP.Name = "cbDisableCredsSP";
            this.cbDisableCredsSP.Size = new System.Drawing.Size(142, 17);
            this.cbDisableCredsSP.TabIndex = 44;
            this.cbDisableCredsSP.Text = "Disable CredsSPSupport";
            this.cbDisableCredsSP.UseVisualStyleBackColor = true;
            this.cbDisableCredsSP.CheckedChanged += new System.EventHandler(this.cbDisableCredsSP_CheckedChanged);
            // 
            // cbDeleteOld
            // 
            this.cbDeleteOld.AutoSize = true;
            this.cbDeleteOld.Location = new System.Drawing.Point(358, 411);
            this.cbDeleteOld.Name = "cbDeleteOld";
            this.cbDeleteOld.Size = new System.Drawing.Size(126, 17);
            this.cbDeleteOld.TabIndex = 45;
            this.cbDeleteOld.Text = "Delete Old RDP Files";
            this.cbDeleteOld.UseVisualStyleBackColor = true;
            this.cbDeleteOld.CheckedChanged += new System.EventHandler(this.cbDeleteOld_CheckedChanged);
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(247, 181);
            this.txtPort.Name = "txtPort";
            this.txtPort.ReadOnly = true;
            this.txtPort.Size = new System.Drawing.Size(52, 20);
            this.txtPort.TabIndex = 46;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(177, 181);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(65, 13);
            this.lblPort.TabIndex = 47;
            this.lblPort.Text = "TCP/IP Port";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(226, 434);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 48;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lbMachines
            // 
            this.lbMachines.FormattingEnabled = true;
            this.lbMachines.Location = new System.Drawing.Point(15, 17);
            this.lbMachines.Name = "lbMachines";
            this.lbMachines.Size = new System.Drawing.Size(150, 381);
            this.lbMachines.TabIndex = 50;
            this.lbMachines.SelectedIndexChanged += new System.EventHandler(this.lbMachines_SelectedIndexChanged);
            // 
            // txtWindowSize
            // 
            this.txtWindowSize.Location = new System.Drawing.Point(252, 99);
            this.txtWindowSize.Name = "txtWindowSize";
            this.txtWindowSize.ReadOnly = true;
            this.txtWindowSize.Size = new System.Drawing.Size(63, 20);
            this.txtWindowSize.TabIndex = 52;
            // 
            // txtColors
            // 
            this.txtColors.Location = new System.Drawing.Point(219, 125);
            this.txtColors.Name = "txtColors";
            this.txtColors.ReadOnly = true;
            this.txtColors.Size = new System.Drawing.Size(36, 20);
            this.txtColors.TabIndex = 53;
            // 
            // txtAudioMode
            // 
            this.txtAudioMode.Location = new System.Drawing.Point(247, 153);
            this.txtAudioMode.Name = "txtAudioMode";
            this.txtAudioMode.ReadOnly = true;
            this.txtAudioMode.Size = new System.Drawing.Size(187, 20);
            this.txtAudioMode.TabIndex = 54;
            // 
            // txtKeyHook
            // 
            this.txtKeyHook.Location = new System.Drawing.Point(369, 228);
            this.txtKeyHook.Name = "txtKeyHook";
            this.txtKeyHook.ReadOnly = true;
            this.txtKeyHook.Size = new System.Drawing.Size(136, 20);
            this.txtKeyHook.TabIndex = 55;
            // 
            // lblCurMachLabel
            // 
            this.lblCurMachLabel.AutoSize = true;
            this.lblCurMachLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurMachLabel.Location = new System.Drawing.Point(174, 9);
            this.lblCurMachLabel.Name = "lblCurMachLabel";
            this.lblCurMachLabel.Size = new System.Drawing.Size(144, 20);
            this.lblCurMachLabel.TabIndex = 56;
            this.lblCurMachLabel.Text = "Selected Machine: ";
            // 
            // lblCurMachine
            // 
            this.lblCurMachine.AutoSize = true;
            this.lblCurMachine.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurMachine.Location = new System.Drawing.Point(321, 9);
            this.lblCurMachine.Name = "lblCurMachine";
            this.lblCurMachine.Size = new System.Drawing.Size(69, 20);
            this.lblCurMachine.TabIndex = 57;
            this.lblCurMachine.Text = "Machine";
            // 
            // txtCmdLine
            // 
            this.txtCmdLine.Location = new System.Drawing.Point(226, 254);
            this.txtCmdLine.Name = "txtCmdLine";
            this.txtCmdLine.ReadOnly = true;
            this.txtCmdLine.Size = new System.Drawing.Size(279, 20);
            this.txtCmdLine.TabIndex = 59;
            // 
            // lblCmdLine
            // 
            this.lblCmdLine.AutoSize = true;
            this.lblCmdLine.Location = new System.Drawing.Point(177, 255);
            this.lblCmdLine.Name = "lblCmdLine";
            this.lblCmdLine.Size = new System.Drawing.Size(51, 13);
            this.lblCmdLine.TabIndex = 58;
            this.lblCmdLine.Text = "Cmd Line";
            // 
            // txtMachName
            // 
            this.txtMachName.Location = new System.Drawing.Point(228, 46);
            this.txtMachName.Name = "txtMachName";
            this.txtMachName.ReadOnly = true;
            this.txtMachName.Size = new System.Drawing.Size(277, 20);
            this.txtMachName.TabIndex = 61;
            // 
            // lblMachName
            // 
            this.lblMachName.AutoSize = true;
            this.lblMachName.Location = new System.Drawing.Point(177, 49);
            this.lblMachName.Name = "lblMachName";
            this.lblMachName.Size = new System.Drawing.Size(45, 13);
            this.lblMachName.TabIndex = 60;
            this.lblMachName.Text = "Address";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(243, 72);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.ReadOnly = true;
            this.txtUserName.Size = new System.Drawing.Size(262, 20);
            this.txtUserName.TabIndex = 63;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(177, 75);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(60, 13);
            this.lblUserName.TabIndex = 62;
            this.lblUserName.Text = "User Name";
            // 
            // dlgShowMachineSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(527, 469);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtMachName);
            this.Controls.Add(this.lblMachName);
            this.Controls.Add(this.txtCmdLine);
            this.Controls.Add(this.lblCmdLine);
            this.Controls.Add(this.lblCurMachine);
            this.Controls.Add(this.lblCurMachLabel);
            this.Controls.Add(this.txtKeyHook);
            this.Controls.Add(this.txtAudioMode);
            this.Controls.Add(this.txtColors);
            this.Controls.Add(this.txtWindowSize);
            this.Controls.Add(this.lbMachines);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.cbDeleteOld);
            this.Controls.Add(this.cbDisableCredsSP);
            this.Controls.Add(this.cbRedirComs);
            this.Controls.Add(this.cbRedirSmartcards);
            this.Controls.Add(this.lblKeyHook);
            this.Controls.Add(this.txtDrivesToRedirect);
            this.Controls.Add(this.lblDrivesToRedirect);
            this.Controls.Add(this.cbConnBar);
            this.Controls.Add(this.cbRedirectPrinters);
            this.Controls.Add(this.cbDisWindowDrag);
            this.Controls.Add(this.cbDisWallpaper);
            this.Controls.Add(this.cbDisTheme);
            this.Controls.Add(this.cbDisCursor);
            this.Controls.Add(this.cbDisAnims);
            this.Controls.Add(this.cbCompression);
            this.Controls.Add(this.lblAudioMode);
            this.Controls.Add(this.cbFullScreen);
            this.Controls.Add(this.txtNumMachines);
            this.Controls.Add(this.cbConsole);
            this.Controls.Add(this.lblNumMachines);
            this.Controls.Add(this.lblWindowSize);
            this.Controls.Add(this.lblColors);
            this.Name = "dlgShowMachineSettings";
            this.Text = "Show Machine Settings - READ ONLY";
            this.Load += new System.EventHandler(this.dlgShowMachineSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbConnBar;
        private System.Windows.Forms.CheckBox cbRedirectPrinters;
        private System.Windows.Forms.CheckBox cbDisWindowDrag;
        private System.Windows.Forms.CheckBox cbDisWallpaper;
        private System.Windows.Forms.CheckBox cbDisTheme;
        private System.Windows.Forms.CheckBox cbDisCursor;
        private System.Windows.Forms.CheckBox cbDisAnims;
        private System.Windows.Forms.CheckBox cbCompression;
        private System.Windows.Forms.Label lblAudioMode;
        private System.Windows.Forms.CheckBox cbFullScreen;
        private System.Windows.Forms.TextBox txtNumMachines;
        private System.Windows.Forms.CheckBox cbConsole;
        private System.Windows.Forms.Label lblNumMachines;
        private System.Windows.Forms.Label lblWindowSize;
        private System.Windows.Forms.Label lblColors;
        private System.Windows.Forms.TextBox txtDrivesToRedirect;
        private System.Windows.Forms.Label lblDrivesToRedirect;
        private System.Windows.Forms.Label lblKeyHook;
        private System.Windows.Forms.CheckBox cbRedirSmartcards;
        private System.Windows.Forms.CheckBox cbRedirComs;
        private System.Windows.Forms.CheckBox cbDisableCredsSP;
        private System.Windows.Forms.CheckBox cbDeleteOld;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ListBox lbMachines;
        private System.Windows.Forms.TextBox txtWindowSize;
        private System.Windows.Forms.TextBox txtColors;
        private System.Windows.Forms.TextBox txtAudioMode;
        private System.Windows.Forms.TextBox txtKeyHook;
        private System.Windows.Forms.Label lblCurMachLabel;
        private System.Windows.Forms.Label lblCurMachine;
        private System.Windows.Forms.TextBox txtCmdLine;
        private System.Windows.Forms.Label lblCmdLine;
        private System.Windows.Forms.TextBox txtMachName;
        private System.Windows.Forms.Label lblMachName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblUserName;

    }
}
