namespace DatabaseAssessmentTool.Wizard
{
    partial class EditList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._grid = new System.Windows.Forms.DataGridView();
            this._originalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._currentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AllowUserToAddRows = true;
            this._grid.AllowUserToDeleteRows = true;
            this._grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._originalColumn,
            this._currentColumn});
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Name = "_grid";
            this._grid.RowHeadersWidth = 24;
            this._grid.TabIndex = 0;
            // 
            // _originalColumn
            // 
            this._originalColumn.HeaderText = "Original";
            this._originalColumn.Name = "_originalColumn";
            this._originalColumn.ReadOnly = true;
            // 
            // _currentColumn
            // 
            this._currentColumn.HeaderText = "Current";
            this._currentColumn.Name = "_currentColumn";
            // 
            // EditList
            // 
            this.Controls.Add(this._grid);
            this.Name = "EditList";
            this.Size = new System.Drawing.Size(400, 200);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView _grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _originalColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _currentColumn;
    }
}
