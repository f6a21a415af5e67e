/*
 * Writes SQL that swaps a table's primary-key column for an identity column of the same type while
 * keeping the column and constraint names. A temporary TMP_ column is added and given the old key
 * values. The key constraint is dropped, the old column is renamed with the configured suffix, and
 * the temporary column takes the old name. The constraint is then rebuilt on it, and the cleanup
 * section later drops the suffixed column. There is no user input, so the script depends only on
 * the issue's table and the seed and increment fields.
 */
using System;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    /// <summary>
    /// Fixes a table by adding an identity seeded primary key
    /// </summary>
    public class PrimaryKeyIdentityFix : FixBase
    {
        /// <summary>
        /// Describes how the fixed is applied
        /// </summary>
        public override string FixDescription
        {
            get
            {
                return "1. Create a new column as an identity.\r\n2. Seed the column values from the existing key.\r\n3. Modify the table to use the new column as a primary key.";
            }
        }

        /// <summary>
        /// Allow the seed value to be adjusted
        /// </summary>
        private int _seed = 1000;

        /// <summary>
        /// Can be adjusted to work around conflicts in the key space
        /// </summary>
        private int _increment = 1;

        /// <summary>
        /// No decisions to make here
        /// </summary>
        /// <returns></returns>
        protected override bool Decide()
        {
            // No wizard is shown; AddScript can always proceed.
            return true;
        }

        /// <summary>
        /// Craft the fix script
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddScript(SqlScriptWriter writer)
        {
            TableDefinitionIssue issue = (TableDefinitionIssue)this.IssueSource;
            // For a key column OrderID this gives TMP_OrderID. After the renames below, the old
            // column becomes OrderID plus FixedColumnSuffix, and TMP_OrderID becomes OrderID.
            string tempColumnName = string.Format("TMP_{0}",issue.Table.PrimaryKey.Column.Name);

            writer.Actions.AppendFormat("-- Primary Key Identity Fix ({0})", issue.Table);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\t-- ( Identity seed may have to be adjusted to prevent collisions with existing key values )");
            writer.Actions.Append(Environment.NewLine);
            // An identity column fills itself for the rows already in the table, so it can be
            // NOT NULL straight away.
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD [{1}] {2} NOT NULL IDENTITY({3},{4})",
                                        issue.Table, tempColumnName, issue.Table.PrimaryKey.Column.DataType.DatabaseTypeName,_seed,_increment);
            // The identity uses _seed and _increment, so with the values above new rows are
            // numbered 1000, 1001, 1002 and onward.
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\t-- ( Update assumes that all records have unique key values )");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tUPDATE {0} SET [{1}]=[{2}]", issue.Table, tempColumnName, issue.Table.PrimaryKey.Column.Name);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tALTER TABLE {0} ALTER COLUMN [{1}] {2} NOT NULL", issue.Table, tempColumnName, issue.Table.PrimaryKey.Column.DataType.DatabaseTypeName);
            writer.Actions.Append(Environment.NewLine);
            // The old constraint is dropped before the renames so that its name can be reused when
            // the key is rebuilt at the end.
            writer.Actions.AppendFormat("\tALTER TABLE {0} DROP CONSTRAINT [{1}]", issue.Table, issue.Table.PrimaryKey.Name);
            writer.Actions.Append(Environment.NewLine);
            // The old column must give up its name before the temporary column is renamed to it,
            // or the second rename would clash.
            writer.Actions.AppendFormat("\tEXEC sp_rename @objname='{0}', @newname='{1}', @objtype='COLUMN'",
                                        issue.Table.PrimaryKey.Column,
                                        issue.Table.PrimaryKey.Column.Name + AppConfig.FixedColumnSuffix);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tEXEC sp_rename @objname='{0}.[{1}]', @newname='{2}', @objtype='COLUMN'", issue.Table, tempColumnName, issue.Table.PrimaryKey.Column.Name);
            writer.Actions.Append(Environment.NewLine);
            // The key is rebuilt under the original constraint name, now on the identity column.
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD CONSTRAINT [{1}] PRIMARY KEY CLUSTERED( [{2}] )", issue.Table,issue.Table.PrimaryKey.Name, issue.Table.PrimaryKey.Column.Name);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("GO");

            // Cleanup goes to a separate section, so the old key values remain in the suffixed
            // column until that part of the script is run.
            writer.CleanUp.AppendFormat("-- Primary Key Identity Fix ({0})",issue.Table);
            writer.CleanUp.Append(Environment.NewLine);
            writer.CleanUp.AppendFormat("\tALTER TABLE {0} DROP COLUMN [{1}]", issue.Table, issue.Table.PrimaryKey.Column.Name + AppConfig.FixedColumnSuffix);
            writer.CleanUp.Append(Environment.NewLine);
            writer.CleanUp.Append("\tGO");
            
        }
    }
}
