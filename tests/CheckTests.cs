/*
 * Unit tests that run each assessment check against a database model built by hand, then assert
 * which elements receive issues and with what severity, fix type and description. Build.Table and
 * Build.Column add tables and columns, each sample counted once, to a shared DBDatabaseInstance.
 * Before calling Run, the tests wire up foreign keys, primary keys, indexes or procedure text. Run
 * points the check at that database and collects every issue it raises. It then confirms these are
 * exactly the issues left on tables, columns and stored procedures, so each test can inspect the
 * elements directly.
 */
using System.Collections.Generic;
using System.Linq;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Fixes;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Tests;
using Xunit;
using static DatabaseAssessmentTool.UnitTests.Build;

namespace DatabaseAssessmentTool.UnitTests
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so _db starts empty in each test and table
    /// names can repeat across tests.
    /// </summary>
    public class CheckTests
    {
        readonly DBDatabaseInstance _db = new DBDatabaseInstance { Server = new DBServer("srv"), Name = "Shop" };

        /// <summary>
        /// Adds an empty table to _db; columns are added afterwards with Build.Column.
        /// </summary>
        DBTable Table(string name)
        {
            return Build.Table(_db, name);
        }

        /// <summary>
        /// Makes target the foreign key of column; a null target gives a key that resolves to no
        /// column, which the foreign key test uses for an unresolved reference.
        /// </summary>
        static void Key(DBColumn column, DBColumn target)
        {
            column.ForeignKey = new DBKeyReference { Column = target };
        }

        /// <summary>
        /// Runs the check: the issues it reports carry its database and are those left on the elements.
        /// </summary>
        void Run(TestBase check)
        {
            List<IssueBase> found = new List<IssueBase>();
            check.DatabaseInstance = _db;
            // Issues are collected from the event rather than read back. The second assertion
            // therefore catches a check that raises an issue without storing it on an element, or
            // stores one without raising it.
            check.IssueFound += found.Add;
            check.RunTest();
            Assert.All(found, i => Assert.Same(_db, i.Database));
            List<IssueBase> stored = _db.Tables.Values.SelectMany(t => t.Issues.Concat(t.Columns.Values.SelectMany(c => c.Issues)))
                .Concat(_db.StoredProcedures.Values.SelectMany(p => p.Issues)).ToList();
            // Sorting both lists by hash code only makes the comparison independent of the order
            // in which the check visited elements.
            Assert.Equal(stored.OrderBy(i => i.GetHashCode()), found.OrderBy(i => i.GetHashCode()));
        }

        [Fact]
        public void PrimaryKeyIsRequiredAndShouldBeAClusteredIdentity()
        {
            // NoKey has no primary key at all; the loop gives the other three an ID key that
            // breaks one rule each, or none for Good.
            Table("NoKey");
            foreach (string name in new[] { "NotIdentity", "NotClustered", "Good" })
            {
                DBTable table = Table(name);
                // Only NotClustered gets a nonclustered key and only NotIdentity a non-identity
                // column.
                table.PrimaryKey = new DBPrimaryKeyReference { IsClustered = name != "NotClustered", Column = Column(table, "ID") };
                table.PrimaryKey.Column.IsIdentity = name != "NotIdentity";
            }

            Run(new TablePrimaryKeyTests());

            IssueBase none = Assert.Single(_db.Tables["NoKey"].Issues);
            Assert.Equal(IssueBase.IssueSeverity.Critical, none.Severity);
            Assert.IsType<AddPrimaryKeyFix>(none.Fix);
            // A non-identity key gets its own fix, while a nonclustered key gets one that only
            // describes the change.
            Assert.IsType<PrimaryKeyIdentityFix>(Assert.Single(_db.Tables["NotIdentity"].Issues).Fix);
            Assert.IsType<DescriptionOnlyFix>(Assert.Single(_db.Tables["NotClustered"].Issues).Fix);
            Assert.Empty(_db.Tables["Good"].Issues);
        }

        [Fact]
        public void ForeignKeysShouldMatchTheirTargetTypeAndBeIndexed()
        {
            DBTable parent = Table("Parent"), child = Table("Child");
            DBColumn id = Column(parent, "ID");
            // ParentID has no index, ParentCode is indexed but varchar against the int ID, and
            // OtherID is indexed and matching.
            DBColumn unindexed = Column(child, "ParentID"), mismatched = Column(child, "ParentCode", "varchar"), indexed = Column(child, "OtherID");
            // RemoteID gets a key with no target and ParentID_Old is unindexed, yet neither may be
            // reported.
            DBColumn unresolved = Column(child, "RemoteID"), old = Column(child, "ParentID_Old");
            foreach (DBColumn column in new[] { unindexed, mismatched, indexed, old })
                Key(column, id);
            Key(unresolved, null);
            // IX covers ParentCode and OtherID but not ParentID.
            DBIndex index = new DBIndex { Name = "IX" };
            index.Columns.Add("ParentCode", mismatched);
            index.Columns.Add("OtherID", indexed);
            child.Indexes.Add(index.Name, index);

            Run(new ForeignKeyTest());

            IssueBase missing = Assert.Single(unindexed.Issues);
            Assert.IsType<AddIndexFix>(missing.Fix);
            Assert.Equal(IssueBase.IssueSeverity.Intermediate, missing.Severity);
            // ParentCode is indexed, so its only issue is the type mismatch.
            IssueBase type = Assert.Single(mismatched.Issues);
            Assert.Equal(IssueBase.IssueSeverity.Critical, type.Severity);
            Assert.IsType<DescriptionOnlyFix>(type.Fix);
            Assert.Empty(indexed.Issues.Concat(unresolved.Issues).Concat(old.Issues));
        }

        [Fact]
        public void ForeignKeyLoopsAreReportedOnEveryStartTable()
        {
            // Every table gets an int ID column to serve as a key target.
            foreach (string name in new[] { "A", "B", "Self", "Outside", "C1", "C2", "C3" })
                Build.Table(_db, name, "ID:int");
            // From a table to another: two tables, a table to itself, a table only pointing in, three tables.
            foreach (string link in new[] { "A>B", "B>A", "Self>Self", "Outside>A", "C1>C2", "C2>C3", "C3>C1" })
            {
                string[] ends = link.Split('>');
                // For "C1>C2" this adds column C2ID to C1, keyed to C2.ID.
                Key(Column(_db.Tables[ends[0]], ends[1] + "ID"), _db.Tables[ends[1]].Columns["ID"]);
            }

            Run(new ForeignKeyLoopTest());

            // Each table in a loop gets one issue that starts at itself and ends at the table
            // whose key leads back to it: C1>C2>C3>C1 gives C1 an issue ending at C3. Outside only
            // points into a loop and gets none. The expected string lists tables in the order they
            // were added.
            Assert.Equal("A:A-B B:B-A Self:Self-Self Outside: C1:C1-C3 C2:C2-C1 C3:C3-C2", string.Join(" ", _db.Tables.Values.Select(t => t.Name + ":"
                + string.Join(",", t.Issues.Cast<ForeignKeyLoopIssue>().Select(i => i.StartTable.Name + "-" + i.EndTable.Name)))));
            // A one-table loop has its own wording.
            Assert.Equal("Table has a foreign key to itself.", _db.Tables["Self"].Issues[0].Description);
        }

        [Fact]
        public void BitAndDateColumnsAreNamedForTheirType()
        {
            DBTable table = Table("Orders");
            // Only Active and Created may be reported; IsPaid, ShippedOn and the int Count must
            // pass.
            DBColumn active = Column(table, "Active", "bit"), created = Column(table, "Created", "datetime");
            Column(table, "IsPaid", "bit");
            Column(table, "ShippedOn", "datetime");
            Column(table, "Count", "int");

            Run(new ColumnTypeNamingTest());

            Assert.Equal("Rename the column to IsActive", Assert.Single(active.Issues).Fix.FixDescription);
            Assert.Equal("Rename the column to CreatedDate", Assert.Single(created.Issues).Fix.FixDescription);
            // Summing over all columns proves the other three columns got nothing.
            Assert.Equal(2, table.Columns.Values.Sum(c => c.Issues.Count));
        }

        [Fact]
        public void StrongTypingSuggestsEveryTypeThatAllSamplesFit()
        {
            DBTable table = Table("Data");
            // Each entry is "Name=sample|sample": the part before '=' names a varchar column and
            // the rest splits on '|' into its samples.
            foreach (string column in new[] { "YesNo=Y|N", "Small=12|7|300", "Flag=0|1", "Price=1.5|2.25", "Day=2020-01-05|2021-03-04",
                "Key=3f2504e0-4f89-11d3-9a0c-0305e82c3301|a0eebc99-9c0b-4ef8-bb6d-6bb9bd380a11", "Mixed=apple|12", "Body=Note number 1|Note number 2", "Blank=|  ", "Small_Old=12" })
                Column(table, column.Split('=')[0], "varchar", column.Split('=')[1].Split('|'));
            // An int column already has a strong type, so its samples must bring no suggestion.
            Column(table, "Number", "int", "1", "2");

            Run(new StrongTypingTest());

            // Every type that all samples fit is suggested. Small gets only SignedInteger16, while
            // 0 and 1 fit both Boolean and SignedInteger8. Mixed, free text, blank samples and a
            // column ending in _Old get nothing.
            Assert.Equal("YesNo:Boolean Small:SignedInteger16 Flag:Boolean,SignedInteger8 Price:Double Day:DateTime Key:Guid Mixed: Body: Blank: Small_Old: Number:",
                string.Join(" ", table.Columns.Values.Select(c => c.Name + ":" + string.Join(",", c.Issues.Cast<StrongTypeIssue>()
                .SelectMany(i => i.Suggestions).Select(t => t.DBType.TypeName)))));
            // Several suggestions are joined with "or" in the description.
            Assert.Equal("Column data appears to be of type Boolean or SignedInteger8.", table.Columns["Flag"].Issues[0].Description);
            Assert.IsType<StrongTypeConversionFix>(table.Columns["Flag"].Issues[0].Fix);
        }

        [Fact]
        public void EnumerationsAreKnownListsOrFewRepeatedValues()
        {
            DBTable table = Table("Addresses");
            // NY, CA and tx must match the US states list despite the lowercase tx.
            DBColumn state = Column(table, "State", "varchar", "NY", "CA", "tx");
            // NE alone belongs to two known lists, so both are suggested in that order.
            DBColumn direction = Column(table, "Direction", "varchar", "NE");
            DBColumn status = Column(table, "Status", "varchar");
            // Two values seen 50 times each match no known list but repeat enough to be reported
            // as an enumeration with no suggestions.
            status.SampleValues.Add("Open", 50);
            status.SampleValues.Add("Closed", 50);
            // Only empty and whitespace samples: reported as lacking data, with a fix that only
            // describes.
            DBColumn blank = Column(table, "Note", "varchar", "", " ");
            // Three values seen once each are neither a known list nor repeated, so no issue is
            // expected.
            DBColumn unique = Column(table, "Code", "varchar", "a1", "b2", "c3");

            Run(new EnumTypesTest());

            EnumTypeIssue states = (EnumTypeIssue)Assert.Single(state.Issues);
            Assert.Equal("Field data appears to be an enumeration of US states.", states.Description);
            Assert.Equal(new[] { "US states" }, states.Suggestions.Select(s => s.Name));
            Assert.IsType<EnumConversionFix>(states.Fix);
            EnumTypeIssue two = (EnumTypeIssue)Assert.Single(direction.Issues);
            Assert.Equal(new[] { "US states", "Compass Directions" }, two.Suggestions.Select(s => s.Name));
            EnumTypeIssue repeated = (EnumTypeIssue)Assert.Single(status.Issues);
            Assert.Equal("Column data appears to represent an enumeration.", repeated.Description);
            Assert.Empty(repeated.Suggestions);
            IssueBase notEnough = Assert.Single(blank.Issues);
            Assert.Equal("Not enough data for enumeration evaluation", notEnough.Description);
            Assert.IsType<DescriptionOnlyFix>(notEnough.Fix);
            Assert.Empty(unique.Issues);
        }

        [Fact]
        public void ParametersAreComparedWithTheColumnsLiteralsAndAssignmentsTheyMeet()
        {
            DBTable customers = Table("Customers");
            Column(customers, "CustomerID");
            Column(customers, "Code", "varchar");
            // Each entry is the procedure text after CREATE PROCEDURE, and its first word becomes
            // the procedure name.
            foreach (string source in new[] {
                "ByColumn @code int AS\nSELECT CustomerID FROM Customers WHERE Code = @code",
                "ByLiteral @id int AS\nIF @id = 'x' RETURN 1",
                "ByAssignment @id int AS\nUPDATE Customers SET Code = @id WHERE CustomerID = 1",
                "Matching @id int AS\nSELECT Code FROM Customers WHERE CustomerID = @id",
                "Unresolved @code varchar(10) AS\nSELECT Code FROM Customers WHERE Missing = @code" })
            {
                DBStoredProcedure sproc = new DBStoredProcedure { Name = source.Split(' ')[0] };
                sproc.Load("CREATE PROCEDURE " + source, _db);
                // Loading must add no issues itself, so any issue found later comes from the
                // check.
                Assert.Empty(sproc.Issues);
                _db.StoredProcedures.Add(sproc.Name, sproc);
            }

            Run(new SprocParameterTypeTests());

            // Three cases each give one critical parameter type issue: an int parameter compared
            // with the varchar Code column, compared with the literal 'x', or assigned to Code.
            foreach (string name in new[] { "ByColumn", "ByLiteral", "ByAssignment" })
            {
                IssueBase issue = Assert.Single(_db.StoredProcedures[name].Issues);
                Assert.IsType<ParameterTypeIssue>(issue);
                Assert.Equal(IssueBase.IssueSeverity.Critical, issue.Severity);
                Assert.IsType<DescriptionOnlyFix>(issue.Fix);
            }
            // Matching compares int @id with the int CustomerID column.
            Assert.Empty(_db.StoredProcedures["Matching"].Issues);
            IssueBase parse = Assert.Single(_db.StoredProcedures["Unresolved"].Issues);
            Assert.IsType<SprocParseIssue>(parse);
            Assert.Equal(IssueBase.IssueSeverity.Minor, parse.Severity);
            // A column the parser cannot find gives a minor parse issue instead, with the name in
            // lower case.
            Assert.Equal("Could not find column missing", parse.Description);
        }
    }

    /// <summary>
    /// Model objects built by hand: a table in a database ("Name:type" columns), a column with samples.
    /// </summary>
    static class Build
    {
        /// <summary>
        /// Adds the table to db under its name, then one column per "Name:type" entry; "ID:int"
        /// gives an int column named ID.
        /// </summary>
        public static DBTable Table(DBDatabaseInstance db, string name, params string[] columns)
        {
            DBTable table = new DBTable { Database = db, Name = name };
            db.Tables.Add(name, table);
            foreach (string column in columns)
                Column(table, column.Split(':')[0], column.Split(':')[1]);
            return table;
        }

        /// <summary>
        /// Creates the column with the type from DBColumnType.GetType and adds it under its name.
        /// Each sample is recorded with a count of 1, so tests needing repeated values set counts
        /// on SampleValues directly.
        /// </summary>
        public static DBColumn Column(DBTable table, string name, string type = "int", params string[] samples)
        {
            DBColumn column = new DBColumn { Name = name, Table = table, DataType = DBColumnType.GetType(type, 10, 0) };
            table.Columns.Add(name, column);
            foreach (string sample in samples)
                column.SampleValues.Add(sample, 1);
            return column;
        }
    }
}
