using System;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    /// <summary>
    /// Gives a table without a primary key a new identity column as its clustered primary key.
    /// </summary>
    public class AddPrimaryKeyFix : FixBase
    {
        /// <summary>
        /// Describes how the fixed is applied
        /// </summary>
        public override string FixDescription
        {
            get
            {
                return "1. Create a new identity column named after the table.\r\n2. Make the new column the clustered primary key of the table.";
            }
        }

        /// <summary>
        /// No decisions to make here
        /// </summary>
        protected override bool Decide()
        {
            return true;
        }

        /// <summary>
        /// Craft the fix script
        /// </summary>
        protected override void AddScript(SqlScriptWriter writer)
        {
            // The cast assumes this fix is only attached to a TableDefinitionIssue.
            TableDefinitionIssue issue = (TableDefinitionIssue)this.IssueSource;
            // The key is named after the table, e.g. table "Orders" gives "OrdersID"; it must not
            // already exist on the table.
            string keyName = issue.Table.Name + "ID";

            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("-- Add Primary Key Fix ({0})", issue.Table);
            writer.Actions.Append(Environment.NewLine);
            // An identity column fills itself for the rows already in the table, so it can be
            // NOT NULL straight away.
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD [{1}] int NOT NULL IDENTITY(1,1)", issue.Table, keyName);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD CONSTRAINT [PK_{1}] PRIMARY KEY CLUSTERED( [{2}] )", issue.Table, issue.Table.Name, keyName);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
        }
    }
}
