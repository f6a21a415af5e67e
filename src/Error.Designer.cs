namespace DatabaseAssessmentTool
{
    partial class Error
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
            this._message = new System.Windows.Forms.Label();
            this._details = new System.Windows.Forms.TextBox();
            this._includeScreenshot = new System.Windows.Forms.CheckBox();
            this._send = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _message
            // 
            this._message.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._message.Location = new System.Drawing.Point(12, 9);
            this._message.Name = "_message";
            this._message.Size = new System.Drawing.Size(460, 32);
            this._message.TabIndex = 0;
            this._message.Text = "An unexpected error occurred. You can send this report to the author to help fix the problem.";
            // 
            // _details
            // 
            this._details.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._details.BackColor = System.Drawing.SystemColors.Window;
            this._details.Location = new System.Drawing.Point(12, 44);
            this._details.Multiline = true;
            this._details.Name = "_details";
            this._details.ReadOnly = true;
            this._details.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._details.Size = new System.Drawing.Size(460, 250);
            this._details.TabIndex = 1;
            this._details.WordWrap = false;
            // 
            // _includeScreenshot
            // 
            this._includeScreenshot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._includeScreenshot.AutoSize = true;
            this._includeScreenshot.Location = new System.Drawing.Point(12, 304);
            this._includeScreenshot.Name = "_includeScreenshot";
            this._includeScreenshot.TabIndex = 2;
            this._includeScreenshot.Text = "Include a screenshot";
            this._includeScreenshot.UseVisualStyleBackColor = true;
            // 
            // _send
            // 
            this._send.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._send.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._send.Location = new System.Drawing.Point(316, 300);
            this._send.Name = "_send";
            this._send.Size = new System.Drawing.Size(75, 23);
            this._send.TabIndex = 3;
            this._send.Text = "Send";
            this._send.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(397, 300);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(75, 23);
            this._cancel.TabIndex = 4;
            this._cancel.Text = "Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // Error
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(484, 335);
            this.Controls.Add(this._message);
            this.Controls.Add(this._details);
            this.Controls.Add(this._includeScreenshot);
            this.Controls.Add(this._send);
            this.Controls.Add(this._cancel);
            this.MinimizeBox = false;
            this.Name = "Error";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Application Error";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _message;
        private System.Windows.Forms.TextBox _details;
        private System.Windows.Forms.CheckBox _includeScreenshot;
        private System.Windows.Forms.Button _send;
        private System.Windows.Forms.Button _cancel;
    }
}
