namespace YADDStats
{
    partial class MainForm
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
            this.lblDatabase = new System.Windows.Forms.Label();
            this.cboDatabases = new System.Windows.Forms.ComboBox();
            this.btnUseDatabase = new System.Windows.Forms.Button();
            this.lblCurrentDB = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnTrim = new System.Windows.Forms.Button();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.nudSeconds = new System.Windows.Forms.NumericUpDown();
            this.btnShift = new System.Windows.Forms.Button();
            this.lblView = new System.Windows.Forms.Label();
            this.cboViews = new System.Windows.Forms.ComboBox();
            this.btnExportGrid = new System.Windows.Forms.Button();
            this.btnExportJSON = new System.Windows.Forms.Button();
            this.btnBackUp = new System.Windows.Forms.Button();
            this.lblBackups = new System.Windows.Forms.Label();
            this.cboBackups = new System.Windows.Forms.ComboBox();
            this.dgvMain = new System.Windows.Forms.DataGridView();
            this.lblStats = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(12, 15);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(56, 13);
            this.lblDatabase.TabIndex = 0;
            this.lblDatabase.Text = "Database:";
            // 
            // cboDatabases
            // 
            this.cboDatabases.FormattingEnabled = true;
            this.cboDatabases.Location = new System.Drawing.Point(80, 12);
            this.cboDatabases.Name = "cboDatabases";
            this.cboDatabases.Size = new System.Drawing.Size(200, 21);
            this.cboDatabases.TabIndex = 1;
            this.cboDatabases.SelectedIndexChanged += new System.EventHandler(this.cboDatabases_SelectedIndexChanged);
            // 
            // btnUseDatabase
            // 
            this.btnUseDatabase.Location = new System.Drawing.Point(290, 10);
            this.btnUseDatabase.Name = "btnUseDatabase";
            this.btnUseDatabase.Size = new System.Drawing.Size(110, 23);
            this.btnUseDatabase.TabIndex = 2;
            this.btnUseDatabase.Text = "Use / make new";
            this.btnUseDatabase.UseVisualStyleBackColor = true;
            this.btnUseDatabase.Click += new System.EventHandler(this.btnUseDatabase_Click);
            // 
            // lblCurrentDB
            // 
            this.lblCurrentDB.AutoSize = true;
            this.lblCurrentDB.Location = new System.Drawing.Point(415, 15);
            this.lblCurrentDB.Name = "lblCurrentDB";
            this.lblCurrentDB.Size = new System.Drawing.Size(130, 13);
            this.lblCurrentDB.TabIndex = 3;
            this.lblCurrentDB.Text = "Current database: none";
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(12, 44);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(100, 23);
            this.btnImport.TabIndex = 4;
            this.btnImport.Text = "Import log";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnTrim
            // 
            this.btnTrim.Location = new System.Drawing.Point(122, 44);
            this.btnTrim.Name = "btnTrim";
            this.btnTrim.Size = new System.Drawing.Size(100, 23);
            this.btnTrim.TabIndex = 5;
            this.btnTrim.Text = "Trim raw data";
            this.btnTrim.UseVisualStyleBackColor = true;
            this.btnTrim.Click += new System.EventHandler(this.btnTrim_Click);
            // 
            // lblSeconds
            // 
            this.lblSeconds.AutoSize = true;
            this.lblSeconds.Location = new System.Drawing.Point(240, 49);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(52, 13);
            this.lblSeconds.TabIndex = 6;
            this.lblSeconds.Text = "Seconds:";
            // 
            // nudSeconds
            // 
            this.nudSeconds.Location = new System.Drawing.Point(298, 46);
            this.nudSeconds.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.nudSeconds.Minimum = new decimal(new int[] {
            86400,
            0,
            0,
            -2147483648});
            this.nudSeconds.Name = "nudSeconds";
            this.nudSeconds.Size = new System.Drawing.Size(80, 20);
            this.nudSeconds.TabIndex = 7;
            // 
            // btnShift
            // 
            this.btnShift.Location = new System.Drawing.Point(388, 44);
            this.btnShift.Name = "btnShift";
            this.btnShift.Size = new System.Drawing.Size(100, 23);
            this.btnShift.TabIndex = 8;
            this.btnShift.Text = "Shift times";
            this.btnShift.UseVisualStyleBackColor = true;
            this.btnShift.Click += new System.EventHandler(this.btnShift_Click);
            // 
            // lblView
            // 
            this.lblView.AutoSize = true;
            this.lblView.Location = new System.Drawing.Point(12, 81);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(33, 13);
            this.lblView.TabIndex = 9;
            this.lblView.Text = "View:";
            // 
            // cboViews
            // 
            this.cboViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboViews.FormattingEnabled = true;
            this.cboViews.Items.AddRange(new object[] {
            "Coast stations",
            "Coast stations by frequency",
            "Unidentified stations",
            "Unidentified stations by frequency",
            "Ships",
            "Positions",
            "Locations",
            "Stations by country",
            "Stations by continent",
            "Stations by frequency",
            "Ships by frequency",
            "New stations",
            "New ships",
            "New positions"});
            this.cboViews.Location = new System.Drawing.Point(80, 78);
            this.cboViews.Name = "cboViews";
            this.cboViews.Size = new System.Drawing.Size(220, 21);
            this.cboViews.TabIndex = 10;
            this.cboViews.SelectedIndexChanged += new System.EventHandler(this.cboViews_SelectedIndexChanged);
            // 
            // btnExportGrid
            // 
            this.btnExportGrid.Location = new System.Drawing.Point(310, 76);
            this.btnExportGrid.Name = "btnExportGrid";
            this.btnExportGrid.Size = new System.Drawing.Size(90, 23);
            this.btnExportGrid.TabIndex = 11;
            this.btnExportGrid.Text = "Export grid";
            this.btnExportGrid.UseVisualStyleBackColor = true;
            this.btnExportGrid.Click += new System.EventHandler(this.btnExportGrid_Click);
            // 
            // btnExportJSON
            // 
            this.btnExportJSON.Location = new System.Drawing.Point(410, 76);
            this.btnExportJSON.Name = "btnExportJSON";
            this.btnExportJSON.Size = new System.Drawing.Size(100, 23);
            this.btnExportJSON.TabIndex = 12;
            this.btnExportJSON.Text = "Export to JSON";
            this.btnExportJSON.UseVisualStyleBackColor = true;
            this.btnExportJSON.Click += new System.EventHandler(this.btnExportJSON_Click);
            // 
            // btnBackUp
            // 
            this.btnBackUp.Location = new System.Drawing.Point(520, 76);
            this.btnBackUp.Name = "btnBackUp";
            this.btnBackUp.Size = new System.Drawing.Size(80, 23);
            this.btnBackUp.TabIndex = 13;
            this.btnBackUp.Text = "Back up";
            this.btnBackUp.UseVisualStyleBackColor = true;
            this.btnBackUp.Click += new System.EventHandler(this.btnBackUp_Click);
            // 
            // lblBackups
            // 
            this.lblBackups.AutoSize = true;
            this.lblBackups.Location = new System.Drawing.Point(615, 81);
            this.lblBackups.Name = "lblBackups";
            this.lblBackups.Size = new System.Drawing.Size(52, 13);
            this.lblBackups.TabIndex = 14;
            this.lblBackups.Text = "Backups:";
            // 
            // cboBackups
            // 
            this.cboBackups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBackups.FormattingEnabled = true;
            this.cboBackups.Location = new System.Drawing.Point(673, 78);
            this.cboBackups.Name = "cboBackups";
            this.cboBackups.Size = new System.Drawing.Size(215, 21);
            this.cboBackups.TabIndex = 15;
            this.cboBackups.SelectedIndexChanged += new System.EventHandler(this.cboBackups_SelectedIndexChanged);
            // 
            // dgvMain
            // 
            this.dgvMain.AllowUserToAddRows = false;
            this.dgvMain.AllowUserToDeleteRows = false;
            this.dgvMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMain.Location = new System.Drawing.Point(12, 110);
            this.dgvMain.Name = "dgvMain";
            this.dgvMain.ReadOnly = true;
            this.dgvMain.Size = new System.Drawing.Size(876, 400);
            this.dgvMain.TabIndex = 16;
            // 
            // lblStats
            // 
            this.lblStats.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStats.AutoSize = true;
            this.lblStats.Location = new System.Drawing.Point(12, 518);
            this.lblStats.Name = "lblStats";
            this.lblStats.Size = new System.Drawing.Size(0, 13);
            this.lblStats.TabIndex = 17;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 540);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 13);
            this.lblStatus.TabIndex = 18;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 565);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblStats);
            this.Controls.Add(this.dgvMain);
            this.Controls.Add(this.cboBackups);
            this.Controls.Add(this.lblBackups);
            this.Controls.Add(this.btnBackUp);
            this.Controls.Add(this.btnExportJSON);
            this.Controls.Add(this.btnExportGrid);
            this.Controls.Add(this.cboViews);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.btnShift);
            this.Controls.Add(this.nudSeconds);
            this.Controls.Add(this.lblSeconds);
            this.Controls.Add(this.btnTrim);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.lblCurrentDB);
            this.Controls.Add(this.btnUseDatabase);
            this.Controls.Add(this.cboDatabases);
            this.Controls.Add(this.lblDatabase);
            this.Name = "MainForm";
            this.Text = "YADD Stats";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.ComboBox cboDatabases;
        private System.Windows.Forms.Button btnUseDatabase;
        private System.Windows.Forms.Label lblCurrentDB;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnTrim;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.NumericUpDown nudSeconds;
        private System.Windows.Forms.Button btnShift;
        private System.Windows.Forms.Label lblView;
        private System.Windows.Forms.ComboBox cboViews;
        private System.Windows.Forms.Button btnExportGrid;
        private System.Windows.Forms.Button btnExportJSON;
        private System.Windows.Forms.Button btnBackUp;
        private System.Windows.Forms.Label lblBackups;
        private System.Windows.Forms.ComboBox cboBackups;
        private System.Windows.Forms.DataGridView dgvMain;
        private System.Windows.Forms.Label lblStats;
        private System.Windows.Forms.Label lblStatus;
    }
}
