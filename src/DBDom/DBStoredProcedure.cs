/*
 * Parses the text of a T-SQL stored procedure into a tree of StoredProcedure statement and
 * expression nodes, resolving table and column names against the owning DBDatabaseInstance. Load
 * first tokenizes every source line with SplitTokens. It then walks the flat token list with one
 * shared cursor, _tokenIndex, through recursive-descent Parse methods; each starts at the cursor
 * and leaves it just past what it consumed. While a statement is being parsed, the tables it names
 * sit on the _localTables stack, so bare and aliased column names can be resolved. Parse errors
 * and unsupported constructs become issue records, and GetColumnReferences later walks the
 * finished tree for SELECT WHERE-clause columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DatabaseAssessmentTool.DBDom
{
    /// <summary>
    /// Issues is not declared in this class, so the collection that Load adds parse problems to
    /// comes from DBElement.
    /// </summary>
    public class DBStoredProcedure:DBElement
    {
        /// <summary>
        /// Selects which kind of column reference GetColumnReferences gathers. IndexCandidate is
        /// the only kind, and it yields columns used in the WHERE clauses of SELECT statements.
        /// </summary>
        public enum ReferenceType
        {
            IndexCandidate
        }
        /// <summary>
        /// Defaults to dbo. Within this class it is read only by ToString, which gives for example
        /// [dbo].[GetOrders].
        /// </summary>
        private string _owner="dbo";
        public string Owner
        {
            get
            {
	            return _owner;
            }
            set
            {
	            _owner = value;
            }
        }

        /// <summary>
        /// Set by the caller. Load does not fill it from the CREATE PROCEDURE name, which goes only
        /// into the ProcedureDeclarationStatement.
        /// </summary>
        private string _name = String.Empty;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Assigned by Load, and every parse method depends on it: ParseTableReference reads its
        /// Name as the default database, and FindTable searches its Tables. No parse method can run
        /// before Load sets it.
        /// </summary>
        private DBDatabaseInstance _database;
        private string _original;
        public DBDatabaseInstance Database
        {
            get {return _database;}
        }

        /// <summary>
        /// Flat token list for the whole source, built by SplitTokens. Each Token carries its text
        /// as written and the 1-based source line that parse errors report.
        /// </summary>
        private List<StoredProcedure.Token> _tokens = new List<StoredProcedure.Token>();
        /// <summary>
        /// Top-level statements produced by Load. A statement is added only after its parse
        /// returns, so statements parsed before a failure stay in the list even when Load records a
        /// parse issue.
        /// </summary>
        private List<StoredProcedure.Statement> _statements = new List<StoredProcedure.Statement>();
        public List<StoredProcedure.Statement> Statements
        {
            get { return _statements; }
        }

        private List<StoredProcedure.VariableDeclaration> _declarations = new List<StoredProcedure.VariableDeclaration>();
        public List<StoredProcedure.VariableDeclaration> Declarations
        {
            get { return _declarations; }
        }

        /// <summary>
        /// Cursor into _tokens, shared by every Parse method. Each method expects it on its own
        /// first token and leaves it on the first token it did not consume; callers rely on that
        /// position to check for the next keyword or punctuation.
        /// </summary>
        private int _tokenIndex;
        /// <summary>
        /// Tables currently in scope for column resolution. SELECT, INSERT, UPDATE and DELETE push
        /// their target, and SELECT also pushes its joined tables; each pops them when its
        /// statement ends. A subquery parsed inside a WHERE therefore also sees the outer tables.
        /// FindColumn and FindTable scan the stack top first.
        /// </summary>
        Stack<StoredProcedure.TableReferenceExpression> _localTables = new Stack<StoredProcedure.TableReferenceExpression>();

        /// <summary>
        /// Text of a string literal still open at the end of a line. While it is non-empty,
        /// SplitTokens treats the start of the next line as a continuation of that literal.
        /// </summary>
        private string _multiLineStringLiteral = string.Empty;

        public override string ToString()
        {
            return String.Format("[{0}].[{1}]", _owner, _name);
        }
        /// <summary>
        /// Tokenizes the source, then parses it one top-level statement at a time. At top level
        /// only SET, CREATE and ALTER may start a statement, and any other token, GO included,
        /// raises a ParseException. A ParseException is recorded as an Intermediate issue with the
        /// failing line. A NotImplementedException, raised for a recognised but unsupported
        /// construct, is recorded as a Minor issue. Other exception types are not caught here.
        /// </summary>
        public void Load(string source, DBDatabaseInstance dbase)
        {
            _original = source;
            _database = dbase;

            try
            {
                int lineNumber = 0;
                // Splitting on LF leaves the CR of a CR LF ending on each piece, and the Trim
                // below removes it. Line numbers count every physical line, blank ones included,
                // starting at 1, so parse errors report the same line a reader sees in the source.
                foreach (string l in _original.Split('\n'))
                {
                    string thisLine = l.Trim();
                    lineNumber++;
                    if (string.IsNullOrEmpty(thisLine))
                        continue;
                    SplitTokens(thisLine, lineNumber);
                }

                // ParseProcedureDeclaration consumes every remaining token, so this loop ends once
                // a CREATE or ALTER PROCEDURE has been parsed.
                _tokenIndex = 0;
                while (_tokenIndex < _tokens.Count)
                {
                    StoredProcedure.Token thisToken = _tokens[_tokenIndex];
                    switch (thisToken.Value.ToLower())
                    {
                        case "set":
                            _statements.Add(ParseSetDirective());
                            break;
                        case "create":
                        case "alter":
                            _statements.Add(ParseCreateOrAlter());
                            break;
                        default:
                            throw new StoredProcedure.ParseException("Unknown token: " + thisToken.Value, thisToken.Line);
                    }
                }
            }
            catch (StoredProcedure.ParseException ex)
            {
                // The issue text carries the exception message and the 1-based source line of the
                // token where parsing stopped.
                Issues.Add(new DatabaseAssessmentTool.Issues.SprocParseIssue(this, "Cannot parse stored procedure.",
                    String.Format("Error: {0}{1}Line: {2}{1}{1}{3}", ex.Message, Environment.NewLine, ex.Line, "The stored procedure parsing feature is fairly limited, at the moment.  This could be taken, however, as a suggestion that the stored procedure might be more complex than it should be."),
                    DatabaseAssessmentTool.Issues.IssueBase.IssueSeverity.Intermediate) { Database = _database });
            }
            catch (NotImplementedException ex)
            {
                Issues.Add(new DatabaseAssessmentTool.Issues.SprocParseIssue(this, "Cannot parse stored procedure.",
                    String.Format("Error: {0}{1}{2}", ex.Message, Environment.NewLine, "The stored procedure parsing feature recognizes the structure of this stored procedure, but is not currently coded to handle one or more features the stored procedure is using."),
                    DatabaseAssessmentTool.Issues.IssueBase.IssueSeverity.Minor) { Database = _database });
            }
        }

        /// <summary>
        /// Returns the distinct DBColumn objects of the requested kind found in the parsed tree. It
        /// reads only _statements, so it returns an empty array when Load has not run or has parsed
        /// nothing.
        /// </summary>
        public DBColumn[] GetColumnReferences(ReferenceType refType)
        {
            List<DBColumn> result = new List<DBColumn>();

            switch (refType)
            {
                case ReferenceType.IndexCandidate:
                    GetIndexCandidates(result);
                    break;
            }

            return result.ToArray();
        }

        private void GetIndexCandidates(List<DBColumn> list)
        {
            foreach (StoredProcedure.Statement stmt in _statements)
            {
                GetIndexCandidates(stmt, list);
            }
        }

        /// <summary>
        /// Descends through Children until it reaches a QueryStatement, then collects only from
        /// that query's Where expression. A SELECT nested anywhere, such as INSERT ... SELECT or a
        /// NOT EXISTS query under an IF, is therefore found. The WHERE lists of UPDATE and DELETE
        /// contribute nothing unless they contain a query.
        /// </summary>
        private void GetIndexCandidates(StoredProcedure.Statement stmt, List<DBColumn> list)
        {
            if (stmt is StoredProcedure.QueryStatement)
            {
                StoredProcedure.QueryStatement qs = (StoredProcedure.QueryStatement)stmt;
                if (qs.Where != null)
                    FindColumnReferences(qs.Where, list);
            }
            else
            {
                foreach (StoredProcedure.Statement child in stmt.Children)
                {
                    GetIndexCandidates(child, list);
                }
            }
        }

        /// <summary>
        /// Walks the entire Children subtree of the node, subqueries included, and adds each
        /// ColumnReferenceExpression's resolved DBColumn. The Contains check keeps a column used
        /// several times, as in a = 1 OR a = 2, to a single entry.
        /// </summary>
        private void FindColumnReferences(StoredProcedure.Statement stmt, List<DBColumn> list)
        {
            if (stmt is StoredProcedure.ColumnReferenceExpression)
            {
                StoredProcedure.ColumnReferenceExpression cr = (StoredProcedure.ColumnReferenceExpression)stmt;
                if (!list.Contains(cr.Reference))
                    list.Add(cr.Reference);
            }
            else
            {
                foreach (StoredProcedure.Statement child in stmt.Children)
                {
                    FindColumnReferences(child, list);
                }
            }
        }

        /// <summary>
        /// Entered on CREATE or ALTER and chooses the object kind from the next token. PROC and
        /// PROCEDURE parse a procedure, and TABLE reaches ParseCreateTableDeclaration, which is
        /// unsupported. Any other kind raises a ParseException.
        /// </summary>
        private StoredProcedure.Statement ParseCreateOrAlter()
        {
            StoredProcedure.Token token = _tokens[++_tokenIndex];
            switch (token.Value.ToLower())
            {
                case "proc":
                case "procedure":
                    return ParseProcedureDeclaration();
                case "table":
                    return ParseCreateTableDeclaration();
            }
            throw new StoredProcedure.ParseException("Unknown create or alter type " + token.Value, token.Line);
        }

        /// <summary>
        /// Parses the procedure header and then treats all remaining tokens as its body. Parameters
        /// must follow the name directly, each starting with @ and with no surrounding parentheses;
        /// an opening '(' fails the AS check. The body loop parses statements until the tokens run
        /// out, and a GO batch separator raises NotImplementedException.
        /// </summary>
        private StoredProcedure.Statement ParseProcedureDeclaration()
        {
            string name = _tokens[++_tokenIndex].Value;

            StoredProcedure.ProcedureDeclarationStatement result = new StoredProcedure.ProcedureDeclarationStatement(name);

            if (_tokens[_tokenIndex + 1].Value == ".")
            {
                _tokenIndex += 2;
                name += "." + _tokens[_tokenIndex];
            }

            _tokenIndex++;
            while (_tokens[_tokenIndex].Value.StartsWith("@"))
            {
                var pd = ParseVariableDeclaration();
                result.Statements.Add(pd);
                // The cast holds because ParseVariableDeclaration always builds a
                // ParameterDeclaration.
                result.Variables.Add((StoredProcedure.ParameterDeclaration)pd);
            }
            if (_tokens[_tokenIndex].Value.ToLower() != "as")
                throw new StoredProcedure.ParseException("Expected 'AS'", _tokens[_tokenIndex].Line);
            _tokenIndex++;

            while (_tokenIndex < _tokens.Count)
            {
                ParseStatements(result, result.Statements);
                if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "go")
                {
                    throw new NotImplementedException();
                }
            }

            return result;
        }

        private StoredProcedure.VariableDeclaration ParseVariableDeclaration()
        {
            StoredProcedure.ParameterDeclaration result = new StoredProcedure.ParameterDeclaration();
            result.Name = _tokens[_tokenIndex].Value;
            _tokenIndex++;
            result.Type = ParseColumnType();
            if (_tokens[_tokenIndex].Value == "=")
            {
                _tokenIndex++;
                StoredProcedure.Expression expr = ParseExpression();
                if (expr is StoredProcedure.LiteralExpression)
                    result.DefaultValue = (StoredProcedure.LiteralExpression)expr;
            }
            if (_tokens[_tokenIndex].Value.ToLower() == "out" || _tokens[_tokenIndex].Value.ToLower() == "output")
            {
                result.IsOutput = true;
                _tokenIndex++;
            }
            if (_tokens[_tokenIndex].Value == ",")
                _tokenIndex++;

            _declarations.Add(result);
            return result;
        }

        /// <summary>
        /// Reads a type name with an optional (size) or (size, scale) suffix and asks
        /// DBColumnType.GetType for the matching type. Size and scale stay 0 when the suffix is
        /// absent. For example decimal(18, 2) gives 18 and 2, varchar(20) gives 20 and 0, and int
        /// gives 0 and 0.
        /// </summary>
        private DBColumnType ParseColumnType()
        {
            int size = 0, scale = 0;
            string typeName = _tokens[_tokenIndex++].Value;
            if (_tokens[_tokenIndex].Value == "(")
            {
                _tokenIndex++;
                if (_tokens[_tokenIndex].Value.ToLower() == "max")
                {
                    // MAX is stored as a size of -1. For example, varchar(max) gives -1 and
                    // nvarchar(50) gives 50.
                    size = -1;
                    _tokenIndex++;
                }
                else
                    size = Int32.Parse(_tokens[_tokenIndex++].Value);
                // A scale is read only when the comma is followed by something other than another
                // comma or ')'. After the size or scale, the closing ')' is required.
                if (_tokens[_tokenIndex].Value == "," && _tokens[_tokenIndex + 1].Value != "," && _tokens[_tokenIndex + 1].Value != ")")
                {
                    _tokenIndex++;
                    scale = Int32.Parse(_tokens[_tokenIndex++].Value);
                }
                if (_tokens[_tokenIndex].Value == ")")
                    _tokenIndex++;
                else
                    throw new StoredProcedure.ParseException("Expected ')'", _tokens[_tokenIndex].Line);
            }

            return DBColumnType.GetType(typeName, size, scale);
        }

        /// <summary>
        /// Parses exactly one statement and records it in two places: as a child of parent, which
        /// the tree walks follow, and in list, the parent's own statement collection.
        /// </summary>
        private void ParseStatements(StoredProcedure.Statement parent, List<StoredProcedure.Statement> list)
        {
            StoredProcedure.Statement child = ParseStatement();
            parent.AddChild(child);
            list.Add(child);
        }

        /// <summary>
        /// Dispatches on the first keyword of the statement and returns null when the cursor is
        /// already past the end. COMMIT, ROLLBACK and any unrecognised keyword raise a
        /// ParseException.
        /// </summary>
        private StoredProcedure.Statement ParseStatement()
        {
            StoredProcedure.Statement result = null;
            if (_tokenIndex < _tokens.Count)
            {
                switch (_tokens[_tokenIndex].Value.ToLower())
                {
                    // BEGIN TRAN and BEGIN TRANSACTION are reported as unsupported. Any other
                    // BEGIN opens a block that is parsed statement by statement up to END. Nested
                    // blocks pair up correctly because each inner BEGIN consumes its own END. If
                    // END never appears, the block runs to the end of the tokens.
                    case "begin":
                        if (_tokenIndex < _tokens.Count - 1)
                        {
                            if (_tokens[_tokenIndex + 1].Value.ToLower() == "tran" || _tokens[_tokenIndex + 1].Value.ToLower() == "transaction")
                                throw new NotImplementedException();
                        }
                        _tokenIndex++;
                        StoredProcedure.CompoundStatement cStmt = new StoredProcedure.CompoundStatement();
                        while (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() != "end")
                        {
                            ParseStatements(cStmt, cStmt.Statements);
                        }
                        if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "end")
                            _tokenIndex++;
                        if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == ";")
                            _tokenIndex++;
                        result = cStmt;
                        break;
                    case "select":
                        result = ParseQueryStatement();
                        break;
                    case "insert":
                        result = ParseInsertStatement();
                        break;
                    case "update":
                        result = ParseUpdateStatement();
                        break;
                    case "delete":
                        result = ParseDeleteStatement();
                        break;
                    case "set":
                        result = ParseSetDirective();
                        break;
                    case "declare":
                        result = ParseVariableDeclarationStatement();
                        break;
                    case "if":
                        result = ParseConditionalStatement();
                        break;
                    case "return":
                        StoredProcedure.ReturnStatement rStmt = new StoredProcedure.ReturnStatement();
                        _tokenIndex++;
                        rStmt.ReturnValue = ParseExpression();
                        rStmt.AddChild(rStmt.ReturnValue);
                        result = rStmt;
                        break;
                    // CREATE or ALTER inside a body re-enters ParseCreateOrAlter, so a nested
                    // CREATE PROCEDURE takes the remaining tokens as its own body.
                    case "create":
                    case "alter":
                        result = ParseCreateOrAlter();
                        break;
                    case "raiserror":
                        result = ParseRaiserrorStatement();
                        break;
                    case "commit":
                    case "rollback":
                    default:
                        throw new StoredProcedure.ParseException("Unknown statement " + _tokens[_tokenIndex].Value, _tokens[_tokenIndex].Line);
                }
            }

            // Consumes one trailing ';' that the specific parser left. Parsers that already took
            // it leave nothing here to match.
            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ";")
                _tokenIndex++;

            return result;
        }

        /// <summary>
        /// Parses RAISERROR(message [, severity [, state]]), reading severity and state as integer
        /// tokens and storing the severity in Class. For example RAISERROR('Not found', 16, 1)
        /// gives Class 16 and State 1. Arguments after the state, or a missing parenthesis, raise a
        /// ParseException.
        /// </summary>
        private StoredProcedure.Statement ParseRaiserrorStatement()
        {
            _tokenIndex++;
            StoredProcedure.RaiseErrorStatement result = new StoredProcedure.RaiseErrorStatement();
            if (_tokens[_tokenIndex].Value == "(")
            {
                _tokenIndex++;
                result.Message = ParseExpression();
                result.AddChild(result.Message);
                if (_tokens[_tokenIndex].Value == ",")
                {
                    _tokenIndex++;
                    result.Class = Int32.Parse(_tokens[_tokenIndex++].Value);
                    if (_tokens[_tokenIndex].Value == ",")
                    {
                        _tokenIndex++;
                        result.State = Int32.Parse(_tokens[_tokenIndex++].Value);
                    }
                }
                if (_tokens[_tokenIndex].Value == ")")
                    _tokenIndex++;
                else
                    throw new StoredProcedure.ParseException("Expected ')'", _tokens[_tokenIndex].Line);
            }
            else
                throw new StoredProcedure.ParseException("Expected '('", _tokens[_tokenIndex].Line);

            return result;
        }

        /// <summary>
        /// Parses IF test statement [ELSE statement]. The test is one ParseExpression call, which
        /// already takes in AND and OR. Each branch is a single ParseStatement, so several
        /// statements need a BEGIN ... END block. An ELSE binds to the nearest IF because the inner
        /// IF checks for ELSE first.
        /// </summary>
        private StoredProcedure.Statement ParseConditionalStatement()
        {
            StoredProcedure.ConditionalStatement result = new StoredProcedure.ConditionalStatement();
            _tokenIndex++;
            result.Test = ParseExpression();
            result.AddChild(result.Test);
            result.IfTrue = ParseStatement();
            result.AddChild(result.IfTrue);

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "else")
            {
                _tokenIndex++;
                result.IfFalse = ParseStatement();
                result.AddChild(result.IfFalse);
            }

            return result;
        }

        private StoredProcedure.Statement ParseVariableDeclarationStatement()
        {
            StoredProcedure.VariableDeclaration result = null;

            do
            {
                StoredProcedure.VariableDeclaration thisDecl = new StoredProcedure.VariableDeclaration();
                thisDecl.Name = _tokens[++_tokenIndex].Value;
                _tokenIndex++;
                thisDecl.Type = ParseColumnType();
                _declarations.Add(thisDecl);
                if (result == null)
                    result = thisDecl;
            } while (_tokens[_tokenIndex].Value == ",");

            return result;
        }

        /// <summary>
        /// Parses DELETE FROM table [WHERE condition], and the FROM keyword is required. The target
        /// is pushed onto _localTables before the WHERE clause, so bare column names resolve
        /// against it, and it is popped once the statement ends.
        /// </summary>
        private StoredProcedure.Statement ParseDeleteStatement()
        {
            StoredProcedure.DeleteStatement result = new StoredProcedure.DeleteStatement();

            _tokenIndex++;
            if (_tokens[_tokenIndex].Value.ToLower() != "from")
                throw new StoredProcedure.ParseException("Expected 'FROM'", _tokens[_tokenIndex].Line);
            _tokenIndex++;

            result.Target = ParseTableReference();
            result.AddChild(result.Target);

            if (result.Target != null)
                _localTables.Push(result.Target);

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "where")
            {
                _tokenIndex++;
                // ParseExpression already folds AND and OR into one tree, so this loop normally
                // runs once.
                do
                {
                    StoredProcedure.SearchConditionStatement cond = ParseSearchCondition();
                    result.WhereClause.Add(cond);
                    result.AddChild(cond);
                }
                while (_tokenIndex < _tokens.Count && (_tokens[_tokenIndex].Value.ToLower() == "and" || _tokens[_tokenIndex].Value.ToLower() == "or"));
            }

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ";")
                _tokenIndex++;

            if (result.Target != null)
                _localTables.Pop();

            return result;
        }

        /// <summary>
        /// Parses UPDATE table SET col = expr[, ...] [FROM table] [WHERE condition], and UPDATE TOP
        /// is unsupported. The target table, the FROM table and each assigned column add this
        /// procedure to their References, at most once each.
        /// </summary>
        private StoredProcedure.Statement ParseUpdateStatement()
        {
            StoredProcedure.Token token = _tokens[++_tokenIndex];
            StoredProcedure.UpdateStatement result = new StoredProcedure.UpdateStatement();

            if (token.Value.ToLower() == "top")
                throw new NotImplementedException();

            result.Target = ParseTableReference();
            result.AddChild(result.Target);

            // The target goes on _localTables before SET, so bare column names on the right of
            // each assignment and in the WHERE clause resolve against it.
            if (result.Target != null)
            {
                _localTables.Push(result.Target);
                if (result.Target.Reference != null && ! result.Target.Reference.References.Contains(this))
                    result.Target.Reference.References.Add(this);
            }

            if (_tokens[_tokenIndex].Value.ToLower() != "set")
                throw new StoredProcedure.ParseException("Expected 'SET'", _tokens[_tokenIndex].Line);

            _tokenIndex++;
            // Assignments are read until WHERE, FROM, ';', the end of the tokens, or an assignment
            // that comes back null. One comma is skipped between assignments.
            while (_tokenIndex < _tokens.Count)
            {
                if (_tokens[_tokenIndex].Value.ToLower() == "where" ||
                    _tokens[_tokenIndex].Value.ToLower() == "from" ||
                    _tokens[_tokenIndex].Value == ";")
                {
                    break;
                }

                StoredProcedure.ColumnAssignmentStatement assign = ParseColumnAssignmentStatement(result.Target);
                if (assign == null)
                    break;
                result.Assignments.Add(assign);
                result.AddChild(assign);
                if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ",")
                    _tokenIndex++;
            }

            // FROM takes a single table reference. It is added to the tree but not pushed onto
            // _localTables.
            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "from")
            {
                _tokenIndex++;
                result.Source = ParseTableReference();
                if (result.Source != null)
                {
                    result.AddChild(result.Source);
                    if (result.Source.Reference != null && ! result.Source.Reference.References.Contains(this))
                        result.Source.Reference.References.Add(this);
                }
            }

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "where")
            {
                _tokenIndex++;
                do
                {
                    StoredProcedure.SearchConditionStatement cond = ParseSearchCondition();
                    result.WhereClause.Add(cond);
                    result.AddChild(cond);
                }
                while (_tokenIndex < _tokens.Count && (_tokens[_tokenIndex].Value.ToLower() == "and" || _tokens[_tokenIndex].Value.ToLower() == "or"));
            }

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ";")
                _tokenIndex++;

            if (result.Target != null)
                _localTables.Pop();

            return result;
        }

        /// <summary>
        /// Wraps one full expression, AND and OR included, in a SearchConditionPredicate for the
        /// WHERE lists of UPDATE and DELETE.
        /// </summary>
        private StoredProcedure.SearchConditionStatement ParseSearchCondition()
        {
            StoredProcedure.SearchConditionPredicate result = new StoredProcedure.SearchConditionPredicate();

            result.Expression = ParseExpression();
            result.AddChild(result.Expression);

            return result;
        }

        /// <summary>
        /// Parses one col = expr or qualifier.col = expr item of an UPDATE SET list. A qualifier
        /// must match the target's alias or its table name, ignoring case, or a ParseException is
        /// raised; with target Orders o, both o.Total and Orders.Total pass. The column is looked
        /// up only in the target table. A null expression or empty name gives a null result, which
        /// ends the caller's SET loop.
        /// </summary>
        private StoredProcedure.ColumnAssignmentStatement ParseColumnAssignmentStatement(StoredProcedure.TableReferenceExpression table)
        {
            StoredProcedure.ColumnAssignmentStatement result = null;
            string columnName = _tokens[_tokenIndex].Value;
            if (_tokens[_tokenIndex + 1].Value == ".")
            {
                string tableName = columnName;
                _tokenIndex += 2;
                columnName = _tokens[_tokenIndex].Value;
                if (table != null && String.Compare(tableName, table.Alias, true) != 0 && tableName.ToLower() != table.Reference.Name.ToLower())
                    throw new StoredProcedure.ParseException("Table names do not match", _tokens[_tokenIndex].Line);
            }
            _tokenIndex++;
            if (_tokens[_tokenIndex].Value == "=")
            {
                _tokenIndex++;
                var expr = ParseExpression();
                if (expr != null && !string.IsNullOrEmpty(columnName))
                {
                    result = new StoredProcedure.ColumnAssignmentStatement();
                    result.Column = FindColumn(table.Reference, columnName);
                    if (result.Column != null && ! result.Column.References.Contains(this))
                        result.Column.References.Add(this);
                    result.Source = expr;
                    result.AddChild(result.Source);
                }
            }
            else
                throw new StoredProcedure.ParseException("Expected '='", _tokens[_tokenIndex].Line);

            return result;
        }

        /// <summary>
        /// Parses INSERT [INTO] table [(columns)] followed by VALUES (...), DEFAULT VALUES or a
        /// SELECT. INSERT TOP, a WITH in place of the table name, and any other source are
        /// unsupported. The target stays on _localTables while columns and values are parsed, so
        /// bare names resolve against it. Only one VALUES row is read.
        /// </summary>
        private StoredProcedure.Statement ParseInsertStatement()
        {
            StoredProcedure.Token token = _tokens[++_tokenIndex];
            StoredProcedure.InsertStatement result = new StoredProcedure.InsertStatement();

            if (token.Value.ToLower() == "top")
                throw new NotImplementedException();

            if (token.Value.ToLower() == "into")
            {
                token = _tokens[++_tokenIndex];
            }

            if (token.Value.ToLower() == "with")
                throw new NotImplementedException();

            result.Target = ParseTableReference();
            result.AddChild(result.Target);

            if (result.Target != null)
                _localTables.Push(result.Target);

            token = _tokens[_tokenIndex];
            if (token.Value == "(")
            {
                _tokenIndex++;
                // Each list entry must parse as a column reference followed by ',' or ')'. Columns
                // records the resolved DBColumn, which is null when no table in scope has that
                // name.
                while (_tokens[_tokenIndex].Value != ")")
                {
                    StoredProcedure.Expression refExpr = ParseExpression();
                    if (refExpr is StoredProcedure.ColumnReferenceExpression)
                    {
                        result.Columns.Add(((StoredProcedure.ColumnReferenceExpression)refExpr).Reference);
                        result.AddChild(refExpr);
                        if (_tokens[_tokenIndex].Value == ",")
                            _tokenIndex++;
                        else if (_tokens[_tokenIndex].Value != ")")
                            throw new StoredProcedure.ParseException("Expected ',' or ')'", _tokens[_tokenIndex].Line);
                    }
                    else
                        throw new StoredProcedure.ParseException("Expected column reference", _tokens[_tokenIndex].Line);
                }
                _tokenIndex++;
            }

            token = _tokens[_tokenIndex];
            switch (token.Value.ToLower())
            {
                case "values":
                    _tokenIndex++;
                    if (_tokens[_tokenIndex].Value != "(")
                        throw new StoredProcedure.ParseException("Expected '('", _tokens[_tokenIndex].Line);
                    _tokenIndex++;
                    // DEFAULT and NULL become dedicated value nodes, and anything else is parsed
                    // as a full expression. Commas between values are skipped when present, and
                    // the loop ends only at ')'.
                    while (_tokens[_tokenIndex].Value != ")")
                    {
                        switch (_tokens[_tokenIndex].Value.ToLower())
                        {
                            case "default":
                                StoredProcedure.DbDefaultValue dVal = new StoredProcedure.DbDefaultValue();
                                result.Values.Add(dVal);
                                result.AddChild(dVal);
                                _tokenIndex++;
                                break;
                            case "null":
                                StoredProcedure.DbNullValue nVal = new StoredProcedure.DbNullValue();
                                result.Values.Add(nVal);
                                result.AddChild(nVal);
                                _tokenIndex++;
                                break;
                            default:
                                StoredProcedure.Expression expr = ParseExpression();
                                result.Values.Add(expr);
                                result.AddChild(expr);
                                break;
                        }

                        if (_tokens[_tokenIndex].Value == ",")
                            _tokenIndex++;
                    }
                    _tokenIndex++;
                    break;
                // DEFAULT VALUES stores a single DbDefaultValue in Values.
                case "default":
                    _tokenIndex++;
                    if (_tokens[_tokenIndex].Value.ToLower() != "values")
                        throw new StoredProcedure.ParseException("Expected 'VALUES'", _tokens[_tokenIndex].Line);
                    StoredProcedure.DbDefaultValue defVal = new StoredProcedure.DbDefaultValue();
                    result.Values.Add(defVal);
                    result.AddChild(defVal);
                    _tokenIndex++;
                    break;
                // INSERT ... SELECT keeps the query in Source. ParseQueryStatement is entered with
                // the cursor still on the SELECT token.
                case "select":
                    result.Source = ParseQueryStatement();
                    result.AddChild(result.Source);
                    break;
                default:
                    throw new NotImplementedException();
            }

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ";")
                _tokenIndex++;

            if (result.Target != null)
                _localTables.Pop();

            return result;
        }

        /// <summary>
        /// Entered with the cursor on SELECT. It parses optional ALL or DISTINCT, an optional TOP,
        /// the select list, an optional FROM with one table, and then joins, WHERE, GROUP BY and
        /// ORDER BY. That last part continues until a token that starts none of them, which is left
        /// for the caller. The select list ends at FROM, END, RETURN, DECLARE, IF or ';'. Tables
        /// pushed here are popped before returning, so a subquery's tables do not leak outward.
        /// </summary>
        private StoredProcedure.QueryStatement ParseQueryStatement()
        {
            StoredProcedure.QueryStatement result = new StoredProcedure.QueryStatement();
            StoredProcedure.Token token = _tokens[++_tokenIndex];
            if (token.Value.ToLower() == "all")
            {
                result.All = true;
                token = _tokens[++_tokenIndex];
            }
            else if (token.Value.ToLower() == "distinct")
            {
                result.Distinct = true;
                token = _tokens[++_tokenIndex];
            }
            // ParseScope leaves the cursor on the first select-list item, and the loop below
            // parses from the cursor.
            if (token.Value.ToLower() == "top")
            {
                result.Scope = ParseScope();
            }
            while (token.Value.ToLower() != "from" &&
                token.Value.ToLower() != "end" && 
                token.Value.ToLower() != "return" &&
                token.Value.ToLower() != "declare" &&
                token.Value.ToLower() != "if" &&
                token.Value != ";")
            {
                StoredProcedure.Expression expr = ParseExpression();
                // Only the AS form of a column alias is recognised here. The aliased expression
                // becomes the alias node's child.
                if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value.ToLower() == "as")
                {
                    StoredProcedure.ColumnAliasExpression alias = new StoredProcedure.ColumnAliasExpression();
                    alias.SubExpression = expr;
                    alias.Children.Add(alias.SubExpression);
                    _tokenIndex++;
                    alias.Alias = _tokens[_tokenIndex++].Value;
                    expr = alias;
                }

                result.Columns.Add(expr);
                result.AddChild(expr);

                if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ",")
                {
                    _tokenIndex++;
                }

                if (_tokenIndex < _tokens.Count)
                    token = _tokens[_tokenIndex];
            }

            // The select list was parsed before any table of this query was in scope. Once the
            // FROM table is pushed, those columns are resolved again; CheckColumnReference fills
            // only references that are still null.
            if (_tokenIndex < _tokens.Count && token.Value.ToLower() == "from")
            {
                _tokenIndex++;
                result.Target = ParseTableReference();
                result.AddChild(result.Target);
                if (result.Target != null)
                {
                    _localTables.Push(result.Target);
                    CheckColumnReferences(result.Columns);
                }
            }

            bool inQuery = true;
            int joinCount = 0;
            // Clauses may come in any order and may repeat. A keyword this switch does not know,
            // such as UNION or the first keyword of the next statement, ends the query.
            while (inQuery && _tokenIndex < _tokens.Count)
            {
                switch (_tokens[_tokenIndex].Value.ToLower())
                {
                    case "left":
                    case "right":
                    case "inner":
                    case "outer":
                    case "join":
                        // Each joined table is pushed and counted in joinCount, so all of them can
                        // be popped at the end. The select list is re-resolved because the new
                        // table may supply its columns. The ON condition was parsed inside
                        // ParseJoinClause, before this push.
                        var join = ParseJoinClause();
                        result.Joins.Add(join);
                        result.AddChild(join);
                        _localTables.Push(join.Table);
                        joinCount++;
                        CheckColumnReferences(result.Columns);
                        break;
                    // WHERE is parsed while the FROM table and every join table are still on
                    // _localTables, so its columns resolve against all of them.
                    case "where":
                        _tokenIndex++;
                        result.Where = ParseExpression();
                        result.AddChild(result.Where);
                        break;
                    case "group":
                        _tokenIndex++;
                        if (_tokens[_tokenIndex].Value.ToLower() != "by")
                            throw new StoredProcedure.ParseException("Expected 'BY'", _tokens[_tokenIndex].Line);
                        _tokenIndex++;
                        while (_tokenIndex < _tokens.Count)
                        {
                            // GROUP BY accepts only plain or qualified column names, separated by
                            // commas.
                            StoredProcedure.Expression group = ParseColumnReference();
                            result.Groups.Add(group);
                            result.AddChild(group);
                            if (_tokens[_tokenIndex].Value == ",")
                                _tokenIndex++;
                            else
                                break;
                        }
                        break;
                    case "order":
                        _tokenIndex++;
                        if (_tokens[_tokenIndex].Value.ToLower() != "by")
                            throw new StoredProcedure.ParseException("Expected 'BY'", _tokens[_tokenIndex].Line);
                        _tokenIndex++;
                        // Each ORDER BY item is a column name with an optional ASC or DESC, and
                        // only DESC changes Ascending. The items become SortExpression nodes
                        // holding the resolved column.
                        while (_tokenIndex < _tokens.Count)
                        {
                            var order = new StoredProcedure.SortExpression();
                            var col = ParseColumnReference();
                            if (col is StoredProcedure.ColumnReferenceExpression)
                            {
                                order.Reference = ((StoredProcedure.ColumnReferenceExpression)col).Reference;
                                order.AddChild(col);
                            }
                            else
                                throw new NotImplementedException();
                            if (_tokenIndex < _tokens.Count)
                                switch (_tokens[_tokenIndex].Value.ToLower())
                                {
                                    case "asc":
                                        _tokenIndex++;
                                        break;
                                    case "desc":
                                        order.Ascending = false;
                                        _tokenIndex++;
                                        break;
                                }
                            result.Orders.Add(order);
                            result.AddChild(order);
                            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ",")
                                _tokenIndex++;
                            else
                                break;
                        }
                        break;
                    default:
                        inQuery = false;
                        break;
                }
            }

            // The pops mirror the pushes above, one for the FROM table and one per join, which
            // keeps _localTables balanced for the enclosing statement.
            if (result.Target != null)
                _localTables.Pop();

            while (joinCount > 0)
            {
                _localTables.Pop();
                joinCount--;
            }

            return result;
        }

        private void CheckColumnReferences(List<StoredProcedure.Expression> list)
        {
            foreach (StoredProcedure.Expression item in list)
            {
                CheckColumnReference(item);
            }
        }

        /// <summary>
        /// Re-resolves column references that were parsed before their table was in scope. It
        /// dispatches on the runtime type name and recurses through aliases, comparisons,
        /// arithmetic, parentheses and subqueries; for a subquery it visits the columns, join
        /// conditions and WHERE. Any other node, such as a function call or an AND/OR tree, is left
        /// as parsed. References that are already resolved are kept.
        /// </summary>
        private void CheckColumnReference(StoredProcedure.Expression item)
        {
            switch (item.GetType().Name)
            {
                case "ColumnReferenceExpression":
                    StoredProcedure.ColumnReferenceExpression expr = (StoredProcedure.ColumnReferenceExpression)item;
                    if (expr.Reference == null)
                        expr.Reference = FindColumn(expr.Source);
                    break;
                case "ColumnAliasExpression":
                    CheckColumnReference(((StoredProcedure.ColumnAliasExpression)item).SubExpression);
                    break;
                case "SearchConditionExpression":
                    StoredProcedure.SearchConditionExpression cond = (StoredProcedure.SearchConditionExpression)item;
                    CheckColumnReference(cond.Left);
                    CheckColumnReference(cond.Right);
                    break;
                case "ArithmeticExpression":
                    StoredProcedure.ArithmeticExpression ar = (StoredProcedure.ArithmeticExpression)item;
                    CheckColumnReference(ar.Left);
                    CheckColumnReference(ar.Right);
                    break;
                case "ScopeExpression":
                    CheckColumnReference(((StoredProcedure.ScopeExpression)item).SubExpression);
                    break;
                case "SubqueryExpression":
                    StoredProcedure.SubqueryExpression subq = (StoredProcedure.SubqueryExpression)item;
                    foreach (StoredProcedure.Expression column in subq.QueryStatement.Columns)
                    {
                        CheckColumnReference(column);
                    }
                    foreach (StoredProcedure.JoinClause join in subq.QueryStatement.Joins)
                    {
                        CheckColumnReference(join.On);
                    }
                    if (subq.QueryStatement.Where != null)
                        CheckColumnReference(subq.QueryStatement.Where);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads name or qualifier.name at the cursor and always returns a
        /// ColumnReferenceExpression. Its Source keeps the text as written, and its Reference comes
        /// from FindColumn, which may be null.
        /// </summary>
        private StoredProcedure.Expression ParseColumnReference()
        {
            string source = _tokens[_tokenIndex++].Value;
            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ".")
            {
                _tokenIndex++;
                source += "." + _tokens[_tokenIndex++].Value;
            }
            StoredProcedure.ColumnReferenceExpression result = new StoredProcedure.ColumnReferenceExpression();
            result.Source = source;
            result.Reference = FindColumn(source);
            return result;
        }

        /// <summary>
        /// Parses [LEFT | RIGHT] [OUTER | INNER] JOIN table ON condition. LEFT clears IsRight and
        /// OUTER clears IsInner. RIGHT and INNER are consumed without setting anything, so those
        /// flags keep their JoinClause values. On is stored in the clause but not added as a child.
        /// </summary>
        private StoredProcedure.JoinClause ParseJoinClause()
        {
            StoredProcedure.JoinClause result = new StoredProcedure.JoinClause();
            if (_tokens[_tokenIndex].Value.ToLower() == "left")
            {
                result.IsRight = false;
                _tokenIndex++;
            }
            else if (_tokens[_tokenIndex].Value.ToLower() == "right")
            {
                _tokenIndex++;
            }
            if (_tokens[_tokenIndex].Value.ToLower() == "outer")
            {
                result.IsInner = false;
                _tokenIndex++;
            }
            else if (_tokens[_tokenIndex].Value.ToLower() == "inner")
            {
                _tokenIndex++;
            }
            if (_tokens[_tokenIndex].Value.ToLower() != "join")
                throw new StoredProcedure.ParseException("Expected 'JOIN'", _tokens[_tokenIndex].Line);
            _tokenIndex++;

            result.Table = ParseTableReference();
            result.AddChild(result.Table);

            if (_tokens[_tokenIndex].Value.ToLower() != "on")
                throw new StoredProcedure.ParseException("Expected 'ON'", _tokens[_tokenIndex].Line);
            _tokenIndex++;

            result.On = ParseExpression();

            return result;
        }

        /// <summary>
        /// Reads a one-, two- or three-part table name plus an optional alias. Missing parts
        /// default to the current database and dbo: Orders means dbo.Orders, sales.Orders has owner
        /// sales, and shop.dbo.Orders names database shop. A database other than the current one,
        /// compared without brackets or case, is unsupported. Reference is null when no table
        /// matches.
        /// </summary>
        private StoredProcedure.TableReferenceExpression ParseTableReference()
        {
            StoredProcedure.TableReferenceExpression result = new StoredProcedure.TableReferenceExpression();

            string database = _database.Name;
            string owner = "dbo";
            string name = _tokens[_tokenIndex].Value;
            _tokenIndex++;
            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ".")
            {
                owner = name;
                name = _tokens[++_tokenIndex].Value;
                _tokenIndex++;
            }
            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ".")
            {
                database = owner;
                owner = name;
                name = _tokens[++_tokenIndex].Value;
                _tokenIndex++;
            }

            // The next token becomes the alias unless it is one of these clause keywords or
            // punctuation marks. For example, in FROM Orders o WHERE the alias is o, while FROM
            // Orders WHERE has no alias.
            if (_tokenIndex < _tokens.Count)
            switch (_tokens[_tokenIndex].Value.ToLower())
            {
                case "where":
                case "left":
                case "right":
                case "inner":
                case "outer":
                case "join":
                case "order":
                case "group":
                case "values":
                case "default":
                case "select":
                case ";":
                case "end":
                case "set":
                case "on":
                case "(":
                case ")":
                    break;
                default:
                    result.Alias = _tokens[_tokenIndex++].Value;
                    break;
            }
            
            if (database.ToLower().Replace("[","").Replace("]","") == _database.Name.ToLower())
                result.Reference = FindTable(owner, name);
            else
                throw new NotImplementedException();

            return result;
        }

        /// <summary>
        /// Parses TOP n [PERCENT], where n must come back from ParseExpression as a
        /// NumericLiteralValue. Its double value is cast to int, so TOP 10 gives 10. TOP (10)
        /// parses as a ScopeExpression and so raises a ParseException.
        /// </summary>
        private StoredProcedure.ScopeLimitDeclaration ParseScope()
        {
            StoredProcedure.ScopeLimitDeclaration result = null;
            StoredProcedure.Token token = _tokens[_tokenIndex];
            if (token.Value.ToLower() == "top")
            {
                _tokenIndex++;
                StoredProcedure.Expression expr = ParseExpression();
                if (expr is StoredProcedure.NumericLiteralValue)
                {
                    result = new StoredProcedure.ScopeLimitDeclaration();
                    result.Value = (int)((StoredProcedure.NumericLiteralValue)expr).Value;
                    token = _tokens[_tokenIndex];
                    if (token.Value.ToLower() == "percent")
                    {
                        result.Percent = true;
                        _tokenIndex++;
                    }
                }
                else
                    throw new StoredProcedure.ParseException("Expected numeric literal", token.Line);
            }
            else
                throw new StoredProcedure.ParseException("Expected 'TOP'", token.Line);

            return result;
        }

        /// <summary>
        /// Consumes the table name so the cursor moves on, then reports CREATE TABLE as
        /// unsupported, which Load records as a Minor issue.
        /// </summary>
        private StoredProcedure.Statement ParseCreateTableDeclaration()
        {
            _tokenIndex++;
            ParseTableReference();
            throw new NotImplementedException();
        }

        private StoredProcedure.Statement ParseSetDirective()
        {
            StoredProcedure.Statement result;
            string left = _tokens[++_tokenIndex].Value;
            
            if (left.StartsWith("@"))
            {
                // The first step lands on the token after the variable, the '=' in SET @x = 1, and
                // the second steps past it.
                _tokenIndex++;
                StoredProcedure.AssignmentStatement assign = new StoredProcedure.AssignmentStatement();
                assign.Destination = left;
                _tokenIndex++;
                assign.Source = ParseExpression();
                assign.AddChild(assign.Source);
                result = assign;
            }
            else
            {
                _tokenIndex++;
                string value = _tokens[_tokenIndex++].Value;
                result = new StoredProcedure.OptionValueStatement() { Option = left, Value = value };
            }

            if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ";")
                _tokenIndex++;

            return result;
        }

        /// <summary>
        /// Parses one operand, then at most one operator that extends it, then an optional AND or
        /// OR. Each operator parses its right side with a full recursive call and there is no
        /// precedence, so trees lean right: x + 1 - 2 becomes x + (1 - 2). NULL, DEFAULT and a
        /// subquery return straight away, without checking for an operator.
        /// </summary>
        private StoredProcedure.Expression ParseExpression()
        {
            StoredProcedure.Expression result = null;

            // The cursor is already past the end here, so the error reports the line of the last
            // token.
            if (_tokenIndex >= _tokens.Count)
                throw new StoredProcedure.ParseException("Expecte expression", _tokens[_tokens.Count - 1].Line);
            string token = _tokens[_tokenIndex].Value.ToLower();
            StoredProcedure.Expression left = null;
            // A '(' starts a parenthesised sub-expression. A subquery such as (SELECT ...) also
            // enters here first and is then recognised by the SELECT check below, because the
            // previous token is '('.
            if (token == "(")
            {
                _tokenIndex++;
                StoredProcedure.ScopeExpression scopeExpr = new StoredProcedure.ScopeExpression();
                scopeExpr.SubExpression = ParseExpression();
                scopeExpr.AddChild(scopeExpr.SubExpression);
                left = scopeExpr;
                if (_tokens[_tokenIndex].Value == ")")
                    _tokenIndex++;
                else
                    throw new StoredProcedure.ParseException("Expected ')'", _tokens[_tokenIndex].Line);
            }
            else if (token == "null")
            {
                _tokenIndex++;
                return new StoredProcedure.DbNullValue();
            }
            else if (token == "default")
            {
                _tokenIndex++;
                return new StoredProcedure.DbDefaultValue();
            }
            else if (token == "select" && _tokens[_tokenIndex - 1].Value == "(")
            {
                StoredProcedure.SubqueryExpression subquery = new StoredProcedure.SubqueryExpression();
                subquery.QueryStatement = ParseQueryStatement();
                subquery.AddChild(subquery.QueryStatement);
                return subquery;
            }
            else if (Char.IsDigit(token[0]) || token == "-")
            {
                if (token == "-")
                {
                    _tokenIndex++;
                    if (Char.IsDigit(_tokens[_tokenIndex].Value[0]))
                    {
                        token += _tokens[_tokenIndex].Value;
                        StoredProcedure.NumericLiteralValue val = new StoredProcedure.NumericLiteralValue();
                        val.Value = double.Parse(token);
                        _tokenIndex++;
                        left = val;
                    }
                    else
                    {
                        StoredProcedure.NegationExpression neg = new StoredProcedure.NegationExpression();
                        neg.SubExpression = ParseExpression();
                        left = neg;
                    }
                }
                else
                {
                    StoredProcedure.NumericLiteralValue val = new StoredProcedure.NumericLiteralValue();
                    val.Value = double.Parse(token);
                    _tokenIndex++;
                    left = val;
                }
            }
            else if (token.StartsWith("\'"))
            {
                StoredProcedure.StringLiteralValue val = new StoredProcedure.StringLiteralValue();
                val.Value = token;
                _tokenIndex++;
                left = val;
            }
            else if (token.StartsWith("@"))
            {
                if (token.StartsWith("@@"))
                {
                    StoredProcedure.VariableReferenceExpression varRef = new StoredProcedure.VariableReferenceExpression();
                    varRef.Name = _tokens[_tokenIndex].Value;
                    left = varRef;
                }
                else
                {
                    StoredProcedure.VariableReferenceExpression varRef = new StoredProcedure.VariableReferenceExpression();
                    varRef.Name = _tokens[_tokenIndex].Value;

                    foreach (StoredProcedure.VariableDeclaration decl in _declarations)
                    {
                        if (decl.Name.ToLower() == varRef.Name.ToLower())
                        {
                            varRef.Declaration = decl;
                            varRef.AddChild(varRef.Declaration);
                            break;
                        }
                    }

                    if (varRef.Declaration == null)
                        throw new StoredProcedure.ParseException(String.Format("Declaration for variable {0} is not found", varRef.Name), _tokens[_tokenIndex].Line);

                    left = varRef;
                }
                _tokenIndex++;

            }
            else
            {
                // Any other word is an identifier, optionally qualified by one dot, so t.col
                // becomes the single string t.col.
                _tokenIndex++;
                if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == ".")
                {
                    _tokenIndex++;
                    token += "." + _tokens[_tokenIndex].Value;
                    _tokenIndex++;
                }
                // A bare * selects all columns. For t.*, the part before the dot names the table,
                // which is looked up first as a dbo table in the database and then among in-scope
                // names and aliases.
                if (token == "*")
                    left = new StoredProcedure.AllColumnsReferenceExpression();
                else if (token.EndsWith("*"))
                {
                    var tblRef = new StoredProcedure.TableColumnsReferenceExpression();
                    tblRef.Reference = FindTable(token.Substring(0, token.IndexOf('.')));
                    left = tblRef;
                }
                else if (token == "exists")
                    throw new NotImplementedException();
                else if (token == "not")
                {
                    if (_tokens[_tokenIndex].Value.ToLower() == "exists")
                    {
                        _tokenIndex++;
                        if (_tokens[_tokenIndex].Value == "(")
                        {
                            _tokenIndex++;
                            StoredProcedure.ExistentialExpression exExpr = new StoredProcedure.ExistentialExpression();
                            exExpr.Query = ParseStatement();
                            exExpr.AddChild(exExpr.Query);
                            if (_tokens[_tokenIndex].Value == ")")
                                _tokenIndex++;
                            else
                                throw new StoredProcedure.ParseException("Expected ')'", _tokens[_tokenIndex].Line);
                            left = exExpr;
                        }
                        else
                            throw new StoredProcedure.ParseException("Expected '('", _tokens[_tokenIndex].Line);
                    }
                    else
                        throw new NotImplementedException();
                }
                else if (_tokenIndex < _tokens.Count && _tokens[_tokenIndex].Value == "(")
                {
                    StoredProcedure.FunctionReferenceExpression func = new StoredProcedure.FunctionReferenceExpression();
                    func.Name = _tokens[_tokenIndex - 1].Value;
                    _tokenIndex++;
                    while (_tokens[_tokenIndex].Value != ")")
                    {
                        StoredProcedure.Expression expr = ParseExpression();
                        func.Parameters.Add(expr);
                        func.AddChild(expr);
                        if (_tokens[_tokenIndex].Value == ",")
                            _tokenIndex++;
                    }
                    _tokenIndex++;
                    left = func;
                }
                else
                {
                    StoredProcedure.ColumnReferenceExpression columnReference = new StoredProcedure.ColumnReferenceExpression();
                    columnReference.Source = token;
                    columnReference.Reference = FindColumn(token);
                    left = columnReference;
                }
            }

            // An optional NOT is consumed before the operator, and LIKE stores it as Negated.
            if (_tokenIndex < _tokens.Count)
            {
                StoredProcedure.Token test = _tokens[_tokenIndex];
                bool not = false;
                if (test.Value.ToLower() == "not")
                {
                    not = true;
                    _tokenIndex++;
                    test = _tokens[_tokenIndex];
                }
                switch (test.Value.ToLower())
                {
                    // Two-character operators arrive here as single tokens because SplitTokens
                    // joins <, > and ! with a following = or >, so <> and >= match these cases.
                    case "=":
                    case "<>":
                    case "!=":
                    case ">":
                    case "<":
                    case "!>":
                    case "!<":
                    case ">=":
                    case "<=":
                        StoredProcedure.SearchConditionExpression cond = new StoredProcedure.SearchConditionExpression();
                        cond.Left = left;
                        cond.Operator = test.Value;
                        _tokenIndex++;
                        cond.Right = ParseExpression();
                        cond.AddChild(cond.Left);
                        cond.AddChild(cond.Right);
                        result = cond;
                        break;
                    // IS NULL and IS NOT NULL compare the operand with a
                    // NullEquivalencyExpression, using Operator IS or IS NOT. Any other word after
                    // IS is unsupported.
                    case "is":
                        _tokenIndex++;
                        if (_tokens[_tokenIndex].Value.ToLower() == "null")
                        {
                            StoredProcedure.SearchConditionExpression nullCond = new StoredProcedure.SearchConditionExpression();
                            nullCond.Left = left;
                            nullCond.Operator = "IS";
                            nullCond.Right = new StoredProcedure.NullEquivalencyExpression();
                            nullCond.AddChild(nullCond.Left);
                            nullCond.AddChild(nullCond.Right);
                            result = nullCond;
                            _tokenIndex++;
                        }
                        else if (_tokens[_tokenIndex].Value.ToLower() == "not")
                        {
                            _tokenIndex++;
                            if (_tokens[_tokenIndex].Value.ToLower() == "null")
                            {
                                StoredProcedure.SearchConditionExpression notNullCond = new StoredProcedure.SearchConditionExpression();
                                notNullCond.Left = left;
                                notNullCond.Operator = "IS NOT";
                                notNullCond.Right = new StoredProcedure.NullEquivalencyExpression();
                                notNullCond.AddChild(notNullCond.Left);
                                notNullCond.AddChild(notNullCond.Right);
                                result = notNullCond;
                                _tokenIndex++;
                            }
                            else
                                throw new NotImplementedException();
                        }
                        else
                            throw new NotImplementedException();
                        break;
                    case "like":
                        StoredProcedure.StringSearchExpression strSearch = new StoredProcedure.StringSearchExpression();
                        strSearch.Left = left;
                        strSearch.Negated = not;
                        _tokenIndex++;
                        strSearch.Right = ParseExpression();
                        strSearch.AddChild(strSearch.Left);
                        strSearch.AddChild(strSearch.Right);
                        result = strSearch;
                        break;
                    case "between":
                        throw new NotImplementedException();
                    // IN expects a parenthesised subquery. The cursor is put on the token after
                    // '(' because ParseQueryStatement begins by stepping past the SELECT keyword.
                    case "in":
                        _tokenIndex++;
                        if (_tokens[_tokenIndex].Value != "(")
                            throw new StoredProcedure.ParseException("Expected '('", _tokens[_tokenIndex].Line);
                        StoredProcedure.SubqueryComparisonExpression inCond = new StoredProcedure.SubqueryComparisonExpression();
                        _tokenIndex++;
                        inCond.QueryStatement = ParseQueryStatement();
                        inCond.AddChild(inCond.QueryStatement);
                        if (_tokens[_tokenIndex].Value != ")")
                            throw new StoredProcedure.ParseException("Expected ')'", _tokens[_tokenIndex].Line);
                        _tokenIndex++;
                        result = inCond;
                        break;
                    case "+":
                    case "-":
                    case "/":
                        StoredProcedure.ArithmeticExpression ar = new StoredProcedure.ArithmeticExpression();
                        ar.Left = left;
                        ar.Operation = _tokens[_tokenIndex++].Value;
                        ar.Right = ParseExpression();
                        ar.AddChild(ar.Left);
                        ar.AddChild(ar.Right);
                        result = ar;
                        break;
                    default:
                        result = left;
                        break;
                }
            }
            else
                result = left;

            // An AND or OR right after this level's result combines it with a recursively parsed
            // right side. AND and OR share one level, so bare operands A OR B AND C give A OR (B
            // AND C).
            if (_tokenIndex < _tokens.Count)
            {
                switch (_tokens[_tokenIndex].Value.ToLower())
                {
                    case "and":
                        StoredProcedure.LogicalAndExpression and = new StoredProcedure.LogicalAndExpression();
                        and.Left = result;
                        _tokenIndex++;
                        and.Right = ParseExpression();
                        and.AddChild(and.Left);
                        and.AddChild(and.Right);
                        result = and;
                        break;
                    case "or":
                        StoredProcedure.LogicalOrExpression or = new StoredProcedure.LogicalOrExpression();
                        or.Left = result;
                        _tokenIndex++;
                        or.Right = ParseExpression();
                        or.AddChild(or.Left);
                        or.AddChild(or.Right);
                        result = or;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Matches a column of one table by name, ignoring case and square brackets, so [OrderId]
        /// finds OrderId. A null table gives null.
        /// </summary>
        private DBColumn FindColumn(DBTable table, string columnName)
        {
            DBColumn result = null;

            columnName = columnName.Replace("[", "").Replace("]", "").ToLower();
            if (table != null)
            {
                foreach (DBColumn col in table.Columns.Values)
                {
                    if (col.Name.ToLower() == columnName)
                    {
                        result = col;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves name or qualifier.name, splitting at the first dot; a qualified name is first
        /// looked up through FindTable. If that finds no column, _localTables is scanned top first.
        /// A qualifier must equal a table's name or alias, while a bare name accepts every table,
        /// so the first in-scope table that has the column wins. In FROM Customers JOIN Orders o, a
        /// bare id is checked against Orders before Customers.
        /// </summary>
        private DBColumn FindColumn(string token)
        {
            DBColumn result = null;

            int dot = token.IndexOf('.');
            string source = String.Empty;
            string columnName = token;
            if (dot > -1)
            {
                source = token.Substring(0, dot);
                columnName = token.Substring(dot + 1);
                var table = FindTable(source);
                result = FindColumn(table, columnName);
            }

            if (result == null)
            {
                // Didn't find a column in that table, so look for any matching columns.
                foreach (StoredProcedure.TableReferenceExpression table in _localTables.ToArray())
                {
                    if ((table.Reference != null && table.Reference.Name.ToLower() == source.ToLower()) ||
                        (!string.IsNullOrEmpty(table.Alias) && table.Alias.ToLower() == source.ToLower()) ||
                        string.IsNullOrEmpty(source)
                    )
                    {
                        DBColumn col = FindColumn(table.Reference, columnName);
                        if (col != null)
                        {
                            result = col;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A single-part lookup assumes owner dbo.
        /// </summary>
        private DBTable FindTable(string tableName)
        {
            return FindTable("dbo", tableName);
        }

        /// <summary>
        /// Searches the database's tables for owner and name, ignoring case and brackets. If none
        /// match, it falls back to the in-scope tables and compares the name with each table's name
        /// or alias, without the owner. That is how an alias such as o resolves to its table.
        /// </summary>
        private DBTable FindTable(string owner, string tableName)
        {
            DBTable result = null;

            owner = owner.Replace("[", "").Replace("]", "").ToLower();
            tableName = tableName.Replace("[", "").Replace("]", "").ToLower();

            foreach (DBTable table in _database.Tables.Values)
            {
                if (table.Owner.ToLower() == owner && table.Name.ToLower() == tableName)
                {
                    result = table;
                    break;
                }
            }

            if (result == null)
            {
                foreach (StoredProcedure.TableReferenceExpression table in _localTables.ToArray())
                {
                    if ((table.Reference != null && table.Reference.Name.ToLower() == tableName) ||
                        (!string.IsNullOrEmpty(table.Alias) && table.Alias.ToLower() == tableName) ||
                        string.IsNullOrEmpty(tableName)
                    )
                    {
                        result = table.Reference;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Cuts tokens off the front of line until it is empty, re-slicing line after each token.
        /// So pos is back at 0 at the top of every pass, which is why the StartsWith tests examine
        /// the current position. Tokens keep their case and delimiters; for example [Order Id]
        /// stays one token with its brackets and space.
        /// </summary>
        private void SplitTokens(string line, int lineNumber)
        {
            int pos = 0;
            while (pos < line.Length)
            {
                // A string starts at ' or N', or continues from an earlier line while
                // _multiLineStringLiteral is non-empty. For N' the scan starts one character
                // later, so the opening quote is not taken as the end. The token keeps its quotes
                // and any N prefix, as in N'abc'.
                if (line.StartsWith("N'") || line.StartsWith("'") || !String.IsNullOrEmpty(_multiLineStringLiteral))
                {
                    int start = pos;
                    if (line.StartsWith("N'"))
                    {
                        pos++;
                    }
                    do
                    {
                        pos++;
                        if (pos >= line.Length)
                        {
                            // the whole line is part of a string literal.
                            _multiLineStringLiteral += line.Substring(start);
                            break;
                        }
                    }
                    while (line[pos] != '\'');
                    // Reached only when the closing quote is found on this line. The token joins
                    // any carried-over text with this line's part and takes this line's number;
                    // 'abc ending one line and def' starting the next give the token 'abcdef'.
                    if (pos < line.Length && line[pos] == '\'')
                    {
                        string stringLiteral = _multiLineStringLiteral + line.Substring(0, pos + 1);
                        _multiLineStringLiteral = string.Empty;
                        _tokens.Add(new StoredProcedure.Token(stringLiteral, lineNumber));
                        line = line.Substring(pos + 1);
                        pos = 0;
                    }
                }
                else if (line.StartsWith("--"))
                    break;
                else if (line.StartsWith("@") || Char.IsLetter(line[pos]) || line.StartsWith("_"))
                {
                    pos++;
                    while (pos < line.Length && (Char.IsLetterOrDigit(line[pos]) || line[pos] == '@' || line[pos] == '_'))
                    {
                        pos++;
                    }

                    string token = line.Substring(0, pos);
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos);
                    pos = 0;
                }
                else if (line.StartsWith("\""))
                {
                    pos++;
                    while (pos < line.Length)
                    {
                        if (line[pos] == '\"')
                            break;
                        pos++;
                    }

                    string token = line.Substring(0, pos + 1);
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos + 1);
                    pos = 0;
                }
                else if (line.StartsWith("["))
                {
                    pos++;
                    while (pos < line.Length)
                    {
                        if (line[pos] == ']')
                            break;
                        pos++;
                    }

                    string token = line.Substring(0, pos + 1);
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos + 1);
                    pos = 0;
                }
                else if ("().,=;".IndexOf(line[pos]) > -1)
                {
                    string token = line[pos].ToString();
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos + 1);
                    pos = 0;
                }
                else if (Char.IsDigit(line[pos]))
                {
                    pos++;
                    while (pos < line.Length)
                    {
                        if (!Char.IsDigit(line[pos]) && line[pos] != '.')
                            break;
                        pos++;
                    }

                    string token = line.Substring(0, pos);
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos);
                    pos = 0;
                }
                else if (line[pos] == '<' || line[pos] == '>' || line[pos] == '+' || line[pos] == '-' || line[pos] == '*' || line[pos] == '/' || line[pos] == '!')
                {
                    if (pos + 1 < line.Length)
                        if (line[pos + 1] == '=' || line[pos + 1] == '>')
                        {
                            // Do two-char tokens as one unit.
                            string token = line.Substring(pos, 2);
                            _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                            line = line.Substring(pos + 2);
                            pos = 0;
                            continue;
                        }
                    string token1 = line.Substring(pos, 1);
                    _tokens.Add(new StoredProcedure.Token(token1, lineNumber));
                    line = line.Substring(pos + 1);
                    pos = 0;
                }
                else if (Char.IsWhiteSpace(line[pos]))
                {
                    line = line.Substring(0, pos) + line.Substring(pos + 1);
                }
                else
                {
                    string token = line.Substring(pos, 1);
                    _tokens.Add(new StoredProcedure.Token(token, lineNumber));
                    line = line.Substring(pos + 1);
                    pos = 0;
                }

            }
        }
    }
}
