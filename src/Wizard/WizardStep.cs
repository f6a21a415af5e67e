using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DatabaseAssessmentTool.Wizard
{
    /// <summary>
    /// Base of the pages shown one at a time by WizardForm. Text is the page title and
    /// SummaryFormat, formatted with SummaryValue, is the page's line in the wizard summary.
    /// </summary>
    public class WizardStep : UserControl
    {
        private string _summaryFormat = string.Empty;

        /// <summary>
        /// Raised by the wizard when the user leaves this step (Next, Back or Finish).
        /// </summary>
        public event EventHandler StepFinished;

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Format of the summary line, {0} being the chosen value, e.g. "Type chosen: {0}".
        /// </summary>
        public string SummaryFormat
        {
            get { return _summaryFormat; }
            set { _summaryFormat = value ?? string.Empty; }
        }

        /// <summary>
        /// The value chosen on this step, as shown in the summary.
        /// </summary>
        public virtual string SummaryValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Called by the wizard each time the step is shown.
        /// </summary>
        protected internal virtual void OnStepShown()
        {
        }

        /// <summary>
        /// Called by the wizard when the user leaves the step; raises StepFinished.
        /// </summary>
        protected internal virtual void OnStepFinished(EventArgs e)
        {
            EventHandler handler = StepFinished;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
