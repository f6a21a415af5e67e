using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool.Wizard
{
    /// <summary>
    /// Step where the user enters or confirms a name.
    /// </summary>
    public partial class CreateName : WizardStep
    {
        public CreateName()
        {
            InitializeComponent();
        }

        public string ChosenName
        {
            get { return _name.Text; }
            set { _name.Text = value; }
        }

        /// <summary>
        /// Text shown above the name box.
        /// </summary>
        public string Prompt
        {
            get { return _prompt.Text; }
            set { _prompt.Text = value; }
        }

        public override string SummaryValue
        {
            get { return ChosenName; }
        }
    }
}
