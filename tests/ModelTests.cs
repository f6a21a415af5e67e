/*
 * Exercises the in-memory database model without a server. Catalog builds a DataSet with the same
 * tables and columns as the scanner's catalog results; facts add rows by hand and
 * DBDatabaseInstance.Load turns them into tables, keys, foreign keys, indexes and sample counts.
 * Other facts build the model directly to check ClearIssues. DBColumnType's factory methods are
 * called to check type naming, equality, widening and Unicode conversion. The connection string is
 * checked as its properties are set one at a time.
 */
using System;
using System.Data;
using System.Linq;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Exceptions;
using DatabaseAssessmentTool.Issues;
using Xunit;
using T = DatabaseAssessmentTool.DBDom.DBColumnType.DBTypeName;

namespace DatabaseAssessmentTool.UnitTests
{
    /// <summary>
    /// Each fact builds its own data set or model, so the facts share no state.
    /// </summary>
    public class ModelTests
    {
        /// <summary>
        /// Adds an empty table to the set and returns it. A column spec is a name, optionally
        /// followed by a colon: "TableID:int" gives an int column named TableID, and "Owner" gives
        /// a string column. Any text after the colon is ignored, so the colon alone decides the
        /// type.
        /// </summary>
        static DataTable Table(DataSet set, string name, params string[] columns)
        {
            DataTable table = set.Tables.Add(name);
            foreach (string column in columns)
            {
                // "Name:int" gives a typed column, so that Select("TableID=1") compares numbers.
                table.Columns.Add(column.Split(':')[0], column.Contains(":") ? typeof(int) : typeof(string));
            }
            return table;
        }

        /// <summary>
        /// The data set as ScanController fills it, with the catalog query columns that Load reads.
        /// </summary>
        static DataSet Catalog()
        {
            DataSet set = new DataSet();
            // The column order here fixes the order of values in the Rows.Add calls below.
            Table(set, "tables", "TableName", "TableID:int", "Owner", "PKName", "PKID:int", "rows:int", "IsClustered:int", "colid:int");
            // A columns row ends with the foreign key, written as Table.Column, and the id of the
            // referenced table.
            Table(set, "columns", "Name", "Type", "TableID:int", "ColumnID:int", "Size:int", "Scale:int",
                "IsNullable:int", "IsIdentity:int", "ForeignKey", "FKTable:int");
            Table(set, "indexes", "TableID:int", "IsUnique:int", "IsClustered:int", "IndexName", "IndexID:int");
            Table(set, "indexColumns", "TableID:int", "IndexID:int", "ColumnName");
            return set;
        }

        /// <summary>
        /// Short name for DBNull, used for catalog cells that carry no value.
        /// </summary>
        static readonly object Null = DBNull.Value;

        [Fact]
        public void LoadBuildsTablesKeysForwardForeignKeysIndexesAndSamples()
        {
            DataSet set = Catalog();
            // Lines has a two-column key, so the catalog gives it two rows; the first names LineNo.
            set.Tables["tables"].Rows.Add("Lines", 1, "dbo", "PK_Lines", 10, 42, 1, 2);
            set.Tables["tables"].Rows.Add("Lines", 1, "dbo", "PK_Lines", 10, 42, 1, 1);
            set.Tables["tables"].Rows.Add("Orders", 2, "dbo", Null, Null, Null, Null, Null);
            DataTable columns = set.Tables["columns"];
            // OrderID in Lines points at Orders.OrderID in table 2, which is loaded after Lines,
            // so a foreign key must resolve to a table that comes later in the catalog.
            columns.Rows.Add("OrderID", "int", 1, 1, 10, 0, 0, 0, "Orders.OrderID", 2);
            columns.Rows.Add("LineNo", "smallint", 1, 2, 5, 0, 0, 0, Null, Null);
            columns.Rows.Add("OrderID", "int", 2, 1, 10, 0, 0, 1, Null, Null);
            columns.Rows.Add("Status", "varchar", 2, 2, Null, Null, 1, 0, Null, Null);
            set.Tables["indexes"].Rows.Add(1, 1, 1, "PK_Lines", 1);
            set.Tables["indexColumns"].Rows.Add(1, 1, "LineNo");
            set.Tables["indexColumns"].Rows.Add(1, 1, "OrderID");
            // Sample counts for a column are found by the table name tableSampleData_ followed by
            // the column's full bracketed name.
            DataTable samples = Table(set, "tableSampleData_[dbo].[Orders].[Status]", "Value", "Count:int");
            samples.Rows.Add("Open", 5);
            samples.Rows.Add(Null, 3);
            samples.Rows.Add("Closed", 2);

            DBDatabaseInstance db = new DBDatabaseInstance();
            db.Load(set);

            // Lines appears only once although the catalog has two rows for it.
            Assert.Equal(new[] { "Lines", "Orders" }, db.Tables.Keys);
            DBTable lines = db.Tables["Lines"], orders = db.Tables["Orders"];
            Assert.Same(lines.Columns["LineNo"], lines.PrimaryKey.Column);
            Assert.True(lines.PrimaryKey.IsClustered);
            Assert.Equal(42, lines.RowCount);
            Assert.Same(orders.Columns["OrderID"], lines.Columns["OrderID"].ForeignKey.Column);
            Assert.True(orders.Columns["OrderID"].IsIdentity);
            DBIndex index = lines.Indexes["PK_Lines"];
            Assert.True(index.IsUnique && index.IsClustered);
            // The index lists its columns in catalog order.
            Assert.Equal(new[] { lines.Columns["LineNo"], lines.Columns["OrderID"] }, index.Columns.Values);
            // Null catalog values read as 0 or false; a null sample value is left out.
            Assert.Null(orders.PrimaryKey);
            Assert.Equal(0, orders.RowCount);
            Assert.Equal(0, orders.Columns["Status"].DataType.Size);
            Assert.Equal(new[] { "Open", "Closed" }, orders.Columns["Status"].SampleValues.Keys);
            Assert.Equal(5, orders.Columns["Status"].SampleValues["Open"]);
        }

