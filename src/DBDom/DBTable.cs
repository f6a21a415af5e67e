/*
 * Models one table of a database instance: its owner, name, ID, row count, primary key, and
 * string-keyed dictionaries of columns and indexes, serialized through data contract attributes on
 * its properties. A table's identity is its owner-qualified bracketed name together with the
 * database name, server name and instance name reached through Database; ==, Equals and
 * GetHashCode rely on it. ClearIssues extends the base element's reset to the columns.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DatabaseAssessmentTool.DBDom
{
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/AppDom")]
	public class DBTable : DBElement
	{
		/// <summary>
		/// A new table's owner until one is set; ToString always includes it.
		/// </summary>
		public const string DefaultOwner = "dbo";

		string _owner = DefaultOwner;
		[DataMember]
		public string Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}
		
		string _tableName;
		long _tableID;
		DBDatabaseInstance _parent;

		/// <summary>
		/// Both dictionaries are created once and exposed only through get-only properties, so
		/// callers fill them in place rather than replacing them.
		/// </summary>
		[NonSerialized()]
		private Dictionary<string, DBColumn> _columns = new Dictionary<string, DBColumn>();
		[NonSerialized()]
		private Dictionary<string, DBIndex> _indexes = new Dictionary<string, DBIndex>();
		[DataMember(IsRequired=false)]
		public string Name
		{
			get
			{
				return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}
		[DataMember(IsRequired = false)]
		public long ID
		{
			get
			{
				return _tableID;
			}
			set
			{
				_tableID = value;
			}
		}
		/// <summary>
		/// Back reference to the owning database, left out of XML serialization. == reads it and
		/// its Server, so both must be set before two non-null tables are compared.
		/// </summary>
		[XmlIgnore()]
		internal DBDatabaseInstance Database
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}
		[DataMember(IsRequired = false)]
		public Dictionary<string, DBColumn> Columns
		{
			get
			{
				return _columns;
			}
		}
		[DataMember(IsRequired = false)]
		public Dictionary<string, DBIndex> Indexes
		{
			get
			{
				return _indexes;
			}
		}
		long _rowCount;
		[DataMember(IsRequired = false)]
		public long RowCount
		{
			get { return _rowCount;	}
			set	{ _rowCount = value; }
		}

		DBPrimaryKeyReference _primaryKey = null;
		[DataMember(IsRequired = false)]
		public DBPrimaryKeyReference PrimaryKey
		{
			get
			{
				return _primaryKey;
			}
			set
			{
				_primaryKey = value;
			}
		}
		/// <summary>
		/// Resets this table's own issues through the base class, then each column's; indexes and
		/// the primary key are not visited.
		/// </summary>
		public override void ClearIssues()
		{
			base.ClearIssues();
			foreach (DBColumn column in _columns.Values)
			{
				column.ClearIssues();
			}
		}
        /// <summary>
        /// Owner "dbo" and name "Orders" give "[dbo].[Orders]"; a null name leaves the second
        /// brackets empty.
        /// </summary>
        public override string ToString()
        {
            return String.Format("[{0}].[{1}]", _owner, _tableName);
        }
        /// <summary>
        /// Owner and name must match as in ToString, and so must the database name, server name and
        /// instance name, so same-named tables in different databases differ. Two nulls are equal.
        /// </summary>
        public static bool operator ==(DBTable a, DBTable b)
        {
            bool a_null = (object)a == null, b_null = (object)b == null;
            if (a_null || b_null)
                return a_null == b_null;
            else
                return a.ToString() == b.ToString() &&
                    a.Database.Name == b.Database.Name &&
                    a.Database.Server.ServerName == b.Database.Server.ServerName &&
                    a.Database.Server.InstanceName == b.Database.Server.InstanceName;
        }

        public static bool operator !=(DBTable a, DBTable b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // The cast throws InvalidCastException for an object of another type; null casts to
            // null and compares unequal to this.
            return ((DBTable)obj == this);
        }
        public override int GetHashCode()
        {
            // Uses only the owner-qualified name, so equal tables hash alike, while same-named
            // tables in different databases share a hash.
            return this.ToString().GetHashCode();
        }
	}
}
