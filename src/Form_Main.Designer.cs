namespace ElmeLia {
    partial class Form_Main {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.btnClose = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabDBConf = new System.Windows.Forms.TabPage();
            this.cboxDb = new System.Windows.Forms.ComboBox();
            this.btnBrowseUndo = new System.Windows.Forms.Button();
            this.labelLocaleCollation = new System.Windows.Forms.Label();
            this.cbLocale = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbPathLog = new System.Windows.Forms.TextBox();
            this.btnBrowseDbLog = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tbPathBkp = new System.Windows.Forms.TextBox();
            this.btnBrowseBkp = new System.Windows.Forms.Button();
            this.cbSaveConfiguration = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbVersion = new System.Windows.Forms.ComboBox();
            this.tbDBServer = new System.Windows.Forms.TextBox();
            this.tbDBName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.btnBrowseDbPath = new System.Windows.Forms.Button();
            this.lblDBName = new System.Windows.Forms.Label();
            this.lblDBUser = new System.Windows.Forms.Label();
            this.tbDBPwd = new System.Windows.Forms.TextBox();
            this.tbDBUser = new System.Windows.Forms.TextBox();
            this.lblDBPwd = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tabSQLScriptExec = new System.Windows.Forms.TabPage();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnLaunch = new System.Windows.Forms.Button();
            this.dgwActionListTable = new System.Windows.Forms.DataGridView();
            this.IconColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ActionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.btnShowLog = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labHeaderSmall = new System.Windows.Forms.Label();
            this.labHeader = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabDBConf.SuspendLayout();
            this.tabSQLScriptExec.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwActionListTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(408, 487);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabDBConf);
            this.tabControl1.Controls.Add(this.tabSQLScriptExec);
            this.tabControl1.ItemSize = new System.Drawing.Size(110, 18);
            this.tabControl1.Location = new System.Drawing.Point(12, 76);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(471, 405);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 21;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabDBConf
            // 
            this.tabDBConf.Controls.Add(this.cboxDb);
            this.tabDBConf.Controls.Add(this.btnBrowseUndo);
            this.tabDBConf.Controls.Add(this.labelLocaleCollation);
            this.tabDBConf.Controls.Add(this.cbLocale);
            this.tabDBConf.Controls.Add(this.label4);
            this.tabDBConf.Controls.Add(this.tbPathLog);
            this.tabDBConf.Controls.Add(this.btnBrowseDbLog);
            this.tabDBConf.Controls.Add(this.label3);
            this.tabDBConf.Controls.Add(this.tbPathBkp);
            this.tabDBConf.Controls.Add(this.btnBrowseBkp);
            this.tabDBConf.Controls.Add(this.cbSaveConfiguration);
            this.tabDBConf.Controls.Add(this.label6);
            this.tabDBConf.Controls.Add(this.cbVersion);
            this.tabDBConf.Controls.Add(this.tbDBServer);
            this.tabDBConf.Controls.Add(this.tbDBName);
            this.tabDBConf.Controls.Add(this.label2);
            this.tabDBConf.Controls.Add(this.label1);
            this.tabDBConf.Controls.Add(this.tbPath);
            this.tabDBConf.Controls.Add(this.btnBrowseDbPath);
            this.tabDBConf.Controls.Add(this.lblDBName);
            this.tabDBConf.Controls.Add(this.lblDBUser);
            this.tabDBConf.Controls.Add(this.tbDBPwd);
            this.tabDBConf.Controls.Add(this.tbDBUser);
            this.tabDBConf.Controls.Add(this.lblDBPwd);
            this.tabDBConf.Controls.Add(this.groupBox1);
            this.tabDBConf.Location = new System.Drawing.Point(4, 22);
            this.tabDBConf.Name = "tabDBConf";
            this.tabDBConf.Padding = new System.Windows.Forms.Padding(3);
            this.tabDBConf.Size = new System.Drawing.Size(463, 379);
            this.tabDBConf.TabIndex = 0;
            this.tabDBConf.Text = "DB Configuration";
            this.tabDBConf.UseVisualStyleBackColor = true;
            // 
            // cboxDb
            // 
            this.cboxDb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboxDb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxDb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboxDb.Location = new System.Drawing.Point(108, 216);
            this.cboxDb.Name = "cboxDb";
            this.cboxDb.Size = new System.Drawing.Size(259, 21);
            this.cboxDb.TabIndex = 37;
            this.cboxDb.TabStop = false;
            this.cboxDb.Visible = false;
            this.cboxDb.SelectedIndexChanged += new System.EventHandler(this.cboxDb_SelectedIndexChanged);
            // 
            // btnBrowseUndo
            // 
            this.btnBrowseUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseUndo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnBrowseUndo.Location = new System.Drawing.Point(374, 214);
            this.btnBrowseUndo.Name = "btnBrowseUndo";
            this.btnBrowseUndo.Size = new System.Drawing.Size(59, 23);
            this.btnBrowseUndo.TabIndex = 36;
            this.btnBrowseUndo.Text = "Browse...";
            this.btnBrowseUndo.UseVisualStyleBackColor = true;
            this.btnBrowseUndo.Visible = false;
            this.btnBrowseUndo.Click += new System.EventHandler(this.btnBrowseUndo_Click);
            // 
            // labelLocaleCollation
            // 
            this.labelLocaleCollation.AutoSize = true;
            this.labelLocaleCollation.Location = new System.Drawing.Point(15, 108);
            this.labelLocaleCollation.Name = "labelLocaleCollation";
            this.labelLocaleCollation.Size = new System.Drawing.Size(93, 13);
            this.labelLocaleCollation.TabIndex = 35;
            this.labelLocaleCollation.Text = "Locale && collation:";
            // 
            // cbLocale
            // 
            this.cbLocale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLocale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbLocale.Location = new System.Drawing.Point(108, 105);
            this.cbLocale.Name = "cbLocale";
            this.cbLocale.Size = new System.Drawing.Size(335, 21);
            this.cbLocale.TabIndex = 34;
            this.cbLocale.Text = "Select Language";
            this.cbLocale.SelectedIndexChanged += new System.EventHandler(this.cbLocale_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 302);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(28, 13);
            this.label4.TabIndex = 32;
            this.label4.Text = "Log:";
            // 
            // tbPathLog
            // 
            this.tbPathLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPathLog.Location = new System.Drawing.Point(74, 299);
            this.tbPathLog.Name = "tbPathLog";
            this.tbPathLog.Size = new System.Drawing.Size(293, 20);
            this.tbPathLog.TabIndex = 31;
            this.tbPathLog.TextChanged += new System.EventHandler(this.tbPathLog_TextChanged);
            // 
            // btnBrowseDbLog
            // 
            this.btnBrowseDbLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDbLog.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnBrowseDbLog.Location = new System.Drawing.Point(373, 298);
            this.btnBrowseDbLog.Name = "btnBrowseDbLog";
            this.btnBrowseDbLog.Size = new System.Drawing.Size(61, 23);
            this.btnBrowseDbLog.TabIndex = 30;
            this.btnBrowseDbLog.Text = "Browse...";
            this.btnBrowseDbLog.UseVisualStyleBackColor = true;
            this.btnBrowseDbLog.Click += new System.EventHandler(this.btnBrowseDbLog_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 328);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 29;
            this.label3.Text = "Backup:";
            // 
            // tbPathBkp
            // 
            this.tbPathBkp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPathBkp.Location = new System.Drawing.Point(74, 325);
            this.tbPathBkp.Name = "tbPathBkp";
            this.tbPathBkp.Size = new System.Drawing.Size(293, 20);
            this.tbPathBkp.TabIndex = 28;
            this.tbPathBkp.TextChanged += new System.EventHandler(this.tbPathBkp_TextChanged);
            // 
            // btnBrowseBkp
            // 
            this.btnBrowseBkp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseBkp.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnBrowseBkp.Location = new System.Drawing.Point(373, 324);
            this.btnBrowseBkp.Name = "btnBrowseBkp";
            this.btnBrowseBkp.Size = new System.Drawing.Size(61, 23);
            this.btnBrowseBkp.TabIndex = 27;
            this.btnBrowseBkp.Text = "Browse...";
            this.btnBrowseBkp.UseVisualStyleBackColor = true;
            this.btnBrowseBkp.Click += new System.EventHandler(this.btnBrowseBkp_Click);
            // 
            // cbSaveConfiguration
            // 
            this.cbSaveConfiguration.AutoSize = true;
            this.cbSaveConfiguration.Location = new System.Drawing.Point(18, 356);
            this.cbSaveConfiguration.Name = "cbSaveConfiguration";
            this.cbSaveConfiguration.Size = new System.Drawing.Size(116, 17);
            this.cbSaveConfiguration.TabIndex = 25;
            this.cbSaveConfiguration.Text = "Save Configuration";
            this.cbSaveConfiguration.UseVisualStyleBackColor = true;
            this.cbSaveConfiguration.CheckedChanged += new System.EventHandler(this.cbSaveConfiguration_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(63, 13);
            this.label6.TabIndex = 26;
            this.label6.Text = "DB Actions:";
            // 
            // cbVersion
            // 
            this.cbVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbVersion.Location = new System.Drawing.Point(18, 41);
            this.cbVersion.Name = "cbVersion";
            this.cbVersion.Size = new System.Drawing.Size(425, 21);
            this.cbVersion.TabIndex = 25;
            this.cbVersion.Text = "Select Version";
            this.cbVersion.SelectedIndexChanged += new System.EventHandler(this.cbVersion_SelectedIndexChanged);
            // 
            // tbDBServer
            // 
            this.tbDBServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDBServer.Location = new System.Drawing.Point(108, 76);
            this.tbDBServer.Name = "tbDBServer";
            this.tbDBServer.Size = new System.Drawing.Size(335, 20);
            this.tbDBServer.TabIndex = 0;
            this.tbDBServer.TextChanged += new System.EventHandler(this.tbDBServer_TextChanged);
            // 
            // tbDBName
            // 
            this.tbDBName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDBName.Location = new System.Drawing.Point(108, 217);
            this.tbDBName.Name = "tbDBName";
            this.tbDBName.Size = new System.Drawing.Size(259, 20);
            this.tbDBName.TabIndex = 2;
            this.tbDBName.TextChanged += new System.EventHandler(this.tbDBName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "DB Server Name:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 277);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Path:";
            // 
            // tbPath
            // 
            this.tbPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPath.Location = new System.Drawing.Point(74, 274);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new System.Drawing.Size(293, 20);
            this.tbPath.TabIndex = 6;
            this.tbPath.TextChanged += new System.EventHandler(this.tbPath_TextChanged);
            // 
            // btnBrowseDbPath
            // 
            this.btnBrowseDbPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDbPath.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnBrowseDbPath.Location = new System.Drawing.Point(373, 272);
            this.btnBrowseDbPath.Name = "btnBrowseDbPath";
            this.btnBrowseDbPath.Size = new System.Drawing.Size(60, 23);
            this.btnBrowseDbPath.TabIndex = 5;
            this.btnBrowseDbPath.Text = "Browse...";
            this.btnBrowseDbPath.UseVisualStyleBackColor = true;
            this.btnBrowseDbPath.Click += new System.EventHandler(this.btnBrowseDbPath_Click);
            // 
            // lblDBName
            // 
            this.lblDBName.AutoSize = true;
            this.lblDBName.Location = new System.Drawing.Point(15, 220);
            this.lblDBName.Name = "lblDBName";
            this.lblDBName.Size = new System.Drawing.Size(87, 13);
            this.lblDBName.TabIndex = 21;
            this.lblDBName.Text = "Database Name:";
            // 
            // lblDBUser
            // 
            this.lblDBUser.AutoSize = true;
            this.lblDBUser.Location = new System.Drawing.Point(15, 138);
            this.lblDBUser.Name = "lblDBUser";
            this.lblDBUser.Size = new System.Drawing.Size(58, 13);
            this.lblDBUser.TabIndex = 23;
            this.lblDBUser.Text = "Username:";
            // 
            // tbDBPwd
            // 
            this.tbDBPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDBPwd.Location = new System.Drawing.Point(108, 164);
            this.tbDBPwd.Name = "tbDBPwd";
            this.tbDBPwd.PasswordChar = '*';
            this.tbDBPwd.Size = new System.Drawing.Size(335, 20);
            this.tbDBPwd.TabIndex = 4;
            this.tbDBPwd.TextChanged += new System.EventHandler(this.tbDBPwd_TextChanged);
            // 
            // tbDBUser
            // 
            this.tbDBUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDBUser.Location = new System.Drawing.Point(108, 135);
            this.tbDBUser.Name = "tbDBUser";
            this.tbDBUser.Size = new System.Drawing.Size(335, 20);
            this.tbDBUser.TabIndex = 3;
            this.tbDBUser.TextChanged += new System.EventHandler(this.tbDBUser_TextChanged);
            // 
            // lblDBPwd
            // 
            this.lblDBPwd.AutoSize = true;
            this.lblDBPwd.Location = new System.Drawing.Point(15, 167);
            this.lblDBPwd.Name = "lblDBPwd";
            this.lblDBPwd.Size = new System.Drawing.Size(56, 13);
            this.lblDBPwd.TabIndex = 24;
            this.lblDBPwd.Text = "Password:";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(10, 246);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(433, 108);
            this.groupBox1.TabIndex = 33;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Database files ";
            // 
            // tabSQLScriptExec
            // 
            this.tabSQLScriptExec.Controls.Add(this.progressBar);
            this.tabSQLScriptExec.Controls.Add(this.btnLaunch);
            this.tabSQLScriptExec.Controls.Add(this.dgwActionListTable);
            this.tabSQLScriptExec.Location = new System.Drawing.Point(4, 22);
            this.tabSQLScriptExec.Name = "tabSQLScriptExec";
            this.tabSQLScriptExec.Padding = new System.Windows.Forms.Padding(3);
            this.tabSQLScriptExec.Size = new System.Drawing.Size(463, 379);
            this.tabSQLScriptExec.TabIndex = 2;
            this.tabSQLScriptExec.Text = "Script Execution";
            this.tabSQLScriptExec.UseVisualStyleBackColor = true;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(7, 350);
            this.progressBar.MarqueeAnimationSpeed = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(450, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 21;
            this.progressBar.Visible = false;
            // 
            // btnLaunch
            // 
            this.btnLaunch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLaunch.Location = new System.Drawing.Point(382, 350);
            this.btnLaunch.Name = "btnLaunch";
            this.btnLaunch.Size = new System.Drawing.Size(75, 23);
            this.btnLaunch.TabIndex = 20;
            this.btnLaunch.Text = "Launch";
            this.btnLaunch.UseVisualStyleBackColor = true;
            this.btnLaunch.Visible = false;
            this.btnLaunch.Click += new System.EventHandler(this.buttonLaunch_Click);
            // 
            // dgwActionListTable
            // 
            this.dgwActionListTable.AllowUserToAddRows = false;
            this.dgwActionListTable.AllowUserToDeleteRows = false;
            this.dgwActionListTable.AllowUserToResizeRows = false;
            this.dgwActionListTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgwActionListTable.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgwActionListTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgwActionListTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgwActionListTable.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwActionListTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgwActionListTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IconColumn,
            this.ActionColumn,
            this.StatusColumn});
            this.dgwActionListTable.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.dgwActionListTable.Location = new System.Drawing.Point(6, 18);
            this.dgwActionListTable.Name = "dgwActionListTable";
            this.dgwActionListTable.ReadOnly = true;
            this.dgwActionListTable.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgwActionListTable.RowHeadersVisible = false;
            this.dgwActionListTable.RowTemplate.Height = 20;
            this.dgwActionListTable.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwActionListTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwActionListTable.Size = new System.Drawing.Size(451, 326);
            this.dgwActionListTable.TabIndex = 19;
            this.dgwActionListTable.Visible = false;
            // 
            // IconColumn
            // 
            this.IconColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.IconColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.IconColumn.HeaderText = "";
            this.IconColumn.Name = "IconColumn";
            this.IconColumn.ReadOnly = true;
            this.IconColumn.Width = 30;
            // 
            // ActionColumn
            // 
            this.ActionColumn.FillWeight = 131.7365F;
            this.ActionColumn.HeaderText = "Action";
            this.ActionColumn.Name = "ActionColumn";
            this.ActionColumn.ReadOnly = true;
            this.ActionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // StatusColumn
            // 
            this.StatusColumn.FillWeight = 68.26347F;
            this.StatusColumn.HeaderText = "Status";
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            this.StatusColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
            this.pictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox.InitialImage")));
            this.pictureBox.Location = new System.Drawing.Point(423, 11);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(59, 53);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox.TabIndex = 22;
            this.pictureBox.TabStop = false;
            this.pictureBox.DoubleClick += new System.EventHandler(this.pictureBox_DoubleClick);
            // 
            // btnShowLog
            // 
            this.btnShowLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowLog.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnShowLog.Location = new System.Drawing.Point(327, 487);
            this.btnShowLog.Name = "btnShowLog";
            this.btnShowLog.Size = new System.Drawing.Size(75, 23);
            this.btnShowLog.TabIndex = 23;
            this.btnShowLog.Text = "Show Log";
            this.btnShowLog.UseVisualStyleBackColor = true;
            this.btnShowLog.Visible = false;
            this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labHeaderSmall);
            this.panel1.Controls.Add(this.labHeader);
            this.panel1.Controls.Add(this.pictureBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(495, 72);
            this.panel1.TabIndex = 24;
            // 
            // labHeaderSmall
            // 
            this.labHeaderSmall.AutoSize = true;
            this.labHeaderSmall.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labHeaderSmall.Location = new System.Drawing.Point(11, 39);
            this.labHeaderSmall.Name = "labHeaderSmall";
            this.labHeaderSmall.Size = new System.Drawing.Size(0, 13);
            this.labHeaderSmall.TabIndex = 25;
            // 
            // labHeader
            // 
            this.labHeader.AutoSize = true;
            this.labHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labHeader.Location = new System.Drawing.Point(9, 13);
            this.labHeader.Name = "labHeader";
            this.labHeader.Size = new System.Drawing.Size(255, 20);
            this.labHeader.TabIndex = 24;
            this.labHeader.Text = "Proceed with DB Configuration";
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 522);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnShowLog);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_Main";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DbBuilder";
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabDBConf.ResumeLayout(false);
            this.tabDBConf.PerformLayout();
            this.tabSQLScriptExec.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwActionListTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabDBConf;
        private System.Windows.Forms.TabPage tabSQLScriptExec;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblDBName;
        private System.Windows.Forms.Label lblDBUser;
        private System.Windows.Forms.Label lblDBPwd;
        public System.Windows.Forms.TextBox tbDBServer;
        public System.Windows.Forms.TextBox tbDBName;
        public System.Windows.Forms.TextBox tbDBPwd;
        public System.Windows.Forms.TextBox tbDBUser;
        private System.Windows.Forms.TextBox tbPath;
        private System.Windows.Forms.Button btnBrowseDbPath;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridView dgwActionListTable;
        private System.Windows.Forms.Button btnLaunch;
        public System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.ComboBox cbVersion;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnShowLog;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labHeader;
        private System.Windows.Forms.CheckBox cbSaveConfiguration;
        private System.Windows.Forms.DataGridViewImageColumn IconColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ActionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColumn;
        private System.Windows.Forms.Label labHeaderSmall;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbPathBkp;
        private System.Windows.Forms.Button btnBrowseBkp;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbPathLog;
        private System.Windows.Forms.Button btnBrowseDbLog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelLocaleCollation;
        private System.Windows.Forms.ComboBox cbLocale;
        private System.Windows.Forms.Button btnBrowseUndo;
        private System.Windows.Forms.ComboBox cboxDb;
    }
}