        [Fact]
        public void LoadThrowsForAForeignKeyToATableNotLoaded()
        {
            DataSet set = Catalog();
            // ItemID points at table id 9, which no row defines, so Load must throw rather than
            // leave the key unresolved.
            set.Tables["tables"].Rows.Add("Lines", 1, "dbo", Null, Null, 0, 0, Null);
            set.Tables["columns"].Rows.Add("ItemID", "int", 1, 1, 10, 0, 0, 0, "Items.ItemID", 9);

            Assert.Throws<InvalidForeignKeyReferenceException>(() => new DBDatabaseInstance().Load(set));
        }

        [Fact]
        public void ClearIssuesKeepsOnlyTheParseIssuesOfProcedures()
        {
            DBDatabaseInstance db = new DBDatabaseInstance();
            // The model is linked by hand into the database's dictionaries, so ClearIssues can
            // reach the table, the column and the procedure.
            DBTable table = new DBTable { Database = db, Name = "Orders" };
            DBColumn column = new DBColumn { Name = "Status", Table = table };
            table.Columns.Add(column.Name, column);
            db.Tables.Add(table.Name, table);
            DBStoredProcedure sproc = new DBStoredProcedure { Name = "GetOrders" };
            db.StoredProcedures.Add(sproc.Name, sproc);
            var minor = IssueBase.IssueSeverity.Minor;
            SprocParseIssue parse = new SprocParseIssue(sproc, "parse", "", minor);
            // Other issues on both sides of the kept one, as the list is walked while removing.
            sproc.Issues.Add(new ParameterTypeIssue(null, sproc, "type", minor, ""));
            sproc.Issues.Add(parse);
            sproc.Issues.Add(new ParameterTypeIssue(null, sproc, "type", minor, ""));
            table.Issues.Add(new TableDefinitionIssue(table, "table", minor, ""));
            column.Issues.Add(new ColumnDefinitionIssue(column, "column", minor, ""));
            db.Issues.Add(new TableDefinitionIssue(table, "db", minor, ""));

            // ClearIssues empties the database, table and column lists, and drops every procedure
            // issue except the SprocParseIssue.
            db.ClearIssues();

            Assert.Equal(new IssueBase[] { parse }, sproc.Issues);
            Assert.Empty(table.Issues);
            Assert.Empty(column.Issues);
            Assert.Empty(db.Issues);
        }

        [Fact]
        public void TypeNamesMapToKindsAndBack()
        {
            // GetType matches SQL names regardless of case, so "NVarChar" is a known kind. A name
            // it does not know becomes a User type that keeps the given name.
            DBColumnType known = DBColumnType.GetType("NVarChar", 20, 0);
            DBColumnType user = DBColumnType.GetType("PhoneNumber", 12, 0);

            Assert.Equal(T.VariableUnicodeString, known.TypeName);
            Assert.Equal("nvarchar(20)", known.GetTypeString());
            Assert.Equal(T.User, user.TypeName);
            Assert.Equal("PhoneNumber", user.UserTypeName);
            Assert.Equal("PhoneNumber", user.GetTypeString());
            // Non-string kinds print no size.
            Assert.Equal("decimal", DBColumnType.GetType("decimal", 18, 2).GetTypeString());
            // UnsignedInteger16 has no SQL name, so asking for one throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => DBColumnType.GetType(T.UnsignedInteger16).DatabaseTypeName);
        }

