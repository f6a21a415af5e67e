namespace DatabaseAssessmentTool.Wizard
{
    partial class WizardForm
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
            this._title = new System.Windows.Forms.Label();
            this._stepPanel = new System.Windows.Forms.Panel();
            this._summary = new System.Windows.Forms.Label();
            this._back = new System.Windows.Forms.Button();
            this._next = new System.Windows.Forms.Button();
            this._finish = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _title
            // 
            this._title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._title.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 10F, System.Drawing.FontStyle.Bold);
            this._title.Location = new System.Drawing.Point(12, 9);
            this._title.Name = "_title";
            this._title.Size = new System.Drawing.Size(496, 24);
            this._title.TabIndex = 0;
            // 
            // _stepPanel
            // 
            this._stepPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._stepPanel.Location = new System.Drawing.Point(12, 38);
            this._stepPanel.Name = "_stepPanel";
            this._stepPanel.Size = new System.Drawing.Size(496, 240);
            this._stepPanel.TabIndex = 1;
            // 
            // _summary
            // 
            this._summary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._summary.Location = new System.Drawing.Point(12, 284);
            this._summary.Name = "_summary";
            this._summary.Size = new System.Drawing.Size(496, 66);
            this._summary.TabIndex = 2;
            this._summary.Visible = false;
            // 
            // _back
            // 
            this._back.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._back.Location = new System.Drawing.Point(190, 360);
            this._back.Name = "_back";
            this._back.Size = new System.Drawing.Size(75, 23);
            this._back.TabIndex = 3;
            this._back.Text = "< Back";
            this._back.UseVisualStyleBackColor = true;
            this._back.Click += new System.EventHandler(this._back_Click);
            // 
            // _next
            // 
            this._next.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._next.Location = new System.Drawing.Point(271, 360);
            this._next.Name = "_next";
            this._next.Size = new System.Drawing.Size(75, 23);
            this._next.TabIndex = 4;
            this._next.Text = "Next >";
            this._next.UseVisualStyleBackColor = true;
            this._next.Click += new System.EventHandler(this._next_Click);
            // 
            // _finish
            // 
            this._finish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._finish.Location = new System.Drawing.Point(352, 360);
            this._finish.Name = "_finish";
            this._finish.Size = new System.Drawing.Size(75, 23);
            this._finish.TabIndex = 5;
            this._finish.Text = "Finish";
            this._finish.UseVisualStyleBackColor = true;
            this._finish.Click += new System.EventHandler(this._finish_Click);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(433, 360);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(75, 23);
            this._cancel.TabIndex = 6;
            this._cancel.Text = "Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // WizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(520, 395);
            this.Controls.Add(this._title);
            this.Controls.Add(this._stepPanel);
            this.Controls.Add(this._summary);
            this.Controls.Add(this._back);
            this.Controls.Add(this._next);
            this.Controls.Add(this._finish);
            this.Controls.Add(this._cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wizard";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _title;
        private System.Windows.Forms.Panel _stepPanel;
        private System.Windows.Forms.Label _summary;
        private System.Windows.Forms.Button _back;
        private System.Windows.Forms.Button _next;
        private System.Windows.Forms.Button _finish;
        private System.Windows.Forms.Button _cancel;
    }
}
