namespace DatabaseAssessmentTool
{
    partial class Registration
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
            this._keyLabel = new System.Windows.Forms.Label();
            this._key = new System.Windows.Forms.TextBox();
            this._register = new System.Windows.Forms.Button();
            this._answer = new System.Windows.Forms.Label();
            this._close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _keyLabel
            // 
            this._keyLabel.AutoSize = true;
            this._keyLabel.Location = new System.Drawing.Point(12, 15);
            this._keyLabel.Name = "_keyLabel";
            this._keyLabel.TabIndex = 0;
            this._keyLabel.Text = "Registration key:";
            // 
            // _key
            // 
            this._key.Location = new System.Drawing.Point(110, 12);
            this._key.Name = "_key";
            this._key.Size = new System.Drawing.Size(238, 20);
            this._key.TabIndex = 1;
            // 
            // _register
            // 
            this._register.Location = new System.Drawing.Point(273, 40);
            this._register.Name = "_register";
            this._register.Size = new System.Drawing.Size(75, 23);
            this._register.TabIndex = 2;
            this._register.Text = "Register";
            this._register.UseVisualStyleBackColor = true;
            this._register.Click += new System.EventHandler(this._register_Click);
            // 
            // _answer
            // 
            this._answer.Location = new System.Drawing.Point(12, 72);
            this._answer.Name = "_answer";
            this._answer.Size = new System.Drawing.Size(336, 60);
            this._answer.TabIndex = 3;
            // 
            // _close
            // 
            this._close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._close.Location = new System.Drawing.Point(273, 140);
            this._close.Name = "_close";
            this._close.Size = new System.Drawing.Size(75, 23);
            this._close.TabIndex = 4;
            this._close.Text = "Close";
            this._close.UseVisualStyleBackColor = true;
            // 
            // Registration
            // 
            this.AcceptButton = this._register;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._close;
            this.ClientSize = new System.Drawing.Size(360, 175);
            this.Controls.Add(this._keyLabel);
            this.Controls.Add(this._key);
            this.Controls.Add(this._register);
            this.Controls.Add(this._answer);
            this.Controls.Add(this._close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Registration";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _keyLabel;
        private System.Windows.Forms.TextBox _key;
        private System.Windows.Forms.Button _register;
        private System.Windows.Forms.Label _answer;
        private System.Windows.Forms.Button _close;
    }
}
