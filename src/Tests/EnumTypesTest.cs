using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using DatabaseAssessmentTool.DBDom;
using DatabaseAssessmentTool.Issues;
using DatabaseAssessmentTool.Fixes;

namespace DatabaseAssessmentTool.Tests
{
	/// <summary>
	/// Test for all columns who represent enumeration types.
	/// </summary>
	public class EnumTypesTest : TestBase
	{
		private List<EnumerationSuggestion> _enumSuggestions = new List<EnumerationSuggestion>();

		#region Constructors

		/// <summary>
		/// Basic Constructor - loads default suggestions for intuitive enumerations.
		/// </summary>
		public EnumTypesTest()
		{
			_enumSuggestions.Add(new EnumerationSuggestion("US states", DBColumnType.GetType("nchar", 2, 0), "AL|AK|AS|AZ|AR|CA|CO|CT|DE|DC|FM|FL|GA|GU|HI|ID|IL|IN|IA|KS|KY|LA|ME|MH|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|MP|OH|OK|OR|PW|PA|PR|RI|SC|SD|TN|TX|UT|VT|VI|VA|WA|WV|WI|WY|AE|AA|AP"));
			_enumSuggestions.Add(new EnumerationSuggestion("Compass Directions", DBColumnType.GetType("nvarchar", 10, 0), "N|North|NW|NorthWest|W|West|SW|SouthWest|S|South|SE|SouthEast|E|East|NE|NorthEast",
												"North(N)|NorthWest(NW)|West(W)|SouthWest(SW)|South(S)|SouthEast(SE)|East(E)|NorthEast(NE)"));
			_enumSuggestions.Add(new EnumerationSuggestion("Color", DBColumnType.GetType("nvarchar", 50, 0), "AliceBlue|AntiqueWhite|Aqua|Aquamarine|Azure|Beige|Bisque|Black|BlanchedAlmond|Blue|BlueViolet|Brown|BurlyWood|Chartreuse|Chocolate|Coral|CornflowerBlue|Cornsilk|Crimson|Cyan|DarkBlue|DarkCyan|DarkGoldenRod|DarkGray|DarkGrey|DarkGreen|DarkKhaki|DarkMagenta|DarkOliveGreen|Darkorange|DarkOrchid|DarkRed|DarkSalmon|DarkSeaGreen|DarkSlateBlue|DarkSlateGray|DarkSlateGrey|DarkTurquoise|DarkViolet|DeepPink|DeepSkyBlue|DimGray|DimGrey|DodgerBlue|FireBrick|FloralWhite|ForestGreen|Fuchsia|Gainsboro|GhostWhite|Gold|GoldenRod|Gray|Grey|Green|GreenYellow|HoneyDew|HotPink|IndianRed|Indigo|Ivory|Khaki|Lavender|LavenderBlush|LawnGreen|LemonChiffon|LightBlue|LightCoral|LightCyan|LightGoldenRodYellow|LightGray|LightGrey|LightGreen|LightPink|LightSalmon|LightSeaGreen|LightSkyBlue|LightSlateGray|LightSlateGrey|LightSteelBlue|LightYellow|Lime|LimeGreen|Linen|Magenta|Maroon|MediumAquaMarine|MediumBlue|MediumOrchid|MediumPurple|MediumSeaGreen|MediumSlateBlue|MediumSpringGreen|MediumTurquoise|MediumVioletRed|MidnightBlue|MintCream|MistyRose|Moccasin|NavajoWhite|Navy|OldLace|Olive|OliveDrab|Orange|OrangeRed|Orchid|PaleGoldenRod|PaleGreen|PaleTurquoise|PaleVioletRed|PapayaWhip|PeachPuff|Peru|Pink|Plum|PowderBlue|Purple|Red|RosyBrown|RoyalBlue|SaddleBrown|Salmon|SandyBrown|SeaGreen|SeaShell|Sienna|Silver|SkyBlue|SlateBlue|SlateGray|SlateGrey|Snow|SpringGreen|SteelBlue|Tan|Teal|Thistle|Tomato|Turquoise|Violet|Wheat|White|WhiteSmoke|Yellow|YellowGreen"));
		}

		#endregion

		#region Public Accessors

		/// <summary>
		/// The name of this tests.
		/// </summary>
		public override string Name
		{
			get { return "Check for potential enumerations"; }
		}

