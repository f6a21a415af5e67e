using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using DatabaseAssessmentTool.DBDom;
using Stubs.SqlServer;
using Xunit;

// The forms share Mono's one windowing driver, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DatabaseAssessmentTool.UnitTests
{
    static class Support
    {
        public const string DatabaseName = "Shop", User = "assessor", Password = "secret";

        /// <summary>
        /// As the program's start does, so that errors are logged beside the program.
        /// </summary>
        static Support()
        {
            ExceptionHandler.AddHandler();
        }

        /// <summary>
        /// Runs the test against a SQL Server stand-in on a free loopback port holding the example
        /// database.
        /// </summary>
        public static void WithServer(Action<int> test)
        {
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.sql"));
            SqlServerStub server = new SqlServerStub(DatabaseName, User, Password, script);
            try
            {
                test(server.Start(0));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// The instance as DBScan.StartScan builds it from the database dialog.
        /// </summary>
        public static DBDatabaseInstance Instance(int port, string database = DatabaseName, string password = Password)
        {
            DBServer server = new DBServer("127.0.0.1," + port);
            DBDatabaseInstance db = new DBDatabaseInstance();
            server.Databases.Add(db);
            db.Server = server;
            db.Name = database;
            db.IsIntegratedSecurity = false;
            db.UserName = User;
            db.Password = password;
            return db;
        }

        public static ScanController Scan(DBDatabaseInstance db, List<string> statuses = null)
        {
            ScanController controller = new ScanController();
            ManualResetEvent done = new ManualResetEvent(false);
            if (statuses != null)
                controller.StatusUpdated += (msg, progress) => { lock (statuses) statuses.Add(msg); };
            controller.ScanCompleted += (s, e) => done.Set();
            controller.StartScan(db);
            Assert.True(done.WaitOne(60000), "the scan did not complete");
            return controller;
        }

        /// <summary>
        /// Runs the action on a thread of its own that can show forms, and rethrows what it threw.
        /// </summary>
        public static void OnUiThread(Action action)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "the UI thread did not finish");
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        /// <summary>
        /// Once a form of that type is open, the action is run on it from the UI thread's message
        /// loop, as a user's clicks would be.
        /// </summary>
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && form.Visible)
                    {
                        timer.Stop();
                        timer.Dispose();
                        action((T)form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>
        /// Keeps the UI thread's messages flowing until the condition holds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting on the form");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Points the program's configured "DatServicesSoap" endpoint at a port chosen at run time.
        /// </summary>
        public static void PointServiceAt(int port)
        {
            ClientSection section = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            foreach (ChannelEndpointElement endpoint in section.Endpoints)
                if (endpoint.Name == "DatServicesSoap")
                    endpoint.Address = new Uri("http://127.0.0.1:" + port + "/DatServices.asmx");
        }
    }
}
