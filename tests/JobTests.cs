/*
 * Each fact drives the assessment tool end to end. It takes a port from Support.WithServer, builds
 * connection settings with Support.Instance and scans through ScanController, then checks one
 * result: the loaded model, the issues raised, the fix script, the HTML report or a Windows Forms
 * screen. Assess is the shared step after a scan, collecting every issue one run of the checks
 * raises. MissingIndex then picks out a single foreign-key issue from that collection. Forms run
 * inside Support.OnUiThread, and Support helpers find their controls by field name and click them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Fixes;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Reports;
using Stubs.DatService;
using Xunit;

namespace DatabaseAssessmentTool.UnitTests
{
    /// <summary>
    /// One test for each job, through the program's own classes against the stand-ins.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Collects every issue raised by one run of the checks on a controller that has already
        /// scanned. The handler is attached before RunTests, so no issue raised during the run is
        /// missed. ClearIssues runs first, so issues left on the model by an earlier run do not sit
        /// beside the new ones.
        /// </summary>
        static List<IssueBase> Assess(ScanController controller)
        {
            List<IssueBase> found = new List<IssueBase>();
            controller.IssueFound += found.Add;
            controller.DatabaseInstance.ClearIssues();
            controller.RunTests();
            return found;
        }

        /// <summary>
        /// Single throws unless exactly one foreign-key issue has an AddIndexFix for the column, so
        /// a missing or duplicated issue fails the test here. The column is matched on the
        /// reference's full bracketed text, such as [dbo].[OrderLines].[ProductID].
        /// </summary>
        static ForeignKeyIssue MissingIndex(IEnumerable<IssueBase> issues, string column)
        {
            return issues.OfType<ForeignKeyIssue>().Single(i => i.Fix is AddIndexFix && i.Reference.ToString() == column);
        }

        [Fact]
        public void ScanReadsTablesColumnsKeysIndexesSamplesAndProcedures()
        {
            Support.WithServer(port =>
            {
                DBDatabaseInstance db = Support.Scan(Support.Instance(port)).DatabaseInstance;

                // The scanned database holds eight tables. The foreign-key check below uses
                // Assert.Same, so the key must resolve to the very column object in Customers.
                Assert.Equal(8, db.Tables.Count);
                DBTable orders = db.Tables["Orders"];
                Assert.Equal("OrderID", orders.PrimaryKey.Column.Name);
                Assert.True(orders.PrimaryKey.Column.IsIdentity);
                Assert.Same(db.Tables["Customers"].Columns["CustomerID"], orders.Columns["CustomerID"].ForeignKey.Column);
                Assert.Equal(new[] { "CustomerID" }, orders.Indexes["IX_Orders_CustomerID"].Columns.Keys);
                Assert.Equal(DBColumnType.DBTypeName.VariableString, orders.Columns["Status"].DataType.TypeName);
                // Status has three distinct sample values whose counts add up to 42, while the
                // identity key OrderID gets no samples.
                Assert.Equal(3, orders.Columns["Status"].SampleValues.Count);
                Assert.Equal(42, orders.Columns["Status"].SampleValues.Values.Sum());
                Assert.Empty(orders.Columns["OrderID"].SampleValues);
                // Names are sorted before comparing, so the order in which the scan stores
                // procedures does not matter.
                Assert.Equal(new[] { "CloseOpenOrders", "GetCustomerByCode" }, db.StoredProcedures.Keys.OrderBy(k => k));
                Assert.Single(db.StoredProcedures["GetCustomerByCode"].Declarations);
            });
        }

        [Fact]
        public void StoppedScanCompletesWithNothingLoaded()
        {
            Support.WithServer(port =>
            {
                ScanController controller = new ScanController();
                // The scan signals its end through ScanCompleted, which sets this event; the wait
                // below gives it up to 60 seconds before failing.
                System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
                List<string> statuses = new List<string>();
                controller.StatusUpdated += (msg, progress) => statuses.Add(msg);
                controller.ScanCompleted += (s, e) => done.Set();
                controller.StartScan(Support.Instance(port));
                // StopScan is called straight after StartScan, so the scan must finish with no
                // tables loaded and with "Scan cancelled" among the statuses.
                controller.StopScan();

                Assert.True(done.WaitOne(60000));
                Assert.Empty(controller.DatabaseInstance.Tables);
                Assert.Contains("Scan cancelled", statuses);
            });
        }

        [Fact]
        public void FailedLoginEndsTheScanWithTheErrorInTheStatus()
        {
            Support.WithServer(port =>
            {
                List<string> statuses = new List<string>();
                // A wrong password makes the login fail, and the last status message must carry
                // the server's login error text.
                ScanController controller = Support.Scan(Support.Instance(port, password: "wrong"), statuses);
                // RunTests on the failed scan returns without throwing, and the model stays empty.
                controller.RunTests();

                Assert.StartsWith("Scan failed: Login failed for user 'assessor'", statuses.Last());
                Assert.Empty(controller.DatabaseInstance.Tables);
            });
        }

        [Fact]
        public void AssessmentReportsTheIssuesOfEveryCheck()
        {
            Support.WithServer(port =>
            {
                ScanController controller = Support.Scan(Support.Instance(port));
                DBDatabaseInstance db = controller.DatabaseInstance;
                // Each assertion below names one check and the object its issue must be attached
                // to, such as a table with no primary key or a column whose values fit an
                // enumerated type.
                List<IssueBase> found = Assess(controller);

                Assert.Contains(db.Tables["AuditLog"].Issues, i => i.Description == "Table does not have a primary key defined.");
                Assert.Contains(db.Tables["Products"].Issues, i => i.Description == "Primary key is not an identity");
                Assert.Contains(db.Tables["Suppliers"].Issues, i => i.Description == "Primary key is not clustered");
                Assert.Contains(db.Tables["OrderLines"].Columns["ProductID"].Issues, i => i is ForeignKeyIssue && i.Severity == IssueBase.IssueSeverity.Critical);
                // The missing-index issue raised through the event must be the same object that is
                // stored on the column.
                Assert.Contains(MissingIndex(found, "[dbo].[OrderLines].[ProductID]"), db.Tables["OrderLines"].Columns["ProductID"].Issues);
                // Both the loop through Departments and the loop that leads back to Employees
                // itself must be reported on Employees.
                Assert.Contains(db.Tables["Employees"].Issues, i => i is ForeignKeyLoopIssue && ((ForeignKeyLoopIssue)i).EndTable.Name == "Departments");
                Assert.Contains(db.Tables["Employees"].Issues, i => i is ForeignKeyLoopIssue && ((ForeignKeyLoopIssue)i).EndTable.Name == "Employees");
                Assert.Contains(db.Tables["Customers"].Columns["Active"].Issues, i => i.Fix is RenameColumnFix);
                Assert.Contains(db.Tables["Customers"].Columns["AccountCode"].Issues, i => i is StrongTypeIssue);
                Assert.Contains(db.Tables["Customers"].Columns["State"].Issues, i => i is EnumTypeIssue);
                Assert.Contains(db.Tables["Orders"].Columns["Status"].Issues, i => i is EnumTypeIssue);
                Assert.Contains(db.StoredProcedures["GetCustomerByCode"].Issues, i => i is ParameterTypeIssue);
                Assert.Contains(db.StoredProcedures["CloseOpenOrders"].Issues, i => i is SprocParseIssue);
                // Every issue raised must point back to the scanned database instance.
                Assert.All(found, i => Assert.Same(db, i.Database));
            });
        }

        [Fact]
        public void ResolveWritesTheFixIntoTheDatabaseScript()
        {
            Support.WithServer(port =>
            {
                ScanController controller = Support.Scan(Support.Instance(port));
                ForeignKeyIssue issue = MissingIndex(Assess(controller), "[dbo].[OrderLines].[ProductID]");

                // Resolve appends the index statement to the script held by the database's Writer,
                // and the index is named IDX_ followed by the table and the column.
                Assert.True(issue.Resolve());
                Assert.True(issue.Fix.Resolved);
                Assert.Contains("CREATE NONCLUSTERED INDEX [IDX_OrderLines_ProductID] ON [dbo].[OrderLines] ( [ProductID] ASC )", controller.DatabaseInstance.Writer.ToString());
            });
        }

        [Fact]
        public void ResolveImmediatelyChangesTheDatabase()
        {
            Support.WithServer(port =>
            {
                // The same settings are reused for a second scan after the change, so the rescan
                // reads the altered database.
                DBDatabaseInstance settings = Support.Instance(port);
                List<IssueBase> issues = Assess(Support.Scan(settings));
                ForeignKeyIssue issue = MissingIndex(issues, "[dbo].[OrderLines].[ProductID]");
                IssueBase rename = issues.First(i => i.Fix is RenameColumnFix);
                // Already in the script and following another fix, it still runs on its own.
                Assert.True(rename.Resolve() && issue.Resolve());
                issue.Fix.Parent = rename.Fix;

                Assert.True(issue.ResolveImmediately());

                // A fresh scan and assessment prove that the index now exists on the server and
                // that the missing-index issue for ProductID is no longer raised.
                ScanController rescan = Support.Scan(settings);
                List<IssueBase> found = Assess(rescan);
                Assert.True(rescan.DatabaseInstance.Tables["OrderLines"].Indexes.ContainsKey("IDX_OrderLines_ProductID"));
                Assert.DoesNotContain(found, i => i is ForeignKeyIssue && i.Fix is AddIndexFix && ((ForeignKeyIssue)i).Reference.Name == "ProductID");
            });
        }

        [Fact]
        public void ReportListsEveryIssueWithItsSeverity()
        {
            // The report is written to report.htm in the current directory. The test therefore
            // switches to a new temporary folder, and finally restores the old directory even if
            // Generate throws.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string current = Environment.CurrentDirectory;
            Support.WithServer(port =>
            {
                ScanController controller = Support.Scan(Support.Instance(port));
                DBDatabaseInstance db = controller.DatabaseInstance;
                Assess(controller);
                // The expected total adds up the table, column and procedure issues held on the
                // model after the assessment.
                int total = db.Tables.Values.Sum(t => t.Issues.Count + t.Columns.Values.Sum(c => c.Issues.Count))
                    + db.StoredProcedures.Values.Sum(p => p.Issues.Count);
                Environment.CurrentDirectory = folder;
                try
                {
                    new HtmlReport().Generate(db);
                }
                finally
                {
                    Environment.CurrentDirectory = current;
                }

                string html = File.ReadAllText(Path.Combine(folder, "report.htm"));
                Assert.Contains(String.Format("List of {0} issues:", total), html);
                // Splitting on "<tr" gives one more piece than there are rows. The report has one
                // row per issue plus one more, so 12 issues give 13 rows and 14 pieces.
                Assert.Equal(total + 1, html.Split(new[] { "<tr" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("<td class=\"sevCritical\" align=\"center\">Critical</td>", html);
                Assert.Contains("[dbo].[GetCustomerByCode]", html);
            });
        }

        [Fact]
        public void RegistrationShowsTheServiceRefusal()
        {
            // Start's result is handed to PointServiceAt, so registration talks to this local
            // service, which logs to a temporary file.
            DatServiceStub service = new DatServiceStub(Path.GetTempFileName());
            Support.PointServiceAt(service.Start(0));
            string answer = null;
            try
            {
                Support.OnUiThread(() =>
                {
                    // WhenShown registers the handler before ShowDialog blocks, so the form is
                    // filled in, submitted and closed from inside its own dialog loop.
                    Support.WhenShown<Registration>(form =>
                    {
                        Support.Find<TextBox>(form, "_key").Text = "ABCD-1234";
                        Support.Click(form, "_register");
                        answer = Support.Find<Label>(form, "_answer").Text;
                        form.Close();
                    });
                    new Registration().ShowDialog();
                });
                // The label must show exactly the service's refusal text, and the product must
                // stay unpurchased.
                Assert.Equal(DatServiceStub.RefusalText, answer);
                Assert.False(AppConfig.IsPurchased);
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void ErrorReportIsLoggedAndSentWhenTheUserConfirms()
        {
            DatServiceStub service = new DatServiceStub(Path.GetTempFileName());
            Support.PointServiceAt(service.Start(0));
            // A GUID makes the message unique, so finding it in the log files proves that this run
            // wrote it.
            string message = "Error attempting to fix issue: " + Guid.NewGuid();
            try
            {
                Support.OnUiThread(() =>
                {
                    Support.WhenShown<Error>(form =>
                    {
                        // The dialog's details carry the exception message before the user sends.
                        Assert.Contains("fix failed here", form.ErrorDetails);
                        // No screenshot can be taken here, and the report is sent without one.
                        form.IncludeScreenshot = true;
                        Support.Click(form, "_send");
                    });
                    ExceptionHandler.HandleException(message, new DataException("fix failed here"), true);
                });

                // Sending delivers the report to the service's log file. The message is also
                // written to UnhandledExceptionLog.txt beside the test assembly.
                string log = File.ReadAllText(service.LogFile);
                Assert.Contains("Application Error: " + message, log);
                Assert.Contains("fix failed here", log);
                string local = Path.Combine(Path.GetDirectoryName(typeof(Support).Assembly.Location), "UnhandledExceptionLog.txt");
                Assert.Contains(message, File.ReadAllText(local));
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void MainFormShowsTheScanAndHidesNodesOfAnUncheckedSeverity()
        {
            Support.WithServer(port =>
            {
                Support.OnUiThread(() =>
                {
                    // Showing DBScan opens DBLocate. The handler fills it in for a SQL login
                    // against the local server, given as host and port after a comma, and
                    // confirms.
                    DBScan form = new DBScan();
                    Support.WhenShown<DBLocate>(locator =>
                    {
                        Support.Find<TextBox>(locator, "_server").Text = "127.0.0.1," + port;
                        Support.Find<TextBox>(locator, "_database").Text = Support.DatabaseName;
                        Support.Find<RadioButton>(locator, "_sqlLogin").Checked = true;
                        Support.Find<TextBox>(locator, "_userName").Text = Support.User;
                        Support.Find<TextBox>(locator, "_password").Text = Support.Password;
                        Support.Click(locator, "_ok");
                    });
                    form.Show();
                    ToolStrip filter = Support.Find<ToolStrip>(form, "_issuesFilter");
                    // The form's messages are pumped until the issues filter becomes visible,
                    // after which the tree holds the scanned database.
                    Support.PumpUntil(() => filter.Visible);

                    // The database node sits under the first root node, and its text must be the
                    // scanned database's name.
                    TreeNode database = Support.Find<TreeView>(form, "_resultsTree").Nodes[0].Nodes[0];
                    Assert.Equal(Support.DatabaseName, database.Text);
                    Assert.Equal(10, database.Nodes.Count);
                    TreeNode customers = database.Nodes.Cast<TreeNode>().Single(n => n.Text == "Customers");
                    // Customers shows seven child nodes, and the key column CustomerID uses image
                    // index 1.
                    Assert.Equal(7, customers.Nodes.Count);
                    Assert.Equal(1, customers.Nodes.Cast<TreeNode>().Single(n => n.Text == "CustomerID").ImageIndex);

                    // A click on the grid's ignore column, as the grid raises it.
                    Support.Find<TreeView>(form, "_resultsTree").SelectedNode = customers.Nodes.Cast<TreeNode>().Single(n => n.Text == "Active");
                    DataGridView grid = Support.Find<DataGridView>(form, "_issuesGrid");
                    Assert.NotEmpty(grid.Rows);
                    // OnCellClick is not public, hence the reflection call; row 0 is the first
                    // issue listed for the selected Active column.
                    typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["_ignoreColumn"].Index, 0) });

                    // After the user chooses to show no severity, Name drops out of the Customers
                    // node while Active stays listed.
                    filter.Items["_showIssuesNone"].PerformClick();

                    Assert.DoesNotContain(customers.Nodes.Cast<TreeNode>(), n => n.Text == "Name");
                    Assert.Contains(customers.Nodes.Cast<TreeNode>(), n => n.Text == "Active");
                    form.Close();
                });
            });
        }
    }
}
