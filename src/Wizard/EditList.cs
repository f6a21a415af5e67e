using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DatabaseAssessmentTool.Wizard
{
    /// <summary>
    /// Step where the user edits a list of values: each row keeps its original text next to
    /// the current one; rows can be changed, added and removed.
    /// </summary>
    public partial class EditList : WizardStep
    {
        /// <summary>
        /// One value: Original is the text it started with (empty for a row the user added),
        /// Current the text after the user's edits.
        /// </summary>
        public class ListItem
        {
            private string _original = string.Empty;
            private string _current = string.Empty;

            public string Original
            {
                get { return _original; }
                set { _original = value ?? string.Empty; }
            }

            public string Current
            {
                get { return _current; }
                set { _current = value ?? string.Empty; }
            }
        }

        public EditList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rows as edited by the user, in display order (read from the grid on each call).
        /// </summary>
        public List<ListItem> Items
        {
            get
            {
                List<ListItem> items = new List<ListItem>();
                foreach (DataGridViewRow row in _grid.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        ListItem item = new ListItem();
                        item.Original = Convert.ToString(row.Cells[_originalColumn.Index].Value);
                        item.Current = Convert.ToString(row.Cells[_currentColumn.Index].Value);
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        public void AddItem(string text)
        {
            _grid.Rows.Add(text, text);
        }

        public override string SummaryValue
        {
            get
            {
                List<string> values = new List<string>();
                foreach (ListItem item in Items)
                {
                    values.Add(item.Current);
                }
                return string.Join(", ", values.ToArray());
            }
        }

        protected internal override void OnStepFinished(EventArgs e)
        {
            // Keeps a cell still being edited.
            _grid.EndEdit();
            base.OnStepFinished(e);
        }
    }
}
