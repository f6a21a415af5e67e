// Stand-in for Microsoft SQL Server, written for the queries and fix scripts this program sends.
// T-SQL tokens: words, [bracketed] or "quoted" names, 'strings', numbers and symbols; comments
// are skipped, and each token keeps its position so a procedure's text can be kept verbatim.
using System;
using System.Collections.Generic;
using System.Text;

namespace Stubs.SqlServer
{
    class SqlError : Exception
    {
        public int Number;
        public byte Class;

        public SqlError(int number, byte cls, string message) : base(message)
        {
            Number = number;
            Class = cls;
        }
    }

    enum TokenKind { Word, Name, String, Number, Symbol, End }

    class Token
    {
        public TokenKind Kind;
        public string Text;
        public int Pos;
    }

    class TokenReader
    {
        private List<Token> _tokens = new List<Token>();
        private int _next;

        public TokenReader(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                char d = i + 1 < s.Length ? s[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '-' && d == '-')
                {
                    // Block comments end at the first closing mark here, whereas T-SQL lets block
                    // comments nest.
                    i = s.IndexOf('\n', i);
                    if (i < 0) i = s.Length;
                }
                else if (c == '/' && d == '*')
                {
                    i = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = i < 0 ? s.Length : i + 2;
                }
                else if (c == '[' || c == '"')
                {
                    // Double quotes always make a name here, as with QUOTED_IDENTIFIER ON; SQL
                    // Server reads them as strings when that option is off.
                    Add(TokenKind.Name, Quoted(s, ref i, c == '[' ? ']' : '"'), start);
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && d == '\''))
                {
                    if (c != '\'') i++;
                    Add(TokenKind.String, Quoted(s, ref i, '\''), start);
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                    Add(TokenKind.Number, s.Substring(start, i - start), start);
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    Add(TokenKind.Word, s.Substring(start, i - start), start);
                }
                else
                {
                    Add(TokenKind.Symbol, c.ToString(), start);
                    i++;
                }
            }
            Add(TokenKind.End, "", s.Length);
        }

        private void Add(TokenKind kind, string text, int pos)
        {
            _tokens.Add(new Token { Kind = kind, Text = text, Pos = pos });
        }

        /// <summary>
        /// Reads from the opening quote at i to its close, where a doubled close stands for one.
        /// </summary>
        private static string Quoted(string s, ref int i, char close)
        {
            var sb = new StringBuilder();
            int start = i++;
            while (true)
            {
                if (i >= s.Length)
                {
                    throw new SqlError(105, 15, "Unclosed quotation mark after the character string '" + s.Substring(start + 1) + "'.");
                }
                if (s[i] == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close)
                    {
                        i++;
                    }
                    else
                    {
                        i++;
                        return sb.ToString();
                    }
                }
                sb.Append(s[i++]);
            }
        }

        public Token Peek
        {
            get { return _tokens[_next]; }
        }

        public bool AtEnd
        {
            get { return Peek.Kind == TokenKind.End; }
        }

        public Token Next()
        {
            Token t = Peek;
            if (!AtEnd) _next++;
            return t;
        }

        public void SkipToEnd()
        {
            _next = _tokens.Count - 1;
        }

        public bool Is(string word)
        {
            return (Peek.Kind == TokenKind.Word || Peek.Kind == TokenKind.Symbol) && string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool Accept(string word)
        {
            if (!Is(word)) return false;
            _next++;
            return true;
        }

        public void Expect(string word)
        {
            if (!Accept(word)) throw Syntax();
        }

        public SqlError Syntax()
        {
            return new SqlError(102, 15, "Incorrect syntax near '" + (AtEnd ? "end of batch" : Peek.Text) + "'.");
        }

        public string Ident()
        {
            if (Peek.Kind != TokenKind.Word && Peek.Kind != TokenKind.Name) throw Syntax();
            return Next().Text;
        }

        /// <summary>
        /// A name with optional owner or database parts; only the last part is returned.
        /// </summary>
        public string ObjectName()
        {
            // Owner and database parts are dropped, so two tables with the same last name but
            // different schemas are one object here, unlike SQL Server.
            string name = Ident();
            while (Accept(".")) name = Ident();
            return name;
        }

        public int Int()
        {
            bool negative = Accept("-");
            int n;
            if (Peek.Kind != TokenKind.Number || !int.TryParse(Peek.Text, out n)) throw Syntax();
            Next();
            return negative ? -n : n;
        }

        /// <summary>
        /// Column names in parentheses, each with an optional ASC or DESC.
        /// </summary>
        public List<string> NameList()
        {
            var names = new List<string>();
            Expect("(");
            do
            {
                names.Add(Ident());
                if (!Accept("ASC")) Accept("DESC");
            }
            while (Accept(","));
            Expect(")");
            return names;
        }

        /// <summary>
        /// Skips a WITH (...) options list and an ON [filegroup], as they change nothing here.
        /// </summary>
        public void SkipStorage()
        {
            if (Accept("WITH"))
            {
                Expect("(");
                for (int depth = 1; depth > 0; )
                {
                    if (AtEnd) throw Syntax();
                    Token t = Next();
                    if (t.Kind == TokenKind.Symbol && t.Text == "(") depth++;
                    if (t.Kind == TokenKind.Symbol && t.Text == ")") depth--;
                }
            }
            if (Accept("ON")) Ident();
        }
    }
}
