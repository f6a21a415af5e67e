/*
 * Describes one table index: its name, numeric id, whether it is unique or clustered, the columns
 * it covers and its owning table. Every member is a plain get/set property except Columns, which
 * exposes a dictionary created with the object and never replaced.
 */
using System.Collections.Generic;

namespace DatabaseAssessmentTool.DBDom
{
    public class DBIndex:DBElement
    {
        private string _name;
        private long _id;
        private bool _isUnique;
        private bool _isClustered;

        /// <summary>
        /// Callers fill this dictionary in place through Columns; the meaning of its string key is
        /// set by whoever adds the entries.
        /// </summary>
        private Dictionary<string, DBColumn> _columns = new Dictionary<string, DBColumn>();

        private DBTable _table;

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

        public bool IsUnique
        {
            get { return _isUnique; }
            set { _isUnique = value; }
        }

        public bool IsClustered
        {
            get { return _isClustered; }
            set { _isClustered = value; }
        }

        public Dictionary<string, DBColumn> Columns
        {
            get { return _columns; }
        }

        public DBTable Table
        {
            get { return _table; }
            set { _table = value; }
        }

    }
}
