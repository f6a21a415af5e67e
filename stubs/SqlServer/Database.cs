// Stand-in for Microsoft SQL Server, written for the queries and fix scripts this program sends.
// One database: the statements that build it, and the six catalog and sample queries the program
// reads, each answered from the tables held here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs.SqlServer
{
    /// <summary>
    /// Keeps one database's tables, columns, indexes, foreign keys and procedures in memory as
    /// plain objects. RunScript splits a script into batches on GO lines. Execute parses each
    /// batch's CREATE, ALTER TABLE ADD, INSERT and sp_rename statements into those objects,
    /// checking each change for clashing names and missing objects and throwing failures as
    /// SqlError with SQL Server's error numbers. A batch that begins with SELECT is not parsed; its
    /// text is matched against the known catalog and sample queries, and the answer is built as a
    /// Result from the held objects. Ids for tables, keys and procedures all come from one counter
    /// that starts at 1001.
    /// </summary>
    class Column
    {
        public string Name, Type;
        public int Colid, Prec, Scale;
        public bool Nullable = true, Identity;

        public int Status
        {
            get { return (Nullable ? 0x08 : 0) | (Identity ? 0x80 : 0); }
        }
    }

    class Index
    {
        public int Id, IndId, Status;
        public string Name;
        public List<Column> Keys;

        public bool Primary
        {
            get { return (Status & 2048) != 0; }
        }
    }

    class ForeignKey
    {
        public int Id;
        public string Name;
        public Table From, To;
        public List<Column> FromCols, ToCols;
    }

    class Table
    {
        public int Id;
        public string Name;
        public long NextIdentity = 1, IdentityStep = 1;
        public List<Column> Columns = new List<Column>();
        public List<Index> Indexes = new List<Index>();
        public List<string[]> Rows = new List<string[]>();

        public Column Find(string name)
        {
            return Columns.Find(c => Database.Same(c.Name, name));
        }
    }

    class Procedure
    {
        public int Id;
        public string Name, Definition;
    }

    /// <summary>
    /// A statement's answer: rows under named columns ('i' int, 's' text in Types), or only a count
    /// of rows changed (-1 for none).
    /// </summary>
    class Result
    {
        public string[] Names;
        public string Types;
        public List<object[]> Rows = new List<object[]>();
        public int Count = -1;

        public Result(string names, string types)
        {
            Names = names.Split(' ');
            Types = types;
        }

        public Result(int count)
        {
            Count = count;
        }

        public void Add(params object[] row)
        {
            Rows.Add(row);
        }

        public Result Sort(int first, int second)
        {
            Rows = Rows.OrderBy(r => (string)r[first], StringComparer.OrdinalIgnoreCase)
                .ThenBy(r => (string)r[second], StringComparer.OrdinalIgnoreCase).ToList();
            return this;
        }
    }

    class Database
    {
        // Type name to syscolumns prec and scale; for the character types prec is the length.
        private static readonly Dictionary<string, int[]> Types = new Dictionary<string, int[]>
        {
            { "bigint", new[] { 19, 0 } }, { "int", new[] { 10, 0 } }, { "smallint", new[] { 5, 0 } },
            { "tinyint", new[] { 3, 0 } }, { "bit", new[] { 1, 0 } }, { "decimal", new[] { 18, 0 } },
            { "numeric", new[] { 18, 0 } }, { "money", new[] { 19, 4 } }, { "smallmoney", new[] { 10, 4 } },
            { "float", new[] { 53, 0 } }, { "real", new[] { 24, 0 } }, { "datetime", new[] { 23, 3 } },
            { "smalldatetime", new[] { 16, 0 } }, { "date", new[] { 10, 0 } }, { "uniqueidentifier", new[] { 0, 0 } },
            { "char", new[] { 1, 0 } }, { "varchar", new[] { 1, 0 } }, { "nchar", new[] { 1, 0 } },
            { "nvarchar", new[] { 1, 0 } }, { "text", new[] { 0, 0 } }, { "ntext", new[] { 0, 0 } },
        };

        private static readonly Regex SampleQuery = new Regex(@"^select top (\d+) \[(.*)\] as \[Value\], count\(\*\) as \[Count\] from \[(.*)\] group by \[(.*)\] order by count\(\*\) desc$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public readonly string Name;
        private int _nextId = 1001;
        private List<Table> _tables = new List<Table>();
        private List<ForeignKey> _foreignKeys = new List<ForeignKey>();
        private List<Procedure> _procedures = new List<Procedure>();

        public Database(string name)
        {
            Name = name;
        }

        public static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static int Bit(bool b)
        {
            return b ? 1 : 0;
        }

        /// <summary>
        /// Runs a script as batches split on lines that are just GO; the first error stops it.
        /// </summary>
        public void RunScript(string script)
        {
            var batch = new StringBuilder();
            foreach (string line in (script + "\nGO").Split('\n'))
            {
                if (!Same(line.Trim(), "GO"))
                {
                    batch.Append(line).Append('\n');
                    continue;
                }
                try
                {
                    Execute(batch.ToString(), new List<Result>());
                }
                catch (SqlError e)
                {
                    throw new InvalidOperationException(string.Format("script error {0}: {1}\n{2}", e.Number, e.Message, batch));
                }
                batch.Clear();
            }
        }

        /// <summary>
        /// Adds each statement's result to results; an error is thrown as SqlError and ends the batch.
        /// </summary>
        public void Execute(string batch, List<Result> results)
        {
            // A batch that begins with SELECT is taken whole as one query, whatever else it holds,
            // whereas SQL Server runs each statement of a batch in turn.
            if (batch.TrimStart().StartsWith("select", StringComparison.OrdinalIgnoreCase))
            {
                results.Add(Select(batch.Trim()));
                return;
            }
            var r = new TokenReader(batch);
            while (!r.AtEnd)
            {
                if (!r.Accept(";")) results.Add(Statement(r, batch));
            }
        }

        private static SqlError Unsupported(string batch, int pos)
        {
            string text = batch.Substring(pos).Split('\n')[0].Trim();
            if (text.Length > 100) text = text.Substring(0, 100);
            return new SqlError(50000, 16, "The SQL Server stand-in does not do this statement: " + text);
        }

        private Result Statement(TokenReader r, string batch)
        {
            Token first = r.Peek;
            if (r.Accept("CREATE"))
            {
                if (r.Accept("TABLE")) return CreateTable(r);
                // The procedure body is kept as text, from CREATE to the end of the batch, and is
                // never parsed, so a body that SQL Server would reject for bad syntax is stored
                // here.
                if (r.Accept("PROCEDURE") || r.Accept("PROC")) return CreateProcedure(r, batch.Substring(first.Pos).TrimEnd());
                bool unique = r.Accept("UNIQUE");
                bool clustered = r.Accept("CLUSTERED");
                if (!clustered) r.Accept("NONCLUSTERED");
                if (r.Accept("INDEX")) return CreateIndex(r, unique, clustered);
            }
            else if (r.Accept("ALTER") && r.Accept("TABLE"))
            {
                Table table = GetTable(r.ObjectName());
                // WITH CHECK and WITH NOCHECK are read and then ignored, so the constraint is
                // added without testing existing rows; SQL Server's WITH CHECK fails when existing
                // rows break the constraint.
                if (r.Accept("WITH") && !r.Accept("CHECK")) r.Expect("NOCHECK");
                if (r.Accept("ADD") && (r.Is("CONSTRAINT") || r.Is("PRIMARY") || r.Is("FOREIGN")))
                {
                    TableConstraint(r)(table);
                    return new Result(-1);
                }
            }
            else if (r.Accept("INSERT"))
            {
                return Insert(r);
            }
            else if ((r.Accept("EXEC") || r.Accept("EXECUTE")) && Same(r.Peek.Text, "sp_rename"))
            {
                return Rename(r);
            }
            throw Unsupported(batch, first.Pos);
        }

        private Table FindTable(string name)
        {
            return _tables.Find(t => Same(t.Name, name));
        }

        private Table GetTable(string name)
        {
            Table table = FindTable(name);
            if (table == null) throw new SqlError(208, 16, "Invalid object name '" + name + "'.");
            return table;
        }

        private static List<Column> GetColumns(Table table, List<string> names)
        {
            return names.Select(n =>
            {
                Column c = table.Find(n);
                if (c == null) throw new SqlError(207, 16, "Invalid column name '" + n + "'.");
                return c;
            }).ToList();
        }

        private void CheckNewObject(string name)
        {
            if (FindTable(name) != null || _foreignKeys.Exists(f => Same(f.Name, name)) || _procedures.Exists(p => Same(p.Name, name))
                || _tables.Exists(t => t.Indexes.Exists(i => i.Primary && Same(i.Name, name))))
            {
                throw new SqlError(2714, 16, "There is already an object named '" + name + "' in the database.");
            }
        }

        private Result CreateTable(TokenReader r)
        {
            var table = new Table { Name = r.ObjectName() };
            CheckNewObject(table.Name);
            var constraints = new List<Action<Table>>();
            r.Expect("(");
            do
            {
                if (r.Is("CONSTRAINT") || r.Is("PRIMARY") || r.Is("FOREIGN"))
                {
                    constraints.Add(TableConstraint(r));
                }
                else
                {
                    ColumnDefinition(r, table, constraints);
                }
            }
            while (r.Accept(","));
            r.Expect(")");
            r.SkipStorage();

            table.Id = _nextId++;
            _tables.Add(table);
            try
            {
                foreach (Action<Table> add in constraints) add(table);
            }
            catch
            {
                _tables.Remove(table);
                _foreignKeys.RemoveAll(f => f.From == table);
                throw;
            }
            return new Result(-1);
        }

        private void ColumnDefinition(TokenReader r, Table table, List<Action<Table>> constraints)
        {
            var column = new Column { Name = r.Ident(), Colid = table.Columns.Count + 1 };
            if (table.Find(column.Name) != null)
            {
                throw new SqlError(2705, 16, "Column names in each table must be unique. Column name '" + column.Name + "' in table '" + table.Name + "' is specified more than once.");
            }
            column.Type = r.Ident().ToLowerInvariant();
            int[] type;
            if (!Types.TryGetValue(column.Type, out type))
            {
                throw new SqlError(2715, 16, string.Format("Column, parameter, or variable #{0}: Cannot find data type {1}.", column.Colid, column.Type));
            }
            column.Prec = type[0];
            column.Scale = type[1];
            if (r.Accept("("))
            {
                if (r.Accept("MAX"))
                {
                    column.Prec = -1;
                }
                else
                {
                    column.Prec = r.Int();
                    if (r.Accept(",")) column.Scale = r.Int();
                }
                r.Expect(")");
            }
            table.Columns.Add(column);

            string name = null;
            while (true)
            {
                if (r.Accept("NOT"))
                {
                    r.Expect("NULL");
                    column.Nullable = false;
                }
                else if (r.Accept("NULL"))
                {
                    column.Nullable = true;
                }
                else if (r.Accept("IDENTITY"))
                {
                    if (r.Accept("("))
                    {
                        table.NextIdentity = r.Int();
                        r.Expect(",");
                        table.IdentityStep = r.Int();
                        r.Expect(")");
                    }
                    // A second identity column in a table, or an identity on a non-integer type,
                    // is accepted here; SQL Server allows only one identity column per table, and
                    // only on integer types or on decimal and numeric with scale 0.
                    column.Identity = true;
                    column.Nullable = false;
                }
                else if (r.Accept("CONSTRAINT"))
                {
                    name = r.Ident();
                }
                else if (r.Accept("PRIMARY"))
                {
                    r.Expect("KEY");
                    bool? clustered = Clustering(r);
                    string pkName = name;
                    constraints.Add(t => AddPrimaryKey(t, pkName, clustered, new List<string> { column.Name }));
                    name = null;
                }
                else if (r.Is("FOREIGN") || r.Is("REFERENCES"))
                {
                    if (r.Accept("FOREIGN")) r.Expect("KEY");
                    constraints.Add(References(r, name, new List<string> { column.Name }));
                    name = null;
                }
                else
                {
                    return;
                }
            }
        }

        private static bool? Clustering(TokenReader r)
        {
            if (r.Accept("CLUSTERED")) return true;
            if (r.Accept("NONCLUSTERED")) return false;
            return null;
        }

        /// <summary>
        /// Parses [CONSTRAINT name] PRIMARY KEY (...) or FOREIGN KEY (...) REFERENCES, and returns
        /// what adds it to a table.
        /// </summary>
        private Action<Table> TableConstraint(TokenReader r)
        {
            string name = r.Accept("CONSTRAINT") ? r.Ident() : null;
            if (r.Accept("PRIMARY"))
            {
                r.Expect("KEY");
                bool? clustered = Clustering(r);
                List<string> columns = r.NameList();
                r.SkipStorage();
                return t => AddPrimaryKey(t, name, clustered, columns);
            }
            r.Expect("FOREIGN");
            r.Expect("KEY");
            List<string> from = r.NameList();
            return References(r, name, from);
        }

        private Action<Table> References(TokenReader r, string name, List<string> from)
        {
            r.Expect("REFERENCES");
            string target = r.ObjectName();
            List<string> to = r.NameList();
            while (r.Accept("ON"))
            {
                r.Ident();
                if (r.Accept("NO")) r.Expect("ACTION");
                else if (r.Accept("SET")) r.Ident();
                else r.Expect("CASCADE");
            }
            // ON DELETE and ON UPDATE actions are parsed and then dropped, no foreign key is ever
            // checked on insert, and the referenced columns need not form a primary key or unique
            // index; SQL Server enforces all three.
            return t => AddForeignKey(t, name, from, target, to);
        }

        private void AddPrimaryKey(Table table, string name, bool? clustered, List<string> columns)
        {
            if (table.Indexes.Exists(i => i.Primary))
            {
                throw new SqlError(1779, 16, "Table '" + table.Name + "' already has a primary key defined on it.");
            }
            if (name != null) CheckNewObject(name);
            List<Column> keys = GetColumns(table, columns);
            bool isClustered = clustered ?? !table.Indexes.Exists(i => (i.Status & 16) != 0);
            Index index = AddIndex(table, name ?? "PK__" + table.Name + "__" + _nextId, 2 | 2048, isClustered, keys);
            index.Id = _nextId++;
            // Key columns are made NOT NULL even when the key comes from ALTER TABLE, where SQL
            // Server refuses a nullable column; existing rows are not checked for NULLs or
            // duplicate keys.
            keys.ForEach(c => c.Nullable = false);
        }

        private void AddForeignKey(Table table, string name, List<string> from, string target, List<string> to)
        {
            if (name != null) CheckNewObject(name);
            Table targetTable = GetTable(target);
            var key = new ForeignKey { Name = name, From = table, To = targetTable, FromCols = GetColumns(table, from), ToCols = GetColumns(targetTable, to) };
            if (key.FromCols.Count != key.ToCols.Count)
            {
                throw new SqlError(8139, 16, "Number of referencing columns in foreign key differs from number of referenced columns, table '" + table.Name + "'.");
            }
            key.Id = _nextId++;
            key.Name = key.Name ?? "FK__" + table.Name + "__" + key.Id;
            _foreignKeys.Add(key);
        }

        private static Index AddIndex(Table table, string name, int status, bool clustered, List<Column> keys)
        {
            if (table.Indexes.Exists(i => Same(i.Name, name)))
            {
                throw new SqlError(1913, 16, "The operation failed because an index or statistics with name '" + name + "' already exists on table 'dbo." + table.Name + "'.");
            }
            if (clustered && table.Indexes.Exists(i => (i.Status & 16) != 0))
            {
                throw new SqlError(1902, 16, "Cannot create more than one clustered index on table 'dbo." + table.Name + "'.");
            }
            var index = new Index { Name = name, Keys = keys, Status = status | (clustered ? 16 : 0) };
            index.IndId = clustered ? 1 : Math.Max(2, table.Indexes.Select(i => i.IndId + 1).DefaultIfEmpty(2).Max());
            table.Indexes.Add(index);
            return index;
        }

        private Result CreateIndex(TokenReader r, bool unique, bool clustered)
        {
            string name = r.Ident();
            r.Expect("ON");
            Table table = GetTable(r.ObjectName());
            List<Column> keys = GetColumns(table, r.NameList());
            r.SkipStorage();
            AddIndex(table, name, unique ? 2 : 0, clustered, keys);
            return new Result(-1);
        }

        private Result CreateProcedure(TokenReader r, string definition)
        {
            string name = r.ObjectName();
            CheckNewObject(name);
            _procedures.Add(new Procedure { Id = _nextId++, Name = name, Definition = definition });
            r.SkipToEnd();
            return new Result(-1);
        }

        private Result Insert(TokenReader r)
        {
            r.Accept("INTO");
            Table table = GetTable(r.ObjectName());
            List<Column> columns = r.Is("(") ? GetColumns(table, r.NameList()) : table.Columns.Where(c => !c.Identity).ToList();
            Column identity = columns.Find(c => c.Identity);
            if (identity != null)
            {
                throw new SqlError(544, 16, "Cannot insert explicit value for identity column in table '" + table.Name + "' when IDENTITY_INSERT is set to OFF.");
            }
            r.Expect("VALUES");
            // Values are stored as text without type conversion or length checks, and primary and
            // unique keys are not checked, so rows that SQL Server would reject as duplicates or
            // as wrong types are accepted.
            var rows = new List<string[]>();
            do
            {
                var row = new string[table.Columns.Count];
                int n = 0;
                r.Expect("(");
                do
                {
                    if (n == columns.Count) throw new SqlError(213, 16, "Column name or number of supplied values does not match table definition.");
                    Column column = columns[n++];
                    row[column.Colid - 1] = Literal(r, column);
                }
                while (r.Accept(","));
                r.Expect(")");
                if (n != columns.Count) throw new SqlError(213, 16, "Column name or number of supplied values does not match table definition.");
                foreach (Column column in table.Columns)
                {
                    if (row[column.Colid - 1] == null && !column.Nullable && !column.Identity)
                    {
                        throw new SqlError(515, 16, string.Format("Cannot insert the value NULL into column '{0}', table '{1}.dbo.{2}'; column does not allow nulls. INSERT fails.", column.Name, Name, table.Name));
                    }
                }
                rows.Add(row);
            }
            while (r.Accept(","));

            Column counter = table.Columns.Find(c => c.Identity);
            foreach (string[] row in rows)
            {
                if (counter != null)
                {
                    row[counter.Colid - 1] = table.NextIdentity.ToString(CultureInfo.InvariantCulture);
                    table.NextIdentity += table.IdentityStep;
                }
                table.Rows.Add(row);
            }
            return new Result(rows.Count);
        }

        /// <summary>
        /// A value as its text; a number in a decimal column gets the column's scale.
        /// </summary>
        private static string Literal(TokenReader r, Column column)
        {
            // Only literals are read; an expression or a function call such as GETDATE() gives
            // error 102 here, while SQL Server evaluates it.
            if (r.Accept("NULL")) return null;
            string sign = r.Accept("-") ? "-" : "";
            if (sign == "") r.Accept("+");
            Token t = r.Next();
            decimal d;
            if (t.Kind == TokenKind.String && sign == "") return t.Text;
            if (t.Kind != TokenKind.Number) throw new SqlError(102, 15, "Incorrect syntax near '" + t.Text + "'.");
            if ((column.Type == "decimal" || column.Type == "numeric") && decimal.TryParse(sign + t.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d.ToString("F" + column.Scale, CultureInfo.InvariantCulture);
            }
            return sign + t.Text;
        }

        /// <summary>
        /// EXEC sp_rename of a column, with named or positional arguments.
        /// </summary>
        private Result Rename(TokenReader r)
        {
            r.Next();
            string[] order = { "@objname", "@newname", "@objtype" };
            var args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int n = 0;
            do
            {
                string key = n < order.Length ? order[n] : "";
                if (r.Peek.Kind == TokenKind.Word && r.Peek.Text.StartsWith("@"))
                {
                    key = r.Next().Text;
                    r.Expect("=");
                }
                if (r.AtEnd || r.Peek.Kind == TokenKind.Symbol) throw r.Syntax();
                args[key] = r.Next().Text;
                n++;
            }
            while (r.Accept(","));

            string type, objName, newName;
            // Only columns can be renamed here, unlike SQL Server's sp_rename, which also renames
            // tables, indexes and other objects.
            if (!args.TryGetValue("@objtype", out type) || !Same(type, "COLUMN"))
            {
                throw new SqlError(50000, 16, "The SQL Server stand-in does only sp_rename with @objtype='COLUMN'.");
            }
            if (!args.TryGetValue("@objname", out objName) || !args.TryGetValue("@newname", out newName)) throw r.Syntax();
            var parts = new List<string>();
            var name = new TokenReader(objName);
            do parts.Add(name.Ident()); while (name.Accept("."));
            Table table = parts.Count > 1 && name.AtEnd ? FindTable(parts[parts.Count - 2]) : null;
            Column column = table == null ? null : table.Find(parts[parts.Count - 1]);
            if (column == null)
            {
                throw new SqlError(15248, 11, "Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
            }
            if (table.Find(newName) != null)
            {
                throw new SqlError(15335, 11, "Error: The new name '" + newName + "' is already in use as a COLUMN name and would cause a duplicate that is not permitted.");
            }
            column.Name = newName;
            return new Result(-1);
        }

        private static bool Has(string text, string part)
        {
            return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private Result Select(string q)
        {
            // Queries are recognised by fragments of their text, tried in this order, and are
            // never parsed; any other SELECT fails with error 50000, where SQL Server would run
            // it.
            Match sample = SampleQuery.Match(q);
            if (Has(q, "sys.sql_modules")) return Procedures();
            if (Has(q, "sysforeignkeys")) return Columns();
            if (sample.Success) return Sample(int.Parse(sample.Groups[1].Value), sample.Groups[2].Value, sample.Groups[3].Value);
            if (Has(q, "ikey.colid") && Has(q, "PKName")) return Tables();
            if (Has(q, "IndexName") && Has(q, "IsUnique")) return Indexes();
            if (Has(q, "[ColumnName]")) return IndexColumns();
            throw Unsupported(q, 0);
        }

        private Result Tables()
        {
            var result = new Result("TableName TableID Owner PKName PKID PKColumnName PKType IsNullable IsIdentity rows IsClustered colid", "sississiiiii");
            foreach (Table t in _tables)
            {
                Index pk = t.Indexes.Find(i => i.Primary);
                if (pk == null)
                {
                    // The owner is always dbo, because no schemas are kept.
                    result.Add(t.Name, t.Id, "dbo", null, null, null, null, 0, 0, null, 0, null);
                    continue;
                }
                foreach (Column c in pk.Keys)
                {
                    result.Add(t.Name, t.Id, "dbo", pk.Name, pk.Id, c.Name, c.Type, Bit(c.Nullable), Bit(c.Identity), t.Rows.Count, Bit((pk.Status & 16) != 0), c.Colid);
                }
            }
            return result.Sort(0, 3);
        }

        private Result Indexes()
        {
            var result = new Result("TableName TableID IsUnique IsClustered IndexName IndexID", "siiisi");
            foreach (Table t in _tables)
            {
                foreach (Index i in t.Indexes)
                {
                    foreach (Column c in i.Keys)
                    {
                        result.Add(t.Name, t.Id, Bit((i.Status & 2050) == 2050), Bit((i.Status & 16) != 0), i.Name, i.IndId);
                    }
                }
            }
            return result.Sort(0, 4);
        }

        private Result IndexColumns()
        {
            var result = new Result("IndexName TableID IndexID ColumnName", "siis");
            foreach (Table t in _tables)
            {
                foreach (Index i in t.Indexes)
                {
                    foreach (Column c in i.Keys) result.Add(i.Name, t.Id, i.IndId, c.Name);
                }
            }
            return result.Sort(0, 3);
        }

        private Result Columns()
        {
            var result = new Result("TableName Name Type Owner TableID ColumnID Size Scale IsNullable Status IsIdentity ForeignKey FKTable FKColID", "ssssiiiiiiisii");
            foreach (Table t in _tables)
            {
                foreach (Column c in t.Columns)
                {
                    var refs = new List<object[]>();
                    foreach (ForeignKey k in _foreignKeys.Where(k => k.From == t))
                    {
                        for (int i = 0; i < k.FromCols.Count; i++)
                        {
                            if (k.FromCols[i] == c) refs.Add(new object[] { k.To.Name + "." + k.ToCols[i].Name, k.To.Id, k.ToCols[i].Colid });
                        }
                    }
                    if (refs.Count > 1)
                    {
                        throw new SqlError(512, 16, "Subquery returned more than 1 value. This is not permitted when the subquery follows =, !=, <, <= , >, >= or when the subquery is used as an expression.");
                    }
                    object[] key = refs.Count == 1 ? refs[0] : new object[3];
                    result.Add(t.Name, c.Name, c.Type, "dbo", t.Id, c.Colid, c.Prec, c.Scale, Bit(c.Nullable), c.Status, Bit(c.Identity), key[0], key[1], key[2]);
                }
            }
            return result.Sort(0, 1);
        }

        /// <summary>
        /// The most frequent values of a column, compared without case as the default collation
        /// does; NULLs form one group.
        /// </summary>
        private Result Sample(int top, string columnName, string tableName)
        {
            Table table = GetTable(tableName);
            Column column = GetColumns(table, new List<string> { columnName })[0];
            var groups = new List<object[]>();
            // Values that differ only in trailing spaces form separate groups here, while SQL
            // Server compares them as equal and groups them together.
            var byValue = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);
            object[] nulls = null;
            foreach (string[] row in table.Rows)
            {
                string value = row[column.Colid - 1];
                object[] group = nulls;
                if (value != null) byValue.TryGetValue(value, out group);
                if (group == null)
                {
                    group = new object[] { value, 0 };
                    groups.Add(group);
                    if (value == null) nulls = group;
                    else byValue[value] = group;
                }
                group[1] = (int)group[1] + 1;
            }
            var result = new Result("Value Count", "si");
            result.Rows = groups.OrderByDescending(g => (int)g[1]).Take(top).ToList();
            return result;
        }

        private Result Procedures()
        {
            var result = new Result("Name definition", "ss");
            foreach (Procedure p in _procedures) result.Add(p.Name, p.Definition);
            return result;
        }
    }
}
