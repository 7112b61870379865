// Part of the SQL Server stand-in: translates the T-SQL that the project sends into SQLite SQL,
// by general rules: TOP n (in subqueries too), GETDATE(), ISNULL, CONVERT with styles 23, 108,
// 112 and 120, DATEADD and DATEDIFF, + between strings, and uniqueidentifier and text columns that
// compare whatever the letter case, as under the case-insensitive collation the client is told of.
// Datetime values are text in the form 'yyyy-MM-dd HH:mm:ss.fff'.

namespace SqlServerStandIn;

public static class TsqlTranslator
{
    private enum Kind { Space, Word, Param, Text, Number, Symbol }
    private record Token(Kind Kind, string Value);
    private record Piece(string Text, bool IsString, bool IsSpace = false, bool IsPlus = false);

    private const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

    /// <summary>
    /// Only the listed constructs are rewritten. Any other T-SQL reaches SQLite unchanged and fails
    /// there unless SQLite accepts it as written.
    /// </summary>
    public static string Translate(string tsql, Dictionary<string, bool> stringParameters)
    {
        var tokens = Tokenize(tsql);
        bool create = tokens.FirstOrDefault(t => t.Kind != Kind.Space)?.Value.Equals("create", StringComparison.OrdinalIgnoreCase) == true;
        return Join(Scope(tokens, 0, tokens.Count, stringParameters, create));
    }

