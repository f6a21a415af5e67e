/*
 * Shows a database assessment as a tree of server, database, tables, columns and stored
 * procedures, with a grid of issues for the selected node and a details pane below it. StartScan
 * builds the server and database nodes and hands the database instance to a ScanController. The
 * controller's status, issue and completion events are marshalled back to the UI thread, and on
 * completion FindOrCreateNode fills the tree. Assess runs the controller's tests and reveals the
 * severity filter strip and the issues pane. Tree nodes and database elements point at each other
 * through their Tag properties, and a null element Tag marks an element that currently has no
 * node, which the filter handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Reports;

namespace DatabaseAssessmentTool
{
    public partial class DBScan : Form
    {
        /// <summary>
        /// Controller for the current scan, replaced by each StartScan. The assess, report, cancel
        /// and filter handlers read it, so they need a scan to have been started.
        /// </summary>
        private ScanController _controller;
        /// <summary>
        /// Database node under the server root. Table and stored procedure nodes are its direct
        /// children, and filtering starts from it.
        /// </summary>
        private TreeNode _databaseNode;
        public DBScan()
        {
            InitializeComponent();

            this.Text = "Db Assessor";

            _resultsTree.AfterSelect += new TreeViewEventHandler(_resultsTree_AfterSelect);

            // Columns come from the designer and bind by DataPropertyName to the DataTable built
            // in BindIssuesGrid. Auto generation would also add a column for every DataTable
            // column, including the Issue object column.
            _issuesGrid.AutoGenerateColumns = false;
            _issuesGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(_issuesGrid_RowsAdded);
            _issuesGrid.CellClick += new DataGridViewCellEventHandler(_issuesGrid_CellClick);
            _issuesGrid.SelectionChanged += new EventHandler(_issuesGrid_SelectionChanged);
            _issuesGrid.DataError += new DataGridViewDataErrorEventHandler(_issuesGrid_DataError);

            // The issues pane and severity filter stay hidden until an assessment has run;
            // _assess_Click reveals them.
            _treeSplitContainer.Panel2Collapsed = true;
            _issuesFilter.Visible = false;
            _fixColumn.Visible = false;

            _registerToolStripMenuItem.Visible = true;

            this.Load += new EventHandler(DBScan_Load);
        }

        private void DBScan_Load(object sender, EventArgs e)
        {
            // If Load is raised off the UI thread it is re-posted with BeginInvoke, so the rest of
            // the method only runs on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler( DBScan_Load), sender, e);
                return;
            }
            // Validate that we are using the newest version
            if (!VersionLoaders.CheckForUpdates())
            {
                // When the update check returns false the form closes before any database is
                // chosen.
                Close();
                return;
            }

            // Nothing can be shown without a database, so cancelling this first selection dialog
            // closes the form. Cancelling a later selection in _select_Click keeps the current
            // scan instead.
            DBLocate locator = new DBLocate();
            if (locator.ShowDialog(this) == DialogResult.OK)
            {
                StartScan(locator.ServerName, locator.DatabaseName, locator.IsIntegrated, locator.UserName, locator.Password);
            }
            else
            {
                Close();
            }
        }
        #region EventHandlers for issue datagrid

        /// <summary>
        /// Handling DataError stops the grid from showing its default error dialog.
        /// </summary>
        void _issuesGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        void _issuesGrid_SelectionChanged(object sender, EventArgs e)
        {
            // With no selected row the details pane is cleared. With a selected row the Fix
            // section is added only when the issue has a fix with a non-empty description. For
            // example, Details "X" and FixDescription "Y" give the lines "Description:", "X", a
            // blank line, "Fix:", "Y".
            if (_issuesGrid.SelectedRows.Count > 0)
            {
                // The bound item is a DataRowView over the table from BindIssuesGrid, whose Issue
                // column holds the IssueBase itself.
                IssueBase item = (IssueBase)((DataRowView)_issuesGrid.SelectedRows[0].DataBoundItem)["Issue"];
                if (item.Fix != null && !String.IsNullOrEmpty(item.Fix.FixDescription))
                {
                    _details.Text = String.Format("Description:{0}{1}{0}{0}Fix:{0}{2}",
                        Environment.NewLine, item.Details, item.Fix.FixDescription);
                }
                else
                {
                    _details.Text = String.Format("Description:{0}{1}",
                        Environment.NewLine, item.Details);
                }
                // The Generate Fix Script button is hidden on every selection change that has a
                // selected row.
                _fixCurrent.Visible = false;
            }
            else
            {
                _details.Text = string.Empty;
            }
        }

        /// <summary>
        /// Replaces the fix column cell of each added row with a plain text cell. Rows e.RowIndex
        /// through e.RowIndex + e.RowCount - 1 are covered; RowIndex 3 with RowCount 2 handles rows
        /// 3 and 4.
        /// </summary>
        void _issuesGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                DataGridViewRow toFix = _issuesGrid.Rows[i];
                toFix.Cells[_fixColumn.Index] = new DataGridViewTextBoxCell();
            }
        }

        void _issuesGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicking on the Fix Me button column
            if (e.ColumnIndex == _fixColumn.Index && e.RowIndex > -1)
            {
                // Reads the issue from the DataTable row whose index equals the clicked grid row
                // index.
                IssueBase item = (IssueBase)((DataTable)_issuesGrid.DataSource).Rows[e.RowIndex]["Issue"];
                if (item.Fix != null)
                {
                    FixIssue(item);
                }
            }
            else if (e.ColumnIndex == _ignoreColumn.Index && e.RowIndex > -1)
            {
                IssueBase todo = (IssueBase)((DataRowView)_issuesGrid.Rows[e.RowIndex].DataBoundItem)["Issue"];

            }
        }

        /// <summary>
        /// Resolves one issue and refreshes the view. Only a true result from Resolve changes
        /// anything. A DataException is reported together with the issue's description, while other
        /// exceptions propagate.
        /// </summary>
        void FixIssue(IssueBase item)
        {
            try
            {
                if (item.Resolve())
                {
                    // Show Fix Script displays the database instance's Writer text, so it is
                    // revealed once a fix has been resolved.
                    _showScript.Visible = _showScript.Enabled = true;

                    // The issue is removed from the element behind the selected tree node, so the
                    // selected node must be the one whose issues are in the grid.
                    DBElement presentationFor = _resultsTree.SelectedNode.Tag as DBElement;
                    if (presentationFor != null)
                    {
                        presentationFor.Issues.Remove(item);
                        // Walks backward so RemoveAt does not shift indexes still to be visited.
                        // It also drops any other issue whose fix is already marked Resolved.
                        for (Int32 i = presentationFor.Issues.Count - 1; i >= 0; i--)
                        {
                            if (presentationFor.Issues[i].Fix != null
                              && presentationFor.Issues[i].Fix.Resolved)
                            {
                                presentationFor.Issues.RemoveAt(i);
                            }
                        }
                        // The node's highest remaining severity may have changed, so the filter is
                        // reapplied and may remove the node.
                        RefreshTreeFilter(this._databaseNode);
                        _issuesGrid.DataSource = null;
                        // Rebinds the grid through the tree's own selection handler, which builds
                        // a new DataTable from the pruned issue list.
                        _resultsTree_AfterSelect(_resultsTree, new TreeViewEventArgs(_resultsTree.SelectedNode));
                    }
                }
            }
            catch (DataException dx)
            {
                ExceptionHandler.HandleException("Error attempting to fix issue: " + item.Description, dx,true);
            }
        }

        /// <summary>
        /// Builds a new DataTable for each selection. Severity is stored as the enum's name in a
        /// string column, so the ascending sort orders by name, for example Critical, Intermediate,
        /// Minor, None. HasFix is a Boolean column and Issue holds the IssueBase itself for the
        /// event handlers.
        /// </summary>
        void BindIssuesGrid(DBElement element)
        {
            DataTable issuesList = new DataTable();
            issuesList.Columns.Add("Description");
            issuesList.Columns.Add("Details");
            issuesList.Columns.Add("Severity");
            issuesList.Columns.Add("HasFix", typeof(Boolean));
            issuesList.Columns.Add("Issue", typeof(IssueBase));

            foreach (IssueBase issue in element.Issues)
            {
                issuesList.Rows.Add(new object[] { issue.Description, issue.Details, issue.Severity.ToString(),
                    issue.Fix != null, issue });
            }
            _issuesGrid.DataSource = issuesList;
            _issuesGrid.Sort(this._severityColumn, ListSortDirection.Ascending);
            // Selecting the first row lets the details pane show an issue straight away. An
            // element with no issues leaves the grid empty.
            if (issuesList.Rows.Count > 0)
            {
                _issuesGrid.Rows[0].Selected = true;
            }
        }

        #endregion

        #region Starting the scan

        /// <summary>
        /// Resets the toolbar, panes and tree for a new scan, builds the server and database nodes
        /// with their elements, and starts the controller. Each call replaces both the tree and the
        /// controller.
        /// </summary>
        private void StartScan(String server, String dbName, Boolean isIntegratedLogin, String usr, String pwd)
        {
            _progress.Visible = true;
            _cancel.Visible = true;

            // Shrinks the tree area so its bottom sits 10 pixels above the progress bar shown
            // during the scan. With the designer layout, a top of 7 and a bar top of 463 give a
            // height of 446; ScanCompleted restores it.
            _treeSplitContainer.Size = new Size(_treeSplitContainer.Size.Width, _progress.Top - 10 - _treeSplitContainer.Top);

            _assess.Enabled = false;
            _select.Enabled = false;
            _report.Visible = _report.Enabled = false;
            _showScript.Visible = _showScript.Enabled = false;
            _treeSplitContainer.Panel2Collapsed = true;
            _issuesFilter.Visible = false;


            _resultsTree.Nodes.Clear();
            TreeNode parent = new TreeNode(server);
            
            // Be kind on the eyes; translate "." into the local machine name.
            if (server == ".")
            {
                parent.Text = Environment.MachineName;
            }

            // Image indexes are looked up by the key names assigned in the designer's image list.
            parent.SelectedImageIndex = parent.ImageIndex = this._treeImages.Images.IndexOfKey("Server");
            _resultsTree.Nodes.Add(parent);   

            // The server node and its element are linked both ways through Tag, the same pairing
            // FindOrCreateNode and the filters maintain for every node.
            DBServer serverElem = new DBServer(server);
            parent.Tag = serverElem;
            serverElem.Tag = parent;

            // Place the database node holder below.
            _databaseNode = new TreeNode(dbName);
            _databaseNode.SelectedImageIndex = _databaseNode.ImageIndex = this._treeImages.Images.IndexOfKey("Database");
            parent.Nodes.Add(_databaseNode);

            DBDatabaseInstance dbInstance = new DBDatabaseInstance();
            _databaseNode.Tag = dbInstance;
            dbInstance.Tag = _databaseNode;
            serverElem.Databases.Add(dbInstance);
            dbInstance.Server = serverElem;
            dbInstance.Name = dbName;
            dbInstance.IsIntegratedSecurity = isIntegratedLogin;
            dbInstance.UserName = usr;
            dbInstance.Password = pwd;

            
            parent.Expand();

            // Controller events may arrive on another thread, which is why each handler below
            // checks InvokeRequired.
            _controller = new ScanController();
            _controller.StatusUpdated += new ScanController.StatusUpdatedHandler(_controller_StatusUpdated);
            _controller.IssueFound += new ScanController.IssueFoundHandler(_controller_IssueFound);
            _controller.ScanCompleted += new EventHandler(_controller_ScanCompleted);

            _controller.StartScan(dbInstance);
            // After the scan starts, the database node's Tag is replaced with the controller's
            // DatabaseInstance. Later reads of _databaseNode.Tag, such as Show Fix Script, use
            // that instance.
            _databaseNode.Tag = _controller.DatabaseInstance;
        }

        void _controller_ScanCompleted(object sender, EventArgs e)
        {
            // Re-posted to the UI thread, as with the other controller handlers.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(_controller_ScanCompleted), sender, e);
                return;
            }
            _progress.Visible = false;
            _cancel.Visible = false;
            _report.Enabled = true;
            _select.Enabled = true;
            _assess.Enabled = true;

            // Stretches the tree area down to the progress bar's bottom now that the bar is
            // hidden. For example, 463 + 23 = 486 minus a top of 7 gives 479.
            _treeSplitContainer.Size = new Size(_treeSplitContainer.Size.Width, _progress.Bottom - _treeSplitContainer.Top);

            // Add record structures to the treeview
            foreach (DBTable item in this._controller.DatabaseInstance.Tables.Values)
            {
                // Each table is added before its columns. The column overload would still create a
                // missing table node itself.
                this.FindOrCreateNode(item);

                foreach (DBColumn column in item.Columns.Values)
                {
                    this.FindOrCreateNode(column);
                }
            }

            foreach (DBStoredProcedure item in this._controller.DatabaseInstance.StoredProcedures.Values)
            {
                this.FindOrCreateNode(item);
            }

            _resultsTree.Nodes[0].Expand();
            _databaseNode.Expand();

            // With ImmediateAssess set, the assessment starts as soon as the scan completes,
            // without a click.
            if (AppConfig.ImmediateAssess)
            {
                _assess_Click(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// The issue itself is not displayed here; the handler only makes sure the database node is
        /// expanded.
        /// </summary>
        void _controller_IssueFound(IssueBase item)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScanController.IssueFoundHandler(_controller_IssueFound), item);
                return;
            }
            if (!this._databaseNode.IsExpanded)
            {
                this._databaseNode.Expand();
            }
        }

        void _controller_StatusUpdated(string msg, int progress)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ScanController.StatusUpdatedHandler( _controller_StatusUpdated),
                    msg, progress);
                return;
            }

            this._statusText.Text = msg;
            // ProgressBar.Value throws if progress is outside the bar's Minimum to Maximum range,
            // which is 0 to 100 here since the designer sets neither.
            this._progress.Value = progress;
        }


        private void _cancel_Click(object sender, EventArgs e)
        {
            // Relies on _controller having been created by StartScan.
            this._controller.StopScan();
        }

        private void _resultsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes whose Tag is not a DBElement clear the grid instead of binding it.
            DBElement elem = e.Node.Tag as DBElement;
            if (elem != null)
            {
                this.BindIssuesGrid(elem);
            }
            else
            {
                this._issuesGrid.DataSource = null;
            }
        }

        private void _showScript_Click(object sender, EventArgs e)
        {
            ShowScript script = new ShowScript();
            // Reads the fix script from the Writer of the DBDatabaseInstance held in the database
            // node's Tag.
            script.Script = ((DBDatabaseInstance)this._databaseNode.Tag).Writer.ToString();
            script.ShowDialog(this);
        }

        private void _report_Click(object sender, EventArgs e)
        {
            HtmlReport report = new HtmlReport();
            // The report is generated from the controller's database instance.
            report.Generate(_controller.DatabaseInstance);
        }

        private void _select_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog keeps the current tree and scan.
            DBLocate locator = new DBLocate();
            if (locator.ShowDialog(this) == DialogResult.OK)
            {
                StartScan(locator.ServerName, locator.DatabaseName, locator.IsIntegrated, locator.UserName, locator.Password);
            }
        }

        private void _fixCurrent_Click(object sender, EventArgs e)
        {
            // Needs a selected grid row. Its index is used to read the same-numbered row of the
            // bound DataTable.
            IssueBase issue = ((DataTable)_issuesGrid.DataSource).Rows[_issuesGrid.SelectedRows[0].Index]["Issue"] as IssueBase;

            if (issue.Fix != null)
            {
                FixIssue(issue);
            }
        }

        #endregion

        #region Building & Filtering the tree view

        public void PlaceNodeData(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Finds the table's node among the database node's children by reference, otherwise
        /// creates one. The new node goes before the first sibling whose text compares greater, so
        /// children stay in String.CompareTo order. With siblings "Accounts" and "Orders", a new
        /// "Customers" lands at index 1. Node and table are then linked through Tag.
        /// </summary>
        public DBTable FindOrCreateNode(DBTable table)
        {
            DBTable current = null;
           
            // Quick scan to see if the node is already found, and in the tree, skip recreating it...
            foreach (TreeNode node in _databaseNode.Nodes)
            {
                DBTable otherTable = node.Tag as DBTable;
                if (otherTable != null && otherTable == table)
                {
                    current = otherTable;
                    break;
                }
            }

            // The node doesn't exist, create it in the right place.
            if (current == null)
            {
                TreeNode nNode = new TreeNode(table.Name);
                nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("Table");

                // Place the node in the right place in the tree (sorted) for now.
                Boolean added = false;
                for (Int32 i = 0; i < _databaseNode.Nodes.Count; i++)
                {
                    // A name equal to an existing sibling does not compare greater, so the new
                    // node goes after it.
                    if (_databaseNode.Nodes[i].Text.CompareTo(nNode.Text) > 0)
                    {
                        _databaseNode.Nodes.Insert(i, nNode);
                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    this._databaseNode.Nodes.Add(nNode);
                }

                current = table;
                nNode.Tag = current;
                current.Tag = nNode;
            }
            return current;
        }

        /// <summary>
        /// Same search and sorted insert as the table overload. Tables and procedures share the
        /// database node and are sorted together by name.
        /// </summary>
        public DBStoredProcedure FindOrCreateNode(DBStoredProcedure sproc)
        {
            DBStoredProcedure current = null;
            foreach (TreeNode node in _databaseNode.Nodes)
            {
                DBStoredProcedure otherSproc = node.Tag as DBStoredProcedure;
                if (otherSproc != null && otherSproc == sproc)
                {
                    current = otherSproc;
                    break;
                }
            }

            // The node doesn't exist, create it in the right place.
            if (current == null)
            {
                TreeNode nNode = new TreeNode(sproc.Name);
                nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("Script");

                // Place the node in the right place in the tree (sorted) for now.
                Boolean added = false;
                for (Int32 i = 0; i < _databaseNode.Nodes.Count; i++)
                {
                    if (_databaseNode.Nodes[i].Text.CompareTo(nNode.Text) > 0)
                    {
                        _databaseNode.Nodes.Insert(i, nNode);
                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    this._databaseNode.Nodes.Add(nNode);
                }

                current = sproc;
                nNode.Tag = current;
                current.Tag = nNode;
            }
            return current;
        }

        /// <summary>
        /// Ensures the owning table has a node first, then searches and inserts under that node the
        /// same way. Icons are chosen in order: primary key, foreign key, string, numeric,
        /// DateTime, then the generic column icon. A column that is both primary key and foreign
        /// key therefore gets the PrimaryKey icon.
        /// </summary>
        public DBColumn FindOrCreateNode(DBColumn column)
        {
            DBTable table = this.FindOrCreateNode(column.Table);
            // After FindOrCreateNode the table's Tag holds its TreeNode.
            TreeNode tableNode = (TreeNode) table.Tag;

            DBColumn current = null;
            foreach (TreeNode node in tableNode.Nodes)
            {
                DBColumn otherCol = node.Tag as DBColumn;
                if (otherCol != null && otherCol == column)
                {
                    current = otherCol;
                    break;
                }
            }

            if (current == null)
            {
                TreeNode nNode = new TreeNode(column.Name);

                if (column.Table.PrimaryKey != null && column.Table.PrimaryKey.Column == column)
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("PrimaryKey");
                }
                else if (column.ForeignKey != null)
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("ForeignKey");
                }
                else if (column.DataType.IsStringType)
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("TextColumn");
                }
                else if (column.DataType.IsNumericType)
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("NumericColumn");
                }
                else if (column.DataType.TypeName == DBColumnType.DBTypeName.DateTime)
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("DateColumn");
                }
                else
                {
                    nNode.SelectedImageIndex = nNode.ImageIndex = this._treeImages.Images.IndexOfKey("Column");
                }

                Boolean added = false;
                for (Int32 i = 0; i < tableNode.Nodes.Count; i++)
                {
                    if (tableNode.Nodes[i].Text.CompareTo(nNode.Text) > 0)
                    {

                        tableNode.Nodes.Insert(i, nNode);
                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    tableNode.Nodes.Add(nNode);
                }

                current = column;
                nNode.Tag = current;
                current.Tag = nNode;           
            }
            return current;

        }

        /// <summary>
        /// Runs the tests against the controller's database instance and switches the UI into its
        /// assessed state. The progress bar and Cancel are shown only until RunTests returns, after
        /// which the issues pane and filter strip are revealed.
        /// </summary>
        private void _assess_Click(object sender, EventArgs e)
        {
            _progress.Visible = true;
            _cancel.Visible = true;

            _treeSplitContainer.Size = new Size(_treeSplitContainer.Size.Width, _progress.Top - 10 - _treeSplitContainer.Top);

            _select.Enabled = false;
            _report.Enabled = false;
            _showScript.Enabled = false;

            // Clearing issues first stops a re-assessment from keeping the results of an earlier
            // run.
            _controller.DatabaseInstance.ClearIssues();
            _controller.RunTests();

            _progress.Visible = false;
            _cancel.Visible = false;
            _report.Visible = _report.Enabled = true;
            _select.Visible = _select.Enabled = true;
            _issuesFilter.Visible = true;

            _treeSplitContainer.Size = new Size(_treeSplitContainer.Size.Width, _progress.Bottom - _treeSplitContainer.Top);

            _treeSplitContainer.Panel2Collapsed = false;
            _assess.Text = "Re-assess";
        }
        #endregion

        private void _showIssuesNone_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click is raised, so Checked here is
            // the new state: checked re-adds nodes of that severity, unchecked removes them. The
            // other three handlers follow the same pattern.
            if (_showIssuesNone.Checked)
            {
                ShowTreeNodes(IssueBase.IssueSeverity.None);
            }
            else
            {
                HideTreeNodes(_databaseNode, IssueBase.IssueSeverity.None);
            }
        }

        private void _showIssuesMinor_Click(object sender, EventArgs e)
        {
            if (_showIssuesMinor.Checked)
            {
                ShowTreeNodes(IssueBase.IssueSeverity.Minor);
            }
            else
            {
                HideTreeNodes(_databaseNode, IssueBase.IssueSeverity.Minor);
            }
        }

        private void _showIssuesIntermediate_Click(object sender, EventArgs e)
        {
            if (_showIssuesIntermediate.Checked)
            {
                ShowTreeNodes(IssueBase.IssueSeverity.Intermediate);
            }
            else
            {
                HideTreeNodes(_databaseNode, IssueBase.IssueSeverity.Intermediate);
            }
        }

        private void _showIssuesCritical_Click(object sender, EventArgs e)
        {
            if (_showIssuesCritical.Checked)
            {
                ShowTreeNodes(IssueBase.IssueSeverity.Critical);
            }
            else
            {
                HideTreeNodes(_databaseNode, IssueBase.IssueSeverity.Critical);
            }
        }

        /// <summary>
        /// Re-adds nodes for elements that currently have no node (Tag null) and whose highest
        /// issue severity equals the given one. An element with no issues counts as None. A table's
        /// severity also takes in its columns. For example, a table with a Minor issue and a column
        /// with a Critical one is Critical.
        /// </summary>
        private void ShowTreeNodes(IssueBase.IssueSeverity severity)
        {
            foreach (DBTable table in this._controller.DatabaseInstance.Tables.Values)
            {
                IssueBase.IssueSeverity tableSev = IssueBase.IssueSeverity.None;
                foreach (IssueBase i in table.Issues)
                {
                    if (i.Severity > tableSev)
                    {
                        tableSev = i.Severity;
                    }
                }
                Boolean showTable = true;

                foreach (DBColumn column in table.Columns.Values)
                {
                    IssueBase.IssueSeverity colSev = IssueBase.IssueSeverity.None;
                    foreach (IssueBase i in column.Issues)
                    {
                        if (i.Severity > colSev)
                        {
                            colSev = i.Severity;
                        }
                    }
                    if (colSev > tableSev)
                    {
                        tableSev = colSev;
                    }

                    // A matching column gets its node, which creates the table node with it. The
                    // table is then not added on its own, so the column is the reason the table
                    // appears.
                    if (colSev == severity && column.Tag == null)
                    {
                        this.FindOrCreateNode(column);
                        showTable = false;  // don't show this table w/o drilling into the column.
                    }
                }

                // The table is added alone only when no column matched and its combined severity
                // matches.
                if (showTable && tableSev == severity && table.Tag == null)
                {
                    this.FindOrCreateNode(table);
                }
            }

            foreach (DBStoredProcedure sproc in this._controller.DatabaseInstance.StoredProcedures.Values)
            {
                IssueBase.IssueSeverity sprocSev = IssueBase.IssueSeverity.None;
                foreach (IssueBase i in sproc.Issues)
                {
                    if (i.Severity > sprocSev)
                    {
                        sprocSev = i.Severity;
                    }
                }

                if (sprocSev == severity && sproc.Tag == null)
                {
                    this.FindOrCreateNode(sproc);
                }

            }
        }

        /// <summary>
        /// Recursively removes leaf nodes and returns the highest issue severity found in the
        /// subtree. Children are walked backward so Remove does not shift indexes still to be
        /// visited. A leaf is removed when its severity equals the one being hidden, or when the
        /// filter button for its severity is unchecked. Clearing the element's Tag lets
        /// ShowTreeNodes recreate the node later.
        /// </summary>
        private IssueBase.IssueSeverity HideTreeNodes(TreeNode parent, IssueBase.IssueSeverity severity)
        {
            IssueBase.IssueSeverity parentSev = IssueBase.IssueSeverity.None;
            for (Int32 i = parent.Nodes.Count - 1; i >= 0; i--)
            {
                IssueBase.IssueSeverity itemSev = IssueBase.IssueSeverity.None;
                TreeNode node = parent.Nodes[i];
                DBElement e = node.Tag as DBElement;
                if (e != null)
                {
                    foreach (IssueBase issue in e.Issues)
                    {
                        if (issue.Severity > itemSev)
                        {
                            itemSev = issue.Severity;
                        }
                    }
                }

                // Children are pruned first, so the leaf test sees the pruned list. A table
                // therefore stays while any of its column nodes remains.
                IssueBase.IssueSeverity nodeSev = this.HideTreeNodes(node, severity);
                if (node.Nodes.Count == 0)
                {
                    if (itemSev == severity)
                    {
                        e.Tag = null;
                        node.Remove();
                    } 
                    else switch (itemSev)
                        {
                            case IssueBase.IssueSeverity.None:
                                if (!this._showIssuesNone.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Minor:
                                if (!this._showIssuesMinor.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Intermediate:
                                if (!this._showIssuesIntermediate.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Critical:
                                if (!this._showIssuesCritical.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                        }
                }

                // The returned severity includes removed leaves, because itemSev was computed
                // before any removal.
                if (nodeSev > itemSev)
                {
                    itemSev = nodeSev;
                }

                if (itemSev > parentSev)
                {
                    parentSev = itemSev;
                }
            }
            return parentSev;
        }

        /// <summary>
        /// Reapplies all four filter buttons after a fix, children first and walking backward. A
        /// table whose column nodes were all removed becomes a leaf and is then judged by its own
        /// issues. Leaves without a DBElement Tag are kept, and a severity outside the four known
        /// values throws ApplicationException.
        /// </summary>
        private void RefreshTreeFilter(TreeNode parent)
        {

            for (Int32 index = parent.Nodes.Count - 1; index >= 0; index--)
            {
                TreeNode node = parent.Nodes[index];
                RefreshTreeFilter(node);
                if (node.Nodes.Count == 0)
                {
                    IssueBase.IssueSeverity severity = IssueBase.IssueSeverity.None;
                    DBElement e = node.Tag as DBElement;

                    if (e != null)
                    {
                        foreach (IssueBase i in e.Issues)
                        {
                            if (i.Severity > severity)
                            {
                                severity = i.Severity;
                            }
                        }

                        switch (severity)
                        {
                            case IssueBase.IssueSeverity.None:
                                if (!this._showIssuesNone.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Minor:
                                if (!this._showIssuesMinor.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Intermediate:
                                if (!this._showIssuesIntermediate.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            case IssueBase.IssueSeverity.Critical:
                                if (!this._showIssuesCritical.Checked)
                                {
                                    e.Tag = null;
                                    node.Remove();
                                }
                                break;
                            default:
                                throw new ApplicationException("Unrecognized severity: " + severity.ToString());
                        }
                    }
                }
            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About about = new About();
            about.ShowDialog(this);
        }

        private void registerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Registration reg = new Registration();
            reg.ShowDialog(this);
        }

    }
}
