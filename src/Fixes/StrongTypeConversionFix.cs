/*
 * Converts a column to a stronger suggested type through a wizard and a convert-and-swap SQL
 * script. Decide builds the wizard: it adds a type-selection step when the issue has several
 * suggestions, and a naming step when ColumnTypeNamingTest recommends a name for the chosen type.
 * With one suggestion and no recommended name, no dialog is shown. The chosen type and the naming
 * step are kept in fields that AddScript reads later. AddScript adds a temporary column, fills it
 * by conversion, moves the old column aside and renames the temporary one in Actions, then drops
 * the old column in CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.SqlScript;
using DatabaseAssessmentTool.Tests;
using DatabaseAssessmentTool.Wizard;

using Library.Net.Data;

namespace DatabaseAssessmentTool.Fixes
{
    public class StrongTypeConversionFix : FixBase
    {
        /// <summary>
        /// Target type, set by Decide, or by AddScript when it is still null and there is exactly
        /// one suggestion.
        /// </summary>
        DBColumnType _selectedType;

        /// <summary>
        /// Created only when a name is recommended; when it is null, AddScript gives the new column
        /// the original column name.
        /// </summary>
        CreateName _nameColumnStep;

        Library.Net.Data.Database _databaseAccess;

        public Library.Net.Data.Database DatabaseAccess
        {
            get { return _databaseAccess; }
            set { _databaseAccess = value; }
        }

        public override string FixDescription
        {
            get { return "1. Add a new column of the appropriate type.\r\n2. Fill the new column with data converted from the old column.\r\n3. Remove the old column.\r\n4. Rename the new column."; }
        }

        /// <summary>
        /// Returns a composite format string whose slots are {0} table, {1} temporary column, {2}
        /// target type and {3} original column. Boolean targets get a CASE in place of CONVERT and
        /// do not use {2}.
        /// </summary>
        string GetConversionSQL(DBColumnType type)
        {
            // Null values stay null in the new column.
            string colSQL = "\tUPDATE {0} SET [{1}]=CONVERT( {2}, [{3}] )";

            switch (type.TypeName)
            {
                case DBColumnType.DBTypeName.Boolean:
                     // AppConfig.BooleanValues is split on '|'; for example, Y|Yes produces WHEN
                     // 'Y' THEN 1 WHEN 'Yes' THEN 1, and every other value, NULL included, falls
                     // to ELSE 0.
                     string[] trueValues = AppConfig.BooleanValues.Split('|');
                     StringBuilder sbBoolean = new StringBuilder("UPDATE {0} SET [{1}]=(CASE [{3}]");
                     foreach (string check in trueValues)
                     {
                         // Single quotes are doubled so each value stays one SQL string literal;
                         // for example, O'K becomes 'O''K'.
                         sbBoolean.AppendFormat(" WHEN '{0}' THEN 1", check.Replace("'", "''"));
                     }
                     sbBoolean.Append(" ELSE 0 END )");
                     colSQL = sbBoolean.ToString();
                     break;
            }
            return colSQL;
        }

        override protected bool Decide()
        {
            StrongTypeIssue stIssue = (StrongTypeIssue)IssueSource;
            WizardForm wd = new WizardForm();

            SelectFromList typeSelect = null;

            // With several suggestions the user must choose, and the naming check runs from
            // StepFinished once a type is picked.
            if (stIssue.Suggestions.Count > 1)
            {
                typeSelect = new SelectFromList();
                typeSelect.Text = "Select a type";
                typeSelect.SummaryFormat = "Selected type: {0}";
                typeSelect.StepFinished += new EventHandler(typeSelect_StepFinished);
                typeSelect.List.DisplayMember = "FriendlyName";

                foreach (StrongTypingTest.StrongTypeSuggestion suggestion in stIssue.Suggestions)
                {
                    typeSelect.List.Items.Add(suggestion.DBType);
                }
                wd.Steps.Add(typeSelect);
            }
            else if (stIssue.Suggestions.Count == 1)
            {
                _selectedType = stIssue.Suggestions[0].DBType;
                // With one suggestion the wizard may hold just a naming step; the type is already
                // chosen.
                CheckForAppropriateTypeName(wd, stIssue.Suggestions[0].DBType);
            }
            else
            {
                // With no suggestion there is nothing to convert, so the fix is declined.
                return false;
            }

            // No steps means a single suggestion with no recommended name, so the fix proceeds
            // without showing the wizard.
            if (wd.Steps.Count > 0)
            {
                if (wd.ShowDialog() == DialogResult.OK)
                {
                    // The selection is read only after OK; in the single-suggestion case
                    // _selectedType was already set above.
                    if (typeSelect != null)
                        _selectedType = typeSelect.List.SelectedItem as DBColumnType;
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        void typeSelect_StepFinished(object sender, EventArgs e)
        {
            SelectFromList list = (SelectFromList)sender;

            // The step's ParentForm is cast to WizardForm, so this handler works only while the
            // step is hosted by the wizard built in Decide.
            CheckForAppropriateTypeName((WizardForm)list.ParentForm, list.List.SelectedItem as DBColumnType);
        }

        private void CheckForAppropriateTypeName(WizardForm dlg, DBColumnType typeName)
        {
            StrongTypeIssue stIssue = (StrongTypeIssue)IssueSource;

            ColumnTypeNamingTest test = new ColumnTypeNamingTest();

            string recommendedName = test.CheckColumn(stIssue.Reference, typeName);

            // An empty result means the name already fits the type, or the type has no naming
            // rule.
            if (!string.IsNullOrEmpty(recommendedName))
            {
                // Adds the naming step at most once, while the wizard has fewer than two steps;
                // later calls only update the suggested name on the existing step.
                if (dlg.Steps.Count < 2)
                {
                    _nameColumnStep = new CreateName();
                    _nameColumnStep.Text = "Determine an appropriate name for the column";
                    _nameColumnStep.Prompt = "Naming standards makes it easier to understand the type and purpose behind the fields.";
                    _nameColumnStep.SummaryFormat = "Rename the column to {0}";
                    dlg.InsertNextStep(_nameColumnStep);
                }
                _nameColumnStep.ChosenName = recommendedName;
            }
        }

        override protected void AddScript( SqlScriptWriter writer )
        {
            StrongTypeIssue stIssue = (StrongTypeIssue)IssueSource;

            // Null when Decide did not set it, for example when the script is written without
            // running Decide; only a lone suggestion can be used then.
            if ( _selectedType == null )
            {
                if (stIssue.Suggestions.Count == 1)
                {
                    _selectedType = stIssue.Suggestions[0].DBType;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Cannot fix with more than one suggested type");
                }
            }

            string tempColName = GetValidTempName(stIssue.Reference.Table, stIssue.Reference.Name);

            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("-- Strong Type Conversion {0}={1}", stIssue.Reference, _selectedType);
            writer.Actions.Append(Environment.NewLine);

            //Additive Changes are commited.
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD [{1}] {2} NULL", stIssue.Reference.Table, tempColName, _selectedType);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat(GetConversionSQL(_selectedType), stIssue.Reference.Table, tempColName, _selectedType, stIssue.Reference.Name);
            writer.Actions.Append(Environment.NewLine);

            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);

            //Destructive chanes can only be CleanedUp.
            writer.Actions.AppendFormat("\tEXEC sp_rename @objname='{0}', @newname='{1}', @objtype='COLUMN'", stIssue.Reference, stIssue.Reference.Name + AppConfig.FixedColumnSuffix);
            writer.Actions.Append(Environment.NewLine);

            writer.CleanUp.Append(Environment.NewLine);
            writer.CleanUp.AppendFormat("-- Strong Type Conversion Cleanup {0}={1}", stIssue.Reference, _selectedType);
            writer.CleanUp.Append(Environment.NewLine);
            // Dropping the moved-aside old column is the destructive step, so it goes to CleanUp
            // rather than Actions.
            writer.CleanUp.AppendFormat("\tALTER TABLE {0} DROP COLUMN [{1}]", stIssue.Reference.Table, stIssue.Reference.Name + AppConfig.FixedColumnSuffix);
            writer.CleanUp.Append(Environment.NewLine);
            // This goes into Actions, not CleanUp: the new column takes the original name, or the
            // one chosen in the naming step, straight away.
            writer.Actions.AppendFormat("\tEXEC sp_rename @objname='[{0}].[{1}].[{2}]', @newname='{3}', @objtype='COLUMN'", stIssue.Reference.Table.Owner, stIssue.Reference.Table.Name, tempColName, _nameColumnStep != null ? _nameColumnStep.ChosenName : stIssue.Reference.Name);
            writer.Actions.Append(Environment.NewLine);

            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
        }

        /// <summary>
        /// Tries columnName_temp1, columnName_temp2 and so on until no column of the table has that
        /// name. For example, if Price_temp1 exists, it returns Price_temp2. Only the columns of
        /// this table are compared.
        /// </summary>
        string GetValidTempName(DBTable table, string columnName)
        {
            string tempName;

            int nameSuffix = 0;

            bool hasName = false;

            do
            {
                nameSuffix++;
                tempName = string.Format("{0}_temp{1}", columnName, nameSuffix );
                hasName = false;

                foreach (DBColumn col in table.Columns.Values)
                {
                    if (col.Name == tempName)
                    {
                        hasName = true;
                        break;
                    }
                }

            } while (hasName);

            return tempName;
        }
    }
}