    private static List<Token> Tokenize(string s)
    {
        var list = new List<Token>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            int start = i;
            if (char.IsWhiteSpace(c)) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; list.Add(new Token(Kind.Space, s[start..i])); }
            else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; list.Add(new Token(Kind.Space, " ")); }
            else if (c == '\'')
            {
                i++;
                while (i < s.Length && !(s[i] == '\'' && (i + 1 >= s.Length || s[i + 1] != '\''))) i += s[i] == '\'' ? 2 : 1;
                i++;
                list.Add(new Token(Kind.Text, s[start..Math.Min(i, s.Length)]));
            }
            else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                i++;
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                list.Add(new Token(c == '@' ? Kind.Param : Kind.Word, s[start..i]));
            }
            else if (char.IsDigit(c)) { while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++; list.Add(new Token(Kind.Number, s[start..i])); }
            else
            {
                string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                i += two is "<=" or ">=" or "<>" or "!=" or "||" ? 2 : 1;
                list.Add(new Token(Kind.Symbol, s[start..i]));
            }
        }
        return list;
    }

    private static int Next(List<Token> t, int i, int end)
    {
        while (i < end && t[i].Kind == Kind.Space) i++;
        return i;
    }

    private static int Matching(List<Token> t, int open, int end)
    {
        int depth = 0;
        for (int i = open; i < end; i++)
        {
            if (t[i].Value == "(") depth++;
            else if (t[i].Value == ")" && --depth == 0) return i;
        }
        throw new InvalidOperationException("unbalanced parentheses");
    }

    /// <summary>Translates tokens [start, end) as one scope (a statement or a parenthesised group).</summary>
    private static List<Piece> Scope(List<Token> t, int start, int end, Dictionary<string, bool> stringParameters, bool create)
    {
        var pieces = new List<Piece>();
        string limit = null;
        for (int i = start; i < end; i++)
        {
            Token tok = t[i];
            string lower = tok.Value.ToLowerInvariant();
            if (tok.Kind == Kind.Space) { pieces.Add(new Piece(tok.Value, false, true)); continue; }
            if (tok.Value == "(")
            {
                int close = Matching(t, i, end);
                var inner = Scope(t, i + 1, close, stringParameters, create);
                pieces.Add(new Piece("(" + Join(inner) + ")", IsString(inner)));
                i = close;
                continue;
            }
            if (tok.Value == ";")
            {
                Finish(pieces, ref limit);
                pieces.Add(new Piece(";", false));
                continue;
            }
            if (tok.Value == "+") { pieces.Add(new Piece("+", false, IsPlus: true)); continue; }
            if (tok.Kind == Kind.Word && lower == "select")
            {
                pieces.Add(new Piece(tok.Value, false));
                int j = Next(t, i + 1, end);
                if (j < end && t[j].Value.Equals("top", StringComparison.OrdinalIgnoreCase))
                {
                    int k = Next(t, j + 1, end);
                    if (t[k].Value == "(") { limit = t[Next(t, k + 1, end)].Value; k = Matching(t, k, end); }
                    else limit = t[k].Value;
                    i = k;
                }
                continue;
            }
            // Text and uniqueidentifier columns get COLLATE NOCASE only in statements that start
            // with CREATE. SQLite's NOCASE folds only ASCII letters, while a case-insensitive SQL
            // Server collation folds other letters too.
            if (tok.Kind == Kind.Word && create && lower is "uniqueidentifier" or "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text")
            {
                int size = Next(t, i + 1, end);
                if (size < end && t[size].Value == "(") i = Matching(t, size, end);
                pieces.Add(new Piece(tok.Value + " COLLATE NOCASE", false));
                continue;
            }
            if (tok.Kind == Kind.Word && lower is "getdate" or "isnull" or "convert" or "dateadd" or "datediff")
            {
                int open = Next(t, i + 1, end);
                if (open < end && t[open].Value == "(")
                {
                    int close = Matching(t, open, end);
                    var args = new List<List<Piece>>();
                    var raw = new List<string>();
                    int argStart = open + 1, depth = 0;
                    for (int k = open + 1; k <= close; k++)
                    {
                        if (t[k].Value == "(") depth++;
                        else if (t[k].Value == ")") depth--;
                        if ((t[k].Value == "," && depth == 0) || k == close)
                        {
                            if (k > argStart || k != close) { args.Add(Scope(t, argStart, k, stringParameters, create)); raw.Add(string.Concat(t.Skip(argStart).Take(k - argStart).Select(x => x.Value)).Trim().ToLowerInvariant()); }
                            argStart = k + 1;
                        }
                    }
                    pieces.Add(Function(lower, args.Select(Join).ToList(), raw, args.Select(IsString).ToList()));
                    i = close;
                    continue;
                }
            }
            bool isString = tok.Kind == Kind.Text || (tok.Kind == Kind.Param && stringParameters.TryGetValue(tok.Value, out bool s) && s);
            pieces.Add(new Piece(tok.Value, isString));
        }
        Finish(pieces, ref limit);
        return pieces;
    }

    /// <summary>Turns + between strings into ||, and puts a pending TOP n at the end of its select.</summary>
    private static void Finish(List<Piece> pieces, ref string limit)
    {
        int from = pieces.FindLastIndex(p => p.Text == ";") + 1;
        for (int i = from; i < pieces.Count; i++)
        {
            if (!pieces[i].IsPlus) continue;
            Piece prev = pieces.Take(i).LastOrDefault(p => !p.IsSpace);
            Piece next = pieces.Skip(i + 1).FirstOrDefault(p => !p.IsSpace);
            // + becomes || only beside a string literal, a text parameter or a group already
            // joined with ||. A + between two text columns therefore stays +, which SQLite
            // evaluates as numeric addition.
            if ((prev?.IsString ?? false) || (next?.IsString ?? false))
                pieces[i] = new Piece("||", true);
        }
        if (limit != null) { pieces.Add(new Piece(" limit " + limit, false)); limit = null; }
    }

    private static bool IsString(List<Piece> pieces)
    {
        var solid = pieces.Where(p => !p.IsSpace).ToList();
        return solid.Any(p => p.Text == "||") || (solid.Count == 1 && solid[0].IsString);
    }

    private static string Join(List<Piece> pieces) => string.Concat(pieces.Select(p => p.Text));

    private static Piece Function(string name, List<string> a, List<string> raw, List<bool> isString)
    {
        switch (name)
        {
            case "getdate":
                return new Piece(Now, false);
            case "isnull":
                return new Piece($"ifnull({a[0]},{a[1]})", isString[0] || isString[1]);
            case "convert":
            {
                string type = raw[0];
                if (type.StartsWith("date") || type.StartsWith("smalldatetime"))
                    return new Piece($"strftime('%Y-%m-%d %H:%M:%f',{a[1]})", false);
                if (type.Contains("char"))
                {
                    string style = a.Count > 2 ? a[2].Trim() : null;
                    string format = style switch
                    {
                        null => null,
                        "23" => "%Y-%m-%d",
                        "108" => "%H:%M:%S",
                        "112" => "%Y%m%d",
                        "120" => "%Y-%m-%d %H:%M:%S",
                        _ => throw new NotSupportedException("CONVERT style " + style)
                    };
                    return new Piece(format == null ? $"cast({a[1]} as text)" : $"strftime('{format}',{a[1]})", true);
                }
                if (type.Contains("int") || type == "bit") return new Piece($"cast({a[1]} as integer)", false);
                return new Piece($"cast({a[1]} as real)", false);
            }
            // Quarter, millisecond and any other unit outside this list throw
            // NotSupportedException.
            case "dateadd":
            {
                (string unit, int factor) = raw[0] switch
                {
                    "day" or "dd" or "d" => ("days", 1),
                    "week" or "wk" or "ww" => ("days", 7),
                    "hour" or "hh" => ("hours", 1),
                    "minute" or "mi" or "n" => ("minutes", 1),
                    "second" or "ss" or "s" => ("seconds", 1),
                    "month" or "mm" or "m" => ("months", 1),
                    "year" or "yy" or "yyyy" => ("years", 1),
                    _ => throw new NotSupportedException("DATEADD " + raw[0])
                };
                return new Piece($"strftime('%Y-%m-%d %H:%M:%f',{a[2]},(({a[1]})*{factor})||' {unit}')", false);
            }
            case "datediff":
            {
                // Only day, hour, minute and second are accepted. Month, year and other units
                // throw NotSupportedException.
                int seconds = raw[0] switch
                {
                    "day" or "dd" or "d" => 0,
                    "hour" or "hh" => 3600,
                    "minute" or "mi" or "n" => 60,
                    "second" or "ss" or "s" => 1,
                    _ => throw new NotSupportedException("DATEDIFF " + raw[0])
                };
                return new Piece(seconds == 0
                    ? $"cast(julianday(date({a[2]}))-julianday(date({a[1]})) as integer)"
                    : $"(cast(strftime('%s',{a[2]}) as integer)/{seconds}-cast(strftime('%s',{a[1]}) as integer)/{seconds})", false);
            }
        }
        throw new NotSupportedException(name);
    }
}
