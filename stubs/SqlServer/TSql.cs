/*
 * Translate splits the text into tokens (quoted strings, bracketed names, words, whitespace runs,
 * single characters; -- comments are dropped) and rewrites them in one pass, tracking parenthesis
 * depth so that a TOP n becomes a LIMIT n written when that level closes, at a semicolon or at the
 * end. The renamed calls tsql_left, tsql_right and tsql_convert, and len, charindex, substring,
 * year, month and newid, run as C# functions that AddFunctions must register on the connection
 * first.
 */
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// Rewrites the T-SQL that the site sends into SQLite's dialect, and adds the T-SQL functions
/// that SQLite lacks to each connection.
/// </summary>
static class TSql
{
    static List<string> Tokenize(string sql)
    {
        var tokens = new List<string>();
        int i = 0;
        while (i < sql.Length)
        {
            char c = sql[i];
            int j = i + 1;
            if (c == '\'')
            {
                while (j < sql.Length && (sql[j] != '\'' || (j + 1 < sql.Length && sql[j + 1] == '\'')))
                    j += sql[j] == '\'' ? 2 : 1;
                j = Math.Min(j + 1, sql.Length);
            }
            else if (c == '[')
            {
                j = sql.IndexOf(']', i) + 1;
                if (j == 0) j = sql.Length;
            }
            else if (c == '-' && j < sql.Length && sql[j] == '-')
            {
                j = sql.IndexOf('\n', i);
                if (j < 0) j = sql.Length;
                i = j;
                continue;
            }
            else if (char.IsWhiteSpace(c))
            {
                while (j < sql.Length && char.IsWhiteSpace(sql[j])) j++;
            }
            else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
            {
                while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '@' || sql[j] == '#' || sql[j] == '.' && char.IsDigit(c)))
                    j++;
            }
            tokens.Add(sql.Substring(i, j - i));
            i = j;
        }
        return tokens;
    }

    static bool Is(string token, string word) => string.Equals(token, word, StringComparison.OrdinalIgnoreCase);

    static int Next(List<string> t, int i)
    {
        i++;
        while (i < t.Count && char.IsWhiteSpace(t[i][0])) i++;
        return i;
    }

    static string At(List<string> t, int i) => i >= 0 && i < t.Count ? t[i] : "";

    /// <summary>T-SQL text to SQLite text.</summary>
    public static string Translate(string sql)
    {
        var t = Tokenize(sql);
        var o = new List<string>();
        var limits = new Stack<(int depth, string n)>();
        int depth = 0;
        bool createTable = false;
        void Flush()
        {
            while (limits.Count > 0 && limits.Peek().depth == depth)
                o.Add(" LIMIT " + limits.Pop().n + " ");
        }
        for (int i = 0; i < t.Count; i++)
        {
            string w = t[i];
            int n = Next(t, i);
            string next = At(t, n);
            if (w == "(") depth++;
            else if (w == ")") { Flush(); depth--; }
            else if (w == ";") { Flush(); createTable = false; }
            else if (Is(w, "create") && Is(next, "table")) createTable = true;
            else if (Is(w, "select"))
            {
                int k = n;
                if (Is(At(t, k), "distinct")) k = Next(t, k);
                if (Is(At(t, k), "top"))
                {
                    int m = Next(t, k);
                    limits.Push((depth, At(t, m)));
                    o.Add(w);
                    if (k != n) o.Add(" " + t[n]);
                    i = m;
                    continue;
                }
            }
            else if (Is(w, "delete") && !Is(next, "from"))
            {
                o.Add("DELETE FROM");
                continue;
            }
            else if (w == "+" && (At(o, LastWord(o)).StartsWith("'") || next.StartsWith("'")))
            {
                o.Add("||");
                continue;
            }
            else if (next == "(" && (Is(w, "isnull") || Is(w, "left") || Is(w, "right")))
            {
                o.Add(Is(w, "isnull") ? "ifnull" : "tsql_" + w.ToLowerInvariant());
                continue;
            }
            else if (next == "(" && Is(w, "getdate"))
            {
                o.Add("(datetime('now','localtime'))");
                i = Next(t, n);
                continue;
            }
            else if (next == "(" && Is(w, "convert"))
            {
                // convert(type, value, style): the type becomes a string argument.
                var type = new StringBuilder();
                int k = n + 1, d = 0;
                for (; k < t.Count && !(d == 0 && t[k] == ","); k++)
                {
                    d += t[k] == "(" ? 1 : t[k] == ")" ? -1 : 0;
                    type.Append(t[k]);
                }
                o.Add("tsql_convert('" + type.ToString().Trim() + "'");
                i = k - 1;
                depth++;
                continue;
            }
            else if (Is(w, "identity") && next == "(")
            {
                int p = LastWord(o);
                if (p >= 0 && Is(o[p], "int")) o[p] = "INTEGER";
                i = t.IndexOf(")", n);
                continue;
            }
            else if (createTable && depth > 0 && (Is(w, "nvarchar") || Is(w, "varchar") || Is(w, "nchar") || Is(w, "char") || Is(w, "ntext") || Is(w, "text")))
            {
                o.Add(w);
                if (next == "(" && !Is(At(t, Next(t, n)), "max"))
                {
                    int close = t.IndexOf(")", n);
                    o.AddRange(t.GetRange(i + 1, close - i));
                    i = close;
                }
                else if (next == "(")
                {
                    i = t.IndexOf(")", n);
                }
                o.Add(" COLLATE NOCASE");
                continue;
            }
            o.Add(w);
        }
        Flush();
        return string.Concat(o);
    }

    static int LastWord(List<string> o)
    {
        int i = o.Count - 1;
        while (i >= 0 && char.IsWhiteSpace(o[i][0])) i--;
        return i;
    }

    /// <summary>Reads the date formats that the code and SQLite write.</summary>
    public static bool TryDate(object value, out DateTime date)
    {
        date = default;
        return value is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    static string Text(object value) => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>The T-SQL functions that the code calls and SQLite lacks.</summary>
    public static void AddFunctions(SqliteConnection conn)
    {
        conn.CreateFunction("len", (object x) => x == null ? (long?)null : Text(x).TrimEnd(' ').Length);
        conn.CreateFunction("charindex", (object find, object text) =>
            find == null || text == null ? (long?)null : Text(find).Length == 0 ? 0 : Text(text).IndexOf(Text(find), StringComparison.OrdinalIgnoreCase) + 1);
        conn.CreateFunction("substring", (object x, long start, long length) =>
        {
            if (x == null) return null;
            string s = Text(x);
            long from = Math.Max(start, 1), to = Math.Min(start + length, s.Length + 1);
            return to <= from ? "" : s.Substring((int)from - 1, (int)(to - from));
        });
        conn.CreateFunction("tsql_left", (object x, long n) =>
            x == null ? null : Text(x).Substring(0, (int)Math.Min(n, Text(x).Length)));
        conn.CreateFunction("tsql_right", (object x, long n) =>
            x == null ? null : Text(x).Substring(Text(x).Length - (int)Math.Min(n, Text(x).Length)));
        // Text that does not parse as a date gives null here, where SQL Server's YEAR and MONTH
        // raise a conversion error.
        conn.CreateFunction("year", (object x) => TryDate(x, out var d) ? d.Year : (long?)null);
        conn.CreateFunction("month", (object x) => TryDate(x, out var d) ? d.Month : (long?)null);
        conn.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        conn.CreateFunction("tsql_convert", (string type, object x, long style) =>
        {
            if (x == null) return null;
            string s = Text(x);
            if (TryDate(x, out var d))
                s = style == 112 ? d.ToString("yyyyMMdd") : style == 120 ? d.ToString("yyyy-MM-dd HH:mm:ss") : s;
            int open = type.IndexOf('(');
            int size = open < 0 ? 30 : int.Parse(type.Substring(open + 1, type.IndexOf(')') - open - 1));
            return s.Length > size ? s.Substring(0, size) : s;
        });
    }
}
