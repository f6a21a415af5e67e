/*
 * Turns a column flagged as holding enumeration-like text into a lookup table. Decide runs a
 * wizard that gathers the new table name and the list of values. AddScript then writes SQL that
 * builds and fills that table, gives the column's rows a key into it, and moves the old column
 * aside. Decide must succeed first, since AddScript reads the _tableName, _dataType and _values it
 * stores. The edit-list step is kept in a field so that a suggestion picked later in the wizard
 * can seed it through selectEnumeration_StepFinished and MakeSuggestedList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Wizard;
using DatabaseAssessmentTool.SqlScript;

using DatabaseAssessmentTool.Tests;

namespace DatabaseAssessmentTool.Fixes
{
    public class EnumConversionFix : FixBase
    {
        /// <summary>
        /// Describes how the fixed is applied
        /// </summary>
        public override string FixDescription
        {
            get
            {
                return "1.  Create a new table to hold the enumeration values.\r\n2. Place all the known values into the table.\r\n3. Create a new column to hold the enumeration table key.\r\n4. Fill the new column with the appropriate key values.";
            }
        }

        /// <summary>
        /// Hold the new lookup table name
        /// </summary>
        private string _tableName;
              
        /// <summary>
        /// Hold the final data type for the lookup table values
        /// </summary>
        private DBColumnType _dataType;

        /// <summary>
        /// Wizard step used to edit the lookup values
        /// </summary>
        private EditList _editList;

        /// <summary>
        /// Maintain a list of items for lookup data
        /// </summary>
        private List<EditList.ListItem> _values = new List<EditList.ListItem>();

        /// <summary>
        /// Run the wizard to collect the lookup table name and values
        /// </summary>
        /// <returns></returns>
        protected override bool Decide()
        {
            WizardForm form = new WizardForm();
            EnumTypeIssue issue = (EnumTypeIssue)this.IssueSource;

            form.Text = "Enumeration Creation Wizard";

            // With two or more suggestions the user picks one first. The edit list stays empty and
            // _dataType unset until that step's StepFinished handler fills them.
            if (issue.Suggestions.Count > 1)
            {
                SelectFromList selectEnumeration = new SelectFromList();
                selectEnumeration.Text = "Choose the appropriate enumeration";
                selectEnumeration.SummaryFormat = "Type chosen: {0}";
                selectEnumeration.StepFinished+=new EventHandler(selectEnumeration_StepFinished);
                selectEnumeration.List.DisplayMember = "FriendlyName";
                foreach (EnumTypesTest.EnumerationSuggestion suggestion in issue.Suggestions)
                    selectEnumeration.List.Items.Add(suggestion.Name);
                form.Steps.Add(selectEnumeration);
            }

            CreateName step = new CreateName();
            step.Text = "Choose the new enumeration table name";
            step.SummaryFormat = "Table name: {0}";
            // The proposed table name defaults to the flagged column's own name.
            step.ChosenName = issue.Reference.Name;
            form.Steps.Add(step);

            _editList = new EditList();
            _editList.Text = "Edit the enumeration values";
            _editList.SummaryFormat = "Values: {0}";
            form.Steps.Add(_editList);

            // With no suggestion, the values come from the column's sampled data. Each sample key
            // is trimmed, blank ones are dropped, and the lookup type copies the column's own
            // type.
            if (issue.Suggestions.Count == 0)
            {
                _dataType = issue.Reference.DataType;
                foreach (string key in issue.Reference.SampleValues.Keys)
                {
                    string trimmed = key.Trim();
                    if (!string.IsNullOrEmpty(trimmed))
                        _editList.AddItem(trimmed);
                }                    
            }
            else if(issue.Suggestions.Count == 1)
            {
                // A single suggestion is applied at once, with no selection step.
                _dataType = issue.Suggestions[0].DBType;
                this.MakeSuggestedList(issue.Suggestions[0]);
            }

            // On cancel nothing is stored and false is returned, so _tableName and _values stay
            // unset.
            if (form.ShowDialog() == DialogResult.OK)
            {
                _tableName = step.ChosenName;
                foreach (EditList.ListItem item in _editList.Items)
                {
                    _values.Add(item);
                    // Widens the lookup value type so that every kept value fits. For example, a
                    // size of 10 and a value "Pending Review" (14 characters) give SetSize(14).
                    if (item.Current.Length > _dataType.Size)
                        _dataType = _dataType.SetSize(item.Current.Length);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// User picked an enumeration type, fill the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectEnumeration_StepFinished(object sender, EventArgs e)
        {
            SelectFromList list = (SelectFromList)sender;
            EnumTypeIssue issue = (EnumTypeIssue)this.IssueSource;

            // Maps the chosen display text back to a suggestion by name. If two suggestions share
            // a name, the first one in the list wins.
            foreach(EnumTypesTest.EnumerationSuggestion suggestion in issue.Suggestions)
                if (suggestion.Name == (string)list.List.SelectedItem)
                {
                    _dataType = suggestion.DBType;
                    MakeSuggestedList(suggestion);                    
                    break;
                }
        }

        /// <summary>
        /// Construct an initial enumeration list from a suggestion
        /// </summary>
        /// <param name="suggestion"></param>
        private void MakeSuggestedList(EnumTypesTest.EnumerationSuggestion suggestion)
        {
            // LookupValues is a '|'-separated list, and each entry is trimmed and cut at its first
            // '('. For example, "Open(1)|Closed(2)" seeds "Open" and "Closed".
            string[] arr = suggestion.LookupValues.Split('|');
            foreach(string item in arr)
            {
                string key = item.Trim();
                int openParen = key.IndexOf('(');
                if (openParen > -1)
                    key = key.Substring(0, openParen);
                if (!string.IsNullOrEmpty(item.Trim()))
                    _editList.AddItem(key);
            }
        }

        /// <summary>
        /// Construct the lookup table creation script and updating scripts
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddScript(SqlScriptWriter writer)
        {
            EnumTypeIssue issue = (EnumTypeIssue)this.IssueSource;

            // The names are derived from the chosen table name. For "OrderStatus" this gives the
            // key column OrderStatusID, the constraint PK_OrderStatus and, on an owning table
            // Orders, FK_Orders_OrderStatus. The values always go in a column named Code.
            string idType = "int";
            string cleanKeyName = _tableName + "ID";
            string cleanColumnName = "Code";

            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("-- Enumeration Conversion Fix {0}", issue.Reference);
            writer.Actions.Append(Environment.NewLine);
            //create new table
            writer.Actions.AppendFormat("\tCREATE TABLE [{0}].[{1}] (", issue.Reference.Table.Owner, _tableName);
            // The key numbers itself from 1, so rows get keys without supplying them.
            writer.Actions.AppendFormat("[{0}] {1} NOT NULL IDENTITY (1, 1),", cleanKeyName, idType);
            writer.Actions.AppendFormat("[{0}] {1} NOT NULL ) ON [PRIMARY]", cleanColumnName, _dataType.GetTypeString());
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            //add pk
            writer.Actions.AppendFormat("\tALTER TABLE [{0}].[{1}] ADD CONSTRAINT PK_{1} PRIMARY KEY CLUSTERED ({2})", issue.Reference.Table.Owner, _tableName, cleanKeyName);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tWITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            //fill data
            foreach (EditList.ListItem item in _values)
            {
                // Rows are inserted in wizard order into the freshly created table, so the first
                // value gets key 1, the next key 2, and so on. Quotes are doubled so that a value
                // such as O'Brien stays inside its literal.
                writer.Actions.AppendFormat("\tINSERT INTO [{0}].[{1}] ([{2}]) VALUES ('{3}')",
                    issue.Reference.Table.Owner,
                    _tableName,
                    cleanColumnName,
                    EscapeSqlLiteral(item.Current));
                writer.Actions.Append(Environment.NewLine);
            }
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
            // The key column is added as NULL because existing rows have no key until the updates
            // below run.
            writer.Actions.AppendFormat("\tALTER TABLE {0} ADD [{1}] {2} NULL", issue.Reference.Table, cleanKeyName, idType);
            writer.Actions.Append(Environment.NewLine);
                //add fk contraint to section table
            writer.Actions.AppendFormat("\tALTER TABLE [{0}].[{1}] WITH CHECK ADD CONSTRAINT [FK_{1}_{2}] FOREIGN KEY([{3}]) REFERENCES [{0}].[{2}] ([{3}]) ON DELETE NO ACTION",
                issue.Reference.Table.Owner, issue.Reference.Table.Name,_tableName, cleanKeyName);
            // The foreign key is created WITH CHECK and then enabled, so the key column can only
            // hold keys present in the lookup table.
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.AppendFormat("\tALTER TABLE [{0}].[{1}] CHECK CONSTRAINT [FK_{1}_{2}]", issue.Reference.Table.Owner, issue.Reference.Table.Name, _tableName, cleanKeyName);
            writer.Actions.Append(Environment.NewLine);
            writer.Actions.Append("\tGO");
            writer.Actions.Append(Environment.NewLine);
           //update  map old value
            writer.Actions.AppendFormat("\tUPDATE {0} SET {1} = (SELECT {2} FROM [{7}].[{3}] WHERE [{3}].[{4}]=[{5}].[{6}])",
                issue.Reference.Table, cleanKeyName, cleanKeyName, _tableName, cleanColumnName, issue.Reference.Table.Name, issue.Reference.Name, issue.Reference.Table.Owner);
            writer.Actions.Append(Environment.NewLine);

            // The update above gives each row the key whose Code equals the row's old text. A row
            // whose text was renamed or removed in the wizard gets NULL from that subquery. This
            // block then re-points renamed values, using the same trimmed keys that were shown in
            // the wizard.
            if (issue.Suggestions.Count == 0)
            {
                foreach(string key in issue.Reference.SampleValues.Keys)
                {
                    CheckOldEnumerationItem(writer, key.Trim(), issue.Reference.Table, cleanKeyName, issue.Reference.Table.Owner, _tableName, cleanKeyName, cleanColumnName, issue.Reference);
                }
            }
            else if(issue.Suggestions.Count == 1)
            {
                string[] arr = issue.Suggestions[0].LookupValues.Split('|');
                foreach (string item in arr)
                {
                    // Without the part from '(' on, as MakeSuggestedList gave it to the wizard.
                    CheckOldEnumerationItem(writer, item.Trim().Split('(')[0], issue.Reference.Table, cleanKeyName, issue.Reference.Table.Owner, _tableName, cleanKeyName, cleanColumnName, issue.Reference);
                }
            }
            //rename old column
                writer.Actions.AppendFormat("\tEXEC sp_rename @objname='{0}', @newname='{1}', @objtype='COLUMN'",
                    issue.Reference, issue.Reference.Name + AppConfig.FixedColumnSuffix);
                // The old column is renamed only after every update, because those updates refer
                // to it by its original name. It is kept with the suffix until the cleanup section
                // drops it.
                writer.Actions.Append(Environment.NewLine);
               
                //cleanup

                writer.CleanUp.Append(Environment.NewLine);
                // Cleanup goes to a separate section of the writer, so the old data survives until
                // that part of the script is run.
                writer.CleanUp.AppendFormat("-- Enumeration Conversion Fix Cleanup {0}", issue.Reference);
                writer.CleanUp.Append(Environment.NewLine);
                writer.CleanUp.AppendFormat("\tALTER TABLE {0} DROP COLUMN [{1}]", issue.Reference.Table, issue.Reference.Name + AppConfig.FixedColumnSuffix);
                writer.CleanUp.Append(Environment.NewLine);
               
        }

        /// <summary>
        /// Add a SQL update statement for rename values
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="item">The text to find</param>
        /// <param name="updateTable">The updating table</param>
        /// <param name="updateColumn">The updating column</param>
        /// <param name="refOwner">The referenced owner</param>
        /// <param name="refTable">The referenced table</param>
        /// <param name="refColumn">The referenced column</param>
        /// <param name="refKey">The referenced key</param>
        /// <param name="oldCol">The old column</param>
        private void CheckOldEnumerationItem(SqlScriptWriter writer,string item, DBTable updateTable, string updateColumn, string refOwner, string refTable, string refColumn, string refKey, DBColumn oldCol)
        {

        // Blank sample keys or suggestion entries produce no statement.
        if (!string.IsNullOrEmpty(item))
         {
             EditList.ListItem found = null;
             foreach (EditList.ListItem replace in _values)
             {
                 // Only a value that was renamed in the wizard matches: its Original equals the
                 // old text but its Current differs. An unchanged value is already covered by the
                 // general update, and a removed one is absent from _values, so neither writes
                 // anything here.
                 if (replace.Original == item && replace.Current != item)
                 {
                     found = replace;
                     break;
                 }
             }

            if (found != null)
             {
                 // For example, "Actv" renamed to "Active" sets the key from the lookup row whose
                 // Code is 'Active' on every row whose old column holds 'Actv'.
                 writer.Actions.AppendFormat("\tUPDATE {0} SET {1} = (SELECT {2} FROM [{3}].[{4}] WHERE [{5}]='{6}') WHERE {7}='{8}'",
                     updateTable, updateColumn, refColumn, refOwner, refTable, refKey, EscapeSqlLiteral(found.Current),oldCol.Name,EscapeSqlLiteral(item));
                 writer.Actions.Append(Environment.NewLine);
             }
         }
        }

        /// <summary>
        /// Double the quotes of a value placed inside a SQL string literal
        /// </summary>
        /// <param name="value">The literal text</param>
        /// <returns>The escaped text</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // A null value stays null. Otherwise every single quote is doubled, so "it's" becomes
            // "it''s".
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
