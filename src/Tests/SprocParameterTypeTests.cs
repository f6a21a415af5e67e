/*
 * Checks each stored procedure parameter against what the procedure's statements pair it with.
 * RunTest picks out the parameter declarations, CheckParameter walks every top-level statement,
 * and CheckParameterRecursive descends the statement tree until it meets a reference to that
 * parameter. The parent of that reference decides what happens: in a comparison or logical
 * expression the opposite operand goes to CheckParameterType, and in a column assignment the
 * column type is compared directly. Each mismatch is added to the procedure's Issues list, where
 * reports read it, and is also passed to ReportIssue.
 */
namespace DatabaseAssessmentTool.Tests
{
	public class SprocParameterTypeTests : TestBase
	{
		public override string Name
		{
			get { return "Stored procedure parameter type check"; }
		}

		/// <summary>
		/// Only ParameterDeclaration entries are checked; all other declarations are skipped.
		/// </summary>
		public override void RunTest()
		{
			foreach (DBDom.DBStoredProcedure sproc in DatabaseInstance.StoredProcedures.Values)
				foreach (DBDom.StoredProcedure.VariableDeclaration dec in sproc.Declarations)
					if (dec is DBDom.StoredProcedure.ParameterDeclaration)
						CheckParameter((DBDom.StoredProcedure.ParameterDeclaration)dec, sproc);
		}

		/// <summary>
		/// A parameter used several times is checked at each use, so one procedure can collect
		/// several issues for the same parameter.
		/// </summary>
		private void CheckParameter(DBDom.StoredProcedure.ParameterDeclaration param, DBDom.DBStoredProcedure sproc)
		{
			foreach (DBDom.StoredProcedure.Statement stmt in sproc.Statements)
				CheckParameterRecursive(stmt, param, sproc);
		}

		private void CheckParameterRecursive(DBDom.StoredProcedure.Statement stmt, DBDom.StoredProcedure.ParameterDeclaration param, DBDom.DBStoredProcedure sproc)
		{
			// Names compare case-insensitively, so @Id matches @ID; once a node matches, the
			// descent stops there and its children are not searched.
			if (stmt is DBDom.StoredProcedure.VariableReferenceExpression &&
				((DBDom.StoredProcedure.VariableReferenceExpression)stmt).Name.ToLower() == param.Name.ToLower())
			{
				DBDom.StoredProcedure.Statement parent = stmt.Parent;
				// The switch uses the exact runtime type name, so a subclass with a different name
				// falls to default and raises nothing.
				switch (parent.GetType().Name)
				{
					case "SearchConditionExpression":
					case "LogicalOrExpression":
					case "LogicalAndExpression":
						DBDom.StoredProcedure.BinaryExpression binE = (DBDom.StoredProcedure.BinaryExpression)parent;
						// Whichever side is the parameter, the other operand is checked: in Col =
						// @p the right side matches, so Col is checked.
						if (binE.Right is DBDom.StoredProcedure.VariableReferenceExpression &&
							((DBDom.StoredProcedure.VariableReferenceExpression)binE.Right).Name.ToLower() == param.Name.ToLower())
						{
							CheckParameterType(binE.Left, param, sproc);
							break;
						}

						if (binE.Left is DBDom.StoredProcedure.VariableReferenceExpression &&
							((DBDom.StoredProcedure.VariableReferenceExpression)binE.Left).Name.ToLower() == param.Name.ToLower())
						{
							CheckParameterType(binE.Right, param, sproc);
							break;
						}

						break;

					case "ColumnAssignmentStatement":
						DBDom.StoredProcedure.ColumnAssignmentStatement colAss = (DBDom.StoredProcedure.ColumnAssignmentStatement)parent;
						// Any inequality between the column's type and the parameter's type raises
						// a Critical issue with a description-only fix.
						if (colAss.Column.DataType != param.Type)
						{
							Issues.ParameterTypeIssue issue = new Issues.ParameterTypeIssue(
								param, sproc,
								string.Format("Parameter {0} type ({1}) does not match associated column reference {2} type ({3})", param.Name, param.Type, colAss.Column.Name, colAss.Column.DataType),
								Issues.IssueBase.IssueSeverity.Critical,
								"Mismatched types can result in errors or, worse, lost data.");

							issue.Fix = new Fixes.DescriptionOnlyFix("One of:\r\n" +
								"• Change the stored procedure parameter type to match the column type.\r\n" +
								"• Change the column type to match the stored procedure parameter type.");
							sproc.Issues.Add(issue);
							ReportIssue(issue);
						}
						break;

					// Plain variable assignments, function calls, inserts, queries, returns and
					// arithmetic raise nothing for the parameter.
					case "AssignmentStatement":
						break;

					case "FunctionReferenceExpression":
					case "InsertStatement":
					case "QueryStatement":
					case "ReturnStatement":
					case "ArithmeticExpression":
						break;

					default:
						break;
				}
			}
			else
				foreach (DBDom.StoredProcedure.Statement child in stmt.Children)
					CheckParameterRecursive(child, param, sproc);
		}

