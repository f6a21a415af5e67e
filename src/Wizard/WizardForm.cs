using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace DatabaseAssessmentTool.Wizard
{
    /// <summary>
    /// Shows its steps one at a time with Back, Next, Finish and Cancel. Finish closes with
    /// DialogResult.OK, Cancel with DialogResult.Cancel.
    /// </summary>
    public partial class WizardForm : Form
    {
        private readonly List<WizardStep> _steps = new List<WizardStep>();

        /// <summary>
        /// Index of the step shown, -1 before the first is shown.
        /// </summary>
        private int _current = -1;

        public WizardForm()
        {
            InitializeComponent();
            this.Load += new EventHandler(WizardForm_Load);
        }

        public List<WizardStep> Steps
        {
            get { return _steps; }
        }

        /// <summary>
        /// Places a step right after the current one, or at the end when no step is shown yet.
        /// </summary>
        public void InsertNextStep(WizardStep step)
        {
            if (_current < 0 || _current >= _steps.Count)
            {
                _steps.Add(step);
            }
            else
            {
                _steps.Insert(_current + 1, step);
            }
            UpdateState();
        }

        private void WizardForm_Load(object sender, EventArgs e)
        {
            if (_steps.Count > 0)
            {
                ShowStep(0);
            }
            else
            {
                UpdateState();
            }
        }

        private void ShowStep(int index)
        {
            WizardStep step = _steps[index];
            _current = index;
            _stepPanel.Controls.Clear();
            step.Dock = DockStyle.Fill;
            _stepPanel.Controls.Add(step);
            step.OnStepShown();
            UpdateState();
            step.Focus();
        }

        private void UpdateState()
        {
            bool shown = _current >= 0 && _current < _steps.Count;
            bool isLast = shown && _current == _steps.Count - 1;

            _title.Text = shown ? _steps[_current].Text : string.Empty;
            _back.Enabled = shown && _current > 0;
            _next.Enabled = shown && !isLast;
            _finish.Enabled = isLast;

            // On the last step, one line per step already passed.
            StringBuilder summary = new StringBuilder();
            if (isLast)
            {
                for (int i = 0; i < _current; i++)
                {
                    WizardStep step = _steps[i];
                    if (!string.IsNullOrEmpty(step.SummaryFormat))
                    {
                        summary.AppendLine(string.Format(step.SummaryFormat, step.SummaryValue));
                    }
                }
            }
            _summary.Text = summary.ToString();
            _summary.Visible = summary.Length > 0;
        }

        /// <summary>
        /// Raises the shown step's StepFinished; its handlers may insert further steps.
        /// </summary>
        private bool FinishCurrent()
        {
            if (_current < 0 || _current >= _steps.Count)
            {
                return false;
            }
            _steps[_current].OnStepFinished(EventArgs.Empty);
            return true;
        }

        private void _back_Click(object sender, EventArgs e)
        {
            if (_current > 0 && FinishCurrent())
            {
                ShowStep(_current - 1);
            }
        }

        private void _next_Click(object sender, EventArgs e)
        {
            if (FinishCurrent() && _current < _steps.Count - 1)
            {
                ShowStep(_current + 1);
            }
        }

        private void _finish_Click(object sender, EventArgs e)
        {
            if (!FinishCurrent())
            {
                return;
            }
            // A step inserted by the StepFinished handlers is shown before the wizard closes.
            if (_current < _steps.Count - 1)
            {
                ShowStep(_current + 1);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
