namespace DatabaseAssessmentTool.Wizard
{
    partial class SelectFromList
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
            this._list = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // _list
            // 
            this._list.Dock = System.Windows.Forms.DockStyle.Fill;
            this._list.IntegralHeight = false;
            this._list.Name = "_list";
            this._list.TabIndex = 0;
            // 
            // SelectFromList
            // 
            this.Controls.Add(this._list);
            this.Name = "SelectFromList";
            this.Size = new System.Drawing.Size(400, 200);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox _list;
    }
}