		/// <summary>
		/// Overridden instance of IBaseTest.RunTest()
		/// This function will determine all columns that represent enumeration types.
		/// </summary>
		public override void RunTest()
		{
			foreach (DBTable table in DatabaseInstance.Tables.Values)
			{
				foreach (DBColumn col in table.Columns.Values)
				{
					// Columns already renamed with the fixed suffix are skipped so a fixed column
					// is not reported again, and columns with no samples are skipped too.
					if ((col.SampleValues.Count > 0 && !col.Name.EndsWith(AppConfig.FixedColumnSuffix)))
					{
                        long totalCount = 0;
						bool allNull = true;
						List<EnumerationSuggestion> suggestions = new List<EnumerationSuggestion>();
						// A copy of the defaults, because suggestions are removed from this list
						// per column and the shared list must stay whole.
						suggestions.AddRange(_enumSuggestions);

                        foreach (string sample in col.SampleValues.Keys)
                        {
                            // Blank and whitespace-only samples are ignored for matching and do
                            // not add to totalCount.
                            string value = sample.Trim();
							if (!string.IsNullOrEmpty(value))
							{
								allNull = false;
								// The test patterns are built from lower-cased items, so the value
								// is lowered to match without case.
								string lowerstring = value.ToLower();
                                totalCount += col.SampleValues[sample];

                                // Walks backwards so RemoveAt does not skip the next item.
                                for (int s = suggestions.Count - 1; s >= 0; s--)
                                {
                                    EnumerationSuggestion es = suggestions[s];
                                    // A suggestion survives only if every non-blank sample matches
                                    // one of its items exactly.
                                    if (!es.TestRegex.IsMatch(lowerstring))
                                        suggestions.RemoveAt(s);
                                }
                            }
                        }

						//let the user know there's not enough data amongst the values.
						if (allNull)
						{
							ColumnDefinitionIssue issue = new ColumnDefinitionIssue(col, "Not enough data for enumeration evaluation", IssueBase.IssueSeverity.Minor, "Enumeration evaluations are based on data stored in the field.");
							issue.Fix = new DescriptionOnlyFix("One of:\r\n\x2022 Wait until more data is entered into this field.\r\n\x2022 Ignore this issue.");

							col.Issues.Add(issue);
							ReportIssue(issue);
						}
						//Check if the column is a complete & exact copy of some well-known enumeration suggestion
						else if (suggestions.Count > 0)
						{
							StringBuilder sbDesc = new StringBuilder("Field data appears to be an enumeration of ");
							// Example for three names A, B, C: "one of A, B,  or C".
							if (suggestions.Count == 1)
								sbDesc.AppendFormat("{0}", suggestions[0].Name);
							else
							{
								sbDesc.Append("one of ");
								for (int n = 0; n < suggestions.Count; n++)
								{
									if (n < suggestions.Count - 1)
										sbDesc.AppendFormat("{0}, ", suggestions[n].Name);
									else
									  sbDesc.AppendFormat(" or {0}", suggestions[n].Name);
								}
							}
							sbDesc.Append(".");

							EnumTypeIssue issue = new EnumTypeIssue(col, sbDesc.ToString(), IssueBase.IssueSeverity.Intermediate, "If a field represents a choice from a limited number of options, then an enumeration will help keep database integrity." );
							issue.Fix = new EnumConversionFix();
							issue.Suggestions = suggestions;

							col.Issues.Add(issue);
							ReportIssue(issue);
						}
						//otherwise, check if we think the data's an enumeration based on uniqueness
						else if ((float)col.SampleValues.Count/(float)totalCount < AppConfig.CustomEnumThreshold)
						{
                            EnumTypeIssue issue = new EnumTypeIssue(col, "Column data appears to represent an enumeration.", IssueBase.IssueSeverity.Intermediate, "If a column represents a choice from a limited number of options, then an enumeration will help keep database integrity.");
							// No suggestions are attached here, unlike the branch above.
							issue.Fix = new EnumConversionFix();

							col.Issues.Add(issue);
							ReportIssue(issue);
						}

					}
				}
			}
		}

		#endregion

		#region EnumerationSuggestion

		/// <summary>
		/// EnumerationSuggestion object contains various properties to represent a well-known enumeration type.
		/// </summary>
		public class EnumerationSuggestion
		{
			private string _name;
			private DBColumnType _dbType;
			private string _items;
			private string _lookupValues;
			private Regex _testRegex;

			#region Accessors

			/// <summary>
			/// The name of the enumeration
			/// </summary>
			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			/// <summary>
			/// The proper data base type for the enumatration type.
			/// </summary>
			public DBColumnType DBType
			{
				get { return _dbType; }
				set { _dbType = value; }
			}

			/// <summary>
			/// Specifies a pipe(|) seperated list of lookup values to be used in place of the original items.
			/// </summary>
			public string LookupValues
			{
				get { return _lookupValues; }
				set { _lookupValues = value; }
			}

			/// <summary>
			/// Determines if the suggested type represents the current datatype in the collumn we're working with. (A Match (case-insensitive) indicates that we're looking at an existing lookup values list.
			/// </summary>
			public Regex TestRegex
			{
				get { return _testRegex; }
				set { _testRegex = value; }
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Default constructor. This constructor assumes that LookupValues should be equal to the Items parameter.
			/// </summary>
			/// <param name="name">The name of this enumeration suggestion</param>
			/// <param name="dbtype">The data base type required for the enumeration</param>
			/// <param name="items">A pipe(|) seperated list of values which define this enumeration.</param>
			public EnumerationSuggestion(string name, DBColumnType dbtype, string items)
			{
				_name = name;
				_dbType = dbtype;
				_lookupValues = _items = items;

				if (!string.IsNullOrEmpty(items))
				{
					// Items are placed in the pattern as written, so each pipe-separated item is a
					// regex alternative, and A and Z anchor it to the whole value. Items holding
					// regex characters would not match literally.
					_testRegex = new Regex(string.Format("\\A({0})\\Z", items.ToLower()));
				}
			}

			/// <summary>
			/// A constructor defining all properties.
			/// </summary>
			/// <param name="name"></param>
			/// <param name="dbtype"></param>
			/// <param name="items"></param>
			/// <param name="lookupValues"></param>
			public EnumerationSuggestion(string name, DBColumnType dbtype, string items, string lookupValues)
			{
				_name = name;
				_dbType = dbtype;
				_items = items;
				_lookupValues = lookupValues;

				// With null or empty items TestRegex stays null, and RunTest would throw when it
				// calls IsMatch on such a suggestion.
				if (!string.IsNullOrEmpty(items))
				{
					_testRegex = new Regex(string.Format("\\A({0})\\Z", items.ToLower()));
				}
			}
			#endregion
		}

		#endregion
	}
}
