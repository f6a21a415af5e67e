using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Shows the details of an unexpected error and asks whether to send them to the author.
    /// </summary>
    public partial class Error : Form
    {
        public Error()
        {
            InitializeComponent();
        }

        public string ErrorDetails
        {
            get { return _details.Text; }
            set { _details.Text = value; }
        }

        public bool IncludeScreenshot
        {
            get { return _includeScreenshot.Checked; }
            set { _includeScreenshot.Checked = value; }
        }
    }
}