        [Fact]
        public void TypesAreEqualWhenTheirTypeStringsAre()
        {
            DBColumnType none = null;

            // Equality compares type strings. Decimal prints no size, so decimal(18,2) equals
            // decimal(10,0), while varchar(10) and varchar(20) differ. Null may stand on either
            // side without throwing.
            Assert.True(DBColumnType.GetType("decimal", 18, 2) == DBColumnType.GetType("decimal", 10, 0));
            Assert.True(DBColumnType.GetType("varchar", 10, 0) != DBColumnType.GetType("varchar", 20, 0));
            Assert.True(none == null);
            Assert.False(DBColumnType.GetType("int", 4, 0) == none);
        }

        [Fact]
        public void AdjustSizeWidensANumericTypeOnlyAsFarAsTheValueNeeds()
        {
            DBColumnType tiny = DBColumnType.GetType(T.SignedInteger8);
            DBColumnType text = DBColumnType.GetType("varchar", 10, 0);

            // AdjustSize returns the same object when the value fits. 100 fits a signed 8-bit
            // integer, but 200 does not, so that type widens one step to 16 bits. 40000 needs 32
            // bits, 3000000000 needs 64, and 1E+20 exceeds 64 bits and becomes Double.
            Assert.Same(tiny, tiny.AdjustSize("100"));
            Assert.Equal(T.SignedInteger16, tiny.AdjustSize("200").TypeName);
            Assert.Equal(T.SignedInteger32, DBColumnType.GetType(T.SignedInteger16).AdjustSize("40000").TypeName);
            Assert.Equal(T.SignedInteger64, DBColumnType.GetType(T.SignedInteger32).AdjustSize("3000000000").TypeName);
            Assert.Equal(T.Double, DBColumnType.GetType(T.SignedInteger64).AdjustSize("1E+20").TypeName);
            // A string type ignores the value and stays as it is.
            Assert.Same(text, text.AdjustSize("99999"));
            // A negative value moves an unsigned 8-bit type to the signed 8-bit kind.
            Assert.Equal(T.SignedInteger8, DBColumnType.GetType(T.UnsignedInteger8).AdjustSize("-5").TypeName);
            // A byte widens to a signed kind that has a SQL name.
            Assert.Equal("smallint", DBColumnType.GetType("byte", 1, 0).AdjustSize("300").ToString());
            // 70000 is beyond smallint's limit of 32767, so the byte widens straight to int.
            Assert.Equal("int", DBColumnType.GetType("byte", 1, 0).AdjustSize("70000").ToString());
        }

        [Fact]
        public void SetSizeAndUnicodeConversionKeepTheRestOfTheType()
        {
            DBColumnType type = DBColumnType.GetType("varchar", 10, 2);
            // SetSize returns a new type with the new size; the kind, the scale and the original
            // object are left unchanged.
            DBColumnType wider = type.SetSize(14);

            Assert.Equal(T.VariableString, wider.TypeName);
            Assert.Equal(14, wider.Size);
            Assert.Equal(2, wider.Scale);
            Assert.Equal(10, type.Size);
            // Conversion maps char to nchar, text to ntext and varchar to nvarchar, keeping the
            // size as given.
            Assert.Equal("nchar(5)", DBColumnType.GetType("char", 5, 0).GetAsUnicodeString().GetTypeString());
            Assert.Equal("ntext(16)", DBColumnType.GetType("text", 16, 0).GetAsUnicodeString().GetTypeString());
            Assert.Equal("nvarchar(10)", type.GetAsUnicodeString().GetTypeString());
        }

        [Fact]
        public void ConnectionStringFollowsTheLoginKindAndLeavesOutUnsetParts()
        {
            DBDatabaseInstance db = new DBDatabaseInstance();
            db.IsIntegratedSecurity = true;
            // With only integrated security set, no server or catalog part is written.
            Assert.Equal("Integrated Security=True", db.ConnectionString);

            db.Server = new DBServer("srv");
            db.Name = "Shop";
            Assert.Equal("Data Source=srv;Initial Catalog=Shop;Integrated Security=True", db.ConnectionString);

            db.IsIntegratedSecurity = false;
            db.UserName = "u";
            db.Password = "p";
            // A SQL login puts the user ID and password in place of Integrated Security.
            Assert.Equal("Data Source=srv;Initial Catalog=Shop;User ID=u; Password=p;", db.ConnectionString);
        }
    }
}
