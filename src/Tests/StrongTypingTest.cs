using System;
using System.Collections.Generic;
using System.Globalization;

using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Tests
{
    /// <summary>
    /// Finds string columns whose sample values all fit a stronger type.
    /// </summary>
    public class StrongTypingTest : TestBase
    {
        public override string Name
        {
            get { return "Check for loosely typed columns"; }
        }

        public override void RunTest()
        {
            foreach (DBTable table in DatabaseInstance.Tables.Values)
            {
                foreach (DBColumn column in table.Columns.Values)
                {
                    if (column.DataType.IsStringType && column.SampleValues.Count > 0 && !column.Name.EndsWith(AppConfig.FixedColumnSuffix))
                    {
                        List<StrongTypeSuggestion> suggestions = GetSuggestions(column);
                        if (suggestions.Count > 0)
                        {
                            List<string> names = new List<string>();
                            foreach (StrongTypeSuggestion suggestion in suggestions)
                                names.Add(suggestion.DBType.FriendlyName);
                            // Example for three types A, B, C: "A, B or C".
                            string typeList = names[names.Count - 1];
                            if (names.Count > 1)
                                typeList = string.Join(", ", names.GetRange(0, names.Count - 1).ToArray()) + " or " + typeList;

                            StrongTypeIssue issue = new StrongTypeIssue(column, string.Format("Column data appears to be of type {0}.", typeList), IssueBase.IssueSeverity.Intermediate,
                                "Storing data as its proper type keeps database integrity and makes the data smaller and faster to compare.");
                            issue.Suggestions = suggestions;
                            issue.Fix = new StrongTypeConversionFix();
                            column.Issues.Add(issue);
                            ReportIssue(issue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every type that all non-blank samples fit, in the order Boolean, whole number, decimal
        /// number, date, Guid. All-blank samples give no suggestion.
        /// </summary>
        private List<StrongTypeSuggestion> GetSuggestions(DBColumn column)
        {
            List<StrongTypeSuggestion> suggestions = new List<StrongTypeSuggestion>();
            // The yes/no words: the configured true values and the false words.
            string[] booleanValues = (AppConfig.BooleanValues + "|0|n|no|f|false").Split('|');
            bool hasValue = false, isBoolean = true, isInteger = true, isDecimal = true, isDate = true, isGuid = true;
            // Widened value by value, so it ends as the narrowest integer kind holding them all.
            DBColumnType integerType = DBColumnType.GetType(DBColumnType.DBTypeName.SignedInteger8);

            foreach (string sample in column.SampleValues.Keys)
            {
                string value = sample.Trim();
                if (string.IsNullOrEmpty(value))
                    continue;
                hasValue = true;

                if (isBoolean && Array.Find(booleanValues, t => string.Equals(t, value, StringComparison.OrdinalIgnoreCase)) == null)
                    isBoolean = false;

                long whole;
                if (isInteger && long.TryParse(value, out whole))
                    integerType = integerType.AdjustSize(value);
                else
                    isInteger = false;

                decimal number;
                bool isNumber = decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                isDecimal = isDecimal && isNumber;

                // Numbers such as "1.5" also parse as dates, so a number never counts as a date.
                DateTime date;
                isDate = isDate && !isNumber && DateTime.TryParse(value, out date);

                Guid guid;
                isGuid = isGuid && Guid.TryParse(value, out guid);
            }

            if (hasValue)
            {
                if (isBoolean)
                    suggestions.Add(new StrongTypeSuggestion(DBColumnType.GetType(DBColumnType.DBTypeName.Boolean)));
                if (isInteger)
                    suggestions.Add(new StrongTypeSuggestion(integerType));
                // Decimal is only suggested when some value is not a whole number.
                else if (isDecimal)
                    suggestions.Add(new StrongTypeSuggestion(DBColumnType.GetType(DBColumnType.DBTypeName.Double)));
                if (isDate)
                    suggestions.Add(new StrongTypeSuggestion(DBColumnType.GetType(DBColumnType.DBTypeName.DateTime)));
                if (isGuid)
                    suggestions.Add(new StrongTypeSuggestion(DBColumnType.GetType(DBColumnType.DBTypeName.Guid)));
            }
            return suggestions;
        }

        /// <summary>
        /// One type that a column's data fits.
        /// </summary>
        public class StrongTypeSuggestion
        {
            private DBColumnType _dbType;

            /// <summary>
            /// The suggested data base type.
            /// </summary>
            public DBColumnType DBType
            {
                get { return _dbType; }
                set { _dbType = value; }
            }

            public StrongTypeSuggestion(DBColumnType dbType)
            {
                _dbType = dbType;
            }
        }
    }
}
