using System;

namespace DatabaseAssessmentTool.Exceptions
{
    /// <summary>
    /// A foreign key whose target column is not among the loaded tables.
    /// </summary>
    public class InvalidForeignKeyReferenceException : Exception
    {
        public InvalidForeignKeyReferenceException(string column, string foreignKey)
            : base(String.Format("The foreign key {1} of column {0} does not reference a loaded column.", column, foreignKey))
        {
        }
    }
}
