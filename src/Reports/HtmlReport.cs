/*
 * Builds an HTML issue report for one database and opens it. Issues of every table, column and
 * stored procedure are gathered into a sorted dictionary whose keys start with severity and
 * location, so rows come out grouped by severity name and then by location. The page is assembled
 * as an XmlDocument, with the location cut back out of each key. It is then written to report.htm
 * in the working directory and launched.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;

using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Extensions;

namespace DatabaseAssessmentTool.Reports
{
	class HtmlReport : ReportBase
	{
		public override void Generate(DBDatabaseInstance database)
		{
			// Key order sets row order: severity names sort as text, so Critical rows come before
			// Minor, and within one severity rows sort by location text.
			SortedDictionary<string, IssueBase> issues = new SortedDictionary<string, IssueBase>();
			string sKey;

			foreach (DBTable table in database.Tables.Values)
			{
				foreach (IssueBase issue in table.Issues)
				{
					// The count of issues so far is added so two identical issues at the same
					// location get distinct keys and both appear.
					sKey = String.Format("{0}:{1}:{2}:{3}", issue.Severity.ToString(), table.ToString(), issue.Description, issues.Count);
					if (!issues.ContainsKey(sKey))
						issues.Add(sKey, issue);
				}

				foreach (DBColumn column in table.Columns.Values)
					foreach (IssueBase issue in column.Issues)
					{
						sKey = String.Format("{0}:{1}:{2}:{3}", issue.Severity.ToString(), column.ToString(), issue.Description, issues.Count);
						if (!issues.ContainsKey(sKey))
							issues.Add(sKey, issue);
					}
			}

			foreach (DBStoredProcedure sproc in database.StoredProcedures.Values)
				foreach (IssueBase issue in sproc.Issues)
				{
					// Stored procedure locations are rebuilt as [owner].[name] after any brackets
					// already in the names are stripped, so bracketed and bare names give the same
					// label.
					sKey = String.Format("{0}:[{1}].[{2}]:{3}:{4}", issue.Severity.ToString(), sproc.Owner.Replace("[", "").Replace("]", ""), sproc.Name.Replace("[", "").Replace("]", ""), issue.Description, issues.Count);
					if (!issues.ContainsKey(sKey))
						issues.Add(sKey, issue);
				}

			XmlDocument xd = new XmlDocument();
			xd.AppendChild(xd.CreateXmlDeclaration("1.0", null, null));

			XmlElement html = xd.AppendElement("html");
			{
				XmlElement head = html.AppendElement("head");
				{
					XmlElement title = head.AppendElement("title");
					title.InnerText = "Database Assessment Report";

					XmlElement style = head.AppendElement("style");
					style.AppendAttribute("type", "text/css");
					style.InnerText = "body{ font-family: Verdana, Arial, Sans-Serif; }" +
						"\r\n.hdr{ text-align: center; background-color: #CCCCFF; }" +
						"\r\n.sevCritical { background-color: #FF6666; }" +
						"\r\n.sevIntermediate { background-color: #FFDD66; }" +
						"\r\n.sevMinor { background-color: #6666FF; }" +
						"\r\n.row{  }" +
						"\r\n.arow{ background-color: #DDDDDD; }";
				}

				XmlElement body = html.AppendElement("body");
				{
					XmlElement div1 = body.AppendElement("div");
					div1.AppendAttribute("style", "width:100%;height:100%;font-size:xx-large; position:absolute;left:5px;top:5px; font-style: italic; font-weight: bold; font-family: 'Arial Black'; text-transform: uppercase; vertical-align: middle; text-align: center;");
					// Lays the word TRIAL over the page in an absolutely positioned div.
					div1.InnerXml = "<br/><br/><br/>TRIAL";

					XmlElement h2 = body.AppendElement("h2");
					string server = database.Server.ToString();
					// A server named "." is the local machine, so the machine's name is shown
					// instead.
					if (server == ".")
						server = System.Environment.MachineName;
					// Placeholder {1} takes the database name and {0} the server, so the heading
					// names the database before the server.
					h2.InnerText = string.Format("Assessment of {1} on {0} ({2})", server, database.Name, DateTime.Now.ToShortDateString());

					XmlElement p = body.AppendElement("p");
					// Every gathered issue is counted: the running count ends each key and holds
					// no colon, so no two keys match.
					p.InnerText = String.Format("List of {0} issues:", issues.Count);

					XmlElement table = body.AppendElement("table");
					table.AppendAttribute("border", "1");
					table.AppendAttribute("cellpadding", "3");
					table.AppendAttribute("cellspacing", "0");
					{
						XmlElement row = table.AppendElement("tr");
						row.AppendAttribute("style", "background_color:LightGrey;");
						{
							XmlElement td = row.AppendElement("td");
							td.AppendAttribute("class", "hdr");
							td.InnerText = "Location";

							td = row.AppendElement("td");
							td.AppendAttribute("class", "hdr");
							td.InnerText = "Issue";

							td = row.AppendElement("td");
							td.AppendAttribute("class", "hdr");
							td.InnerText = "Severity";

							td = row.AppendElement("td");
							td.AppendAttribute("class", "hdr");
							td.InnerText = "Description";

							foreach (KeyValuePair<string, IssueBase> kvp in issues)
							{
								IssueBase issue = kvp.Value;

								// The location is the text between the first and second colons, so
								// a key "Minor:LOC:text:4" gives "LOC".
								int i = kvp.Key.IndexOf(':');
								int j = kvp.Key.IndexOf(':', i + 1);
								string sLoc = kvp.Key.Substring(i + 1, j - i - 1);

								row = table.AppendElement("tr");
								{
									td = row.AppendElement("td");
									// ChildNodes counts the header row and the row just added, so
									// the first data row gets "row", the next "arow", and so on;
									// every cell of one row reads the same count and shares the
									// class.
									td.AppendAttribute("class", (table.ChildNodes.Count % 2 == 0) ? "row" : "arow");
									td.AppendAttribute("style", "white-space:nowrap;");
									td.InnerText = sLoc;

									td = row.AppendElement("td");
									td.AppendAttribute("class", (table.ChildNodes.Count % 2 == 0) ? "row" : "arow");
									td.InnerText = issue.Description;

									td = row.AppendElement("td");
									// Yields sevCritical and similar names, which match the style
									// rules in the head.
									td.AppendAttribute("class", "sev" + issue.Severity.ToString());
									td.AppendAttribute("align", "center");
									td.InnerText = issue.Severity.ToString();

									td = row.AppendElement("td");
									td.AppendAttribute("class", (table.ChildNodes.Count % 2 == 0) ? "row" : "arow");
									td.AppendAttribute("style", "font-size:smaller;");
									td.InnerText = issue.Details;
								}
							}
						}
					}
				}

				// The path is relative to the current working directory, and StreamWriter
				// overwrites any earlier report there.
				string path = Path.GetFullPath("report.htm");
				using (StreamWriter sw = new StreamWriter(path))
				{
					sw.Write(xd.OuterXml);
					sw.Close();
					// Opens the file with its default handler; the file is already flushed and
					// closed by the line above. Mono on Linux has no such handler of its own and
					// hands the file to xdg-open.
					if (Environment.OSVersion.Platform == PlatformID.Unix)
						Process.Start("xdg-open", "\"" + path + "\"");
					else
						Process.Start(path);
				}
			}
		}
	}
}
