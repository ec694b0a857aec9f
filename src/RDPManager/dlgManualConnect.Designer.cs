namespace RDPManager
{
    partial class dlgManualConnect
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cbInput = new System.Windows.Forms.ComboBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.lblMachName = new System.Windows.Forms.Label();
            this.txtPass = new System.Windows.Forms.MaskedTextBox();
            this.txtDomain = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.cboColors = new System.Windows.Forms.ComboBox();
            this.lblBPP = new System.Windows.Forms.Label();
            this.lblWindowSize = new System.Windows.Forms.Label();
            this.cboWindowSize = new System.Windows.Forms.ComboBox();
            this.cbConsole = new System.Windows.Forms.CheckBox();
            this.cbFullScreen = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabConnect = new System.Windows.Forms.TabPage();
            this.cbShowPassword = new System.Windows.Forms.CheckBox();
            this.cbDefaultCreds = new System.Windows.Forms.CheckBox();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.cbConnBar = new System.Windows.Forms.CheckBox();
            this.cbRedirectPrinters = new System.Windows.Forms.CheckBox();
            this.cbDisWindowDrag = new System.Windows.Forms.CheckBox();
            this.cbDisWallpaper = new System.Windows.Forms.CheckBox();
            this.cbDisTheme = new System.Windows.Forms.CheckBox();
            this.cbDisCursor = new System.Windows.Forms.CheckBox();
            this.cbDisAnims = new System.Windows.Forms.CheckBox();
            this.cbCompression = new System.Windows.Forms.CheckBox();
            this.cboAudioMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabConnect.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(158, 221);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnOK.Location = new System.Drawing.Point(65, 221);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "Connect";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cbInput
            // 
            this.cbInput.FormattingEnabled = true;
            this.cbInput.Location = new System.Drawing.Point(25, 26);
            this.cbInput.Name = "cbInput";
            this.cbInput.Size = new System.Drawing.Size(195, 21);
            this.cbInput.TabIndex = 0;
            this.cbInput.Leave += new System.EventHandler(this.cbInput_Leave);
            this.cbInput.SelectedValueChanged += new System.EventHandler(this.cbInput_SelectedValueChanged);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(226, 26);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(45, 21);
            this.btnClear.TabIndex = 1;
            this.btnClear.TabStop = false;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // lblMachName
            // 
            this.lblMachName.AutoSize = true;
            this.lblMachName.Location = new System.Drawing.Point(22, 12);
            this.lblMachName.Name = "lblMachName";
            this.lblMachName.Size = new System.Drawing.Size(119, 13);
            this.lblMachName.TabIndex = 0;
            this.lblMachName.Text = "Machine to Connect To";
            // 
            // txtPass
            // 
            this.txtPass.HideSelection = false;
            this.txtPass.Location = new System.Drawing.Point(79, 109);
            this.txtPass.Name = "txtPass";
            this.txtPass.Size = new System.Drawing.Size(141, 20);
            this.txtPass.TabIndex = 4;
            this.txtPass.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtPass_MouseClick);
            this.txtPass.Enter += new System.EventHandler(this.txtPass_Enter);
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(79, 134);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(141, 20);
            this.txtDomain.TabIndex = 5;
            this.txtDomain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtDomain_MouseClick);
            this.txtDomain.Enter += new System.EventHandler(this.txtDomain_Enter);
            // 
            // lblDomain
            // 
            this.lblDomain.AutoSize = true;
            this.lblDomain.Location = new System.Drawing.Point(29, 137);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(43, 13);
            this.lblDomain.TabIndex = 9;
            this.lblDomain.Text = "Domain";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(78, 83);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(142, 20);
            this.txtUserName.TabIndex = 3;
            this.txtUserName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtUserName_MouseClick);
            this.txtUserName.Enter += new System.EventHandler(this.txtUserName_Enter);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(18, 112);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(53, 13);
            this.lblPassword.TabIndex = 8;
            this.lblPassword.Text = "Password";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(17, 86);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(55, 13);
            this.lblUserName.TabIndex = 7;
            this.lblUserName.Text = "Username";
            // 
            // cboColors
            // 
            this.cboColors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboColors.FormattingEnabled = true;
            this.cboColors.Location = new System.Drawing.Point(208, 5);
            this.cboColors.Name = "cboColors";
            this.cboColors.Size = new System.Drawing.Size(74, 21);
            this.cboColors.TabIndex = 1;
            // 
            // lblBPP
            // 
            this.lblBPP.AutoSize = true;
            this.lblBPP.Location = new System.Drawing.Point(169, 8);
            this.lblBPP.Name = "lblBPP";
            this.lblBPP.Size = new System.Drawing.Size(36, 13);
            this.lblBPP.TabIndex = 17;
            this.lblBPP.Text = "Colors";
            // 
            // lblWindowSize
            // 
            this.lblWindowSize.AutoSize = true;
            this.lblWindowSize.Location = new System.Drawing.Point(7, 8);
            this.lblWindowSize.Name = "lblWindowSize";
            this.lblWindowSize.Size = new System.Drawing.Size(69, 13);
            this.lblWindowSize.TabIndex = 16;
            this.lblWindowSize.Text = "Window Size";
            // 
            // cboWindowSize
            // 
            this.cboWindowSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboWindowSize.FormattingEnabled = true;
            this.cboWindowSize.Location = new System.Drawing.Point(76, 5);
            this.cboWindowSize.Name = "cboWindowSize";
            this.cboWindowSize.Size = new System.Drawing.Size(87, 21);
            this.cboWindowSize.TabIndex = 0;
            // 
            // cbConsole
            // 
            this.cbConsole.AutoSize = true;
            this.cbConsole.Location = new System.Drawing.Point(9, 35);
            this.cbConsole.Name = "cbConsole";
            this.cbConsole.Size = new System.Drawing.Size(64, 17);
            this.cbConsole.TabIndex = 2;
            this.cbConsole.Text = "Console";
            this.cbConsole.UseVisualStyleBackColor = true;
            // 
            // cbFullScreen
            // 
            this.cbFullScreen.AutoSize = true;
            this.cbFullScreen.Location = new System.Drawing.Point(10, 58);
            this.cbFullScreen.Name = "cbFullScreen";
            this.cbFullScreen.Size = new System.Drawing.Size(76, 17);
            this.cbFullScreen.TabIndex = 3;
            this.cbFullScreen.Text = "FullScreen";
            this.cbFullScreen.UseVisualStyleBackColor = true;
            this.cbFullScreen.CheckedChanged += new System.EventHandler(this.cbFullScreen_CheckedChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabConnect);
            this.tabControl.Controls.Add(this.tabOptions);
            this.tabControl.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.tabControl.Location = new System.Drawing.Point(2, 4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(295, 211);
            this.tabControl.TabIndex = 0;
            this.tabControl.TabStop = false;
            // 
            // tabConnect
            // 
            this.tabConnect.Controls.Add(this.cbShowPassword);
            this.tabConnect.Controls.Add(this.cbDefaultCreds);
            this.tabConnect.Controls.Add(this.cbInput);
            this.tabConnect.Controls.Add(this.txtPass);
            this.tabConnect.Controls.Add(this.btnClear);
            this.tabConnect.Controls.Add(this.txtDomain);
            this.tabConnect.Controls.Add(this.lblMachName);
            this.tabConnect.Controls.Add(this.lblUserName);
            this.tabConnect.Controls.Add(this.lblDomain);
            this.tabConnect.Controls.Add(this.lblPassword);
            this.tabConnect.Controls.Add(this.txtUserName);
            this.tabConnect.Location = new System.Drawing.Point(4, 22);
            this.tabConnect.Name = "tabConnect";
            this.tabConnect.Padding = new System.Windows.Forms.Padding(3);
            this.tabConnect.Size = new System.Drawing.Size(287, 185);
            this.tabConnect.TabIndex = 0;
            this.tabConnect.Text = "Connect";
            this.tabConnect.UseVisualStyleBackColor = true;
            // 
            // cbShowPassword
            // 
            this.cbShowPassword.AutoSize = true;
            this.cbShowPassword.Location = new System.Drawing.Point(89, 160);
            this.cbShowPassword.Name = "cbShowPassword";
            this.cbShowPassword.Size = new System.Drawing.Size(102, 17);
            this.cbShowPassword.TabIndex = 10;
            this.cbShowPassword.Text = "Show Password";
            this.cbShowPassword.UseVisualStyleBackColor = true;
            this.cbShowPassword.CheckedChanged += new System.EventHandler(this.cbShowPassword_CheckedChanged);
            // 
            // cbDefaultCreds
            // 
            this.cbDefaultCreds.AutoSize = true;
            this.cbDefaultCreds.Location = new System.Drawing.Point(22, 60);
            this.cbDefaultCreds.Name = "cbDefaultCreds";
            this.cbDefaultCreds.Size = new System.Drawing.Size(184, 17);
            this.cbDefaultCreds.TabIndex = 2;
            this.cbDefaultCreds.Text = "Use Default Username/Password";
            this.cbDefaultCreds.UseVisualStyleBackColor = true;
            this.cbDefaultCreds.CheckedChanged += new System.EventHandler(this.cbDefaultCreds_CheckedChanged);
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.cbConnBar);
            this.tabOptions.Controls.Add(this.cbRedirectPrinters);
            this.tabOptions.Controls.Add(this.cbDisWindowDrag);
            this.tabOptions.Controls.Add(this.cbDisWallpaper);
            this.tabOptions.Controls.Add(this.cbDisTheme);
            this.tabOptions.Controls.Add(this.cbDisCursor);
            this.tabOptions.Controls.Add(this.cbDisAnims);
            this.tabOptions.Controls.Add(this.cbCompression);
            this.tabOptions.Controls.Add(this.cboAudioMode);
            this.tabOptions.Controls.Add(this.label1);
            this.tabOptions.Controls.Add(this.cboWindowSize);
            this.tabOptions.Controls.Add(this.cbFullScreen);
            this.tabOptions.Controls.Add(this.txtPort);
            this.tabOptions.Controls.Add(this.cbConsole);
            this.tabOptions.Controls.Add(this.label2);
            this.tabOptions.Controls.Add(this.lblWindowSize);
            this.tabOptions.Controls.Add(this.cboColors);
            this.tabOptions.Controls.Add(this.lblBPP);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOptions.Size = new System.Drawing.Size(287, 185);
            this.tabOptions.TabIndex = 1;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // cbConnBar
            // 
            this.cbConnBar.AutoSize = true;
            this.cbConnBar.Location = new System.Drawing.Point(136, 122);
            this.cbConnBar.Name = "cbConnBar";
            this.cbConnBar.Size = new System.Drawing.Size(136, 17);
            this.cbConnBar.TabIndex = 11;
            this.cbConnBar.Text = "Display Connection Bar";
            this.cbConnBar.UseVisualStyleBackColor = true;
            // 
            // cbRedirectPrinters
            // 
            this.cbRedirectPrinters.AutoSize = true;
            this.cbRedirectPrinters.Location = new System.Drawing.Point(10, 101);
            this.cbRedirectPrinters.Name = "cbRedirectPrinters";
            this.cbRedirectPrinters.Size = new System.Drawing.Size(104, 17);
            this.cbRedirectPrinters.TabIndex = 5;
            this.cbRedirectPrinters.Text = "Redirect Printers";
            this.cbRedirectPrinters.UseVisualStyleBackColor = true;
            // 
            // cbDisWindowDrag
            // 
            this.cbDisWindowDrag.AutoSize = true;
            this.cbDisWindowDrag.Location = new System.Drawing.Point(136, 101);
            this.cbDisWindowDrag.Name = "cbDisWindowDrag";
            this.cbDisWindowDrag.Size = new System.Drawing.Size(129, 17);
            this.cbDisWindowDrag.TabIndex = 9;
            this.cbDisWindowDrag.Text = "Disable Window Drag";
            this.cbDisWindowDrag.UseVisualStyleBackColor = true;
            // 
            // cbDisWallpaper
            // 
            this.cbDisWallpaper.AutoSize = true;
            this.cbDisWallpaper.Location = new System.Drawing.Point(136, 79);
            this.cbDisWallpaper.Name = "cbDisWallpaper";
            this.cbDisWallpaper.Size = new System.Drawing.Size(112, 17);
            this.cbDisWallpaper.TabIndex = 7;
            this.cbDisWallpaper.Text = "Disable Wallpaper";
            this.cbDisWallpaper.UseVisualStyleBackColor = true;
            // 
            // cbDisTheme
            // 
            this.cbDisTheme.AutoSize = true;
            this.cbDisTheme.Location = new System.Drawing.Point(9, 122);
            this.cbDisTheme.Name = "cbDisTheme";
            this.cbDisTheme.Size = new System.Drawing.Size(102, 17);
            this.cbDisTheme.TabIndex = 10;
            this.cbDisTheme.Text = "Disable Themes";
            this.cbDisTheme.UseVisualStyleBackColor = true;
            // 
            // cbDisCursor
            // 
            this.cbDisCursor.AutoSize = true;
            this.cbDisCursor.Location = new System.Drawing.Point(136, 55);
            this.cbDisCursor.Name = "cbDisCursor";
            this.cbDisCursor.Size = new System.Drawing.Size(94, 17);
            this.cbDisCursor.TabIndex = 8;
            this.cbDisCursor.Text = "Disable Cursor";
            this.cbDisCursor.UseVisualStyleBackColor = true;
            // 
            // cbDisAnims
            // 
            this.cbDisAnims.AutoSize = true;
            this.cbDisAnims.Location = new System.Drawing.Point(136, 32);
            this.cbDisAnims.Name = "cbDisAnims";
            this.cbDisAnims.Size = new System.Drawing.Size(110, 17);
            this.cbDisAnims.TabIndex = 6;
            this.cbDisAnims.Text = "Disable Animation";
            this.cbDisAnims.UseVisualStyleBackColor = true;
            // 
            // cbCompression
            // 
            this.cbCompression.AutoSize = true;
            this.cbCompression.Location = new System.Drawing.Point(10, 81);
            this.cbCompression.Name = "cbCompression";
            this.cbCompression.Size = new System.Drawing.Size(86, 17);
            this.cbCompression.TabIndex = 4;
            this.cbCompression.Text = "Compression";
            this.cbCompression.UseVisualStyleBackColor = true;
            // 
            // cboAudioMode
            // 
            this.cboAudioMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAudioMode.FormattingEnabled = true;
            this.cboAudioMode.Location = new System.Drawing.Point(5, 158);
            this.cboAudioMode.Name = "cboAudioMode";
            this.cboAudioMode.Size = new System.Drawing.Size(195, 21);
            this.cboAudioMode.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 143);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Audio Mode";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(208, 159);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(52, 20);
            this.txtPort.TabIndex = 13;
            this.txtPort.Leave += new System.EventHandler(this.txtPort_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(217, 143);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Port";
            // 
            // dlgManualConnect
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(299, 256);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "dlgManualConnect";
            this.Text = "Manual Connect";
            this.Load += new System.EventHandler(this.dlgManualConnect_Load);
            this.tabControl.ResumeLayout(false);
            this.tabConnect.ResumeLayout(false);
            this.tabConnect.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ComboBox cbInput;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label lblMachName;
        private System.Windows.Forms.MaskedTextBox txtPass;
        private System.Windows.Forms.TextBox txtDomain;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.ComboBox cboColors;
        private System.Windows.Forms.Label lblBPP;
        private System.Windows.Forms.Label lblWindowSize;
        private System.Windows.Forms.ComboBox cboWindowSize;
        private System.Windows.Forms.CheckBox cbConsole;
        private System.Windows.Forms.CheckBox cbFullScreen;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabConnect;
        private System.Windows.Forms.TabPage tabOptions;
        private System.Windows.Forms.ComboBox cboAudioMode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbCompression;
        private System.Windows.Forms.CheckBox cbDisTheme;
        private System.Windows.Forms.CheckBox cbDisCursor;
        private System.Windows.Forms.CheckBox cbDisAnims;
        private System.Windows.Forms.CheckBox cbDisWindowDrag;
        private System.Windows.Forms.CheckBox cbDisWallpaper;
        private System.Windows.Forms.CheckBox cbRedirectPrinters;
        private System.Windows.Forms.CheckBox cbConnBar;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbDefaultCreds;
        private System.Windows.Forms.CheckBox cbShowPassword;
    }
}
