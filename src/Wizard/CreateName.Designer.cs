namespace DatabaseAssessmentTool.Wizard
{
    partial class CreateName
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
            this._prompt = new System.Windows.Forms.Label();
            this._name = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _prompt
            // 
            this._prompt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._prompt.Location = new System.Drawing.Point(0, 0);
            this._prompt.Name = "_prompt";
            this._prompt.Size = new System.Drawing.Size(400, 40);
            this._prompt.TabIndex = 0;
            this._prompt.Text = "Name:";
            // 
            // _name
            // 
            this._name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._name.Location = new System.Drawing.Point(0, 44);
            this._name.Name = "_name";
            this._name.Size = new System.Drawing.Size(400, 20);
            this._name.TabIndex = 1;
            // 
            // CreateName
            // 
            this.Controls.Add(this._prompt);
            this.Controls.Add(this._name);
            this.Name = "CreateName";
            this.Size = new System.Drawing.Size(400, 200);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _prompt;
        private System.Windows.Forms.TextBox _name;
    }
}
