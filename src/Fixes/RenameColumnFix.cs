using System;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.SqlScript;

namespace DatabaseAssessmentTool.Fixes
{
    /// <summary>
    /// Renames one column to a name chosen when the fix is created.
    /// </summary>
    public class RenameColumnFix : FixBase
    {
        private DBColumn _column;
        private string _newName;

        public RenameColumnFix(DBColumn column, string newName)
        {
            _column = column;
            _newName = newName;
        }

        public override string FixDescription
        {
            get { return "Rename the column to " + _newName; }
        }

        /// <summary>
        /// The new name is already known, so the fix is always accepted.
        /// </summary>
        protected override bool Decide()
        {
            return true;
        }

        protected override void AddScript(SqlScriptWriter writer)
        {
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("-- Rename Column Fix {0}", _column);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tEXEC sp_rename @objname='{0}', @newname='{1}', @objtype='COLUMN'", _column, _newName);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
        }
    }
}
