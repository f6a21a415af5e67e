/*
 * Installs process-wide handlers for Windows Forms thread exceptions and AppDomain unhandled
 * exceptions, and turns any exception into a text report of system details, assembly details, SQL
 * error details and an annotated stack trace. Each HandleException call builds a fresh
 * ExceptionHandler, so the message, details and failure list start empty every time, while the
 * parent assembly is static and shared. The report goes first to a log file beside the parent
 * assembly and, only if that fails, to the Windows event log. When asked to show the error, a
 * dialog lets the user send the report, optionally with a screenshot, through the
 * DatServicesSoapClient proxy. AddHandler must run first, because it sets the parent assembly that
 * the file log and report text read; ErrorHandlerConfig holds fixed mail settings and an Identity
 * value.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using DBAssessor.DatService;
using System.Runtime.InteropServices;
using System.Threading;
using DatabaseAssessmentTool.Extensions;

namespace DatabaseAssessmentTool 
{
    /// <summary>
    /// Each public HandleException call creates one instance and drops it after use, so the
    /// instance fields describe a single exception report while the static fields are shared by
    /// every call.
    /// </summary>
    internal class ExceptionHandler
    {
        /// <summary>
        /// File name of the appended text log; WriteToFile places it in the parent assembly's
        /// folder, not in ApplicationPath.
        /// </summary>
        private const string _defaultLogName = "UnhandledExceptionLog.txt";
        /// <summary>
        /// Caller-supplied message; it is written into the file and event log entries and ends up
        /// in the server report subject, and may be empty.
        /// </summary>
        private string _exceptionMessage = string.Empty;
        /// <summary>
        /// Full report text from ExceptionToString; if building it throws, the builder's own error
        /// text is appended instead, so a failure still leaves text to log.
        /// </summary>
        private string _exceptionDetails = string.Empty;
        /// <summary>
        /// Collects the exception text of each output that failed, keyed LogToFile, LogToEventLog
        /// or WriteToServer.
        /// </summary>
        private NameValueCollection _results = new NameValueCollection();
        /// <summary>
        /// These flags start false and are set only after the matching write completes, so each
        /// write method returns false when its try block threw.
        /// </summary>
        private bool _logToFileOK = false;
        private bool _logToEventLogOK = false;
        /// <summary>
        /// Starts true and nothing in this class changes it, so both global handlers exit the
        /// application after reporting.
        /// </summary>
        private static bool _killAppOnException = true;
        /// <summary>
        /// Set by AddHandler and read by the file log, the system-info block and the stack-frame
        /// text; StackFrameToString prints "(unknown file)" while it is null.
        /// </summary>
        private static Assembly _parentAssembly = null;

        #region External Methods
        /// <summary>
        /// GDI raster operation that copies source pixels unchanged; TakeScreenshot passes it to
        /// BitBlt.
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;

        /// <summary>
        /// These imports take device contexts as int, which is why TakeScreenshot passes
        /// hDest.ToInt32() and keeps GetDC's result as an int.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int BitBlt(int hDestDC, int x, int y, int nWidth, int nHeight,
                    int hSrcDC, int xSrc, int ySrc, int dwRop);

        [DllImport("user32.dll")]
        static extern int GetDC(int hwnd);

        [DllImport("user32.dll")]
        static extern int ReleaseDC(int hwnd, int hdc);

        #endregion

        #region STATICS
        /// <summary>
        /// Call once at startup before any exception is handled: it fixes the assembly used for the
        /// log location and report details, registers both global handlers and clears the Identity
        /// setting. Calling it twice registers each handler twice, so every unhandled exception
        /// would be reported twice.
        /// </summary>
        public static void AddHandler() {

            // set parentAssembly
            if (Assembly.GetEntryAssembly() == null) {
                // GetEntryAssembly returns null when a managed assembly is loaded by an unmanaged
                // host, so the assembly that called AddHandler is used instead.
                _parentAssembly = Assembly.GetCallingAssembly();
            }
            else {
                _parentAssembly = Assembly.GetEntryAssembly();
            }


            // Exceptions on the Windows Forms UI thread's message loop arrive here; the AppDomain
            // handler below receives those raised elsewhere.
            Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionHandler);

            // Handler for unhandled application exceptions
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);

            // set defaults
            ErrorHandlerConfig.Identity = "";
        }

        /// <summary>
        /// Both shorter overloads pass an empty message and showToUI false, so they only log and
        /// never open the dialog.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            HandleException(string.Empty, ex);
        }
        public static void HandleException(string msg, Exception exceptn)
        {
            HandleException(msg, exceptn, false);
        }
        /// <summary>
        /// A new instance per call keeps the report fields of separate calls apart; only the static
        /// parent assembly and kill flag are shared.
        /// </summary>
        public static void HandleException(string msg, Exception ex, bool showToUI)
        {
            ExceptionHandler eh = new ExceptionHandler();
            eh.HandleExceptionInternal(msg, ex, showToUI);
        }

        //handle the exception
        private void HandleExceptionInternal(string msg, Exception exceptn, bool showToUI)
        {
            // The wait cursor is reset after logging but before the dialog, so it shows only while
            // the report is built and written.
            Cursor.Current = Cursors.WaitCursor;

            _exceptionMessage = msg;

            try
            {
                // Passing true adds system and assembly details for the outermost exception; a
                // throw here, for example from a null exceptn, puts the error text into the
                // details instead of escaping the handler.
                _exceptionDetails += ExceptionToString(exceptn, true);
            }
            catch (Exception excpt)
            {
                _exceptionDetails = _exceptionDetails + "Error while generating exception string: " + excpt.ToString();
            }

            // write details to log
            Write(AppDomain.CurrentDomain.FriendlyName);

            // return cursor back to normal
            Cursor.Current = System.Windows.Forms.Cursors.Default;

            // show to UI if specified
            if (showToUI)
            {
                // Any failure in the dialog, screenshot or server send is swallowed, so showing
                // the report never throws out of the handler; the log write has already been
                // attempted by then.
                try
                {
                    this.ExceptionToUI("Application Error: ", new string[0], new Dictionary<string, Stream>());
                }
                catch
                {
                    // nothing to do but do it silently
                }
            }
        }

        #region Exception Handlers
        /// <summary>
        /// Reports the UI thread exception with the dialog shown, then exits the application
        /// because _killAppOnException is true.
        /// </summary>
        private static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs args)
        {
            HandleException(string.Empty, args.Exception, true);
            if (_killAppOnException)
            {
                Application.Exit();
            }
        }

        // enables you to catch any uncaught exceptins within an AppDomain
        private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Same flow as ThreadExceptionHandler for exceptions from any thread; ExceptionObject
            // is typed object and is cast to Exception before reporting.
            HandleException(string.Empty, (Exception)e.ExceptionObject, true);
            if (_killAppOnException)
            {
                Application.Exit();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Base directory of the current AppDomain; screenshots are saved here, which can differ
        /// from the log file's folder.
        /// </summary>
        protected static string ApplicationPath
        {
            get { return System.AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// Copies a primary-screen-sized area from the screen's top-left corner into a bitmap,
        /// saves it as PNG beside the application and returns its path, or an empty string if any
        /// step throws; WriteToServer skips an empty path.
        /// </summary>
        private string TakeScreenshot()
        {
            string newFileName = string.Empty;

            try
            {
                ImageFormat imgFormat = ImageFormat.Png;

                Rectangle bounds = Screen.PrimaryScreen.Bounds;

                Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);

                Graphics g = Graphics.FromImage(bitmap);
                // GetDC(0) gives the device context for the whole screen; it is released with
                // ReleaseDC(0, ...) once BitBlt has copied the pixels into the bitmap's context.
                int hdcSrc = GetDC(0);
                IntPtr hDest = g.GetHdc();
                //Bit block transfer to copy screen image
                BitBlt(hDest.ToInt32(), 0, 0, bounds.Width, bounds.Height, hdcSrc, 0, 0, SRCCOPY);
                g.ReleaseHdc(hDest);
                ReleaseDC(0, hdcSrc);
                g.Dispose();

                // ImageFormat.Png.ToString() gives "Png", so the extension is ".png".
                string extension = "." + imgFormat.ToString().ToLower();

                // find unique file name which does not exist
                do
                {
                    // Names come from the current tick count, e.g. ticks 123 give errImg123, which
                    // has no extension and so becomes errImg123.png; the loop builds a new name
                    // while that file already exists.
                    newFileName = Path.Combine(ApplicationPath, string.Format(@"{0}{1}", "errImg", DateTime.Now.Ticks));
                    if (Path.GetExtension(newFileName) != extension)
                    {
                        newFileName += extension;
                    }
                } while (File.Exists(newFileName));

                bitmap.Save(newFileName, imgFormat);
                bitmap.Dispose();
            }
            catch (Exception)
            {
                // Any failure, including a failed save after the name was chosen, yields an empty
                // path rather than an exception.
                newFileName = string.Empty;
            }

            return newFileName;
        }

        /// <summary>
        /// Tries the log file first and the event log only when the file write fails; returns true
        /// if either succeeded. source is used as the event log source.
        /// </summary>
        protected bool Write(string source)
        {
            // see if we can write to file
            bool written = WriteToFile();

            if (!written)
            {
                // couldn't write to file, write to event log
                written = WriteToEventLog(source);
            }

            return written;
        }


        // write to file
        protected bool WriteToFile()
        {
            // The log file sits in the parent assembly's folder; for example, C:\app\tool.exe gives
            // C:\app\UnhandledExceptionLog.txt. This line runs outside the try, so _parentAssembly
            // must already be set.
            string logFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_parentAssembly.Location)), _defaultLogName);
            StreamWriter swr = null;
            try
            {
                // We'll append to the file, if it exists
                using (
                    swr = new StreamWriter(logFile, true))
                {
                    // Write out the exception details
                    swr.WriteLine("*** - " + DateTime.Now.ToString("s"));
                    swr.Write(this._exceptionMessage); //exceptions logged to the file.
                    swr.WriteLine(); //a new line.
                    swr.Write(this._exceptionDetails); //more details are written to the file.
                    swr.WriteLine(); //a new line.
                    swr.WriteLine();//a new line break...
                    swr.Close();//object closed.
                }
                swr = null;
                // Reached only when writing and closing completed, so a false return makes Write
                // fall back to the event log.
                _logToFileOK = true;
            }
            catch (Exception ex)
            {
                // The failure text is kept in _results and the method returns false; the finally
                // closes a writer that is still non-null because the write threw.
                _results.Add("LogToFile", ex.ToString());
            }
            finally
            {
                if (swr != null)
                {
                    swr.Close();
                }
            }
            return _logToFileOK;
        }


        // write to event log
        protected bool WriteToEventLog(string source)
        {
            try
            {
                // Entry text is a newline, the message, a newline and the full details, logged as
                // an Error entry under the given source; any failure is recorded in _results and
                // false is returned.
                EventLog.WriteEntry(
                    source, // Usually the name of the application or the name of the assembly
                    Environment.NewLine + _exceptionMessage + Environment.NewLine + _exceptionDetails,
                    EventLogEntryType.Error
                    );
                this._logToEventLogOK = true;
            }
            catch (Exception ex)
            {
                _results.Add("LogToEventLog", ex.ToString());
            }

            return _logToEventLogOK;
        }

        /// <summary>
        /// Shows the error dialog with the full details; only when the user confirms with OK is a
        /// screenshot optionally taken and the report sent. prefix becomes the start of the report
        /// subject.
        /// </summary>
        private void ExceptionToUI(string prefix, string[] attachmentFiles, Dictionary<string, Stream> attachmentStreams)
        {
            //show user error dialog.
            Error errDlg = new Error();
            errDlg.ErrorDetails = _exceptionDetails;

            if (errDlg.ShowDialog() == DialogResult.OK)
            {
                // capture screenshot
                if (errDlg.IncludeScreenshot)
                {
                    string screenshot = this.TakeScreenshot();

                    // add screenshot
                    if ((attachmentFiles != null) && (attachmentFiles.Length > 0))
                    {
                        // The screenshot path goes last because WriteToServer reads only the last
                        // attachment; for example [a, b] becomes [a, b, shot], and null or empty
                        // input becomes [shot], where shot may be empty if capture failed.
                        string[] newArr = new string[attachmentFiles.Length + 1];
                        attachmentFiles.CopyTo(newArr, 0);
                        newArr[attachmentFiles.Length] = screenshot;
                        attachmentFiles = newArr;
                    }
                    else
                    {
                        attachmentFiles = new string[] { screenshot };
                    }
                }

                // The send happens whether or not a screenshot was requested; its true or false
                // result is not checked here.
                WriteToServer(prefix, attachmentFiles, attachmentStreams);
            }
        }

        /// <summary>
        /// Sends the message and details to the remote service, attaching the last attachment as
        /// bytes when it is a non-empty path; the subject is the prefix plus the message, e.g.
        /// "Application Error: " alone when no message was given. Returns true on success, or false
        /// with the error kept in _results.
        /// </summary>
        private bool WriteToServer(string subjectPrefix, string[] attachmentFiles, Dictionary<string, Stream> attachmentStreams)
        {
            try
            {
                string reportFile = string.Empty;
                byte[] reportFileBytes = null;
                // A screenshot that could not be taken has an empty path and is left out.
                if ((attachmentFiles != null) && (attachmentFiles.Length > 0) && !string.IsNullOrEmpty(attachmentFiles[attachmentFiles.Length - 1]))
                {
                    string screenshotPath = attachmentFiles[attachmentFiles.Length - 1];

                    //Serialize the screenshot
                    Bitmap screenshotFile = new Bitmap(screenshotPath);

                    // The Bitmap object is serialized with BinaryFormatter into reportFileBytes
                    // rather than read as raw file bytes.
                    BinaryFormatter bf = new BinaryFormatter();
                    MemoryStream ms = new MemoryStream();
                    bf.Serialize(ms, screenshotFile);
                    reportFileBytes = ms.ToArray();
                    screenshotFile.Dispose();
                }

                // Open a server proxy
                using (var proxy = new DatServicesSoapClient("DatServicesSoap"))
                {
                    // Use the server proxy
                    proxy.LogError(100, -1, subjectPrefix + _exceptionMessage, _exceptionDetails, reportFile, reportFileBytes);
                }

                // Close the server proxy
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a bitmap that cannot be loaded, a missing DatServicesSoap
                // endpoint configuration or a failed call, ends here with false.
                _results.Add("WriteToServer", ex.ToString());
            }


            return false;
        }

        #region String Conversions

        // Crazy l33t reporting functions below this point

        protected string SysInfoToString()
        {
            return SysInfoToString(false);
        }
        /// <summary>
        /// Builds labelled lines for the time, AppDomain name and parent assembly code base, full
        /// name, version and build date; each value sits in its own try, so a failure writes the
        /// exception text in that slot and the rest still appears. A true argument adds the current
        /// call stack.
        /// </summary>
        private string SysInfoToString(bool blnIncludeStackTrace)
        {
            StringBuilder strMessage = new StringBuilder();

            strMessage.Append("Date and Time:         ");
            strMessage.Append(DateTime.Now);
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Application Domain:    ");
            try
            {
                strMessage.Append(AppDomain.CurrentDomain.FriendlyName);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Codebase:     ");
            try
            {
                strMessage.Append(_parentAssembly.CodeBase);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Full Name:    ");
            try
            {
                strMessage.Append(_parentAssembly.FullName);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Version:      ");
            try
            {
                strMessage.Append(_parentAssembly.GetName().Version.ToString());
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Build Date:   ");
            try
            {
                strMessage.Append(_parentAssembly.GetBuildDate().ToString());
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);
            strMessage.Append(Environment.NewLine);


            if (blnIncludeStackTrace)
            {
                strMessage.Append(EnhancedStackTrace());
            }

            return strMessage.ToString();
        }

        /// <summary>
        /// Formats one frame as two tab-indented lines: the method with its parameter types and
        /// names, e.g. Ns.Type.Run( String name, Int32 count ), then its location.
        /// </summary>
        protected string StackFrameToString(StackFrame sf)
        {
            StringBuilder sb = new StringBuilder();
            int intParam;

            // get method info
            MemberInfo mi = sf.GetMethod();


            sb.Append("\t");
            sb.Append(mi.DeclaringType.Namespace);
            sb.Append(".");
            sb.Append(mi.DeclaringType.Name);
            sb.Append(".");
            sb.Append(mi.Name);

            // append method types & params
            ParameterInfo[] objParameters = sf.GetMethod().GetParameters();
            // Parameters are comma-separated after the first; a method without parameters prints
            // as "(  )".
            sb.Append("( ");
            intParam = 0;
            foreach (ParameterInfo objParameter in objParameters)
            {
                intParam += 1;
                if (intParam > 1) { sb.Append(", "); }
                sb.Append(objParameter.ParameterType.Name);
                sb.Append(" ");
                sb.Append(objParameter.Name);
            }

            sb.Append(" )");
            sb.Append(Environment.NewLine);

            // see if we can get file name. If we can't then this is probably a release build.
            sb.Append("\t\t");
            // Without a source file name, the parent assembly's file name and the native offset
            // are shown instead, e.g. offset 310 with format #00000 gives N 00310.
            if (string.IsNullOrEmpty(sf.GetFileName()))
            {
                if (_parentAssembly != null)
                {
                    sb.Append(Path.GetFileName(_parentAssembly.CodeBase));
                }
                else
                {
                    sb.Append("(unknown file)");
                }

                // can still get native offset
                sb.Append(": N ");
                sb.Append(String.Format("{0:#00000}", sf.GetNativeOffset()));
            }
            else
            {
                sb.Append(Path.GetFileName(sf.GetFileName()));
                sb.Append(": line ");
                sb.Append(String.Format("{0:#0000}", sf.GetFileLineNumber()));
                sb.Append(", col ");
                sb.Append(String.Format("{0:#00}", sf.GetFileColumnNumber()));
                if (sf.GetILOffset() != StackFrame.OFFSET_UNKNOWN)
                {
                    sb.Append(", IL ");
                    sb.Append(String.Format("{0:#0000}", sf.GetILOffset()));
                }
            }

            sb.Append(Environment.NewLine);

            return sb.ToString();
        }



        /// <summary>
        /// Renders an exception and its inner chain innermost first: for A wrapping B wrapping C
        /// the text is C, then B after "(Outer Exception)", then A. Only the top call passes
        /// includeSysInfo true, so system and assembly details appear once, just before A's own
        /// fields.
        /// </summary>
        protected string ExceptionToString(Exception ex, bool includeSysInfo)
        {
            StringBuilder sb = new StringBuilder();

            // nested exceptions
            if (ex.InnerException != null)
            {
                sb.Append("(Inner Exception)");
                sb.Append(Environment.NewLine);
                sb.Append(ExceptionToString(ex.InnerException, false));
                sb.Append(Environment.NewLine);
                sb.Append("(Outer Exception)");
                sb.Append(Environment.NewLine);
            }


            // include system info?
            if (includeSysInfo)
            {
                // The no-stack-trace overload is used here; AssemblyInfoToString then adds details
                // for the assembly named by ex.Source, or a table of all loaded assemblies when
                // none matches.
                sb.Append(SysInfoToString());

                // find external assembly for which this error is referring too
                sb.Append(AssemblyInfoToString(ex));

                sb.Append(Environment.NewLine);
            }

            sb.Append("Exception Source:      ");
            try
            {
                sb.Append(ex.Source);
            }
            catch (Exception e)
            {
                sb.Append("* Exception Source Error: " + e.ToString());
            }
            sb.Append(Environment.NewLine);

            sb.Append("Exception Type:        ");
            try
            {
                sb.Append(ex.GetType().FullName);
            }
            catch (Exception excptn)
            {
                sb.Append("* Exception Type Error: " + excptn.ToString());
            }
            sb.Append(Environment.NewLine);

            sb.Append("Exception Message:     ");
            try
            {
                // ex.ToString() is used, so this field carries the type, message, inner exceptions
                // and stack trace, not only Message.
                sb.Append(ex.ToString());
            }
            catch (Exception excptn)
            {
                sb.Append("* Exception Message Error: " + excptn.ToString());
            }
            sb.Append(Environment.NewLine);

            sb.Append("Exception Target Site: ");
            try
            {
                // TargetSite is null for an exception that was never thrown; the resulting
                // NullReferenceException is caught and its text written in place of the name.
                sb.Append(ex.TargetSite.Name);
            }
            catch (Exception excptn)
            {
                sb.Append("* Exception Target Site Error: " + excptn.ToString());
            }
            sb.Append(Environment.NewLine);


            // handle errors related to db
            if (ex is SqlException)
            {
                // SQL exceptions add connection-level fields and one block per SqlError after the
                // common fields.
                SqlExceptionToString(sb, ex);
            }


            // stack trace
            try
            {
                // The stack comes from the exception itself, not from the current thread, and no
                // class is filtered out.
                sb.Append(EnhancedStackTrace(ex));
            }
            catch (Exception excptn)
            {
                sb.Append("* Exception Stack Trace Error: " + excptn.ToString());
            }
            sb.Append(Environment.NewLine);


            return sb.ToString();
        }

        /// <summary>
        /// Only called after an is-SqlException check, so the as-cast does not yield null here.
        /// Writes the top-level procedure, server, state, source, number and line, then for each
        /// entry in Errors its class, line, message, number, procedure, server, source and state,
        /// each block followed by a blank line.
        /// </summary>
        private void SqlExceptionToString(StringBuilder builder, Exception exceptn)
        {
            // cast to the current SQL Exception object form the Exception base
            SqlException sqlExceptn = exceptn as SqlException;

            builder.Append(Environment.NewLine);

            builder.Append("SQL Procedure:         ");
            try
            {
                builder.Append(sqlExceptn.Procedure);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);

            builder.Append("SQL Server:            ");
            try
            {
                builder.Append(sqlExceptn.Server);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);

            builder.Append("SQL State:             ");
            try
            {
                builder.Append(sqlExceptn.State);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);

            builder.Append("SQL Source:            ");
            try
            {
                builder.Append(sqlExceptn.Source);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);

            builder.Append("SQL Error Number:      ");
            try
            {
                builder.Append(sqlExceptn.Number);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);

            builder.Append("SQL Line Number:       ");
            try
            {
                builder.Append(sqlExceptn.LineNumber);
            }
            catch (Exception excptn)
            {
                builder.Append(excptn.ToString());
            }
            builder.Append(Environment.NewLine);


            foreach (SqlError myError in sqlExceptn.Errors)
            {
                builder.Append("SQL Error Class:       ");
                try
                {
                    builder.Append(myError.Class);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Line Number: ");
                try
                {
                    builder.Append(myError.LineNumber);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Message:     ");
                try
                {
                    builder.Append(myError.ToString());
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Number:      ");
                try
                {
                    builder.Append(myError.Number);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Procedure:   ");
                try
                {
                    builder.Append(myError.Procedure);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Server:      ");
                try
                {
                    builder.Append(myError.Server);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error Source:      ");
                try
                {
                    builder.Append(myError.Source);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);

                builder.Append("SQL Error State:       ");
                try
                {
                    builder.Append(myError.State);
                }
                catch (Exception excptn)
                {
                    builder.Append(excptn.ToString());
                }
                builder.Append(Environment.NewLine);


                builder.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Picks details for the assembly whose simple name equals ex.Source; when no loaded
        /// assembly matches, every loaded assembly is listed instead.
        /// </summary>
        private string AssemblyInfoToString(Exception ex)
        {
            // see if we can find the assembly
            Assembly assy = GetAssemblyFromName(ex.Source);

            if (assy == null)
            {
                return AllAssemblyDetailsToString();
            }
            else
            {
                return AssemblyDetailsToString(assy);
            }
        }

        /// <summary>
        /// Returns the first assembly loaded in the current AppDomain whose simple name equals the
        /// given text by case-sensitive comparison, or null when none matches.
        /// </summary>
        private Assembly GetAssemblyFromName(string assemblyName)
        {
            foreach (Assembly tempAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (tempAssembly.GetName().Name == assemblyName)
                {
                    return tempAssembly;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a table with left-aligned columns of 30 and 15 characters for file name and
        /// version, followed by the build date.
        /// </summary>
        private string AllAssemblyDetailsToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Environment.NewLine);

            sb.Append(string.Format("    {0, -30} {1, -15} {2}", "Assembly", "Version", "BuildDate"));
            sb.Append(Environment.NewLine);

            sb.Append(string.Format("    {0, -30} {1, -15} {2}", "--------", "-------", "---------"));
            sb.Append(Environment.NewLine);

            NameValueCollection nvc;
            foreach (Assembly tmpAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                nvc = AssemblyAttribs(tmpAssembly);
                if (nvc["Version"] != "0.0.0.0")
                {
                    sb.Append(string.Format("    {0, -30} {1, -15} {2}", Path.GetFileName(nvc["CodeBase"]), nvc["Version"], nvc["BuildDate"]));
                    sb.Append(Environment.NewLine);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps known assembly attributes to short keys such as Product or Title, keeping only the
        /// first non-empty value per key; other attribute types are printed to the console.
        /// BuildDate, Version, FullName and CodeBase are then added, each in its own try so a
        /// failing one is simply absent.
        /// </summary>
        private NameValueCollection AssemblyAttribs(Assembly a)
        {
            string attName;
            string attValue;

            NameValueCollection details = new NameValueCollection();

            foreach (object obj in a.GetCustomAttributes(false))
            {
                attName = obj.GetType().ToString();
                attValue = "";

                switch (attName)
                {
                    case "System.Diagnostics.DebuggableAttribute":
                        attName = "Debuggable";
                        attValue = ((System.Diagnostics.DebuggableAttribute)obj).IsJITTrackingEnabled.ToString();
                        break;
                    case "System.CLSCompliantAttribute":
                        attName = "CLSCompliant";
                        attValue = ((System.CLSCompliantAttribute)obj).IsCompliant.ToString();
                        break;
                    case "System.Runtime.InteropServices.GuidAttribute":
                        attName = "GUID";
                        attValue = ((System.Runtime.InteropServices.GuidAttribute)obj).Value.ToString();
                        break;
                    case "System.Reflection.AssemblyTrademarkAttribute":
                        attName = "Trademark";
                        attValue = ((System.Reflection.AssemblyTrademarkAttribute)obj).Trademark.ToString();
                        break;
                    case "System.Reflection.AssemblyProductAttribute":
                        attName = "Product";
                        attValue = ((System.Reflection.AssemblyProductAttribute)obj).Product.ToString();
                        break;
                    case "System.Reflection.AssemblyCopyrightAttribute":
                        attName = "Copyright";
                        attValue = ((System.Reflection.AssemblyCopyrightAttribute)obj).Copyright.ToString();
                        break;
                    case "System.Reflection.AssemblyCompanyAttribute":
                        attName = "Company";
                        attValue = ((System.Reflection.AssemblyCompanyAttribute)obj).Company.ToString();
                        break;
                    case "System.Reflection.AssemblyTitleAttribute":
                        attName = "Title";
                        attValue = ((System.Reflection.AssemblyTitleAttribute)obj).Title.ToString();
                        break;
                    case "System.Reflection.AssemblyDescriptionAttribute":
                        attName = "Description";
                        attValue = ((System.Reflection.AssemblyDescriptionAttribute)obj).Description.ToString();
                        break;
                    default:
                        Console.WriteLine(attName);
                        break;
                }

                // NameValueCollection.Add joins a second value for an existing key with a comma,
                // so a key already holding a value is not added again.
                if ((!string.IsNullOrEmpty(attValue)) && (string.IsNullOrEmpty(details[attName])))
                {
                    details.Add(attName, attValue);
                }
            }

            try
            {
                details.Add("BuildDate", a.GetBuildDate().ToString());
            }
            catch { }

            try
            {
                details.Add("Version", a.GetName().Version.ToString());
            }
            catch { }

            try
            {
                details.Add("FullName", a.FullName);
            }
            catch { }

            try
            {
                details.Add("CodeBase", a.CodeBase.Replace("file:///", ""));
            }
            catch { }


            return details;
        }

        /// <summary>
        /// Prints the code base, full name, version and build date of one assembly from
        /// AssemblyAttribs; a key that was not collected prints as an empty value.
        /// </summary>
        private string AssemblyDetailsToString(Assembly a)
        {
            StringBuilder strMessage = new StringBuilder();

            NameValueCollection nvc = AssemblyAttribs(a);

            strMessage.Append("Assembly Codebase:     ");
            try
            {
                strMessage.Append(nvc["CodeBase"]);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Full Name:    ");
            try
            {
                strMessage.Append(nvc["FullName"]);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Version:      ");
            try
            {
                strMessage.Append(nvc["Version"]);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            strMessage.Append("Assembly Build Date:   ");
            try
            {
                strMessage.Append(nvc["BuildDate"]);
            }
            catch (Exception ex)
            {
                strMessage.Append(ex.ToString());
            }
            strMessage.Append(Environment.NewLine);

            return strMessage.ToString();
        }


        /// <summary>
        /// Null values print as (NULL), and a throwing ToString prints the type name in
        /// parentheses, so one bad value does not break the line.
        /// </summary>
        protected void AppendLine(StringBuilder sb, string Key, object Value)
        {
            // to string
            string strValue = "(NULL)";
            if (Value != null)
            {
                try
                {
                    strValue = Value.ToString();
                }
                catch (Exception)
                {
                    strValue = "(" + Value.GetType().ToString() + ")";
                }
            }

            // append to string builder
            AppendLine(sb, Key, strValue);
        }

        protected void AppendLine(StringBuilder sb, string Key, string strValue)
        {
            // The key is indented four spaces and left-aligned in 30 characters, e.g. key OS is
            // followed by 28 spaces before the value.
            sb.Append(string.Format("    {0, -30}{1}", Key, strValue));
            sb.Append(Environment.NewLine);
        }



        /// <summary>
        /// Captures the current thread's stack with file information and leaves out frames whose
        /// declaring type name contains ASPUnhandledException.
        /// </summary>
        protected string EnhancedStackTrace()
        {
            return EnhancedStackTrace(new StackTrace(true), "ASPUnhandledException");
        }

        protected string EnhancedStackTrace(Exception ex)
        {
            return EnhancedStackTrace(new StackTrace(ex), null);
        }

        /// <summary>
        /// Writes a header line, then each frame through StackFrameToString, skipping a frame when
        /// strSkipClassName is non-empty and occurs in its declaring type's name; null or empty
        /// keeps every frame.
        /// </summary>
        protected string EnhancedStackTrace(StackTrace objStackTrace, string strSkipClassName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Environment.NewLine);
            sb.Append("---- Stack Trace ----");
            sb.Append(Environment.NewLine);

            for (int intFrame = 0; intFrame < objStackTrace.FrameCount; intFrame++)
            {
                StackFrame sf = objStackTrace.GetFrame(intFrame);
                MemberInfo mi = sf.GetMethod();

                if ((string.IsNullOrEmpty(strSkipClassName)) || (mi.DeclaringType.Name.IndexOf(strSkipClassName) <= -1))
                {
                    sb.Append(StackFrameToString(sf));
                }
            }

            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Static settings: read-only properties return a fixed mail server, port, SSL flag, domain,
    /// relay and source, while Identity keeps its value as given and returns string.Empty when that
    /// value is null or empty, otherwise the value passed through AppSecurity.DataDecrypt.
    /// </summary>
    internal class ErrorHandlerConfig
    {
        private static string _source = string.Empty;

        #region INTERNALS
        internal static string Server { get { return "smtp.gmail.com"; } }
        internal static int Port { get { return 587; } }
        internal static string Domain { get { return string.Empty; } }
        internal static bool UseSsl { get { return true; } }
        internal static string Relay { get { return "relay-account@mailbox.example"; } }
        internal static string Source { get { return "error-reports@mailbox.example"; } }

        internal static string Identity
        {
            get { return string.IsNullOrEmpty(_source) ? string.Empty : AppSecurity.DataDecrypt(_source); }
            set { _source = value; }
        }
        #endregion
    }
}
