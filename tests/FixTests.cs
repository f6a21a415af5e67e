/*
 * Unit tests that resolve issues and assert the SQL their fixes write to the database's Writer,
 * both the Actions script and the CleanUp script that follows it. Issues come from running a real
 * check over a hand-built model (Found), or are built directly around a fix (Issue, StrongType).
 * Fixes that need choices open a WizardForm. ResolveInWizard calls Resolve on a UI thread and
 * drives the shown form through Support helpers, which find controls by their names. Actions
 * splits the written script into non-empty lines, so tests can check statements by position or by
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Fixes;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Tests;
using DatabaseAssessmentTool.Wizard;
using Xunit;
using static DatabaseAssessmentTool.UnitTests.Build;
using T = DatabaseAssessmentTool.DBDom.DBColumnType.DBTypeName;

namespace DatabaseAssessmentTool.UnitTests
{
    public class FixTests
    {
        static readonly string NL = Environment.NewLine;

        readonly DBDatabaseInstance _db = new DBDatabaseInstance { Server = new DBServer("srv"), Name = "Shop" };

        DBTable Table(string name)
        {
            return Build.Table(_db, name);
        }

        /// <summary>
        /// The issue as the check builds and stamps it.
        /// </summary>
        IssueBase Found(TestBase check, DBElement element)
        {
            check.DatabaseInstance = _db;
            check.RunTest();
            // Assert.Single also proves the check reported exactly one issue on the element before
            // its fix is used.
            return Assert.Single(element.Issues);
        }

        /// <summary>
        /// The issue has no element and only carries the fix. Its Database picks the Writer the fix
        /// uses, unless the fix has a parent.
        /// </summary>
        static IssueBase Issue(FixBase fix, DBDatabaseInstance db)
        {
            return new ColumnDefinitionIssue(null, "", IssueBase.IssueSeverity.Minor, "") { Fix = fix, Database = db };
        }

        /// <summary>
        /// Builds the issue the strong typing check would, with one suggestion per given type in
        /// the given order; the wizard offers them in that order.
        /// </summary>
        StrongTypeIssue StrongType(DBColumn column, params T[] types)
        {
            StrongTypeIssue issue = new StrongTypeIssue(column, "", IssueBase.IssueSeverity.Intermediate, "") { Fix = new StrongTypeConversionFix(), Database = _db };
            issue.Suggestions = types.Select(t => new StrongTypingTest.StrongTypeSuggestion(DBColumnType.GetType(t))).ToList();
            return issue;
        }

        static T Shown<T>(WizardForm form) where T : WizardStep
        {
            // The current wizard step is the first control inside the form's _stepPanel.
            return (T)Support.Find<Panel>(form, "_stepPanel").Controls[0];
        }

        /// <summary>
        /// Resolves on a UI thread while the wizard is driven as a user would; a failure in the
        /// driving, or a wizard the driving left open, cancels the wizard and fails the test.
        /// </summary>
        static bool ResolveInWizard(IssueBase issue, Action<WizardForm> drive)
        {
            bool result = false;
            Exception error = null;
            Support.OnUiThread(() =>
            {
                // The handler is registered before Resolve is called, since Resolve opens the
                // wizard and the handler must already be waiting for it.
                Support.WhenShown<WizardForm>(form =>
                {
                    try
                    {
                        drive(form);
                        // Clicking finish or cancel sets DialogResult; if it is still None, the
                        // driving left the wizard open and this counts as a failure.
                        if (form.DialogResult == DialogResult.None)
                            throw new Exception("the wizard was left open");
                    }
                    catch (Exception ex) { error = ex; form.DialogResult = DialogResult.Cancel; }
                });
                result = issue.Resolve();
            });
            if (error != null)
                throw new Exception("driving the wizard failed", error);
            return result;
        }

        string[] Actions()
        {
            // Empty entries are dropped, so blank lines in the script do not count when tests
            // index lines.
            return _db.Writer.Actions.ToString().Split(new[] { NL }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void IndexRenameAndNewKeyFixesWriteActionsOnly()
        {
            DBTable orders = Table("Orders"), customers = Table("Customers"), log = Table("AuditLog");
            // The foreign key has no index, Active is an unprefixed bit column, and AuditLog has
            // no primary key. Each check therefore reports one issue whose fix writes without a
            // wizard.
            Column(orders, "CustomerID").ForeignKey = new DBKeyReference { Column = Column(customers, "CustomerID") };
            Column(customers, "Active", "bit");

            Assert.True(Found(new ForeignKeyTest(), orders.Columns["CustomerID"]).Resolve());
            Assert.True(Found(new ColumnTypeNamingTest(), customers.Columns["Active"]).Resolve());
            IssueBase key = Found(new TablePrimaryKeyTests(), log);
            Assert.True(key.Resolve());

            string[] lines = Actions();
            // Each fix writes a comment header, its statements and a GO, in the order the issues
            // were resolved; with blank lines removed the three fixes fill 11 lines.
            Assert.Equal("-- Add Index Fix [dbo].[Orders].[CustomerID]", lines[0]);
            Assert.StartsWith("\tCREATE NONCLUSTERED INDEX [IDX_Orders_CustomerID] ON [dbo].[Orders] ( [CustomerID] ASC )\tWITH (", lines[1]);
            Assert.Equal("\tGO", lines[2]);
            Assert.Equal("\tEXEC sp_rename @objname='[dbo].[Customers].[Active]', @newname='IsActive', @objtype='COLUMN'", lines[4]);
            // The new key column is the table name plus ID, and the constraint is PK_ plus the
            // table name.
            Assert.Equal("\tALTER TABLE [dbo].[AuditLog] ADD [AuditLogID] int NOT NULL IDENTITY(1,1)", lines[7]);
            Assert.Equal("\tALTER TABLE [dbo].[AuditLog] ADD CONSTRAINT [PK_AuditLog] PRIMARY KEY CLUSTERED( [AuditLogID] )", lines[9]);
            Assert.Equal(11, lines.Length);
            // None of these fixes writes anything to CleanUp.
            Assert.Equal(0, _db.Writer.CleanUp.Length);
            Assert.True(key.Fix.Resolved);
        }

        [Fact]
        public void IdentityKeyFixWritesActionsThenTheCleanUpOnALineOfItsOwn()
        {
            DBTable products = Table("Products");
            // ProductID is a clustered key but not an identity, so the check offers the identity
            // fix.
            products.PrimaryKey = new DBPrimaryKeyReference { Name = "PK_Products", IsClustered = true, Column = Column(products, "ProductID") };

            Assert.True(Found(new TablePrimaryKeyTests(), products).Resolve());

            string actions = _db.Writer.Actions.ToString();
            Assert.StartsWith("-- Primary Key Identity Fix ([dbo].[Products])", actions);
            // A TMP_ identity column seeded at 1000 is added, then the old column is renamed with
            // _Old and the new one takes its name.
            Assert.Equal(new[] {
                "\tALTER TABLE [dbo].[Products] ADD [TMP_ProductID] int NOT NULL IDENTITY(1000,1)",
                "\tALTER TABLE [dbo].[Products] ALTER COLUMN [TMP_ProductID] int NOT NULL",
                "\tEXEC sp_rename @objname='[dbo].[Products].[ProductID]', @newname='ProductID_Old', @objtype='COLUMN'",
                "\tEXEC sp_rename @objname='[dbo].[Products].[TMP_ProductID]', @newname='ProductID', @objtype='COLUMN'" },
                Actions().Where(l => l.Contains(" ADD [") || l.Contains("ALTER COLUMN") || l.Contains("sp_rename")));
            // The key constraint is added again under its existing name, now on the new column.
            Assert.EndsWith("\tALTER TABLE [dbo].[Products] ADD CONSTRAINT [PK_Products] PRIMARY KEY CLUSTERED( [ProductID] )" + NL + "GO", actions);
            // Writer.ToString joins Actions, a newline and CleanUp; the cleanup drops the _Old
            // column under a repeat of the same header.
            Assert.Equal(actions + NL + "-- Primary Key Identity Fix ([dbo].[Products])" + NL + "\tALTER TABLE [dbo].[Products] DROP COLUMN [ProductID_Old]" + NL + "\tGO",
                _db.Writer.ToString());
        }

        [Fact]
        public void DescriptionOnlyFixCannotBeResolved()
        {
            IssueBase issue = Issue(new DescriptionOnlyFix("Alter the key."), _db);

            Assert.False(issue.Resolve());
            Assert.False(issue.Fix.Resolved);
            // An untouched writer renders as a lone newline, the join of empty Actions and empty
            // CleanUp.
            Assert.Equal(NL, _db.Writer.ToString());
        }

        [Fact]
        public void AFixWritesOnceAndAChildWritesIntoItsParentsScriptFollowingItsDecision()
        {
            DBColumn status = Column(Table("Orders"), "Status");
            IssueBase parent = Issue(new AddIndexFix(status), _db);
            Assert.True(parent.Resolve());
            string once = _db.Writer.ToString();

            // Resolving an already resolved fix again returns true and writes nothing more.
            Assert.True(parent.Resolve());
            Assert.Equal(once, _db.Writer.ToString());

            DBDatabaseInstance other = new DBDatabaseInstance();
            // The child issue names another database, but with a parent its rename goes into the
            // parent's writer and the other writer stays empty.
            IssueBase child = Issue(new RenameColumnFix(status, "StatusCode"), other);
            child.Fix.Parent = parent.Fix;
            Assert.True(child.Resolve());
            Assert.Contains("@newname='StatusCode'", _db.Writer.ToString());
            Assert.Equal(NL, other.Writer.ToString());

            // A description-only fix never decides by itself, but takes a decided parent's decision.
            IssueBase follows = Issue(new DescriptionOnlyFix(""), _db);
            // A fresh AddIndexFix that was never resolved has made no decision, so the
            // description-only child reports false.
            follows.Fix.Parent = new AddIndexFix(status);
            Assert.False(follows.Resolve());
            follows.Fix.Parent = parent.Fix;
            Assert.True(follows.Resolve());
        }

        [Fact]
        public void OneSuggestedTypeThatNeedsNoRenameConvertsWithoutAWizard()
        {
            DBTable products = Table("Products");
            DBColumn price = Column(products, "Price", "varchar");
            // An existing Price_temp1 makes the conversion pick Price_temp2 for its new column.
            Column(products, "Price_temp1");

            // A single suggestion that is not Boolean needs no name choice, so Resolve writes
            // directly without a wizard.
            Assert.True(StrongType(price, T.SignedInteger16).Resolve());

            // The new column is added as nullable, filled by CONVERT, then swapped in by two
            // renames; headers and GO lines are filtered out.
            Assert.Equal(new[] {
                "\tALTER TABLE [dbo].[Products] ADD [Price_temp2] smallint NULL",
                "\tUPDATE [dbo].[Products] SET [Price_temp2]=CONVERT( smallint, [Price] )",
                "\tEXEC sp_rename @objname='[dbo].[Products].[Price]', @newname='Price_Old', @objtype='COLUMN'",
                "\tEXEC sp_rename @objname='[dbo].[Products].[Price_temp2]', @newname='Price', @objtype='COLUMN'" },
                Actions().Where(l => !l.EndsWith("GO") && !l.StartsWith("--")));
            // Dropping the old column goes to CleanUp, framed by newlines, under its own header
            // naming the target type.
            Assert.Equal(NL + "-- Strong Type Conversion Cleanup [dbo].[Products].[Price]=smallint" + NL + "\tALTER TABLE [dbo].[Products] DROP COLUMN [Price_Old]" + NL,
                _db.Writer.CleanUp.ToString());
        }

        [Fact]
        public void ABooleanTypeForAColumnNotNamedIsAsksForANameWritingOnlyWhenFinished()
        {
            DBColumn active = Column(Table("Customers"), "Active", "varchar");
            StrongTypeIssue issue = StrongType(active, T.Boolean);
            List<string> steps = null;
            string name = null;

            bool result = ResolveInWizard(issue, form =>
            {
                // With Boolean as the only suggestion the wizard has just one step, and it
                // proposes Is plus the column name.
                steps = form.Steps.Select(s => s.GetType().Name).ToList();
                name = Shown<CreateName>(form).ChosenName;
                // Cancelling makes Resolve return false and leaves the writer untouched.
                Support.Click(form, "_cancel");
            });

            Assert.Equal(new[] { "CreateName" }, steps);
            Assert.Equal("IsActive", name);
            Assert.False(result);
            Assert.Equal(NL, _db.Writer.ToString());

            // The same issue resolves after a cancel; finishing with the proposed name renames the
            // temporary column straight to IsActive.
            Assert.True(ResolveInWizard(issue, form => Support.Click(form, "_finish")));
            Assert.Contains("-- Strong Type Conversion [dbo].[Customers].[Active]=bit", _db.Writer.ToString());
            Assert.Contains("\tEXEC sp_rename @objname='[dbo].[Customers].[Active_temp1]', @newname='IsActive', @objtype='COLUMN'", Actions());
        }

        [Fact]
        public void TheTypeChosenFromSeveralIsConvertedAndABooleanChoiceAddsTheNameStep()
        {
            DBTable table = Table("Settings");
            DBColumn flag = Column(table, "Flag", "varchar"), enabled = Column(table, "Enabled", "varchar");

            bool tiny = ResolveInWizard(StrongType(flag, T.Boolean, T.SignedInteger8), form =>
            {
                // Picking the second suggestion, SignedInteger8, converts to tinyint and finishes
                // without a name step.
                Shown<SelectFromList>(form).List.SelectedIndex = 1;
                Support.Click(form, "_finish");
            });
            string chosenName = null;
            bool boolean = ResolveInWizard(StrongType(enabled, T.Boolean, T.SignedInteger8), form =>
            {
                // The first suggestion, Boolean, is preselected. Finishing on it moves to a
                // CreateName step instead of closing, so finish is clicked twice.
                Assert.Equal(0, Shown<SelectFromList>(form).List.SelectedIndex);
                Support.Click(form, "_finish");
                chosenName = Shown<CreateName>(form).ChosenName;
                Support.Click(form, "_finish");
            });

            Assert.True(tiny);
            Assert.Contains("\tALTER TABLE [dbo].[Settings] ADD [Flag_temp1] tinyint NULL", Actions());
            Assert.True(boolean);
            Assert.Equal("IsEnabled", chosenName);
            Assert.Contains("\tALTER TABLE [dbo].[Settings] ADD [Enabled_temp1] bit NULL", Actions());
            // Text maps to bit through a CASE over the accepted true spellings; every other value,
            // NULL included, becomes 0.
            Assert.Contains("UPDATE [dbo].[Settings] SET [Enabled_temp1]=(CASE [Enabled] WHEN '1' THEN 1 WHEN 'Y' THEN 1 WHEN 'yes' THEN 1 WHEN 'true' THEN 1 WHEN 't' THEN 1 ELSE 0 END )", Actions());
        }

        [Fact]
        public void EnumerationOfSampleValuesMapsAnEditedValueWithAnExtraUpdate()
        {
            // The whitespace sample must be left out of the offered values.
            DBColumn status = Column(Table("Orders"), "Status", "varchar", "Open", "Closed", " ");
            IssueBase issue = new EnumTypeIssue(status, "", IssueBase.IssueSeverity.Intermediate, "") { Fix = new EnumConversionFix(), Database = _db };
            List<string> values = null;

            Assert.True(ResolveInWizard(issue, form =>
            {
                CreateName name = Shown<CreateName>(form);
                // The lookup table's name defaults to the column name.
                Assert.Equal("Status", name.ChosenName);
                name.ChosenName = "OrderStatus";
                Support.Click(form, "_next");
                DataGridView grid = Support.Find<DataGridView>(form, "_grid");
                // Values are read before the edit, so they show the samples as offered.
                values = Shown<EditList>(form).Items.Select(i => i.Current).ToList();
                // Editing the _currentColumn cell of the second row renames Closed to Closed down.
                grid.Rows[1].Cells[grid.Columns["_currentColumn"].Index].Value = "Closed down";
                Support.Click(form, "_finish");
            }));

            Assert.Equal(new[] { "Open", "Closed" }, values);
            string[] lines = Actions();
            // The lookup column widens to the longest edited value.
            Assert.Equal("\tCREATE TABLE [dbo].[OrderStatus] ([OrderStatusID] int NOT NULL IDENTITY (1, 1),[Code] varchar(11) NOT NULL ) ON [PRIMARY]", lines[1]);
            // Inserts carry the edited values.
            Assert.Equal(new[] { "Open", "Closed down" }, lines.Where(l => l.Contains("INSERT INTO")).Select(l => l.Split('\'')[1]));
            // The first UPDATE links rows by matching their old code. The edited value no longer
            // matches, so a second UPDATE points rows whose Status was Closed at the Closed down
            // row.
            Assert.Equal(new[] {
                "\tUPDATE [dbo].[Orders] SET OrderStatusID = (SELECT OrderStatusID FROM [dbo].[OrderStatus] WHERE [OrderStatus].[Code]=[Orders].[Status])",
                "\tUPDATE [dbo].[Orders] SET OrderStatusID = (SELECT OrderStatusID FROM [dbo].[OrderStatus] WHERE [Code]='Closed down') WHERE Status='Closed'" },
                lines.Where(l => l.StartsWith("\tUPDATE")));
            // The original column, renamed with _Old, is dropped only in the cleanup script.
            Assert.Contains("\tALTER TABLE [dbo].[Orders] DROP COLUMN [Status_Old]", _db.Writer.CleanUp.ToString());
        }

        [Fact]
        public void EnumerationOfOneKnownListTakesItsValuesAndType()
        {
            DBColumn state = Column(Table("Addresses"), "State", "varchar", "NY", "CA");
            IssueBase issue = Found(new EnumTypesTest(), state);

            Assert.True(ResolveInWizard(issue, form =>
            {
                // With a single known list there is no list choice; the default name State is kept
                // and the values are taken unedited.
                Support.Click(form, "_next");
                Support.Click(form, "_finish");
            }));

            string[] lines = Actions();
            // The Code column takes the known list's type, nchar(2), rather than the column's own
            // type.
            Assert.Equal("\tCREATE TABLE [dbo].[State] ([StateID] int NOT NULL IDENTITY (1, 1),[Code] nchar(2) NOT NULL ) ON [PRIMARY]", lines[1]);
            // Inserted values are exactly the suggestion's LookupValues split on '|'.
            Assert.Equal(((EnumTypeIssue)issue).Suggestions[0].LookupValues.Split('|'),
                lines.Where(l => l.StartsWith("\tINSERT INTO [dbo].[State] ([Code]) VALUES ('")).Select(l => l.Split('\'')[1]));
            // Nothing was edited, so only the linking UPDATE is written.
            Assert.Single(lines, l => l.StartsWith("\tUPDATE"));

            // A value of a list whose items carry a part in parentheses, edited in the wizard.
            IssueBase heading = Found(new EnumTypesTest(), Column(Table("Roads"), "Heading", "varchar", "North"));
            Assert.True(ResolveInWizard(heading, form =>
            {
                Support.Click(form, "_next");
                DataGridView grid = Support.Find<DataGridView>(form, "_grid");
                grid.Rows[0].Cells[grid.Columns["_currentColumn"].Index].Value = "Up";
                Support.Click(form, "_finish");
            }));
            // The edited first item gets its own UPDATE keyed on its original value, North.
            Assert.Contains("\tUPDATE [dbo].[Roads] SET HeadingID = (SELECT HeadingID FROM [dbo].[Heading] WHERE [Code]='Up') WHERE Heading='North'", Actions());
        }

        [Fact]
        public void EnumerationOfSeveralKnownListsTakesTheValuesOfTheOneChosen()
        {
            DBColumn direction = Column(Table("Roads"), "Direction", "varchar", "NE");
            IssueBase issue = Found(new EnumTypesTest(), direction);
            List<string> names = null, after = null;

            Assert.True(ResolveInWizard(issue, form =>
            {
                // Two known lists add a SelectFromList step first. Index 1 picks Compass
                // Directions, then two clicks on next pass the name step to reach EditList.
                ListBox list = Shown<SelectFromList>(form).List;
                names = list.Items.Cast<string>().ToList();
                list.SelectedIndex = 1;
                Support.Click(form, "_next");
                Support.Click(form, "_next");
                after = Shown<EditList>(form).Items.Select(i => i.Current).ToList();
                Support.Click(form, "_finish");
            }));

            Assert.Equal(new[] { "US states", "Compass Directions" }, names);
            // The edit step offers the whole chosen list, not just the single sample NE.
            Assert.Equal(new[] { "North", "NorthWest", "West", "SouthWest", "South", "SouthEast", "East", "NorthEast" }, after);
            // The lookup table is named after the column, and Code uses the list's nvarchar(10).
            Assert.Contains("\tCREATE TABLE [dbo].[Direction] ([DirectionID] int NOT NULL IDENTITY (1, 1),[Code] nvarchar(10) NOT NULL ) ON [PRIMARY]", Actions());
            Assert.Equal(8, Actions().Count(l => l.Contains("INSERT INTO")));
        }
    }
}
