namespace DatabaseAssessmentTool
{
    partial class DBScan
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBScan));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this._statusContainer = new System.Windows.Forms.StatusStrip();
            this._statusText = new System.Windows.Forms.ToolStripStatusLabel();
            this._progress = new System.Windows.Forms.ProgressBar();
            this._cancel = new System.Windows.Forms.Button();
            this._resultsTree = new System.Windows.Forms.TreeView();
            this._treeImages = new System.Windows.Forms.ImageList(this.components);
            this._treeSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._issuesGrid = new System.Windows.Forms.DataGridView();
            this._descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._severityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._fixColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._ignoreColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this._fixCurrent = new System.Windows.Forms.Button();
            this._details = new System.Windows.Forms.TextBox();
            this._menuToolbar = new System.Windows.Forms.ToolStrip();
            this._select = new System.Windows.Forms.ToolStripButton();
            this._showScript = new System.Windows.Forms.ToolStripButton();
            this._report = new System.Windows.Forms.ToolStripButton();
            this._assess = new System.Windows.Forms.ToolStripButton();
            this._help = new System.Windows.Forms.ToolStripDropDownButton();
            this._registerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this._issuesFilter = new System.Windows.Forms.ToolStrip();
            this._showIssuesNone = new System.Windows.Forms.ToolStripButton();
            this._showIssuesMinor = new System.Windows.Forms.ToolStripButton();
            this._showIssuesIntermediate = new System.Windows.Forms.ToolStripButton();
            this._showIssuesCritical = new System.Windows.Forms.ToolStripButton();
            this._statusContainer.SuspendLayout();
            this._treeSplitContainer.Panel1.SuspendLayout();
            this._treeSplitContainer.Panel2.SuspendLayout();
            this._treeSplitContainer.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._issuesGrid)).BeginInit();
            this._menuToolbar.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.LeftToolStripPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this._issuesFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // _statusContainer
            // 
            this._statusContainer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusText});
            this._statusContainer.Location = new System.Drawing.Point(0, 517);
            this._statusContainer.Name = "_statusContainer";
            this._statusContainer.Size = new System.Drawing.Size(857, 22);
            this._statusContainer.TabIndex = 1;
            this._statusContainer.Text = "statusStrip1";
            // 
            // _statusText
            // 
            this._statusText.Name = "_statusText";
            this._statusText.Size = new System.Drawing.Size(38, 17);
            this._statusText.Text = "Ready";
            // 
            // _progress
            // 
            this._progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progress.Location = new System.Drawing.Point(9, 463);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(728, 23);
            this._progress.TabIndex = 2;
            this._progress.Visible = false;
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.CausesValidation = false;
            this._cancel.Image = ((System.Drawing.Image)(resources.GetObject("_cancel.Image")));
            this._cancel.Location = new System.Drawing.Point(743, 462);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(75, 24);
            this._cancel.TabIndex = 3;
            this._cancel.Text = "Cancel";
            this._cancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._cancel.UseVisualStyleBackColor = true;
            this._cancel.Visible = false;
            this._cancel.Click += new System.EventHandler(this._cancel_Click);
            // 
            // _resultsTree
            // 
            this._resultsTree.CausesValidation = false;
            this._resultsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultsTree.HideSelection = false;
            this._resultsTree.ImageIndex = 0;
            this._resultsTree.ImageList = this._treeImages;
            this._resultsTree.Location = new System.Drawing.Point(0, 0);
            this._resultsTree.Name = "_resultsTree";
            this._resultsTree.SelectedImageIndex = 0;
            this._resultsTree.ShowRootLines = false;
            this._resultsTree.Size = new System.Drawing.Size(267, 449);
            this._resultsTree.TabIndex = 4;
            this._resultsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._resultsTree_AfterSelect);
            // 
            // _treeImages
            // 
            this._treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_treeImages.ImageStream")));
            this._treeImages.TransparentColor = System.Drawing.Color.Transparent;
            this._treeImages.Images.SetKeyName(0, "ForeignKey");
            this._treeImages.Images.SetKeyName(1, "PrimaryKey");
            this._treeImages.Images.SetKeyName(2, "Server");
            this._treeImages.Images.SetKeyName(3, "Database");
            this._treeImages.Images.SetKeyName(4, "Table");
            this._treeImages.Images.SetKeyName(5, "Column");
            this._treeImages.Images.SetKeyName(6, "DateColumn");
            this._treeImages.Images.SetKeyName(7, "TextColumn");
            this._treeImages.Images.SetKeyName(8, "NumericColumn");
            this._treeImages.Images.SetKeyName(9, "View");
            this._treeImages.Images.SetKeyName(10, "Script");
            this._treeImages.Images.SetKeyName(11, "Index");
            this._treeImages.Images.SetKeyName(12, "Critical");
            // 
            // _treeSplitContainer
            // 
            this._treeSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._treeSplitContainer.Location = new System.Drawing.Point(12, 7);
            this._treeSplitContainer.Name = "_treeSplitContainer";
            // 
            // _treeSplitContainer.Panel1
            // 
            this._treeSplitContainer.Panel1.Controls.Add(this._resultsTree);
            // 
            // _treeSplitContainer.Panel2
            // 
            this._treeSplitContainer.Panel2.Controls.Add(this.splitContainer2);
            this._treeSplitContainer.Size = new System.Drawing.Size(806, 449);
            this._treeSplitContainer.SplitterDistance = 267;
            this._treeSplitContainer.TabIndex = 5;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this._issuesGrid);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._fixCurrent);
            this.splitContainer2.Panel2.Controls.Add(this._details);
            this.splitContainer2.Size = new System.Drawing.Size(535, 449);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.TabIndex = 0;
            // 
            // _issuesGrid
            // 
            this._issuesGrid.AllowUserToAddRows = false;
            this._issuesGrid.AllowUserToDeleteRows = false;
            this._issuesGrid.AllowUserToResizeRows = false;
            this._issuesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._issuesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._issuesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._descriptionColumn,
            this._severityColumn,
            this._fixColumn,
            this._ignoreColumn});
            this._issuesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._issuesGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this._issuesGrid.Location = new System.Drawing.Point(0, 0);
            this._issuesGrid.MultiSelect = false;
            this._issuesGrid.Name = "_issuesGrid";
            this._issuesGrid.ReadOnly = true;
            this._issuesGrid.RowHeadersVisible = false;
            this._issuesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._issuesGrid.Size = new System.Drawing.Size(535, 150);
            this._issuesGrid.StandardTab = true;
            this._issuesGrid.TabIndex = 0;
            // 
            // _descriptionColumn
            // 
            this._descriptionColumn.DataPropertyName = "Description";
            this._descriptionColumn.FillWeight = 30.50847F;
            this._descriptionColumn.HeaderText = "Description";
            this._descriptionColumn.Name = "_descriptionColumn";
            this._descriptionColumn.ReadOnly = true;
            this._descriptionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _severityColumn
            // 
            this._severityColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this._severityColumn.DataPropertyName = "Severity";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this._severityColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this._severityColumn.FillWeight = 50F;
            this._severityColumn.HeaderText = "Severity";
            this._severityColumn.Name = "_severityColumn";
            this._severityColumn.ReadOnly = true;
            this._severityColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this._severityColumn.Width = 70;
            // 
            // _fixColumn
            // 
            this._fixColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this._fixColumn.FillWeight = 50F;
            this._fixColumn.HeaderText = "";
            this._fixColumn.MinimumWidth = 50;
            this._fixColumn.Name = "_fixColumn";
            this._fixColumn.ReadOnly = true;
            this._fixColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._fixColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._fixColumn.ToolTipText = "Fix this issue";
            this._fixColumn.Width = 50;
            // 
            // _ignoreColumn
            // 
            this._ignoreColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this._ignoreColumn.FillWeight = 50F;
            this._ignoreColumn.HeaderText = "";
            this._ignoreColumn.MinimumWidth = 50;
            this._ignoreColumn.Name = "_ignoreColumn";
            this._ignoreColumn.ReadOnly = true;
            this._ignoreColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._ignoreColumn.Text = "Ignore";
            this._ignoreColumn.ToolTipText = "Ignore this issue.";
            this._ignoreColumn.UseColumnTextForButtonValue = true;
            this._ignoreColumn.Visible = false;
            this._ignoreColumn.Width = 50;
            // 
            // _fixCurrent
            // 
            this._fixCurrent.AutoSize = true;
            this._fixCurrent.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._fixCurrent.Location = new System.Drawing.Point(0, 272);
            this._fixCurrent.Name = "_fixCurrent";
            this._fixCurrent.Size = new System.Drawing.Size(535, 23);
            this._fixCurrent.TabIndex = 1;
            this._fixCurrent.Text = "Generate Fix Script";
            this._fixCurrent.UseVisualStyleBackColor = true;
            this._fixCurrent.Visible = false;
            this._fixCurrent.Click += new System.EventHandler(this._fixCurrent_Click);
            // 
            // _details
            // 
            this._details.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._details.Location = new System.Drawing.Point(0, 0);
            this._details.Multiline = true;
            this._details.Name = "_details";
            this._details.ReadOnly = true;
            this._details.Size = new System.Drawing.Size(535, 266);
            this._details.TabIndex = 0;
            // 
            // _menuToolbar
            // 
            this._menuToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this._menuToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._select,
            this._showScript,
            this._report,
            this._assess,
            this._help});
            this._menuToolbar.Location = new System.Drawing.Point(3, 0);
            this._menuToolbar.Name = "_menuToolbar";
            this._menuToolbar.Size = new System.Drawing.Size(206, 25);
            this._menuToolbar.TabIndex = 6;
            // 
            // _select
            // 
            this._select.Image = ((System.Drawing.Image)(resources.GetObject("_select.Image")));
            this._select.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._select.Name = "_select";
            this._select.Size = new System.Drawing.Size(105, 22);
            this._select.Text = "Select Database";
            this._select.Click += new System.EventHandler(this._select_Click);
            // 
            // _showScript
            // 
            this._showScript.Enabled = false;
            this._showScript.Image = ((System.Drawing.Image)(resources.GetObject("_showScript.Image")));
            this._showScript.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._showScript.Name = "_showScript";
            this._showScript.Size = new System.Drawing.Size(100, 22);
            this._showScript.Text = "Show Fix Script";
            this._showScript.Visible = false;
            this._showScript.Click += new System.EventHandler(this._showScript_Click);
            // 
            // _report
            // 
            this._report.Enabled = false;
            this._report.Image = ((System.Drawing.Image)(resources.GetObject("_report.Image")));
            this._report.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._report.Name = "_report";
            this._report.Size = new System.Drawing.Size(149, 22);
            this._report.Text = "Show Assessment Report";
            this._report.Visible = false;
            this._report.Click += new System.EventHandler(this._report_Click);
            // 
            // _assess
            // 
            this._assess.Image = ((System.Drawing.Image)(resources.GetObject("_assess.Image")));
            this._assess.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._assess.Name = "_assess";
            this._assess.Size = new System.Drawing.Size(60, 22);
            this._assess.Text = "Assess";
            this._assess.Click += new System.EventHandler(this._assess_Click);
            // 
            // _help
            // 
            this._help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._registerToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this._help.Image = ((System.Drawing.Image)(resources.GetObject("_help.Image")));
            this._help.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._help.Name = "_help";
            this._help.Size = new System.Drawing.Size(29, 22);
            this._help.Text = "Help";
            // 
            // _registerToolStripMenuItem
            // 
            this._registerToolStripMenuItem.Name = "_registerToolStripMenuItem";
            this._registerToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this._registerToolStripMenuItem.Text = "Registration";
            this._registerToolStripMenuItem.Click += new System.EventHandler(this.registerToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this._treeSplitContainer);
            this.toolStripContainer1.ContentPanel.Controls.Add(this._cancel);
            this.toolStripContainer1.ContentPanel.Controls.Add(this._progress);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(833, 492);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // toolStripContainer1.LeftToolStripPanel
            // 
            this.toolStripContainer1.LeftToolStripPanel.Controls.Add(this._issuesFilter);
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(857, 517);
            this.toolStripContainer1.TabIndex = 7;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this._menuToolbar);
            // 
            // _issuesFilter
            // 
            this._issuesFilter.Dock = System.Windows.Forms.DockStyle.None;
            this._issuesFilter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._showIssuesNone,
            this._showIssuesMinor,
            this._showIssuesIntermediate,
            this._showIssuesCritical});
            this._issuesFilter.Location = new System.Drawing.Point(0, 3);
            this._issuesFilter.Name = "_issuesFilter";
            this._issuesFilter.Size = new System.Drawing.Size(24, 103);
            this._issuesFilter.TabIndex = 6;
            this._issuesFilter.Text = "toolStrip1";
            // 
            // _showIssuesNone
            // 
            this._showIssuesNone.Checked = true;
            this._showIssuesNone.CheckOnClick = true;
            this._showIssuesNone.CheckState = System.Windows.Forms.CheckState.Checked;
            this._showIssuesNone.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._showIssuesNone.Image = ((System.Drawing.Image)(resources.GetObject("_showIssuesNone.Image")));
            this._showIssuesNone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._showIssuesNone.Name = "_showIssuesNone";
            this._showIssuesNone.Size = new System.Drawing.Size(22, 20);
            this._showIssuesNone.Text = "No Issues";
            this._showIssuesNone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._showIssuesNone.Click += new System.EventHandler(this._showIssuesNone_Click);
            // 
            // _showIssuesMinor
            // 
            this._showIssuesMinor.Checked = true;
            this._showIssuesMinor.CheckOnClick = true;
            this._showIssuesMinor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._showIssuesMinor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._showIssuesMinor.Image = ((System.Drawing.Image)(resources.GetObject("_showIssuesMinor.Image")));
            this._showIssuesMinor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._showIssuesMinor.Name = "_showIssuesMinor";
            this._showIssuesMinor.Size = new System.Drawing.Size(22, 20);
            this._showIssuesMinor.Text = "Minimal Severity";
            this._showIssuesMinor.Click += new System.EventHandler(this._showIssuesMinor_Click);
            // 
            // _showIssuesIntermediate
            // 
            this._showIssuesIntermediate.Checked = true;
            this._showIssuesIntermediate.CheckOnClick = true;
            this._showIssuesIntermediate.CheckState = System.Windows.Forms.CheckState.Checked;
            this._showIssuesIntermediate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._showIssuesIntermediate.Image = ((System.Drawing.Image)(resources.GetObject("_showIssuesIntermediate.Image")));
            this._showIssuesIntermediate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._showIssuesIntermediate.Name = "_showIssuesIntermediate";
            this._showIssuesIntermediate.Size = new System.Drawing.Size(22, 20);
            this._showIssuesIntermediate.Text = "Medium Severity";
            this._showIssuesIntermediate.Click += new System.EventHandler(this._showIssuesIntermediate_Click);
            // 
            // _showIssuesCritical
            // 
            this._showIssuesCritical.Checked = true;
            this._showIssuesCritical.CheckOnClick = true;
            this._showIssuesCritical.CheckState = System.Windows.Forms.CheckState.Checked;
            this._showIssuesCritical.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._showIssuesCritical.Image = ((System.Drawing.Image)(resources.GetObject("_showIssuesCritical.Image")));
            this._showIssuesCritical.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._showIssuesCritical.Name = "_showIssuesCritical";
            this._showIssuesCritical.Size = new System.Drawing.Size(22, 20);
            this._showIssuesCritical.Text = "Critical Severity";
            this._showIssuesCritical.Click += new System.EventHandler(this._showIssuesCritical_Click);
            // 
            // DBScan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(857, 539);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this._statusContainer);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DBScan";
            this.Text = "Db Assessor";
            this._statusContainer.ResumeLayout(false);
            this._statusContainer.PerformLayout();
            this._treeSplitContainer.Panel1.ResumeLayout(false);
            this._treeSplitContainer.Panel2.ResumeLayout(false);
            this._treeSplitContainer.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._issuesGrid)).EndInit();
            this._menuToolbar.ResumeLayout(false);
            this._menuToolbar.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.LeftToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.LeftToolStripPanel.PerformLayout();
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this._issuesFilter.ResumeLayout(false);
            this._issuesFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip _statusContainer;
        private System.Windows.Forms.ToolStripStatusLabel _statusText;
        private System.Windows.Forms.ProgressBar _progress;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.TreeView _resultsTree;
        private System.Windows.Forms.SplitContainer _treeSplitContainer;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView _issuesGrid;
        private System.Windows.Forms.TextBox _details;
        private System.Windows.Forms.ToolStrip _menuToolbar;
        private System.Windows.Forms.ToolStripButton _showScript;
        private System.Windows.Forms.ToolStripButton _report;
        private System.Windows.Forms.ToolStripButton _select;
        private System.Windows.Forms.ImageList _treeImages;
        private System.Windows.Forms.ToolStripButton _assess;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip _issuesFilter;
        private System.Windows.Forms.ToolStripButton _showIssuesNone;
        private System.Windows.Forms.ToolStripButton _showIssuesMinor;
        private System.Windows.Forms.ToolStripButton _showIssuesIntermediate;
        private System.Windows.Forms.ToolStripButton _showIssuesCritical;
        private System.Windows.Forms.ToolStripDropDownButton _help;
        private System.Windows.Forms.ToolStripMenuItem _registerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn _descriptionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _severityColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _fixColumn;
        private System.Windows.Forms.DataGridViewButtonColumn _ignoreColumn;
        private System.Windows.Forms.Button _fixCurrent;
    }
}
