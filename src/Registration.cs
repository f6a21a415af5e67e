using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool
{
    /// <summary>
    /// Sends a registration key to the service and shows its answer. Nothing is changed
    /// locally: the program only displays what the service replied.
    /// </summary>
    public partial class Registration : Form
    {
        public Registration()
        {
            InitializeComponent();
        }

        private void _register_Click(object sender, EventArgs e)
        {
            string key = _key.Text.Trim();
            if (key.Length == 0)
            {
                _answer.Text = "Enter a registration key.";
                return;
            }

            string answer;
            Cursor = Cursors.WaitCursor;
            try
            {
                using (var client = new DBAssessor.DatService.DatServicesSoapClient("DatServicesSoap"))
                    answer = client.Register(key);
            }
            catch (Exception ex)
            {
                // The service could not be reached or failed: show why instead of crashing.
                answer = ex.Message;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            _answer.Text = answer ?? string.Empty;
        }
    }
}
