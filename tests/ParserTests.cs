/*
 * Parses stored procedure source into statement trees against a small in-memory database of
 * Customers and Orders. Each fact then checks that names in the source resolve to the very column,
 * table and declaration objects of that model. Load converts the test's line breaks to
 * Environment.NewLine before handing the source to DBStoredProcedure.Load. Body requires a clean
 * parse with exactly one CREATE PROCEDURE and returns its statements. The last facts check which
 * failures become parse issues, at which severity, and which columns count as index candidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.DBDom.StoredProcedure;
using DatabaseAssessmentTool.Issues;
using Xunit;

namespace DatabaseAssessmentTool.UnitTests
{
    public class ParserTests
    {
        /// <summary>
        /// xUnit creates a fresh instance for each fact, so the model, and the references the
        /// parser records on it, start empty every time.
        /// </summary>
        readonly DBDatabaseInstance _db = new DBDatabaseInstance { Name = "Shop" };
        readonly DBTable _customers, _orders;

        public ParserTests()
        {
            // The tables are built with the columns named in the specs, and the parser resolves
            // names against them.
            _customers = Build.Table(_db, "Customers", "CustomerID:int", "Name:varchar", "Code:varchar");
            _orders = Build.Table(_db, "Orders", "OrderID:int", "CustomerID:int", "Total:decimal", "Status:varchar");
        }

        DBStoredProcedure Load(string source)
        {
            DBStoredProcedure sproc = new DBStoredProcedure { Name = "p" };
            sproc.Load(source.Replace("\n", Environment.NewLine), _db);
            return sproc;
        }

        // The body of the single CREATE PROCEDURE, parameters first.
        static List<Statement> Body(DBStoredProcedure sproc)
        {
            // No issues are allowed first, so a parse problem fails here with its issue instead of
            // as a bad cast below.
            Assert.Empty(sproc.Issues);
            return ((ProcedureDeclarationStatement)Assert.Single(sproc.Statements)).Statements;
        }

        [Fact]
        public void ParametersOptionsVariablesAndControlFlow()
        {
            DBStoredProcedure sproc = Load(
@"CREATE PROCEDURE dbo.SaveCustomer @id int, @name varchar(50) = 'none', @count int OUTPUT
AS
SET NOCOUNT ON
DECLARE @total int, @flag bit, @rate decimal(10, 2)
SET @total = @id + 1
IF @id > 0
BEGIN
UPDATE Customers SET Name = @name WHERE CustomerID = @id
RETURN 1
END
ELSE
RAISERROR('bad id', 16, 1)");
            List<Statement> body = Body(sproc);

            // Parameters come first in the body, in source order, followed by SET NOCOUNT at index
            // 3 and the DECLARE at index 4.
            ParameterDeclaration id = (ParameterDeclaration)body[0], name = (ParameterDeclaration)body[1], count = (ParameterDeclaration)body[2];
            Assert.Equal("int", id.Type.GetTypeString());
            Assert.False(id.IsOutput);
            Assert.Equal("varchar(50)", name.Type.GetTypeString());
            // String literals keep their quotes.
            Assert.Equal("'none'", ((StringLiteralValue)name.DefaultValue).Value);
            Assert.True(count.IsOutput);
            OptionValueStatement option = (OptionValueStatement)body[3];
            Assert.Equal("NOCOUNT ON", option.Option + " " + option.Value);
            Assert.IsType<VariableDeclaration>(body[4]);
            // Declarations lists parameters and local variables together in the order they were
            // declared.
            Assert.Equal(new[] { "@id", "@name", "@count", "@total", "@flag", "@rate" }, sproc.Declarations.Select(d => d.Name));
            Assert.Equal("bit", sproc.Declarations[4].Type.GetTypeString());
            // decimal(10, 2) gives size 10 and scale 2.
            Assert.Equal(new[] { 10, 2 }, new[] { sproc.Declarations[5].Type.Size, sproc.Declarations[5].Type.Scale });

            AssignmentStatement assign = (AssignmentStatement)body[5];
            Assert.Equal("@total", assign.Destination);
            ArithmeticExpression sum = (ArithmeticExpression)assign.Source;
            Assert.Equal("+", sum.Operation);
            // A variable reference binds to the declaration object itself.
            Assert.Same(id, ((VariableReferenceExpression)sum.Left).Declaration);

            ConditionalStatement test = (ConditionalStatement)body[6];
            Assert.Equal(">", ((SearchConditionExpression)test.Test).Operator);
            CompoundStatement block = (CompoundStatement)test.IfTrue;
            UpdateStatement update = (UpdateStatement)block.Statements[0];
            ColumnAssignmentStatement set = Assert.Single(update.Assignments);
            Assert.Same(_customers.Columns["Name"], set.Column);
            Assert.Same(name, ((VariableReferenceExpression)set.Source).Declaration);
            SearchConditionExpression where = (SearchConditionExpression)((SearchConditionPredicate)Assert.Single(update.WhereClause)).Expression;
            Assert.Same(_customers.Columns["CustomerID"], ((ColumnReferenceExpression)where.Left).Reference);
            // RETURN 1 holds a numeric literal whose value compares equal to 1.0.
            Assert.Equal(1.0, ((NumericLiteralValue)((ReturnStatement)block.Statements[1]).ReturnValue).Value);
            RaiseErrorStatement error = (RaiseErrorStatement)test.IfFalse;
            Assert.Equal("'bad id'", ((StringLiteralValue)error.Message).Value);
            Assert.Equal(new[] { 16, 1 }, new[] { error.Class, error.State });
        }

        [Fact]
        public void SelectWithTopAliasJoinWhereGroupAndOrder()
        {
            DBStoredProcedure sproc = Load(
@"CREATE PROCEDURE GetOrders @code varchar(10) AS
SELECT TOP 10 o.OrderID, c.Name AS CustomerName, o.Total
FROM Orders o
INNER JOIN Customers c ON c.CustomerID = o.CustomerID
WHERE c.Code = @code
GROUP BY o.OrderID, c.Name
ORDER BY o.Total DESC");
            // Index 1 skips the @code parameter at index 0.
            QueryStatement query = (QueryStatement)Body(sproc)[1];

            // TOP 10 is kept as the query's scope.
            Assert.Equal(10, query.Scope.Value);
            Assert.Equal("o", query.Target.Alias);
            // Select-list columns are resolved once FROM and the join have named their tables.
            Assert.Same(_orders.Columns["OrderID"], ((ColumnReferenceExpression)query.Columns[0]).Reference);
            ColumnAliasExpression alias = (ColumnAliasExpression)query.Columns[1];
            Assert.Equal("CustomerName", alias.Alias);
            Assert.Same(_customers.Columns["Name"], ((ColumnReferenceExpression)alias.SubExpression).Reference);
            JoinClause join = Assert.Single(query.Joins);
            Assert.True(join.IsInner);
            Assert.Same(_customers, join.Table.Reference);
            SearchConditionExpression where = (SearchConditionExpression)query.Where;
            Assert.Same(_customers.Columns["Code"], ((ColumnReferenceExpression)where.Left).Reference);
            Assert.Equal("@code", ((VariableReferenceExpression)where.Right).Declaration.Name);
            // GROUP BY columns resolve through the aliases o and c to the columns of their tables.
            Assert.Equal(new[] { "OrderID", "Name" }, query.Groups.Select(g => ((ColumnReferenceExpression)g).Reference.Name));
            SortExpression order = Assert.Single(query.Orders);
            Assert.Same(_orders.Columns["Total"], order.Reference);
            // DESC sets Ascending to false.
            Assert.False(order.Ascending);
        }

        [Fact]
        public void InsertUpdateFromAndDelete()
        {
            DBStoredProcedure sproc = Load(
@"CREATE PROCEDURE Archive @id int AS
INSERT INTO Orders (CustomerID, Status) VALUES (@id, 'new')
INSERT Customers (Name) SELECT Status FROM Orders WHERE OrderID = @id
UPDATE Orders SET Orders.Status = 'old' FROM Customers WHERE Orders.CustomerID = Customers.CustomerID
DELETE FROM Orders WHERE OrderID = @id");
            List<Statement> body = Body(sproc);

            // Index 0 is the @id parameter.
            InsertStatement values = (InsertStatement)body[1];
            Assert.Equal(new[] { _orders.Columns["CustomerID"], _orders.Columns["Status"] }, values.Columns);
            Assert.IsType<VariableReferenceExpression>(values.Values[0]);
            Assert.Equal("'new'", ((StringLiteralValue)values.Values[1]).Value);

            InsertStatement select = (InsertStatement)body[2];
            Assert.Equal(new[] { _customers.Columns["Name"] }, select.Columns);
            // INSERT ... SELECT keeps the query as its Source, with the query's columns resolved
            // against Orders.
            Assert.Same(_orders.Columns["Status"], ((ColumnReferenceExpression)Assert.Single(select.Source.Columns)).Reference);

            UpdateStatement update = (UpdateStatement)body[3];
            Assert.Same(_orders.Columns["Status"], Assert.Single(update.Assignments).Column);
            Assert.Same(_customers, update.Source.Reference);
            Assert.Single(update.WhereClause);
            // The procedure is recorded on the tables it updates from and the columns it sets.
            Assert.Contains(sproc, _orders.References);
            Assert.Contains(sproc, _customers.References);
            Assert.Contains(sproc, _orders.Columns["Status"].References);

            DeleteStatement delete = (DeleteStatement)body[4];
            Assert.Same(_orders, delete.Target.Reference);
            Assert.Single(delete.WhereClause);

            // A procedure may end on a table name or on a column name.
            QueryStatement all = (QueryStatement)Body(Load("CREATE PROCEDURE p AS\nSELECT Name FROM Customers")).Last();
            Assert.Same(_customers, all.Target.Reference);
            QueryStatement same = (QueryStatement)Body(Load("CREATE PROCEDURE p AS\nSELECT Name FROM Customers WHERE Name = Code")).Last();
            Assert.Same(_customers.Columns["Code"], ((ColumnReferenceExpression)((SearchConditionExpression)same.Where).Right).Reference);
            Assert.IsType<DeleteStatement>(Body(Load("CREATE PROCEDURE p AS\nDELETE FROM Orders")).Last());

            // A keyword right after a table name is no alias; a temporary table is not in the database.
            List<Statement> more = Body(Load(
@"CREATE PROCEDURE p AS
INSERT Customers VALUES (1, 'a', 'b')
SELECT Name, (SELECT Total FROM Orders) FROM Customers ORDER BY Name
SELECT Status FROM Orders GROUP BY Status
SELECT Total FROM Orders JOIN Customers ON Customers.CustomerID = Orders.CustomerID
UPDATE #work SET Done = 1"));
            // Without a column list, VALUES still holds all three values.
            Assert.Equal(3, ((InsertStatement)more[0]).Values.Count);
            QueryStatement ordered = (QueryStatement)more[1], grouped = (QueryStatement)more[2], joined = (QueryStatement)more[3];
            Assert.Null(ordered.Target.Alias);
            Assert.Single(ordered.Orders);
            Assert.Single(grouped.Groups);
            Assert.Same(_customers, Assert.Single(joined.Joins).Table.Reference);
            // The reference to #work stays null, and the parse still succeeds, since Body allows
            // no issues.
            Assert.Null(((UpdateStatement)more[4]).Target.Reference);
        }

        [Fact]
        public void AParseFailureGivesOneIntermediateIssueAndKeepsEarlierStatements()
        {
            // Both an unknown statement and an undeclared variable must fail the parse.
            foreach (string body in new[] { "FOO Name", "SELECT Name FROM Customers WHERE Code = @missing" })
            {
                DBStoredProcedure sproc = Load("SET ANSI_NULLS ON\nCREATE PROCEDURE p AS\n" + body);

                SprocParseIssue issue = (SprocParseIssue)Assert.Single(sproc.Issues);
                Assert.Equal(IssueBase.IssueSeverity.Intermediate, issue.Severity);
                Assert.Contains("Line: 3", issue.Details);
                Assert.Same(_db, issue.Database);
                Assert.IsType<OptionValueStatement>(Assert.Single(sproc.Statements));
            }
        }

        [Fact]
        public void AnUnhandledConstructGivesOneMinorIssue()
        {
            // A transaction, BETWEEN and a GO batch separator are each reported once as Minor, not
            // as an Intermediate parse failure.
            foreach (string body in new[] {
                "BEGIN TRAN\nDELETE FROM Orders WHERE OrderID = 1",
                "SELECT Name FROM Customers WHERE CustomerID BETWEEN 1 AND 2",
                "DELETE FROM Orders WHERE OrderID = 1\nGO\nDELETE FROM Orders WHERE OrderID = 2" })
            {
                DBStoredProcedure sproc = Load("CREATE PROCEDURE p AS\n" + body);

                Assert.Equal(IssueBase.IssueSeverity.Minor, Assert.Single(sproc.Issues).Severity);
            }
        }

        [Fact]
        public void IndexCandidatesAreTheColumnsOfQueryWhereClausesOnly()
        {
            // Only query WHERE clauses count, so the IF test and the DELETE's WHERE add nothing.
            // Code is used twice but listed once, in order of first use.
            DBStoredProcedure sproc = Load(
@"CREATE PROCEDURE Find @code varchar(10) AS
IF @code = 'x'
SELECT Name FROM Customers WHERE Code = @code OR Name = 'a' OR Code = 'b'
DELETE FROM Orders WHERE Status = 'old'");
            Body(sproc);

            Assert.Equal(new[] { _customers.Columns["Code"], _customers.Columns["Name"] },
                sproc.GetColumnReferences(DBStoredProcedure.ReferenceType.IndexCandidate));
        }
    }
}
