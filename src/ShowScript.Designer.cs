namespace DatabaseAssessmentTool
{
    partial class ShowScript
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._script = new System.Windows.Forms.TextBox();
            this._close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _script
            // 
            this._script.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._script.BackColor = System.Drawing.SystemColors.Window;
            this._script.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this._script.Location = new System.Drawing.Point(12, 12);
            this._script.Multiline = true;
            this._script.Name = "_script";
            this._script.ReadOnly = true;
            this._script.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._script.Size = new System.Drawing.Size(660, 400);
            this._script.TabIndex = 0;
            this._script.WordWrap = false;
            // 
            // _close
            // 
            this._close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._close.Location = new System.Drawing.Point(597, 420);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(75, 23);
            this._close.TabIndex = 1;
            this._close.Text = "Close";
            this._close.UseVisualStyleBackColor = true;
            // 
            // ShowScript
            // 
            this.AcceptButton = this._close;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._close;
            this.ClientSize = new System.Drawing.Size(684, 455);
            this.Controls.Add(this._script);
            this.Controls.Add(this._close);
            this.MinimizeBox = false;
            this.Name = "ShowScript";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fix Script";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _script;
        private System.Windows.Forms.Button _close;
    }
}
