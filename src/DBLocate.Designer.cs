namespace DatabaseAssessmentTool
{
    partial class DBLocate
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
            this._serverLabel = new System.Windows.Forms.Label();
            this._server = new System.Windows.Forms.TextBox();
            this._databaseLabel = new System.Windows.Forms.Label();
            this._database = new System.Windows.Forms.TextBox();
            this._integrated = new System.Windows.Forms.RadioButton();
            this._sqlLogin = new System.Windows.Forms.RadioButton();
            this._userNameLabel = new System.Windows.Forms.Label();
            this._userName = new System.Windows.Forms.TextBox();
            this._passwordLabel = new System.Windows.Forms.Label();
            this._password = new System.Windows.Forms.TextBox();
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _serverLabel
            // 
            this._serverLabel.AutoSize = true;
            this._serverLabel.Location = new System.Drawing.Point(12, 15);
            this._serverLabel.Name = "_serverLabel";
            this._serverLabel.TabIndex = 0;
            this._serverLabel.Text = "Server:";
            // 
            // _server
            // 
            this._server.Location = new System.Drawing.Point(110, 12);
            this._server.Name = "_server";
            this._server.Size = new System.Drawing.Size(238, 20);
            this._server.TabIndex = 1;
            this._server.Text = ".";
            // 
            // _databaseLabel
            // 
            this._databaseLabel.AutoSize = true;
            this._databaseLabel.Location = new System.Drawing.Point(12, 41);
            this._databaseLabel.Name = "_databaseLabel";
            this._databaseLabel.TabIndex = 2;
            this._databaseLabel.Text = "Database:";
            // 
            // _database
            // 
            this._database.Location = new System.Drawing.Point(110, 38);
            this._database.Name = "_database";
            this._database.Size = new System.Drawing.Size(238, 20);
            this._database.TabIndex = 3;
            // 
            // _integrated
            // 
            this._integrated.AutoSize = true;
            this._integrated.Checked = true;
            this._integrated.Location = new System.Drawing.Point(110, 66);
            this._integrated.Name = "_integrated";
            this._integrated.TabIndex = 4;
            this._integrated.TabStop = true;
            this._integrated.Text = "Integrated security";
            this._integrated.UseVisualStyleBackColor = true;
            this._integrated.CheckedChanged += new System.EventHandler(this._integrated_CheckedChanged);
            // 
            // _sqlLogin
            // 
            this._sqlLogin.AutoSize = true;
            this._sqlLogin.Location = new System.Drawing.Point(110, 89);
            this._sqlLogin.Name = "_sqlLogin";
            this._sqlLogin.TabIndex = 5;
            this._sqlLogin.Text = "SQL login";
            this._sqlLogin.UseVisualStyleBackColor = true;
            // 
            // _userNameLabel
            // 
            this._userNameLabel.AutoSize = true;
            this._userNameLabel.Location = new System.Drawing.Point(12, 117);
            this._userNameLabel.Name = "_userNameLabel";
            this._userNameLabel.TabIndex = 6;
            this._userNameLabel.Text = "User name:";
            // 
            // _userName
            // 
            this._userName.Location = new System.Drawing.Point(110, 114);
            this._userName.Name = "_userName";
            this._userName.Size = new System.Drawing.Size(238, 20);
            this._userName.TabIndex = 7;
            // 
            // _passwordLabel
            // 
            this._passwordLabel.AutoSize = true;
            this._passwordLabel.Location = new System.Drawing.Point(12, 143);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.TabIndex = 8;
            this._passwordLabel.Text = "Password:";
            // 
            // _password
            // 
            this._password.Location = new System.Drawing.Point(110, 140);
            this._password.Name = "_password";
            this._password.PasswordChar = '*';
            this._password.Size = new System.Drawing.Size(238, 20);
            this._password.TabIndex = 9;
            // 
            // _ok
            // 
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Location = new System.Drawing.Point(192, 180);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(75, 23);
            this._ok.TabIndex = 10;
            this._ok.Text = "OK";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(273, 180);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(75, 23);
            this._cancel.TabIndex = 11;
            this._cancel.Text = "Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // DBLocate
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(360, 215);
            this.Controls.Add(this._serverLabel);
            this.Controls.Add(this._server);
            this.Controls.Add(this._databaseLabel);
            this.Controls.Add(this._database);
            this.Controls.Add(this._integrated);
            this.Controls.Add(this._sqlLogin);
            this.Controls.Add(this._userNameLabel);
            this.Controls.Add(this._userName);
            this.Controls.Add(this._passwordLabel);
            this.Controls.Add(this._password);
            this.Controls.Add(this._ok);
            this.Controls.Add(this._cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DBLocate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Database";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _serverLabel;
        private System.Windows.Forms.TextBox _server;
        private System.Windows.Forms.Label _databaseLabel;
        private System.Windows.Forms.TextBox _database;
        private System.Windows.Forms.RadioButton _integrated;
        private System.Windows.Forms.RadioButton _sqlLogin;
        private System.Windows.Forms.Label _userNameLabel;
        private System.Windows.Forms.TextBox _userName;
        private System.Windows.Forms.Label _passwordLabel;
        private System.Windows.Forms.TextBox _password;
        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
    }
}
