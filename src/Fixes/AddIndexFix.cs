/*
 * Fix that adds a single-column nonclustered index on a given column. Decide accepts without
 * asking, and AddScript appends a commented CREATE INDEX statement with fixed options, followed by
 * GO, to the writer's Actions text.
 */
using System;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    internal class AddIndexFix : FixBase
    {
        private DBColumn _column;
        public AddIndexFix(DBColumn src)
        {
            _column = src;
        }

        protected override bool Decide()
        {
            return true;
        }

        protected override void AddScript(SqlScriptWriter writer)
        {
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat( "-- Add Index Fix {0}", _column );
            writer.Actions.Append(Environment.NewLine);
            // {1} is used twice, in the index name and as the key column, while {2} is the table
            // formatted through its own ToString. For example, table Orders and column CustomerId
            // give the index name IDX_Orders_CustomerId.
            writer.Actions.AppendFormat( "\tCREATE NONCLUSTERED INDEX [IDX_{0}_{1}] ON {2} ( [{1}] ASC )", _column.Table.Name, _column.Name, _column.Table );
            writer.Actions.Append("\tWITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
        }

        public override string FixDescription
        {
            get { return "Create an index on " + _column.Name; }
        }
    }
}
