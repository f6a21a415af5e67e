/*
 * Models key references in three layers: DBReference points at a column, DBKeyReference adds the
 * key's name and ID, and DBPrimaryKeyReference adds a clustered flag. For foreign keys, Load gives
 * Name as "table.column".
 */
using DatabaseAssessmentTool.Issues;

namespace DatabaseAssessmentTool.DBDom
{
    public class DBReference
    {
        /// <summary>
        /// Null until the referenced column is found.
        /// </summary>
        private DBColumn _column;

        public DBColumn Column
        {
            get { return _column; }
            set { _column = value; }
        }
    }

    public class DBKeyReference : DBReference
    {
        private string _name;
        private long _id;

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
    }

    public class DBPrimaryKeyReference : DBKeyReference
    {
        private bool _isClustered;

        public bool IsClustered
        {
            get { return _isClustered; }
            set { _isClustered = value; }
        }
    }

}