		/// <summary>
		/// Judges the operand paired with the parameter by its runtime type name; kinds not listed
		/// pass without an issue.
		/// </summary>
		private void CheckParameterType(DBDom.StoredProcedure.Expression expression, DBDom.StoredProcedure.ParameterDeclaration param, DBDom.DBStoredProcedure sproc)
		{
			switch (expression.GetType().Name)
			{
				case "ColumnReferenceExpression":
					DBDom.StoredProcedure.ColumnReferenceExpression colRef = (DBDom.StoredProcedure.ColumnReferenceExpression)expression;
					// An unresolved column has no type to compare, so a Minor parse issue is
					// recorded in place of a type check.
					if (colRef.Reference == null)
					{
						Issues.SprocParseIssue issue = new Issues.SprocParseIssue(
							sproc,
							string.Format("Could not find column {0}", colRef.Source),
							"Most likely, DAT just failed to parse this reference.",
							Issues.IssueBase.IssueSeverity.Minor);

						sproc.Issues.Add(issue);
						ReportIssue(issue);
						break;
					}

					if (colRef.Reference.DataType != param.Type)
					{
						Issues.ParameterTypeIssue issue = new Issues.ParameterTypeIssue(
							param, sproc,
							string.Format("Parameter {0} type ({1}) does not match associated column reference {2} type ({3})", param.Name, param.Type, colRef.Reference.Name, colRef.Reference.DataType),
							Issues.IssueBase.IssueSeverity.Critical,
							"Mismatching types can result in errors or, worse, lost data.");

						issue.Fix = new Fixes.DescriptionOnlyFix("One of:\r\n" +
								"• Change the stored procedure parameter type to match the column type.\r\n" +
								"• Change the column type to match the stored procedure parameter type.");
						sproc.Issues.Add(issue);
						ReportIssue(issue);
					}
					break;

				case "StringLiteralValue":
					// A string literal is accepted only for a parameter of a string type.
					if (!param.Type.IsStringType)
					{
						Issues.ParameterTypeIssue issue = new Issues.ParameterTypeIssue(
							param, sproc,
							string.Format("Parameter ({0}) type does not match string literal type {1}", param.Name, ((DBDom.StoredProcedure.StringLiteralValue)expression).Value),
							Issues.IssueBase.IssueSeverity.Critical,
							"Mismatching types can result in errors or, worse, lost data.");

						issue.Fix = new Fixes.DescriptionOnlyFix("One of:\r\n" +
							"• Change the stored procedure parameter type to match the column type.\r\n" +
							"• Change the column type to match the stored procedure parameter type.");
						sproc.Issues.Add(issue);
						ReportIssue(issue);
					}
					break;

				case "NumericLiteralValue":
					// A numeric literal is accepted for a numeric parameter and also for a Boolean
					// one, so @flag = 1 passes.
					if (!param.Type.IsNumericType && param.Type.TypeName != DBDom.DBColumnType.DBTypeName.Boolean)
					{
						Issues.ParameterTypeIssue issue = new Issues.ParameterTypeIssue(
							param, sproc,
							string.Format("Parameter ({0}) type does not match numeric literal type {1}", param.Name, ((DBDom.StoredProcedure.NumericLiteralValue)expression).Value),
							Issues.IssueBase.IssueSeverity.Critical,
							"Mismatching types can result in errors or, worse, lost data.");

						issue.Fix = new Fixes.DescriptionOnlyFix("One of:\r\n" +
							"• Change the stored procedure parameter type to match the column type.\r\n" +
							"• Change the column type to match the stored procedure parameter type.");
						sproc.Issues.Add(issue);
						ReportIssue(issue);
					}
					break;

				case "ScopeExpression":
					// A scope holding a subquery with exactly one selected column is checked
					// through that column by recursion, so @p = (SELECT Price FROM T) compares
					// Price; subqueries selecting more columns are skipped.
					if (((DBDom.StoredProcedure.ScopeExpression)expression).SubExpression is DBDom.StoredProcedure.SubqueryExpression &&
						((DBDom.StoredProcedure.SubqueryExpression)((DBDom.StoredProcedure.ScopeExpression)expression).SubExpression).QueryStatement.Columns.Count == 1)
					{
						DBDom.StoredProcedure.Expression col = ((DBDom.StoredProcedure.SubqueryExpression)((DBDom.StoredProcedure.ScopeExpression)expression).SubExpression).QueryStatement.Columns[0];
						CheckParameterType(col, param, sproc);
					}
					break;

				case "VariableReferenceExpression":
					DBDom.StoredProcedure.VariableReferenceExpression varE = (DBDom.StoredProcedure.VariableReferenceExpression)expression;
					// A comparison with another variable checks that variable's declared type
					// against the parameter's type.
					if (varE.Declaration.Type != param.Type)
					{
						Issues.ParameterTypeIssue issue = new Issues.ParameterTypeIssue(
							param, sproc,
							string.Format("Parameter ({0}) type does not match associated variable ({1})", param.Name, varE.Declaration.Name),
							Issues.IssueBase.IssueSeverity.Critical,
							"Mismatching types can result in errors or, worse, lost data.");

						issue.Fix = new Fixes.DescriptionOnlyFix("One of:\r\n" +
							"• Change the stored procedure parameter type to match the column type.\r\n" +
							"• Change the column type to match the stored procedure parameter type.");
						sproc.Issues.Add(issue);
						ReportIssue(issue);
					}
					break;

				// Nested logical and null-check expressions need no check here, because a
				// parameter inside them is found when the recursion reaches them.
				case "NullEquivalencyExpression":
				case "LogicalAndExpression":
				case "LogicalOrExpression":
				case "SearchConditionExpression":
				default:
					break;
			}
		}
	}
}
