using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Asks for the server, the database and the login to assess.
    /// </summary>
    public partial class DBLocate : Form
    {
        public DBLocate()
        {
            InitializeComponent();
            UpdateLoginFields();
        }

        public string ServerName
        {
            get { return _server.Text.Trim(); }
        }

        public string DatabaseName
        {
            get { return _database.Text.Trim(); }
        }

        public bool IsIntegrated
        {
            get { return _integrated.Checked; }
        }

        public string UserName
        {
            get { return _userName.Text; }
        }

        public string Password
        {
            get { return _password.Text; }
        }

        private void _integrated_CheckedChanged(object sender, EventArgs e)
        {
            UpdateLoginFields();
        }

        /// <summary>
        /// User name and password are only used with a SQL login.
        /// </summary>
        private void UpdateLoginFields()
        {
            _userName.Enabled = _password.Enabled = !_integrated.Checked;
        }
    }
}
