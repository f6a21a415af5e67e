using System;
using System.Windows.Forms;

namespace DatabaseAssessmentTool.Wizard
{
    /// <summary>
    /// Step where the user picks one item of a list.
    /// </summary>
    public partial class SelectFromList : WizardStep
    {
        public SelectFromList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list box: callers set DisplayMember, add Items and read SelectedItem.
        /// </summary>
        public ListBox List
        {
            get { return _list; }
        }

        public override string SummaryValue
        {
            get { return _list.SelectedItem == null ? string.Empty : _list.GetItemText(_list.SelectedItem); }
        }

        protected internal override void OnStepShown()
        {
            // Next without a click still leaves an item selected.
            if (_list.SelectedIndex < 0 && _list.Items.Count > 0)
            {
                _list.SelectedIndex = 0;
            }
            base.OnStepShown();
        }
    }
}
