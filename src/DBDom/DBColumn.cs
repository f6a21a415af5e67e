using System;
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom
{
    /// <summary>
    /// A column of a table, with its type, key reference and the sample values read from it.
    /// </summary>
    public class DBColumn : DBElement
    {
        private string _name;
        private long _id;
        private DBColumnType _dataType;
        private bool _isIdentity;
        private bool _isNullable;
        private DBTable _table;
        private DBKeyReference _foreignKey;
        private Dictionary<string, long> _sampleValues = new Dictionary<string, long>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public DBColumnType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public bool IsIdentity
        {
            get { return _isIdentity; }
            set { _isIdentity = value; }
        }

        public bool IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; }
        }

        public DBTable Table
        {
            get { return _table; }
            set { _table = value; }
        }

        /// <summary>
        /// Null when the column is not the source of a foreign key.
        /// </summary>
        public DBKeyReference ForeignKey
        {
            get { return _foreignKey; }
            set { _foreignKey = value; }
        }

        /// <summary>
        /// Each sampled value with the number of rows that hold it.
        /// </summary>
        public Dictionary<string, long> SampleValues
        {
            get { return _sampleValues; }
        }

        /// <summary>
        /// For example "[dbo].[Orders].[CustomerID]".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}.[{1}]", _table, _name);
        }
    }
}
