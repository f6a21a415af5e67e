namespace DatabaseAssessmentTool
{
    partial class About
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
            this._product = new System.Windows.Forms.Label();
            this._edition = new System.Windows.Forms.Label();
            this._version = new System.Windows.Forms.Label();
            this._buildDate = new System.Windows.Forms.Label();
            this._ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _product
            // 
            this._product.AutoSize = true;
            this._product.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Bold);
            this._product.Location = new System.Drawing.Point(12, 12);
            this._product.Name = "_product";
            this._product.TabIndex = 0;
            this._product.Text = "Db Assessor";
            // 
            // _edition
            // 
            this._edition.AutoSize = true;
            this._edition.Location = new System.Drawing.Point(14, 44);
            this._edition.Name = "_edition";
            this._edition.TabIndex = 1;
            // 
            // _version
            // 
            this._version.AutoSize = true;
            this._version.Location = new System.Drawing.Point(14, 66);
            this._version.Name = "_version";
            this._version.TabIndex = 2;
            // 
            // _buildDate
            // 
            this._buildDate.AutoSize = true;
            this._buildDate.Location = new System.Drawing.Point(14, 88);
            this._buildDate.Name = "_buildDate";
            this._buildDate.TabIndex = 3;
            // 
            // _ok
            // 
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Location = new System.Drawing.Point(197, 120);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(75, 23);
            this._ok.TabIndex = 4;
            this._ok.Text = "OK";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // About
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._ok;
            this.ClientSize = new System.Drawing.Size(284, 155);
            this.Controls.Add(this._product);
            this.Controls.Add(this._edition);
            this.Controls.Add(this._version);
            this.Controls.Add(this._buildDate);
            this.Controls.Add(this._ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Db Assessor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _product;
        private System.Windows.Forms.Label _edition;
        private System.Windows.Forms.Label _version;
        private System.Windows.Forms.Label _buildDate;
        private System.Windows.Forms.Button _ok;
    }
}
