namespace AuroraConfig
{
    partial class Form1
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
            this.components = new System.ComponentModel.Container();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageWelcome = new System.Windows.Forms.TabPage();
            this.labelIntro = new System.Windows.Forms.Label();
            this.tabPageIis = new System.Windows.Forms.TabPage();
            this.labelIisVersion = new System.Windows.Forms.Label();
            this.listViewComponents = new System.Windows.Forms.ListView();
            this.columnHeaderComponent = new System.Windows.Forms.ColumnHeader();
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonEnableIis = new System.Windows.Forms.Button();
            this.tabPageSite = new System.Windows.Forms.TabPage();
            this.labelSiteName = new System.Windows.Forms.Label();
            this.textBoxSiteName = new System.Windows.Forms.TextBox();
            this.labelAppPool = new System.Windows.Forms.Label();
            this.textBoxAppPool = new System.Windows.Forms.TextBox();
            this.labelPath = new System.Windows.Forms.Label();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelHostname = new System.Windows.Forms.Label();
            this.textBoxHostname = new System.Windows.Forms.TextBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.buttonConfigure = new System.Windows.Forms.Button();
            this.listViewStatus = new System.Windows.Forms.ListView();
            this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tabControl.SuspendLayout();
            this.tabPageWelcome.SuspendLayout();
            this.tabPageIis.SuspendLayout();
            this.tabPageSite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageWelcome);
            this.tabControl.Controls.Add(this.tabPageIis);
            this.tabControl.Controls.Add(this.tabPageSite);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(560, 300);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageWelcome
            // 
            this.tabPageWelcome.Controls.Add(this.labelIntro);
            this.tabPageWelcome.Location = new System.Drawing.Point(4, 22);
            this.tabPageWelcome.Name = "tabPageWelcome";
            this.tabPageWelcome.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWelcome.Size = new System.Drawing.Size(552, 274);
            this.tabPageWelcome.TabIndex = 0;
            this.tabPageWelcome.Text = "Welcome";
            this.tabPageWelcome.UseVisualStyleBackColor = true;
            // 
            // labelIntro
            // 
            this.labelIntro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelIntro.Location = new System.Drawing.Point(3, 3);
            this.labelIntro.Name = "labelIntro";
            this.labelIntro.Padding = new System.Windows.Forms.Padding(12);
            this.labelIntro.Size = new System.Drawing.Size(546, 268);
            this.labelIntro.TabIndex = 0;
            this.labelIntro.Text = global::AuroraConfig.Properties.Resources.Aurora_Wizard_intro;
            // 
            // tabPageIis
            // 
            this.tabPageIis.Controls.Add(this.labelIisVersion);
            this.tabPageIis.Controls.Add(this.listViewComponents);
            this.tabPageIis.Controls.Add(this.buttonRefresh);
            this.tabPageIis.Controls.Add(this.buttonEnableIis);
            this.tabPageIis.Location = new System.Drawing.Point(4, 22);
            this.tabPageIis.Name = "tabPageIis";
            this.tabPageIis.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIis.Size = new System.Drawing.Size(552, 274);
            this.tabPageIis.TabIndex = 1;
            this.tabPageIis.Text = "IIS";
            this.tabPageIis.UseVisualStyleBackColor = true;
            // 
            // labelIisVersion
            // 
            this.labelIisVersion.AutoSize = true;
            this.labelIisVersion.Location = new System.Drawing.Point(6, 9);
            this.labelIisVersion.Name = "labelIisVersion";
            this.labelIisVersion.Size = new System.Drawing.Size(0, 13);
            this.labelIisVersion.TabIndex = 0;
            // 
            // listViewComponents
            // 
            this.listViewComponents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderComponent});
            this.listViewComponents.FullRowSelect = true;
            this.listViewComponents.HideSelection = false;
            this.listViewComponents.Location = new System.Drawing.Point(6, 30);
            this.listViewComponents.Name = "listViewComponents";
            this.listViewComponents.Size = new System.Drawing.Size(420, 236);
            this.listViewComponents.SmallImageList = this.imageListStatus;
            this.listViewComponents.TabIndex = 1;
            this.listViewComponents.UseCompatibleStateImageBehavior = false;
            this.listViewComponents.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderComponent
            // 
            this.columnHeaderComponent.Text = "IIS component";
            this.columnHeaderComponent.Width = 390;
            // 
            // imageListStatus
            // 
            this.imageListStatus.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListStatus.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Image = global::AuroraConfig.Properties.Resources.refresh_16;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRefresh.Location = new System.Drawing.Point(432, 30);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(114, 27);
            this.buttonRefresh.TabIndex = 2;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonEnableIis
            // 
            this.buttonEnableIis.Location = new System.Drawing.Point(432, 63);
            this.buttonEnableIis.Name = "buttonEnableIis";
            this.buttonEnableIis.Size = new System.Drawing.Size(114, 27);
            this.buttonEnableIis.TabIndex = 3;
            this.buttonEnableIis.Text = "Enable IIS";
            this.buttonEnableIis.UseVisualStyleBackColor = true;
            this.buttonEnableIis.Click += new System.EventHandler(this.buttonEnableIis_Click);
            // 
            // tabPageSite
            // 
            this.tabPageSite.Controls.Add(this.labelSiteName);
            this.tabPageSite.Controls.Add(this.textBoxSiteName);
            this.tabPageSite.Controls.Add(this.labelAppPool);
            this.tabPageSite.Controls.Add(this.textBoxAppPool);
            this.tabPageSite.Controls.Add(this.labelPath);
            this.tabPageSite.Controls.Add(this.textBoxPath);
            this.tabPageSite.Controls.Add(this.buttonBrowse);
            this.tabPageSite.Controls.Add(this.labelHostname);
            this.tabPageSite.Controls.Add(this.textBoxHostname);
            this.tabPageSite.Controls.Add(this.labelAddress);
            this.tabPageSite.Controls.Add(this.textBoxAddress);
            this.tabPageSite.Controls.Add(this.labelPort);
            this.tabPageSite.Controls.Add(this.numericUpDownPort);
            this.tabPageSite.Controls.Add(this.buttonConfigure);
            this.tabPageSite.Location = new System.Drawing.Point(4, 22);
            this.tabPageSite.Name = "tabPageSite";
            this.tabPageSite.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSite.Size = new System.Drawing.Size(552, 274);
            this.tabPageSite.TabIndex = 2;
            this.tabPageSite.Text = "Web Site";
            this.tabPageSite.UseVisualStyleBackColor = true;
            // 
            // labelSiteName
            // 
            this.labelSiteName.AutoSize = true;
            this.labelSiteName.Location = new System.Drawing.Point(6, 15);
            this.labelSiteName.Name = "labelSiteName";
            this.labelSiteName.Size = new System.Drawing.Size(79, 13);
            this.labelSiteName.TabIndex = 0;
            this.labelSiteName.Text = "Web site name:";
            // 
            // textBoxSiteName
            // 
            this.textBoxSiteName.Location = new System.Drawing.Point(130, 12);
            this.textBoxSiteName.Name = "textBoxSiteName";
            this.textBoxSiteName.Size = new System.Drawing.Size(300, 20);
            this.textBoxSiteName.TabIndex = 1;
            // 
            // labelAppPool
            // 
            this.labelAppPool.AutoSize = true;
            this.labelAppPool.Location = new System.Drawing.Point(6, 43);
            this.labelAppPool.Name = "labelAppPool";
            this.labelAppPool.Size = new System.Drawing.Size(88, 13);
            this.labelAppPool.TabIndex = 2;
            this.labelAppPool.Text = "Application pool:";
            // 
            // textBoxAppPool
            // 
            this.textBoxAppPool.Location = new System.Drawing.Point(130, 40);
            this.textBoxAppPool.Name = "textBoxAppPool";
            this.textBoxAppPool.Size = new System.Drawing.Size(300, 20);
            this.textBoxAppPool.TabIndex = 3;
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Location = new System.Drawing.Point(6, 71);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(75, 13);
            this.labelPath.TabIndex = 4;
            this.labelPath.Text = "Web site path:";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Location = new System.Drawing.Point(130, 68);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new System.Drawing.Size(300, 20);
            this.textBoxPath.TabIndex = 5;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Image = global::AuroraConfig.Properties.Resources.folder_16;
            this.buttonBrowse.Location = new System.Drawing.Point(436, 66);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(27, 24);
            this.buttonBrowse.TabIndex = 6;
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelHostname
            // 
            this.labelHostname.AutoSize = true;
            this.labelHostname.Location = new System.Drawing.Point(6, 99);
            this.labelHostname.Name = "labelHostname";
            this.labelHostname.Size = new System.Drawing.Size(61, 13);
            this.labelHostname.TabIndex = 7;
            this.labelHostname.Text = "Host name:";
            // 
            // textBoxHostname
            // 
            this.textBoxHostname.Location = new System.Drawing.Point(130, 96);
            this.textBoxHostname.Name = "textBoxHostname";
            this.textBoxHostname.Size = new System.Drawing.Size(300, 20);
            this.textBoxHostname.TabIndex = 8;
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(6, 127);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(61, 13);
            this.labelAddress.TabIndex = 9;
            this.labelAddress.Text = "IP address:";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(130, 124);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(300, 20);
            this.textBoxAddress.TabIndex = 10;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(6, 155);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(29, 13);
            this.labelPort.TabIndex = 11;
            this.labelPort.Text = "Port:";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Location = new System.Drawing.Point(130, 152);
            this.numericUpDownPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDownPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPort.TabIndex = 12;
            this.numericUpDownPort.Value = new decimal(new int[] {
            443,
            0,
            0,
            0});
            // 
            // buttonConfigure
            // 
            this.buttonConfigure.Location = new System.Drawing.Point(130, 190);
            this.buttonConfigure.Name = "buttonConfigure";
            this.buttonConfigure.Size = new System.Drawing.Size(150, 27);
            this.buttonConfigure.TabIndex = 13;
            this.buttonConfigure.Text = "Configure site";
            this.buttonConfigure.UseVisualStyleBackColor = true;
            this.buttonConfigure.Click += new System.EventHandler(this.buttonConfigure_Click);
            // 
            // listViewStatus
            // 
            this.listViewStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderStatus});
            this.listViewStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewStatus.HideSelection = false;
            this.listViewStatus.Location = new System.Drawing.Point(12, 318);
            this.listViewStatus.Name = "listViewStatus";
            this.listViewStatus.Size = new System.Drawing.Size(560, 131);
            this.listViewStatus.SmallImageList = this.imageListStatus;
            this.listViewStatus.TabIndex = 1;
            this.listViewStatus.UseCompatibleStateImageBehavior = false;
            this.listViewStatus.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderStatus
            // 
            this.columnHeaderStatus.Width = 530;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 461);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.listViewStatus);
            this.Icon = global::AuroraConfig.Properties.Resources.config_icon;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Aurora Configuration Wizard";
            this.tabControl.ResumeLayout(false);
            this.tabPageWelcome.ResumeLayout(false);
            this.tabPageIis.ResumeLayout(false);
            this.tabPageIis.PerformLayout();
            this.tabPageSite.ResumeLayout(false);
            this.tabPageSite.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageWelcome;
        private System.Windows.Forms.Label labelIntro;
        private System.Windows.Forms.TabPage tabPageIis;
        private System.Windows.Forms.Label labelIisVersion;
        private System.Windows.Forms.ListView listViewComponents;
        private System.Windows.Forms.ColumnHeader columnHeaderComponent;
        private System.Windows.Forms.ImageList imageListStatus;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonEnableIis;
        private System.Windows.Forms.TabPage tabPageSite;
        private System.Windows.Forms.Label labelSiteName;
        private System.Windows.Forms.TextBox textBoxSiteName;
        private System.Windows.Forms.Label labelAppPool;
        private System.Windows.Forms.TextBox textBoxAppPool;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelHostname;
        private System.Windows.Forms.TextBox textBoxHostname;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Button buttonConfigure;
        private System.Windows.Forms.ListView listViewStatus;
        private System.Windows.Forms.ColumnHeader columnHeaderStatus;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
