using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Shows the generated fix script, read-only.
    /// </summary>
    public partial class ShowScript : Form
    {
        public ShowScript()
        {
            InitializeComponent();
        }

        public string Script
        {
            get { return _script.Text; }
            set { _script.Text = value; }
        }
    }
}
