// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// This file: a small SQL rewriter. It changes only the Oracle forms PostgreSQL cannot parse:
// bare SYSDATE, seq.NEXTVAL/CURRVAL, ROWNUM, LISTAGG ... WITHIN GROUP, MINUS, (+) outer joins,
// CONNECT BY (single source), PIVOT, subqueries in FROM without an alias, and anonymous PL/SQL blocks;
// also a number run into a keyword ("=1and"), an operator with a space inside ("< ="), stray \r\n escapes in the text, SELECT DISTINCT ordered
// by an expression of its columns, a selected column named bare inside an ORDER BY call, MAX/MIN of outer columns only, nested aggregates (SUM(MAX(x)) ... GROUP BY), and two-argument NVL
// as COALESCE (orafce's NVL(anyelement, anyelement) refuses a DATE column with SYSDATE), its number literal
// quoted so that it takes the first argument's type, as Oracle converts NVL(varchar_col, 0).
// Also '' as NULL where it is a whole value of INSERT ... VALUES, follows a comparison ("=", "<>", "<=" ...), is a bound of
// BETWEEN or is NVL's second argument, and DELETE without FROM; an expression of the outer select list without an alias
// gets Oracle's name for it.
// Whatever it cannot rewrite safely it leaves as it is.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Oracle.ManagedDataAccess.Client
{
    internal enum TK { Word, QIdent, Str, Num, Param, Sym, WS, Comment }

    internal sealed class N
    {
        public TK K;
        public string T;
        public List<N> Kids; // set for a parenthesised group "( Kids )"
        public N(TK k, string t) { K = k; T = t; }
        public static N Group(List<N> kids) { return new N(TK.Sym, "(") { Kids = kids }; }
        public bool IsGroup { get { return Kids != null; } }
        public bool Sig { get { return K != TK.WS && K != TK.Comment; } }
        public bool Is(string w) { return Kids == null && (K == TK.Word || K == TK.Sym) && string.Equals(T, w, StringComparison.OrdinalIgnoreCase); }
    }

    internal static class SqlRewriter
    {
        static readonly ConcurrentDictionary<string, string> Cache = new ConcurrentDictionary<string, string>();

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrWhiteSpace(sql)) return sql;
            string done;
            if (Cache.TryGetValue(sql, out done)) return done;
            try { done = RewriteCore(sql); }
            catch { done = sql; } // a form this rewriter does not know goes to the server unchanged
            if (Cache.Count > 5000) Cache.Clear();
            Cache[sql] = done;
            return done;
        }

        static string RewriteCore(string sql)
        {
            var root = Tree(Tokenize(sql));
            if (root == null) return sql;
            var names = ExpressionNames(root);
            LimitAsName(root);
            int counter = 0;
            Level(root, ref counter);
            EmptyStringsAsNull(root);
            DeleteFrom(root);
            ConcatFirstAsText(root);
            UpdateSetAlias(root);
            MonthNameForMm(root);
            EqualsEmptyAsNull(root);
            DuplicateJoinAlias(root, CteColumns(root, new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase)));
            OuterArgAggregate(root);
            PrimaryAsName(root);
            NameExpressions(root, names);
            string text = Render(root);
            var first = root.FirstOrDefault(n => n.Sig);
            if (first != null && (first.Is("BEGIN") || first.Is("DECLARE")))
                text = "DO $orastub$ " + text.Trim().TrimEnd('/').Trim() + " $orastub$";
            return text;
        }

        // Oracle takes one alias twice among the ANSI joins of a FROM clause, each ON naming the table joined last under
        // that alias ("LEFT JOIN GLAS_SUB_PRODUCT_SETUP_T a ... LEFT JOIN GEN_PARAM_SETUPHD_T a ON ..."); PostgreSQL
        // refuses it ("table name a specified more than once"). The later table gets its own alias, and the names after
        // it up to the end of the FROM clause follow (BulkPosService.GetBulkPOSDetail, ILDigitalConsultFormMail). Outside
        // the FROM clause Oracle reads "alias.col" from whichever of those tables has the column: there it is read by
        // name from the joined rows of all of them.
        static void DuplicateJoinAlias(List<N> seq, Dictionary<string, HashSet<string>> ctes)
        {
            foreach (var n in seq) if (n.IsGroup) DuplicateJoinAlias(n.Kids, ctes);
            for (int f = 0; f < seq.Count; f++)
            {
                if (!seq[f].Is("FROM")) continue;
                int end = f + 1;
                while (end < seq.Count && !(seq[end].Is("WHERE") || seq[end].Is("GROUP") || seq[end].Is("ORDER") || seq[end].Is("HAVING")
                    || seq[end].Is("UNION") || seq[end].Is("MINUS") || seq[end].Is("INTERSECT") || seq[end].Is("CONNECT") || seq[end].Is("START"))) end++;
                var seen = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                var names = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                var known = new List<Tuple<string, string, HashSet<string>>>();
                for (int i = f; i < end; i++)
                {
                    if (!(seq[i].Is("FROM") || seq[i].Is("JOIN") || seq[i].Is(","))) continue;
                    int t = NextSig(seq, i);
                    if (t < 0 || t >= end) continue;
                    int a = NextSig(seq, t);
                    while (a >= 0 && a < end && seq[a].Is(".")) { a = NextSig(seq, NextSig(seq, a)); } // schema.table
                    if (a >= 0 && a < end && seq[a].Is("AS")) a = NextSig(seq, a);
                    if (a < 0 || a >= end || seq[a].K != TK.Word || seq[a].IsGroup || Keywords.Contains(seq[a].T)) continue;
                    string alias = seq[a].T;
                    int count;
                    if (!seen.TryGetValue(alias, out count)) { seen[alias] = 1; continue; }
                    seen[alias] = count + 1;
                    string renamed = alias + "_orastub" + count;
                    seq[a].T = renamed;
                    HashSet<string> cols;
                    ctes.TryGetValue(seq[t].T, out cols);
                    RenameAliasRefs(seq, a + 1, end, alias, renamed, cols);
                    if (cols != null) { known.Add(Tuple.Create(alias, renamed, cols)); continue; }
                    if (!names.ContainsKey(alias)) names[alias] = new List<string> { alias };
                    names[alias].Add(renamed);
                }
                // Only within this query block: a UNION's other branches have their own FROM.
                int blockStart = f, blockEnd = end;
                while (blockStart > 0 && !IsSetOperator(seq[blockStart - 1])) blockStart--;
                while (blockEnd < seq.Count && !IsSetOperator(seq[blockEnd])) blockEnd++;
                // a later WITH query under the alias: its columns are read from it outside the FROM too, the rest from the earlier table
                foreach (var k in known)
                {
                    RenameAliasRefs(seq, blockStart, f, k.Item1, k.Item2, k.Item3, true);
                    RenameAliasRefs(seq, end, blockEnd, k.Item1, k.Item2, k.Item3, true);
                }
                foreach (var kv in names)
                {
                    // alias.* is the row even where a table in reach has a column of the alias's name (IL_DOC_HEADER_T.B)
                    string rows = "(" + string.Join(" || ", kv.Value.Select(x => "coalesce(to_jsonb(" + x + ".*), '{}'::jsonb)")) + ")";
                    blockEnd -= ColumnByName(seq, end, blockEnd, kv.Key, rows);
                    int gone = ColumnByName(seq, blockStart, f, kv.Key, rows);
                    f -= gone; end -= gone; blockEnd -= gone;
                }
                f = end - 1;
            }
        }

        static bool IsSetOperator(N n)
        {
            return n.Is("UNION") || n.Is("MINUS") || n.Is("INTERSECT");
        }

        static int ColumnByName(List<N> seq, int from, int to, string alias, string rows)
        {
            int removed = 0;
            for (int j = from; j < to && j < seq.Count; j++)
            {
                // a subquery (or WITH query) that names a table of its own with this alias reads that table
                if (seq[j].IsGroup) { if (!DefinesAlias(seq[j].Kids, alias)) ColumnByName(seq[j].Kids, 0, seq[j].Kids.Count, alias, rows); continue; }
                int d = NextSig(seq, j), c = d < 0 ? -1 : NextSig(seq, d);
                if (seq[j].K != TK.Word || !string.Equals(seq[j].T, alias, StringComparison.OrdinalIgnoreCase) || d < 0 || !seq[d].Is(".")
                    || c < 0 || seq[c].K != TK.Word) continue;
                seq[j].T = "(" + rows + " ->> '" + seq[c].T.ToLowerInvariant() + "')";
                seq.RemoveRange(j + 1, c - j);
                to -= c - j; removed += c - j;
            }
            return removed;
        }

        static bool DefinesAlias(List<N> seq, string alias)
        {
            for (int i = 0; i < seq.Count; i++)
            {
                if (!(seq[i].Is("FROM") || seq[i].Is("JOIN") || seq[i].Is(","))) continue;
                int t = NextSig(seq, i), a = t < 0 ? -1 : NextSig(seq, t);
                if (a >= 0 && seq[a].Is("AS")) a = NextSig(seq, a);
                if (a >= 0 && seq[a].K == TK.Word && !seq[a].IsGroup && string.Equals(seq[a].T, alias, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        // cols: the columns of the later table when it is a WITH query of the statement; a name it lacks is read from the
        // earlier table under the alias, as Oracle resolves it ("INNER JOIN BASIC_BENEFIT b ... ON (b.ORG_ID = c.ORG_ID)")
        static void RenameAliasRefs(List<N> seq, int from, int to, string alias, string renamed, HashSet<string> cols, bool outside = false)
        {
            for (int j = from; j < to && j < seq.Count; j++)
            {
                // outside the FROM, a subquery that names a table of its own with this alias reads that table
                if (seq[j].IsGroup) { if (!outside || !DefinesAlias(seq[j].Kids, alias)) RenameAliasRefs(seq[j].Kids, 0, seq[j].Kids.Count, alias, renamed, cols, outside); continue; }
                int d = NextSig(seq, j), c = d < 0 ? -1 : NextSig(seq, d);
                if (seq[j].K == TK.Word && string.Equals(seq[j].T, alias, StringComparison.OrdinalIgnoreCase) && d >= 0 && seq[d].Is(".")
                    && (cols == null || (c >= 0 && cols.Contains(seq[c].T))))
                    seq[j].T = renamed;
            }
        }

        // the columns of each WITH query whose select list names them all ("WITH name AS (SELECT x, y AS z FROM ...)")
        static Dictionary<string, HashSet<string>> CteColumns(List<N> seq, Dictionary<string, HashSet<string>> found)
        {
            foreach (var n in seq) if (n.IsGroup) CteColumns(n.Kids, found);
            for (int i = 0; i < seq.Count; i++)
            {
                if (!seq[i].Is("WITH") && !seq[i].Is(",")) continue;
                int name = NextSig(seq, i), asWord = name < 0 ? -1 : NextSig(seq, name), g = asWord < 0 ? -1 : NextSig(seq, asWord);
                if (name < 0 || seq[name].K != TK.Word || asWord < 0 || !seq[asWord].Is("AS") || g < 0 || !seq[g].IsGroup) continue;
                var kids = seq[g].Kids;
                int s = NextSig(kids, -1), from = kids.FindIndex(k => k.Is("FROM"));
                if (s < 0 || !kids[s].Is("SELECT") || from < s) continue;
                var items = SplitComma(kids.GetRange(s + 1, from - s - 1)).Select(x => x.Where(k => k.Sig).ToList()).ToList();
                if (items.Any(x => x.Count == 0 || x[x.Count - 1].K != TK.Word || x[x.Count - 1].IsGroup)) continue;
                found[seq[name].T] = new HashSet<string>(items.Select(x => x[x.Count - 1].T), StringComparer.OrdinalIgnoreCase);
            }
            return found;
        }

        // Oracle reads '' as NULL in a comparison too: "x = ''" is never true there, and PostgreSQL refuses '' for a
        // number column ("invalid input syntax for type numeric"); "= ''" becomes "= NULL" (ClaimService.CustomQueryAttachments),
        // and so do "<> ''" and "!= ''" (ProposalReportGBA's "b.PERCENTAGE <> ''"), the other comparisons and both bounds of
        // BETWEEN (a report's empty date range: "trunc(a.GDH_COMM_DATE) between '' AND ''" selects nothing there).
        static readonly string[] Comparisons = { "=", "<>", "!=", "<", ">", "<=", ">=" };

        static void EqualsEmptyAsNull(List<N> seq)
        {
            foreach (var n in seq) if (n.IsGroup) EqualsEmptyAsNull(n.Kids);
            bool between = false;
            for (int i = 0; i < seq.Count; i++)
            {
                bool bound = seq[i].Is("BETWEEN") || (between && seq[i].Is("AND"));
                if (seq[i].Is("BETWEEN")) between = true; else if (seq[i].Is("AND")) between = false;
                if (!bound && !Comparisons.Any(seq[i].Is)) continue;
                int v = NextSig(seq, i);
                if (v >= 0 && seq[v].K == TK.Str && seq[v].T == "''")
                {
                    seq[v].K = TK.Word; seq[v].T = "NULL";
                    // a word run onto the quote ("=''AND") must not run onto NULL
                    if (v + 1 < seq.Count && seq[v + 1].K == TK.Word) seq.Insert(v + 1, Sp());
                }
            }
        }

        // Oracle's TO_DATE takes a month name where the format says MM ("01-Dec-2026" for 'dd/mm/yyyy'); PostgreSQL's
        // does not. A bound or literal value read with a day-month format goes through ora_dmy_text (db/schema/001_compat_claims.sql),
        // which puts the month's number for its name (ClaimRegistrationService.GetInsuredMaxEndorsementNo,
        // UnitReportService.ClosingUnit).
        static void MonthNameForMm(List<N> seq)
        {
            foreach (var n in seq) if (n.IsGroup) MonthNameForMm(n.Kids);
            for (int i = 0; i < seq.Count; i++)
            {
                if (!seq[i].Is("TO_DATE")) continue;
                int g = NextSig(seq, i);
                if (g < 0 || !seq[g].IsGroup) continue;
                var args = SplitComma(seq[g].Kids);
                if (args.Count != 2) continue;
                var v = Trim(args[0]); var f = Trim(args[1]);
                if (v.Count != 1 || (v[0].K != TK.Param && v[0].K != TK.Str) || f.Count != 1 || f[0].K != TK.Str) continue;
                string fmt = f[0].T.Trim('\'').ToLowerInvariant();
                if (!(fmt.StartsWith("dd/mm/") || fmt.StartsWith("dd-mm-"))) continue;
                var call = N.Group(new List<N> { new N(v[0].K, v[0].T) });
                int at = seq[g].Kids.IndexOf(v[0]);
                seq[g].Kids[at] = new N(TK.Word, "ora_dmy_text");
                seq[g].Kids.Insert(at + 1, call);
            }
        }

        // PRIMARY is no reserved word in Oracle (only PRIMARY KEY is read as one), so a column or alias may be named so
        // (CommissionReport: PIVOT ... FOR COMMISION_TYPE IN ('C' Primary, ...), then NVL(pRIMARY,0) pRIMARY); PostgreSQL
        // reserves it: outside PRIMARY KEY it goes quoted, in lower case as PostgreSQL folds the unquoted name.
        static void PrimaryAsName(List<N> seq)
        {
            for (int i = 0; i < seq.Count; i++)
            {
                if (seq[i].IsGroup) { PrimaryAsName(seq[i].Kids); continue; }
                if (seq[i].K != TK.Word || !seq[i].Is("PRIMARY")) continue;
                int k = NextSig(seq, i);
                if (k >= 0 && seq[k].Is("KEY")) continue;
                seq[i].T = "\"primary\"";
            }
        }

        // LIMIT is no keyword in Oracle, so the project's SQL holds it only as a name (the service provider upload writes a
        // column LIMIT); PostgreSQL reserves it: it goes quoted, in lower case, before the rewrites that add a LIMIT clause.
        static void LimitAsName(List<N> seq)
        {
            foreach (var n in seq)
            {
                if (n.IsGroup) LimitAsName(n.Kids);
                else if (n.K == TK.Word && n.Is("LIMIT")) n.T = "\"limit\"";
            }
        }

        // Oracle names a selected expression without an alias by its text, in upper case and without blanks
        // (ClaimsInvestigationRegisterRe reads "REGEXP_REPLACE(SP_DESC,'amp;','')"); PostgreSQL by its function or "?column?".
        // Each such item of the outer select list gets that name, taken from the SQL as written, as its alias.
        static List<string> ExpressionNames(List<N> root)
        {
            var items = SelectItems(root);
            return items == null ? null : items.Select(x => Unaliased(x) ? Key(x.Where(n => n.Sig).ToList()) : null).ToList();
        }

        static void NameExpressions(List<N> root, List<string> names)
        {
            var items = SelectItems(root);
            if (names == null || items == null || items.Count != names.Count) return;
            for (int k = items.Count - 1; k >= 0; k--)
            {
                if (names[k] == null || !Unaliased(items[k])) continue;
                int at = root.IndexOf(items[k].Last(n => n.Sig)) + 1;
                root.InsertRange(at, new[] { Sp(), W("AS"), Sp(), new N(TK.QIdent, "\"" + names[k].Replace("\"", "\"\"") + "\"") });
            }
        }

        // the items of the outer select list (its first branch), without DISTINCT
        static List<List<N>> SelectItems(List<N> root)
        {
            int f = NextSig(root, -1);
            if (f < 0 || !(root[f].Is("SELECT") || root[f].Is("WITH"))) return null;
            int s = root.FindIndex(n => n.Is("SELECT")), end = Find(root).From, d = NextSig(root, s);
            if (s < 0 || end < s) return null;
            if (d >= 0 && (root[d].Is("DISTINCT") || root[d].Is("UNIQUE") || root[d].Is("ALL"))) s = d;
            return SplitComma(root.GetRange(s + 1, end - s - 1));
        }

        // neither a column (a, t.a, with or without an alias) nor *, t.*, nor an expression followed by its alias
        static bool Unaliased(List<N> item)
        {
            var sig = item.Where(n => n.Sig).ToList();
            if (sig.Count == 0 || sig[sig.Count - 1].Is("*")) return false;
            if (sig.All(n => !n.IsGroup && (n.K == TK.Word || n.K == TK.QIdent || n.Is("."))) && !sig.Any(n => n.Is("CASE"))) return false;
            var last = sig[sig.Count - 1];
            if (last.IsGroup || (last.K != TK.Word && last.K != TK.QIdent) || last.Is("END")) return true;
            return sig[sig.Count - 2].K == TK.Sym && !sig[sig.Count - 2].IsGroup; // "a + b": b is an operand, not an alias
        }

        // Oracle takes UPDATE t a SET a.col = ...; PostgreSQL names no alias on a SET target ("column a of relation
        // ... does not exist"): the alias is dropped before each target column (ClaimUtilityService.UpdateIssueCount).
        static void UpdateSetAlias(List<N> root)
        {
            int f = NextSig(root, -1);
            if (f < 0 || !root[f].Is("UPDATE")) return;
            int t = NextSig(root, f), a = t < 0 ? -1 : NextSig(root, t);
            if (a < 0 || root[a].K != TK.Word || root[a].IsGroup || root[a].Is("SET")) return;
            string alias = root[a].T;
            bool target = false;
            for (int j = a + 1; j < root.Count; j++)
            {
                if (!root[j].Sig) continue;
                if (root[j].Is("WHERE")) return;
                if (root[j].Is("SET") || root[j].Is(",")) { target = true; continue; }
                int d = NextSig(root, j);
                if (target && root[j].K == TK.Word && !root[j].IsGroup && string.Equals(root[j].T, alias, StringComparison.OrdinalIgnoreCase)
                    && d >= 0 && root[d].Is("."))
                    root.RemoveRange(j, d - j + 1);
                target = false;
            }
        }

        // Oracle reads '' as NULL: a value that is only '' in INSERT ... VALUES (...) becomes NULL (PostgreSQL refuses
        // '' for a number column, and keeps '' apart from NULL elsewhere). UPDATE ... SET col = '' is an "= ''",
        // which EqualsEmptyAsNull turns into NULL.
        static void EmptyStringsAsNull(List<N> root)
        {
            int f = NextSig(root, -1);
            if (f < 0 || !root[f].Is("INSERT")) return;
            for (int j = f; j < root.Count; j++)
            {
                if (!root[j].Is("VALUES")) continue;
                int g = NextSig(root, j);
                if (g < 0 || !root[g].IsGroup) return;
                foreach (var item in SplitComma(root[g].Kids))
                {
                    var t = Trim(item);
                    if (t.Count == 1 && t[0].K == TK.Str && t[0].T == "''") { t[0].K = TK.Word; t[0].T = "NULL"; }
                }
                return;
            }
        }

        // Oracle's || joins numbers as text; PostgreSQL finds no single operator for two numbers
        // (DBSyntax.Concat("MENU_ID", "APPLICATION_ID", "ROLE_ID") gives "operator is not unique: numeric || numeric").
        // A column name that starts a || chain is read as text (col::text), as Oracle does; the rest then joins text.
        static void ConcatFirstAsText(List<N> seq)
        {
            foreach (var n in seq) if (n.IsGroup) ConcatFirstAsText(n.Kids);
            for (int i = 0; i < seq.Count; i++)
            {
                if (seq[i].K != TK.Word || seq[i].IsGroup) continue;
                int p = PrevSig(seq, i);
                if (p >= 0 && (seq[p].Is(".") || seq[p].Is("||") || seq[p].Is("::") || "+-*/%".Contains(seq[p].T) && seq[p].K == TK.Sym)) continue; // a + col || x: the sum is the operand
                int end = i, j = NextSig(seq, i);
                while (j >= 0 && seq[j].Is("."))
                {
                    int w = NextSig(seq, j);
                    if (w < 0 || seq[w].K != TK.Word || seq[w].IsGroup) break;
                    end = w; j = NextSig(seq, w);
                }
                if (j < 0 || !seq[j].Is("||")) continue;
                seq.Insert(end + 1, new N(TK.Sym, "::"));
                seq.Insert(end + 2, W("text"));
                i = end + 2;
            }
        }

        // Oracle's DELETE table WHERE ... (FROM left out) -> DELETE FROM table WHERE ...
        static void DeleteFrom(List<N> root)
        {
            int f = NextSig(root, -1);
            if (f < 0 || !root[f].Is("DELETE")) return;
            int t = NextSig(root, f);
            if (t < 0 || root[t].K != TK.Word || root[t].Is("FROM")) return;
            root.Insert(t, Sp());
            root.Insert(t, W("FROM"));
        }

        // ---------------------------------------------------------------- tokens and tree

        public static List<N> Tokenize(string s)
        {
            var list = new List<N>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; list.Add(new N(TK.WS, s.Substring(st, i - st))); }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; list.Add(new N(TK.Comment, s.Substring(st, i - st))); }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; list.Add(new N(TK.Comment, s.Substring(st, i - st))); }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < n) { if (s[i] == c) { if (i + 1 < n && s[i + 1] == c) { i += 2; continue; } i++; break; } i++; }
                    list.Add(new N(c == '\'' ? TK.Str : TK.QIdent, s.Substring(st, i - st)));
                }
                else if (c == '$' && i + 1 < n && (s[i + 1] == '$' || char.IsLetter(s[i + 1])))
                {
                    // dollar quoting (only in text this stand-in made itself, or PostgreSQL-only SQL)
                    int e = s.IndexOf('$', i + 1);
                    string tag = e < 0 ? null : s.Substring(i, e - i + 1);
                    int close = tag == null ? -1 : s.IndexOf(tag, e + 1, StringComparison.Ordinal);
                    i = close < 0 ? n : close + tag.Length;
                    list.Add(new N(TK.Str, s.Substring(st, i - st)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    list.Add(new N(TK.Num, s.Substring(st, i - st)));
                    // Oracle reads "1and" as 1 AND; PostgreSQL 15 calls it trailing junk
                    if (i < n && (char.IsLetter(s[i]) || s[i] == '_')) list.Add(new N(TK.WS, " "));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    list.Add(new N(TK.Word, s.Substring(st, i - st)));
                }
                else if (c == ':' && i + 1 < n && (char.IsLetterOrDigit(s[i + 1]) || s[i + 1] == '_'))
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    list.Add(new N(TK.Param, s.Substring(st, i - st)));
                }
                else if (c == '\\' && i + 1 < n && (s[i + 1] == 'r' || s[i + 1] == 'n' || s[i + 1] == 't') && (i + 2 >= n || !(char.IsLetterOrDigit(s[i + 2]) || s[i + 2] == '_')))
                {
                    // a C# escape written into a verbatim string reaches the SQL as the two characters \n
                    i += 2;
                    list.Add(new N(TK.WS, " "));
                }
                else
                {
                    string two = i + 1 < n ? s.Substring(i, 2) : null;
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "=>" || two == "::" || two == ":=" || two == "^=") i += 2; else i++;
                    // Oracle reads "< =" (a space inside the operator) as <=, and so "> =" and "! ="
                    int eq = i;
                    while ((c == '<' || c == '>' || c == '!') && i == st + 1 && eq < n && char.IsWhiteSpace(s[eq])) eq++;
                    if (eq > i && eq < n && s[eq] == '=' && (eq + 1 >= n || (s[eq + 1] != '=' && s[eq + 1] != '>'))) { list.Add(new N(TK.Sym, c + "=")); i = eq + 1; continue; }
                    list.Add(new N(TK.Sym, s.Substring(st, i - st)));
                }
            }
            return list;
        }

        static List<N> Tree(List<N> flat)
        {
            var stack = new Stack<List<N>>();
            var cur = new List<N>();
            foreach (var t in flat)
            {
                if (t.K == TK.Sym && t.T == "(") { stack.Push(cur); cur = new List<N>(); }
                else if (t.K == TK.Sym && t.T == ")")
                {
                    if (stack.Count == 0) return null;
                    var g = N.Group(cur); cur = stack.Pop(); cur.Add(g);
                }
                else cur.Add(t);
            }
            return stack.Count == 0 ? cur : null;
        }

        public static string Render(IEnumerable<N> seq)
        {
            var sb = new StringBuilder();
            Render(seq, sb);
            return sb.ToString();
        }

        static void Render(IEnumerable<N> seq, StringBuilder sb)
        {
            foreach (var n in seq)
            {
                if (n.IsGroup) { sb.Append('('); Render(n.Kids, sb); sb.Append(')'); }
                else sb.Append(n.T);
            }
        }

        static List<N> Parse(string text) { return Tree(Tokenize(text)); }
        static N W(string t) { return new N(TK.Word, t); }
        static N Sp() { return new N(TK.WS, " "); }

        static int NextSig(List<N> s, int i) { for (int j = i + 1; j < s.Count; j++) if (s[j].Sig) return j; return -1; }
        static int PrevSig(List<N> s, int i) { for (int j = i - 1; j >= 0; j--) if (s[j].Sig) return j; return -1; }
        static List<N> Trim(List<N> s)
        {
            int a = 0, b = s.Count;
            while (a < b && !s[a].Sig) a++;
            while (b > a && !s[b - 1].Sig) b--;
            return s.GetRange(a, b - a);
        }

        // ---------------------------------------------------------------- levels

        static void Level(List<N> seq, ref int counter)
        {
            foreach (var n in seq) if (n.IsGroup) Level(n.Kids, ref counter);
            QueryLevel(seq, ref counter);
            Tokens(seq);
        }

        static readonly HashSet<string> SetOps = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "UNION", "INTERSECT", "EXCEPT", "MINUS" };

        static void QueryLevel(List<N> seq, ref int counter)
        {
            int start = -1;
            int f = NextSig(seq, -1);
            if (f < 0) return;
            if (seq[f].Is("WITH"))
            {
                // skip the named subqueries: WITH a AS (...), b AS (...) SELECT ...
                for (int j = f; j < seq.Count; j++)
                    if (seq[j].Is("SELECT")) { int p = PrevSig(seq, j); if (p >= 0 && (seq[p].IsGroup)) { start = j; break; } }
            }
            else if (seq[f].Is("SELECT")) start = f;
            else if (seq[f].Is("INSERT"))
            {
                for (int j = f; j < seq.Count; j++) if (seq[j].Is("SELECT")) { start = j; break; }
            }
            if (start < 0) return;

            // split into set-operation branches
            var bounds = new List<int> { start };
            for (int j = start; j < seq.Count; j++)
                if (seq[j].K == TK.Word && SetOps.Contains(seq[j].T)) bounds.Add(j);
            bool inSetOp = bounds.Count > 1;
            var pieces = new List<List<N>>();
            for (int b = 0; b < bounds.Count; b++)
            {
                int from = bounds[b], to = b + 1 < bounds.Count ? bounds[b + 1] : seq.Count;
                pieces.Add(seq.GetRange(from, to - from));
            }
            var rebuilt = new List<N>();
            foreach (var piece in pieces)
            {
                // a piece after the first starts with its set operator (and ALL / DISTINCT)
                int sel = -1;
                for (int j = 0; j < piece.Count; j++) { if (piece[j].Is("SELECT")) { sel = j; break; } if (piece[j].IsGroup) break; }
                if (sel < 0) { rebuilt.AddRange(piece); continue; }
                var head = piece.GetRange(0, sel);
                var branch = piece.GetRange(sel, piece.Count - sel);
                branch = Branch(branch, inSetOp, ref counter);
                rebuilt.AddRange(head);
                rebuilt.AddRange(branch);
            }
            seq.RemoveRange(start, seq.Count - start);
            seq.AddRange(rebuilt);
        }

        sealed class Clauses
        {
            public int From = -1, Where = -1, Start = -1, Connect = -1, Group = -1, Having = -1, Order = -1, Tail = -1;
            public List<int> All = new List<int>();
            public int EndOf(int kw, int count) { foreach (var k in All) if (k > kw) return k; return count; }
        }

        static Clauses Find(List<N> b)
        {
            var c = new Clauses();
            for (int i = 0; i < b.Count; i++)
            {
                var n = b[i];
                if (n.K != TK.Word || n.IsGroup) continue;
                int nx = NextSig(b, i);
                bool by = nx >= 0 && b[nx].Is("BY");
                if (n.Is("FROM") && c.From < 0) { c.From = i; c.All.Add(i); }
                else if (n.Is("WHERE") && c.Where < 0) { c.Where = i; c.All.Add(i); }
                else if (n.Is("START") && nx >= 0 && b[nx].Is("WITH") && c.Start < 0) { c.Start = i; c.All.Add(i); }
                else if (n.Is("CONNECT") && by && c.Connect < 0) { c.Connect = i; c.All.Add(i); }
                else if (n.Is("GROUP") && by && c.Group < 0) { c.Group = i; c.All.Add(i); }
                else if (n.Is("HAVING") && c.Having < 0) { c.Having = i; c.All.Add(i); }
                else if (n.Is("ORDER") && by && c.Order < 0) { c.Order = i; c.All.Add(i); }
                else if ((n.Is("OFFSET") || n.Is("FETCH") || n.Is("LIMIT") || (n.Is("FOR") && nx >= 0 && b[nx].Is("UPDATE"))) && c.Tail < 0) { c.Tail = i; c.All.Add(i); }
            }
            c.All.Sort();
            return c;
        }

        static List<N> Branch(List<N> b, bool inSetOp, ref int counter)
        {
            Pivot(b, ref counter);
            AddMissingAliases(b, ref counter);
            var limit = RownumLimit(b);
            OuterJoins(b);
            b = ConnectBy(b);
            if (!inSetOp) b = NestedAggregates(b, ref counter);
            if (!inSetOp) OrderByOutputColumn(b);
            if (!inSetOp) b = DistinctOrderBy(b, ref counter);
            if (limit != null)
            {
                int end = b.Count;
                while (end > 0 && !b[end - 1].Sig) end--;
                var tail = b.GetRange(end, b.Count - end);
                b.RemoveRange(end, b.Count - end);
                if (inSetOp)
                {
                    // in a UNION the limit stays with its own branch; a closing ORDER BY stays outside
                    int order = Find(b).Order;
                    var after = order < 0 ? new List<N>() : b.GetRange(order, b.Count - order);
                    if (order >= 0) b.RemoveRange(order, b.Count - order);
                    b.Add(Sp()); b.Add(W("LIMIT")); b.Add(Sp()); b.AddRange(limit);
                    b = new List<N> { N.Group(b) };
                    if (after.Count > 0) { b.Add(Sp()); b.AddRange(after); }
                }
                else { b.Add(Sp()); b.Add(W("LIMIT")); b.Add(Sp()); b.AddRange(limit); }
                b.AddRange(tail);
            }
            return b;
        }

        // FROM (subquery) PIVOT (agg(x) [alias], ... FOR col IN (v1 [AS] a1, ...)): the item becomes a derived
        // table grouped by the subquery's other columns, with agg(CASE WHEN col = v1 THEN x END) AS a1[_alias] ...
        static void Pivot(List<N> b, ref int counter)
        {
            var c = Find(b);
            if (c.From < 0) return;
            int end = c.EndOf(c.From, b.Count);
            for (int i = c.From + 1; i < end; i++)
            {
                if (!b[i].Is("PIVOT")) continue;
                int g = NextSig(b, i), src = PrevSig(b, i);
                if (g < 0 || !b[g].IsGroup || src < 0) return;
                if (!b[src].IsGroup) src = PrevSig(b, src); // (subquery) alias PIVOT
                if (src < 0 || !b[src].IsGroup) return;
                var sub = b[src].Kids;
                int s = NextSig(sub, -1), sf = Find(sub).From;
                if (s < 0 || !sub[s].Is("SELECT") || sf < 0) return;
                var names = new List<string>();
                foreach (var item in SplitComma(sub.GetRange(s + 1, sf - s - 1)))
                {
                    var sig = item.Where(n => n.Sig).ToList();
                    if (sig.Count == 0 || sig[sig.Count - 1].K != TK.Word || sig[sig.Count - 1].Is("END")) return;
                    names.Add(sig[sig.Count - 1].T);
                }
                var kids = b[g].Kids;
                int f = kids.FindIndex(n => n.Is("FOR"));
                int col = f < 0 ? -1 : NextSig(kids, f), inWord = col < 0 ? -1 : NextSig(kids, col), vals = inWord < 0 ? -1 : NextSig(kids, inWord);
                if (vals < 0 || !kids[inWord].Is("IN") || !kids[vals].IsGroup) return;
                string colName = Render(kids[col].IsGroup ? Trim(kids[col].Kids) : new List<N> { kids[col] }).Trim();
                var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { colName };
                var aggs = new List<string[]>(); // name, args, alias
                foreach (var item in SplitComma(kids.GetRange(0, f)))
                {
                    var sig = item.Where(n => n.Sig).ToList();
                    if (sig.Count < 2 || sig[0].K != TK.Word || !sig[1].IsGroup || sig.Count > 4) return;
                    Words(sig[1].Kids, used);
                    aggs.Add(new[] { sig[0].T, Render(sig[1].Kids), sig.Count > 2 ? "_" + sig[sig.Count - 1].T : "" });
                }
                var cols = new List<string>();
                foreach (var item in SplitComma(kids[vals].Kids))
                {
                    var sig = item.Where(n => n.Sig).ToList();
                    if (sig.Count == 0) return;
                    // a value without an alias names its columns itself, as Oracle does (IN (1, 16): "1_ALIAS", "16_ALIAS")
                    bool aliased = sig.Count >= 2 && sig[sig.Count - 1].K == TK.Word;
                    string v = aliased ? Render(Trim(item.GetRange(0, item.IndexOf(sig[sig.Count - (sig[sig.Count - 2].Is("AS") ? 2 : 1)])))) : Render(Trim(item));
                    foreach (var a in aggs) cols.Add(a[0] + "(CASE WHEN " + colName + " = " + v + " THEN " + a[1] + " END) AS "
                        + (aliased ? sig[sig.Count - 1].T + a[2] : "\"" + v.Trim().Trim('\'') + a[2] + "\""));
                }
                var keys = names.Where(n => !used.Contains(n)).ToList();
                string text = "(SELECT " + string.Join(", ", keys.Concat(cols)) + " FROM " + Render(new List<N> { b[src] }) + " orastub_pv" + (++counter)
                    + (keys.Count > 0 ? " GROUP BY " + string.Join(", ", keys) : "") + ")";
                int nx = NextSig(b, g);
                if (nx < 0 || b[nx].Is(",") || (b[nx].K == TK.Word && AfterFromItem.Contains(b[nx].T))) text += " orastub_pvt" + counter;
                b.RemoveRange(src, g - src + 1);
                b.InsertRange(src, Parse(text));
                return;
            }
        }

        static void Words(List<N> seq, HashSet<string> into)
        {
            for (int i = 0; i < seq.Count; i++)
                if (seq[i].IsGroup) Words(seq[i].Kids, into);
                else if (seq[i].K == TK.Word) into.Add(seq[i].T);
        }

        // subqueries in FROM need an alias in PostgreSQL 15
        static readonly HashSet<string> AfterFromItem = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTERSECT", "EXCEPT", "MINUS", "CONNECT", "START", "LEFT", "RIGHT", "INNER", "FULL", "CROSS", "JOIN", "NATURAL", "ON", "LIMIT", "OFFSET", "FETCH", "FOR", "WINDOW", "USING" };

        static void AddMissingAliases(List<N> b, ref int counter)
        {
            var c = Find(b);
            if (c.From < 0) return;
            int end = c.EndOf(c.From, b.Count);
            for (int i = c.From + 1; i < end; i++)
            {
                var g = b[i];
                if (!g.IsGroup) continue;
                int p = PrevSig(b, i);
                if (!(p == c.From || b[p].Is(",") || b[p].Is("JOIN"))) continue;
                int k = NextSig(g.Kids, -1);
                if (k < 0 || !(g.Kids[k].Is("SELECT") || g.Kids[k].Is("WITH") || g.Kids[k].IsGroup)) continue;
                int nx = NextSig(b, i);
                if (nx < 0 || b[nx].Is(",") || (b[nx].K == TK.Word && AfterFromItem.Contains(b[nx].T)))
                {
                    b.Insert(i + 1, W("orastub_sq" + (++counter)));
                    b.Insert(i + 1, Sp());
                    end += 2;
                }
            }
        }

        // split a condition on top-level AND; null when it has a top-level OR
        static List<List<N>> Conjuncts(List<N> cond)
        {
            var res = new List<List<N>>();
            var cur = new List<N>();
            int caseDepth = 0; bool between = false;
            foreach (var n in cond)
            {
                if (n.Is("CASE")) caseDepth++;
                else if (n.Is("END") && caseDepth > 0) caseDepth--;
                else if (caseDepth == 0 && n.Is("OR")) return null;
                else if (caseDepth == 0 && n.Is("BETWEEN")) between = true;
                else if (caseDepth == 0 && n.Is("AND"))
                {
                    if (between) between = false;
                    else { res.Add(Trim(cur)); cur = new List<N>(); continue; }
                }
                cur.Add(n);
            }
            res.Add(Trim(cur));
            return res;
        }

        static List<N> JoinAnd(List<List<N>> conds)
        {
            var r = new List<N>();
            for (int i = 0; i < conds.Count; i++)
            {
                if (i > 0) { r.Add(Sp()); r.Add(W("AND")); r.Add(Sp()); }
                r.AddRange(conds[i]);
            }
            return r;
        }

        static void ReplaceWhere(List<N> b, Clauses c, List<List<N>> conds)
        {
            int end = c.EndOf(c.Where, b.Count);
            var repl = new List<N>();
            if (conds.Count > 0) { repl.Add(W("WHERE")); repl.Add(Sp()); repl.AddRange(JoinAnd(conds)); repl.Add(Sp()); }
            b.RemoveRange(c.Where, end - c.Where);
            b.InsertRange(c.Where, repl);
        }

        // WHERE ... ROWNUM <= n / < n / = 1 at the top level of a query becomes LIMIT
        static List<N> RownumLimit(List<N> b)
        {
            var c = Find(b);
            if (c.Where < 0) return null;
            int end = c.EndOf(c.Where, b.Count);
            var conds = Conjuncts(b.GetRange(c.Where + 1, end - c.Where - 1));
            if (conds == null) return null;
            for (int i = 0; i < conds.Count; i++)
            {
                var sig = conds[i].Where(n => n.Sig).ToList();
                if (sig.Count < 3 || !sig[0].Is("ROWNUM")) continue;
                string op = sig[1].T;
                var rest = Trim(conds[i].Skip(conds[i].IndexOf(sig[1]) + 1).ToList());
                List<N> limit = null;
                if (op == "<=") limit = rest;
                else if (op == "<") limit = new List<N> { N.Group(rest), Sp(), new N(TK.Sym, "-"), Sp(), new N(TK.Num, "1") };
                else if (op == "=" && sig.Count == 3 && sig[2].K == TK.Num) limit = new List<N> { new N(TK.Num, sig[2].T == "1" ? "1" : "0") };
                else if (op == "=" && sig.Count == 3 && sig[2].K == TK.Param) limit = Parse("CASE WHEN " + sig[2].T + " = 1 THEN 1 ELSE 0 END");
                if (limit == null || sig[1].IsGroup) continue;
                conds.RemoveAt(i);
                ReplaceWhere(b, c, conds);
                return limit;
            }
            return null;
        }

        sealed class FromItem { public List<N> Nodes; public string Alias; }

        static List<FromItem> FromItems(List<N> b, Clauses c)
        {
            int end = c.EndOf(c.From, b.Count);
            var items = new List<FromItem>();
            var cur = new List<N>();
            for (int i = c.From + 1; i <= end; i++)
            {
                if (i == end || b[i].Is(","))
                {
                    var nodes = Trim(cur);
                    var sig = nodes.Where(n => n.Sig).ToList();
                    if (sig.Count == 0) return null;
                    if (sig.Any(n => n.Is("JOIN") || n.Is("ON") || n.Is("USING"))) return null;
                    string alias = null;
                    var last = sig[sig.Count - 1];
                    if (last.K == TK.Word && (sig.Count == 1 || !sig[sig.Count - 2].Is("."))) alias = last.T;
                    else if (last.K == TK.Word && !sig[0].IsGroup) alias = last.T; // schema.table
                    if (alias == null) return null;
                    items.Add(new FromItem { Nodes = nodes, Alias = alias });
                    cur = new List<N>();
                }
                else cur.Add(b[i]);
            }
            return items;
        }

        static bool IsPlusMark(N n) { return n.IsGroup && n.Kids.Count(k => k.Sig) == 1 && n.Kids.First(k => k.Sig).Is("+"); }

        static HashSet<string> Qualifiers(List<N> nodes)
        {
            var r = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].IsGroup) { r.UnionWith(Qualifiers(nodes[i].Kids)); continue; }
                if (nodes[i].K != TK.Word) continue;
                int nx = NextSig(nodes, i);
                if (nx >= 0 && nodes[nx].Is(".")) r.Add(nodes[i].T);
            }
            return r;
        }

        // Oracle's (+) joins in a comma FROM list become CROSS JOIN / LEFT JOIN ... ON
        static void OuterJoins(List<N> b)
        {
            if (!b.Any(IsPlusMark)) return;
            var c = Find(b);
            if (c.From < 0 || c.Where < 0) return;
            var items = FromItems(b, c);
            if (items == null) return;
            int wend = c.EndOf(c.Where, b.Count);
            var conds = Conjuncts(b.GetRange(c.Where + 1, wend - c.Where - 1));
            if (conds == null) return;
            var on = new Dictionary<string, List<List<N>>>(StringComparer.OrdinalIgnoreCase);
            var keep = new List<List<N>>();
            foreach (var cond in conds)
            {
                string opt = null;
                for (int i = 0; i < cond.Count; i++)
                {
                    if (!IsPlusMark(cond[i])) continue;
                    int col = PrevSig(cond, i), dot = PrevSig(cond, col), al = PrevSig(cond, dot);
                    if (col < 0 || dot < 0 || al < 0 || !cond[dot].Is(".") || cond[al].K != TK.Word) return;
                    if (opt != null && !opt.Equals(cond[al].T, StringComparison.OrdinalIgnoreCase)) return;
                    opt = cond[al].T;
                }
                if (opt == null) { keep.Add(cond); continue; }
                if (!items.Any(it => it.Alias.Equals(opt, StringComparison.OrdinalIgnoreCase))) return;
                if (!on.ContainsKey(opt)) on[opt] = new List<List<N>>();
                on[opt].Add(cond.Where(n => !IsPlusMark(n)).ToList());
            }
            var required = items.Where(it => !on.ContainsKey(it.Alias)).ToList();
            var optional = items.Where(it => on.ContainsKey(it.Alias)).ToList();
            if (required.Count == 0) return;

            var from = new List<N> { W("FROM"), Sp() };
            var placed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < required.Count; i++)
            {
                if (i > 0) { from.Add(Sp()); from.Add(W("CROSS JOIN")); from.Add(Sp()); }
                from.AddRange(required[i].Nodes); placed.Add(required[i].Alias);
            }
            var all = new HashSet<string>(items.Select(it => it.Alias), StringComparer.OrdinalIgnoreCase);
            while (optional.Count > 0)
            {
                var next = optional.FirstOrDefault(o => on[o.Alias].SelectMany(Qualifiers).All(q => !all.Contains(q) || placed.Contains(q) || q.Equals(o.Alias, StringComparison.OrdinalIgnoreCase))) ?? optional[0];
                optional.Remove(next);
                from.Add(Sp()); from.Add(W("LEFT JOIN")); from.Add(Sp()); from.AddRange(next.Nodes);
                from.Add(Sp()); from.Add(W("ON")); from.Add(Sp()); from.AddRange(JoinAnd(on[next.Alias]));
                placed.Add(next.Alias);
            }
            from.Add(Sp());
            // WHERE comes after FROM: replace it first so FROM's indexes stay right
            ReplaceWhere(b, c, keep);
            int fend = c.EndOf(c.From, b.Count);
            b.RemoveRange(c.From, fend - c.From);
            b.InsertRange(c.From, from);
        }

        // START WITH ... CONNECT BY: the hierarchy's table becomes a derived table holding a
        // recursive WITH. With one FROM item the conditions may name columns bare; with several
        // items (or JOINs) they must all be qualified by one alias, whose item alone is walked.
        static List<N> ConnectBy(List<N> b)
        {
            var c = Find(b);
            if (c.Connect < 0 || c.From < 0) return b;
            int cStart = NextSig(b, NextSig(b, c.Connect)); // after CONNECT BY
            if (b[cStart].Is("NOCYCLE")) cStart = NextSig(b, cStart);
            var connect = b.GetRange(cStart, c.EndOf(c.Connect, b.Count) - cStart);
            var startCond = new List<N>();
            if (c.Start >= 0)
            {
                int s = NextSig(b, NextSig(b, c.Start));
                startCond = b.GetRange(s, c.EndOf(c.Start, b.Count) - s);
            }

            int fromEnd = c.EndOf(c.From, b.Count), srcFrom, srcTo;
            string alias;
            var items = FromItems(b, c);
            if (items != null && items.Count == 1)
            {
                alias = items[0].Alias;
                srcFrom = NextSig(b, c.From);
                srcTo = PrevSig(b, fromEnd);
            }
            else
            {
                var conds = startCond.Concat(connect).ToList();
                var quals = Qualifiers(conds);
                if (quals.Count != 1 || HasBareColumn(conds)) return b;
                alias = quals.First();
                srcFrom = srcTo = -1;
                for (int i = c.From + 1; i < fromEnd && srcTo < 0; i++)
                {
                    if (!b[i].Is(alias) || b[i].K != TK.Word) continue;
                    int nx = NextSig(b, i), p = PrevSig(b, i);
                    if (nx >= 0 && b[nx].Is(".")) continue;
                    if (p == c.From || b[p].Is(",") || b[p].Is("JOIN")) { srcFrom = srcTo = i; break; } // bare table name
                    if (!(b[p].IsGroup || (b[p].K == TK.Word && !Keywords.Contains(b[p].T)))) continue;
                    srcTo = i; srcFrom = p;
                    int d = PrevSig(b, p);
                    if (d >= 0 && b[d].Is(".")) srcFrom = PrevSig(b, d); // schema.table
                }
                if (srcTo < 0) return b;
            }
            var itemNodes = b.GetRange(srcFrom, srcTo - srcFrom + 1);
            var sig = itemNodes.Where(n => n.Sig).ToList();
            List<N> source = itemNodes;
            if (sig.Count > 1 && sig[sig.Count - 1].K == TK.Word && !sig[sig.Count - 2].Is("."))
                source = Trim(itemNodes.GetRange(0, itemNodes.IndexOf(sig[sig.Count - (sig[sig.Count - 2].Is("AS") ? 2 : 1)])));
            string src = Render(source);

            string anchor = "SELECT " + alias + ".*, 1 AS level FROM " + src + " " + alias + (startCond.Count > 0 ? " WHERE " + Render(startCond) : "");
            // the child row is looked up in a LATERAL subquery, so its unqualified columns are not
            // ambiguous with the parent's
            string step = "SELECT orastub_c.*, orastub_h.level + 1 FROM orastub_cb orastub_h CROSS JOIN LATERAL (SELECT " + alias + ".* FROM " + src + " " + alias
                + " WHERE " + Render(PriorToParent(connect.Select(n => n.Is("LEVEL") || n.Is("ROWNUM") || n.T == RowNumber ? W("(orastub_h.level + 1)") : n).ToList()))
                + ") orastub_c WHERE orastub_h.level < 100";
            // (LEVEL in CONNECT BY is the level of the row being joined: its parent's plus one; ROWNUM there is
            // taken as that level too: a joined row is never the first, so CONNECT BY ... AND ROWNUM = 1 joins none)
            var derived = Parse("(WITH RECURSIVE orastub_cb AS (" + anchor + " UNION ALL " + step + ") SELECT * FROM orastub_cb) " + alias + " ");
            TokensDeep(derived);

            // rebuild: the walked item becomes the derived table; START WITH and CONNECT BY go
            var r = new List<N>();
            int k = 0;
            while (k < b.Count)
            {
                if (k == srcFrom) { r.AddRange(derived); k = srcTo + 1; }
                else if (k == c.Start || k == c.Connect) { k = c.EndOf(k, b.Count); }
                else r.Add(b[k++]);
            }
            return r;
        }

        const string RowNumber = "row_number() over ()"; // what Tokens makes of ROWNUM

        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "AND", "OR", "NOT", "NULL", "IS", "IN", "LIKE", "BETWEEN", "PRIOR", "CASE", "WHEN", "THEN", "ELSE", "END", "SYSDATE", "TRUE", "FALSE", "LEVEL", "ROWNUM", RowNumber,
          "ON", "JOIN", "FROM", "WHERE", "AS", "INNER", "LEFT", "RIGHT", "OUTER", "FULL", "CROSS", "ESCAPE", "EXISTS", "SELECT", "DISTINCT" };

        // Oracle takes an aggregate in the subquery that holds it even when its argument reads only the outer query's
        // columns ("(SELECT Max(TRUNC(ts.topup_amount)) FROM IL_TOPUP_SUSPENSE_T WHERE ts.ORG_ID = a.ORG_ID ...)",
        // UWReportService.GetMMDQuery); PostgreSQL makes it an aggregate of the outer query. MAX or MIN of that one value
        // over the subquery's rows is the value on any one of them: "(SELECT (TRUNC(ts.topup_amount)) FROM ... LIMIT 1)".
        static void OuterArgAggregate(List<N> seq)
        {
            foreach (var n in seq) if (n.IsGroup) OuterArgAggregate(n.Kids);
            int s = NextSig(seq, -1), f = s < 0 ? -1 : NextSig(seq, s), g = f < 0 ? -1 : NextSig(seq, f);
            if (s < 0 || !seq[s].Is("SELECT") || f < 0 || !(seq[f].Is("MAX") || seq[f].Is("MIN")) || g < 0 || !seq[g].IsGroup) return;
            int from = NextSig(seq, g);
            if (from >= 0 && seq[from].K == TK.Word && !seq[from].Is("FROM")) from = NextSig(seq, from); // its alias
            if (from < 0 || !seq[from].Is("FROM")) return;
            if (seq.Any(n => n.Is("GROUP") || n.Is("LIMIT") || n.Is("FETCH") || n.Is("ROWNUM") || IsSetOperator(n))) return;
            var local = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = from + 1; i < seq.Count && !seq[i].Is("WHERE"); i++)
                if (seq[i].K == TK.Word && !Keywords.Contains(seq[i].T)) local.Add(seq[i].T);
            var outer = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Qualifiers(seq[g].Kids, outer);
            if (outer.Count == 0 || outer.Overlaps(local) || HasBareColumn(seq[g].Kids)) return;
            seq[f] = N.Group(seq[g].Kids);
            seq.RemoveAt(g);
            seq.AddRange(new[] { Sp(), W("LIMIT"), Sp(), new N(TK.Num, "1") });
        }

        static void Qualifiers(List<N> e, HashSet<string> found)
        {
            for (int i = 0; i < e.Count; i++)
            {
                if (e[i].IsGroup) { Qualifiers(e[i].Kids, found); continue; }
                int nx = NextSig(e, i);
                if (e[i].K == TK.Word && nx >= 0 && e[nx].Is(".")) found.Add(e[i].T);
            }
        }

        // a column named without its table (keywords and function names aside)
        static bool HasBareColumn(List<N> cond)
        {
            for (int i = 0; i < cond.Count; i++)
            {
                if (cond[i].IsGroup) { if (HasBareColumn(cond[i].Kids)) return true; continue; }
                if (cond[i].K != TK.Word || Keywords.Contains(cond[i].T)) continue;
                int p = PrevSig(cond, i), nx = NextSig(cond, i);
                if ((p >= 0 && cond[p].Is(".")) || (nx >= 0 && (cond[nx].Is(".") || cond[nx].IsGroup))) continue;
                return true;
            }
            return false;
        }

        static List<N> PriorToParent(List<N> cond)
        {
            var r = new List<N>();
            for (int i = 0; i < cond.Count; i++)
            {
                if (!cond[i].Is("PRIOR")) { r.Add(cond[i]); continue; }
                int a = NextSig(cond, i), d = NextSig(cond, a), col = NextSig(cond, d);
                if (a < 0) { r.Add(cond[i]); continue; }
                string name = (d >= 0 && cond[d].Is(".") && col >= 0) ? cond[col].T : cond[a].T;
                r.Add(W("orastub_h." + name));
                i = (d >= 0 && cond[d].Is(".") && col >= 0) ? col : a;
            }
            return r;
        }

        // ---------------------------------------------------------------- DISTINCT, nested aggregates

        static List<List<N>> SplitComma(List<N> seq)
        {
            var r = new List<List<N>>();
            var cur = new List<N>();
            foreach (var n in seq) { if (n.Is(",")) { r.Add(cur); cur = new List<N>(); } else cur.Add(n); }
            r.Add(cur);
            return r;
        }

        static string Key(List<N> seq) { return string.Concat(Render(seq).Where(ch => !char.IsWhiteSpace(ch))).ToUpperInvariant(); }

        static List<N> Unqualified(List<N> seq)
        {
            var r = new List<N>();
            for (int i = 0; i < seq.Count; i++)
            {
                var n = seq[i];
                if (n.IsGroup) { r.Add(N.Group(Unqualified(n.Kids))); continue; }
                int nx = NextSig(seq, i), after = nx >= 0 ? NextSig(seq, nx) : -1;
                if (n.K == TK.Word && nx >= 0 && seq[nx].Is(".") && after >= 0 && (seq[after].K == TK.Word || seq[after].K == TK.QIdent)) { i = nx; continue; }
                r.Add(n);
            }
            return r;
        }

        // the length of an ORDER BY item without its ASC/DESC and NULLS FIRST/LAST
        static int WithoutDirection(List<N> sig)
        {
            int e = sig.Count;
            while (e > 1 && (sig[e - 1].Is("ASC") || sig[e - 1].Is("DESC") || sig[e - 1].Is("FIRST") || sig[e - 1].Is("LAST") || sig[e - 1].Is("NULLS"))) e--;
            return e;
        }

        // ORDER BY f(col) where col is selected as a column of a joined table ("instl.GROSS_CONTRIBUTION ... ORDER BY
        // to_number(GROSS_CONTRIBUTION)"): Oracle reads the name as that select-list item, PostgreSQL looks in the joined
        // tables and may find it in two ("column reference is ambiguous"). Inside an ORDER BY call such a bare name takes
        // the item's qualifier (ReportsService.GetPremiumRegisterReport).
        static void OrderByOutputColumn(List<N> b)
        {
            int s = NextSig(b, -1), d = s < 0 ? -1 : NextSig(b, s);
            if (d < 0 || !b[s].Is("SELECT") || b[d].Is("DISTINCT")) return;
            var c = Find(b);
            if (c.From < 0 || c.Order < 0) return;
            var qualified = new Dictionary<string, N>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in SplitComma(b.GetRange(s + 1, c.From - s - 1)))
            {
                var sig = item.Where(n => n.Sig).ToList();
                if (sig.Count == 3 && sig[0].K == TK.Word && !sig[0].IsGroup && sig[1].Is(".") && sig[2].K == TK.Word && !sig[2].IsGroup)
                    qualified[sig[2].T] = sig[0];
            }
            if (qualified.Count == 0) return;
            int oEnd = c.EndOf(c.Order, b.Count);
            for (int i = c.Order; i < oEnd; i++) if (b[i].IsGroup) QualifyOutputColumns(b[i].Kids, qualified);
        }

        static void QualifyOutputColumns(List<N> seq, Dictionary<string, N> qualified)
        {
            if (seq.Any(n => n.Is("SELECT"))) return;
            for (int i = 0; i < seq.Count; i++)
            {
                var n = seq[i];
                if (n.IsGroup) { QualifyOutputColumns(n.Kids, qualified); continue; }
                if (n.K != TK.Word) continue;
                int p = PrevSig(seq, i), nx = NextSig(seq, i);
                if ((p >= 0 && seq[p].Is(".")) || (nx >= 0 && (seq[nx].Is(".") || seq[nx].IsGroup))) continue;
                N q;
                if (!qualified.TryGetValue(n.T, out q)) continue;
                seq.Insert(i, new N(TK.Sym, "."));
                seq.Insert(i, new N(q.K, q.T));
                i += 2;
            }
        }

        // SELECT DISTINCT ... ORDER BY f(col): Oracle orders by an expression of the selected columns,
        // PostgreSQL wants the very expression in the select list. The query goes into a derived table and
        // is ordered outside it, by the expression on the derived table's columns.
        static List<N> DistinctOrderBy(List<N> b, ref int counter)
        {
            int s = NextSig(b, -1), d = s < 0 ? -1 : NextSig(b, s);
            if (d < 0 || !b[s].Is("SELECT") || !b[d].Is("DISTINCT")) return b;
            var c = Find(b);
            if (c.From < 0 || c.Order < 0) return b;
            int by = NextSig(b, c.Order), oEnd = c.EndOf(c.Order, b.Count);
            var selected = SplitComma(b.GetRange(d + 1, c.From - d - 1)).Select(Key).ToList();
            bool needed = false;
            foreach (var item in SplitComma(b.GetRange(by + 1, oEnd - by - 1)))
            {
                var sig = item.Where(n => n.Sig).ToList();
                sig = sig.GetRange(0, WithoutDirection(sig));
                // a plain column (or number) needs nothing; a call or an arithmetic expression (x*1) does
                if (!sig.Any(n => n.IsGroup) && (sig.Count == 1 || (sig.Count == 3 && sig[1].Is(".")))) continue;
                string k = Key(sig);
                // selected as it is, or with an alias after it
                if (!selected.Any(x => x.StartsWith(k, StringComparison.Ordinal) && x.Substring(k.Length).All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '"'))) needed = true;
            }
            if (!needed) return b;
            // a column selected twice by name ("R.RECEIPT_NO, ..., hdr.RECEIPT_NO ... ORDER BY R.RECEIPT_NO * 1") would be
            // ambiguous outside: the later ones are named as the data adapter names them (RECEIPT_NO1), and an item
            // ordered by one of them reads that name (BulkPrintGL, BulkPROR)
            var renamed = new Dictionary<int, string>();
            // an alias selected twice (X AS D, ..., X AS D) is named outside as the data adapter names the later one (D1)
            var realiased = new Dictionary<int, string>();
            var renamedKey = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var seenNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var selItems = SplitComma(b.GetRange(d + 1, c.From - d - 1)).Select(x => x.Where(n => n.Sig).ToList()).ToList();
            for (int j = 0; j < selItems.Count; j++)
            {
                var x = selItems[j];
                bool qualified = x.Count == 3 && x[0].K == TK.Word && !x[0].IsGroup && x[1].Is(".") && x[2].K == TK.Word && !x[2].IsGroup;
                string name = qualified ? x[2].T : x.Count >= 1 && x[x.Count - 1].K == TK.Word && !x[x.Count - 1].IsGroup ? x[x.Count - 1].T : null;
                if (name == null) continue;
                int times;
                seenNames.TryGetValue(name, out times);
                seenNames[name] = times + 1;
                if (times > 0 && !qualified && x.Count >= 2 && !x[x.Count - 2].Is(".")) realiased[j] = name + times;
                if (times == 0 || !qualified) continue;
                renamed[j] = name + times;
                renamedKey[x[0].T + "." + x[2].T] = name + times;
            }
            // outside, an item selected with an alias is ordered by that alias (R.D selected as "R.D X" and
            // also as "to_char(R.D) D": the date X, not the text D); the rest by its unqualified columns
            // a selected expression without an alias (NVL(to_char(trunc(T.D), 'mm'), 0)) that an item holds inside a
            // call (to_number(NVL(...))): the derived table names it, and the item reads that name outside
            var unnamed = new List<Tuple<string, int>>();
            for (int j = d + 1, start = d + 1; j <= c.From; j++)
            {
                if (j < c.From && !b[j].Is(",")) continue;
                var sig = b.GetRange(start, j - start).Where(n => n.Sig).ToList();
                if (sig.Count > 0 && sig[sig.Count - 1].IsGroup) unnamed.Add(Tuple.Create(Key(sig), j));
                start = j + 1;
            }
            var names = new List<Tuple<int, string>>();
            var order = new List<N> { W("ORDER"), Sp(), W("BY"), Sp() };
            bool firstItem = true;
            foreach (var item in SplitComma(b.GetRange(by + 1, oEnd - by - 1)))
            {
                if (!firstItem) order.Add(new N(TK.Sym, ","));
                firstItem = false;
                var sig = item.Where(n => n.Sig).ToList();
                int e = WithoutDirection(sig);
                string k = Key(sig.GetRange(0, e));
                var aliasedItem = selItems.FirstOrDefault(x => { var ex = AliasedExpression(x); return ex != null && Key(ex) == k; });
                if (aliasedItem == null)
                {
                    var copy = Clone(item);
                    // a selected expression with an alias inside a call of the item (TO_DATE(NULLIF(NVL(..), '-'), ..)) reads the
                    // alias; the item's calls may already read as PostgreSQL's (NVL as coalesce), the select list's not yet
                    foreach (var x in selItems)
                    {
                        var aliased = AliasedExpression(x);
                        if (aliased == null || !aliased.Any(n => n.IsGroup)) continue;
                        var expr = Copy(aliased);
                        string raw = Key(expr);
                        TokensDeep(expr);
                        if (ReplaceSelected(copy, raw, x[x.Count - 1].T) || ReplaceSelected(copy, Key(expr), x[x.Count - 1].T)) break;
                    }
                    foreach (var u in unnamed.OrderByDescending(u => u.Item1.Length))
                    {
                        var known = names.FirstOrDefault(x => x.Item1 == u.Item2);
                        string name = known != null ? known.Item2 : "orastub_c" + (counter + 1);
                        if (!ReplaceSelected(copy, u.Item1, name)) continue;
                        if (known == null) { counter++; names.Add(Tuple.Create(u.Item2, name)); }
                        break;
                    }
                    if (renamedKey.Count > 0) RenameQualified(copy, renamedKey);
                    order.AddRange(Unqualified(copy));
                    continue;
                }
                order.Add(Sp()); order.Add(W(aliasedItem[aliasedItem.Count - 1].T));
                for (int j = e; j < sig.Count; j++) { order.Add(Sp()); order.Add(sig[j]); }
            }
            order.Add(Sp());
            var tail = b.GetRange(oEnd, b.Count - oEnd);
            var inner = b.GetRange(0, c.Order);
            foreach (var nm in names.OrderByDescending(x => x.Item1)) { inner.Insert(nm.Item1, W(nm.Item2)); inner.Insert(nm.Item1, Sp()); }
            if (renamed.Count > 0 || realiased.Count > 0)
            {
                int from = Find(inner).From, item = 0;
                var ends = new List<int>();
                for (int j = d + 1; j <= from; j++) if (j == from || inner[j].Is(","))
                {
                    string re;
                    if (realiased.TryGetValue(item, out re)) { int t = j - 1; while (!inner[t].Sig) t--; inner[t] = W(re); }
                    if (renamed.ContainsKey(item)) ends.Add(j);
                    item++;
                }
                var renamedNames = renamed.OrderBy(x => x.Key).Select(x => x.Value).ToList();
                for (int k = ends.Count - 1; k >= 0; k--) { inner.Insert(ends[k], W(renamedNames[k])); inner.Insert(ends[k], Sp()); }
            }
            Tokens(inner);
            var r = Parse("SELECT * FROM ");
            r.Add(N.Group(inner)); r.Add(Sp()); r.Add(W("orastub_d" + (++counter))); r.Add(Sp());
            r.AddRange(order); r.AddRange(tail);
            return r;
        }

        // replaces each alias.column that names a renamed select item by the item's new name
        static void RenameQualified(List<N> seq, Dictionary<string, string> map)
        {
            for (int i = 0; i < seq.Count; i++)
            {
                if (seq[i].IsGroup) { RenameQualified(seq[i].Kids, map); continue; }
                int dot = NextSig(seq, i), col = dot < 0 ? -1 : NextSig(seq, dot);
                string name;
                if (seq[i].K != TK.Word || dot < 0 || !seq[dot].Is(".") || col < 0 || seq[col].K != TK.Word
                    || !map.TryGetValue(seq[i].T + "." + seq[col].T, out name)) continue;
                seq.RemoveRange(i, col - i + 1);
                seq.Insert(i, W(name));
            }
        }

        static List<N> Clone(List<N> seq)
        {
            return seq.Select(n => n.IsGroup ? N.Group(Clone(n.Kids)) : n).ToList();
        }

        // the expression of a select item that ends in an alias (x AS a, x a), else null
        static List<N> AliasedExpression(List<N> x)
        {
            if (x.Count < 2 || x[x.Count - 1].K != TK.Word || x[x.Count - 2].Is(".")) return null;
            return x.GetRange(0, x[x.Count - 2].Is("AS") ? x.Count - 2 : x.Count - 1);
        }

        // a copy whose single tokens are new too, so that rewriting them leaves the original as it is
        static List<N> Copy(List<N> seq)
        {
            return seq.Select(n => n.IsGroup ? N.Group(Copy(n.Kids)) : new N(n.K, n.T)).ToList();
        }

        // replaces the first run of seq (or of a group in it) that reads as the expression k by the word name
        static bool ReplaceSelected(List<N> seq, string k, string name)
        {
            var at = Enumerable.Range(0, seq.Count).Where(i => seq[i].Sig).ToList();
            for (int a = 0; a < at.Count; a++)
                for (int z = a; z < at.Count; z++)
                {
                    if (Key(seq.GetRange(at[a], at[z] - at[a] + 1)) != k) continue;
                    seq.RemoveRange(at[a], at[z] - at[a] + 1);
                    seq.Insert(at[a], W(name));
                    return true;
                }
            return seq.Any(n => n.IsGroup && ReplaceSelected(n.Kids, k, name));
        }

        static readonly HashSet<string> Aggregates = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "SUM", "MAX", "MIN", "AVG", "COUNT" };

        static bool IsAggCall(List<N> seq, int i) { return seq[i].K == TK.Word && Aggregates.Contains(seq[i].T) && i + 1 < seq.Count && seq[i + 1].IsGroup; }

        static bool HasAggCall(List<N> seq)
        {
            for (int i = 0; i < seq.Count; i++) { if (IsAggCall(seq, i)) return true; if (seq[i].IsGroup && HasAggCall(seq[i].Kids)) return true; }
            return false;
        }

        // the aggregate calls inside an outer aggregate's arguments become columns of a derived table
        static List<N> LiftInner(List<N> seq, List<List<N>> lifted)
        {
            var r = new List<N>();
            for (int i = 0; i < seq.Count; i++)
            {
                if (IsAggCall(seq, i)) { lifted.Add(new List<N> { seq[i], seq[i + 1] }); r.Add(W("orastub_na" + lifted.Count)); i++; continue; }
                r.Add(seq[i].IsGroup ? N.Group(LiftInner(seq[i].Kids, lifted)) : seq[i]);
            }
            return r;
        }

        static List<N> LiftNested(List<N> seq, List<List<N>> lifted, ref bool found)
        {
            var r = new List<N>();
            for (int i = 0; i < seq.Count; i++)
            {
                if (IsAggCall(seq, i) && HasAggCall(seq[i + 1].Kids))
                { found = true; r.Add(seq[i]); r.Add(N.Group(LiftInner(seq[i + 1].Kids, lifted))); i++; continue; }
                r.Add(seq[i].IsGroup ? N.Group(LiftNested(seq[i].Kids, lifted, ref found)) : seq[i]);
            }
            return r;
        }

        // SELECT SUM(MAX(x)) ... GROUP BY g: Oracle nests the aggregates (the inner per group, the outer over
        // the groups); PostgreSQL needs the grouped query as a derived table.
        static List<N> NestedAggregates(List<N> b, ref int counter)
        {
            int s = NextSig(b, -1);
            if (s < 0 || !b[s].Is("SELECT")) return b;
            var c = Find(b);
            if (c.From < 0 || c.Group < 0 || c.Having >= 0 || c.Order >= 0) return b;
            var lifted = new List<List<N>>();
            bool found = false;
            var list = LiftNested(b.GetRange(s + 1, c.From - s - 1), lifted, ref found);
            if (!found) return b;
            var inner = new List<N> { W("SELECT"), Sp() };
            for (int k = 0; k < lifted.Count; k++)
            {
                if (k > 0) inner.Add(new N(TK.Sym, ","));
                inner.AddRange(lifted[k]); inner.Add(Sp()); inner.Add(W("orastub_na" + (k + 1))); inner.Add(Sp());
            }
            inner.AddRange(b.GetRange(c.From, b.Count - c.From));
            Tokens(inner);
            var r = new List<N> { b[s] };
            r.AddRange(list);
            r.Add(W("FROM")); r.Add(Sp()); r.Add(N.Group(inner)); r.Add(Sp()); r.Add(W("orastub_nagg" + (++counter))); r.Add(Sp());
            return r;
        }

        // ---------------------------------------------------------------- single tokens

        static void TokensDeep(List<N> seq)
        {
            foreach (var n in seq) if (n.IsGroup) TokensDeep(n.Kids);
            Tokens(seq);
        }

        static void Tokens(List<N> seq)
        {
            for (int i = 0; i < seq.Count; i++)
            {
                var n = seq[i];
                if (n.K != TK.Word || n.IsGroup) continue;
                int p = PrevSig(seq, i), nx = NextSig(seq, i);
                bool afterDot = p >= 0 && seq[p].Is(".");
                if (n.Is("SYSDATE") && !afterDot && !(nx >= 0 && seq[nx].IsGroup && nx == i + 1)) n.T = "sysdate()";
                else if (n.Is("ROWNUM") && !afterDot) n.T = RowNumber;
                else if (n.Is("MINUS")) n.T = "EXCEPT";
                else if ((n.Is("NEXTVAL") || n.Is("CURRVAL")) && afterDot)
                {
                    int s = PrevSig(seq, p);
                    if (s < 0 || seq[s].K != TK.Word) continue;
                    int first = s; string name = seq[s].T;
                    int schemaDot = PrevSig(seq, s);
                    if (schemaDot >= 0 && seq[schemaDot].Is(".") && PrevSig(seq, schemaDot) >= 0 && seq[PrevSig(seq, schemaDot)].K == TK.Word)
                    { first = PrevSig(seq, schemaDot); name = seq[first].T + "." + name; }
                    var repl = W(n.T.ToLowerInvariant() + "('" + name + "')");
                    seq.RemoveRange(first, i - first + 1);
                    seq.Insert(first, repl);
                    i = first;
                }
                else if (n.Is("LISTAGG") && nx >= 0 && seq[nx].IsGroup) ListAgg(seq, i, nx);
                else if (n.Is("NVL") && !afterDot && nx >= 0 && seq[nx].IsGroup && SplitComma(seq[nx].Kids).Count == 2)
                {
                    n.T = "coalesce";
                    // NVL(varchar_col, 0): Oracle turns the number into text; a quoted literal takes the first argument's type
                    var args = SplitComma(seq[nx].Kids);
                    var a = Trim(args[0]); var b = Trim(args[1]);
                    if (b.Count == 1 && b[0].K == TK.Num && !(a.Count == 1 && a[0].K == TK.Param)) b[0].T = "'" + b[0].T + "'";
                    // NVL(number_col, ''): Oracle reads '' as NULL, PostgreSQL refuses '' for a number (Referral.aspx.cs)
                    if (b.Count == 1 && b[0].K == TK.Str && b[0].T == "''") { b[0].K = TK.Word; b[0].T = "NULL"; }
                }
            }
        }

        // LISTAGG(x, d) WITHIN GROUP (ORDER BY y) -> string_agg((x)::text, d ORDER BY y); with DISTINCT x each
        // value once, in the order of its first y (PostgreSQL's DISTINCT aggregate orders only by its argument)
        static void ListAgg(List<N> seq, int i, int args)
        {
            var parts = new List<List<N>>();
            var cur = new List<N>();
            foreach (var k in seq[args].Kids) { if (k.Is(",")) { parts.Add(cur); cur = new List<N>(); } else cur.Add(k); }
            parts.Add(cur);
            if (parts.Count > 2) return;
            var x = Trim(parts[0]);
            var d = parts.Count == 2 ? Trim(parts[1]) : new List<N> { new N(TK.Str, "''") };
            var order = new List<N>();
            int end = args;
            int w = NextSig(seq, args), g = w >= 0 ? NextSig(seq, w) : -1, o = g >= 0 ? NextSig(seq, g) : -1;
            if (w >= 0 && seq[w].Is("WITHIN") && g >= 0 && seq[g].Is("GROUP") && o >= 0 && seq[o].IsGroup)
            { order = Trim(seq[o].Kids); end = o; }
            var repl = new List<N> { W("string_agg") };
            if (x.Count > 0 && x[0].Is("DISTINCT"))
                repl = Parse("(SELECT string_agg(orastub_v, " + Render(d) + " ORDER BY orastub_o) FROM (SELECT orastub_v, min(orastub_o) orastub_o FROM unnest(array_agg(("
                    + Render(x.Skip(1)) + ")::text " + Render(order) + ")) WITH ORDINALITY orastub_u(orastub_v, orastub_o) GROUP BY orastub_v) orastub_la)");
            else
            {
                var kids = new List<N> { N.Group(x), new N(TK.Sym, "::"), W("text"), new N(TK.Sym, ","), Sp() };
                kids.AddRange(d);
                if (order.Count > 0) { kids.Add(Sp()); kids.AddRange(order); }
                repl.Add(N.Group(kids));
            }
            seq.RemoveRange(i, end - i + 1);
            seq.InsertRange(i, repl);
        }
    }
}
