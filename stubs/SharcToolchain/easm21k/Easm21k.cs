/*
 * Stand-in for easm21k, the SHARC assembler that BaseSharcIC.GenerateObjectCode runs on the
 * generated assembly file before it reads the object back with ELFObjFileManager. It lays out
 * sections, labels, data and symbols for real and writes them as a SHARC ELF object (SharcElf),
 * but it does not encode SHARC instructions:
 * - Comments (line and block) are dropped; statements end with ';'.
 * - The preprocessor: #define and #undef (object-like macros, expanded in the lines that follow),
 *   #if, #ifdef, #ifndef, #elif, #else, #endif (defined(), numbers, C operators; other names are
 *   0), and #include of a file found beside the source or in the working folder. An #include it
 *   cannot find (the toolchain's and the host's own headers, which the stand-in does not have)
 *   and other directives (#pragma, ...) are dropped.
 * - .section[/pm|/dm|/sw|/code|/data] name (or .segment) opens or continues a section: /dm and
 *   /data hold 40-bit data words, the others code in 48-bit words (16-bit with /sw or -swc).
 *   Statements before any section go to a code section .text.
 * - name: defines a label (a function in code, an object in data); a later name.end: gives it its
 *   size. .global names, .extern names and .align N are kept; other directives are ignored.
 * - .var[/qualifiers] name, name[N], name[] (as many words as values) or none (after a label),
 *   then optionally = values, {values} or a data file "name" / {"name"} whose numbers are read.
 *   Values and lengths are expressions: integers, 0x hex, floats, 1.31 fractions with an r
 *   suffix, C operators; a value may be a symbol's address plus or minus a constant (a
 *   relocation), a symbol the file defines or declares .extern.
 * - Every other statement is one instruction word (three short words in a short-word section),
 *   all zero, except that a call or jump to a symbol gets the direct-branch opcode byte 0x06. The
 *   first symbol an instruction names gets a relocation (TypeB for a call or jump, else TypeC).
 * - Each code section also gets a local function symbol of its own name spanning the section
 *   (the IC extracts its code as the function ".text").
 * Usage: easm21k [-proc ADSP-21xxx] [-swc] [-o object] [other options are ignored] file.asm
 * The object goes to -o, or beside the input as .doj. Errors go to stderr and the exit code is 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SharcToolchain
{
    static class Easm21k
    {
        const string Name = @"(""[^""]*""|[A-Za-z_.$][\w.$]*)";
        static readonly Regex LabelAtStart = new Regex(@"^\s*" + Name + @"\s*:(?![=:])");
        static readonly Regex Names = new Regex(Name);
        static readonly Regex Branch = new Regex(@"^(if\s+[\w\s]+?\s+)?(call|jump)\b", RegexOptions.IgnoreCase);

        static int errors;
        static string file;

        static void Error(int line, string message)
        {
            errors++;
            Console.Error.WriteLine("easm21k: error: " + file + "(" + line + "): " + message);
        }

        static string Unquote(string name) => name.Trim().Trim('"');

        static int Main(string[] args)
        {
            string output = null, proc = null;
            bool swc = false;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a == "-o" && i + 1 < args.Length) output = args[++i];
                else if (a == "-proc" && i + 1 < args.Length) proc = args[++i];
                else if (a == "-swc") swc = true;
                else if ((a == "-si-revision" || a == "-I" || a == "-i" || a == "-l") && i + 1 < args.Length) i++;
                else if (!a.StartsWith("-")) file = a;
            }
            if (file == null)
            {
                Console.Error.WriteLine("usage: easm21k [-proc ADSP-21xxx] [-swc] [-o object] file.asm");
                return 1;
            }
            string source;
            try
            {
                source = File.ReadAllText(file);
            }
            catch (Exception e)
            {
                Error(0, e.Message);
                return 1;
            }
            string text = Preprocess(StripComments(source), Path.GetDirectoryName(Path.GetFullPath(file)), new Dictionary<string, string>(), 0);
            SharcObject obj = Assemble(text, swc);
            // The 2146x family and its successors carry machine 0x87, the earlier ones 0x25.
            if (proc != null && Regex.IsMatch(proc, @"21[4-9]\d\d"))
                obj.Machine = 0x87;
            if (errors > 0)
                return 1;
            obj.Save(output ?? Path.ChangeExtension(file, ".doj"));
            return 0;
        }

        /// <summary>Drops comments, keeping the line breaks.</summary>
        static string StripComments(string source)
        {
            var text = new StringBuilder(source.Length);
            int line = 1;
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                char next = i + 1 < source.Length ? source[i + 1] : '\0';
                int end;
                if (c == '"')
                {
                    if ((end = source.IndexOf('"', i + 1)) < 0)
                        Error(line, "unterminated string");
                    end = end < 0 ? source.Length - 1 : end;
                    text.Append(source, i, end + 1 - i);
                    i = end;
                }
                else if (c == '/' && next == '*')
                {
                    if ((end = source.IndexOf("*/", i + 2)) < 0)
                        Error(line, "unterminated comment");
                    end = end < 0 ? source.Length : end + 2;
                    foreach (char skipped in source.Substring(i, end - i).Where(ch => ch == '\n'))
                        text.Append(skipped);
                    i = end - 1;
                }
                else if (c == '/' && next == '/')
                {
                    while (i + 1 < source.Length && source[i + 1] != '\n')
                        i++;
                }
                else
                {
                    line += c == '\n' ? 1 : 0;
                    text.Append(c);
                }
            }
            return text.ToString();
        }

        /// <summary>Splits the text into labels ("name:") and statements, each with its line.</summary>
        static List<KeyValuePair<int, string>> Statements(string text)
        {
            var items = new List<KeyValuePair<int, string>>();
            Func<string, int> lines = s => s.Count(ch => ch == '\n');
            int line = 1, start = 0;
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] == '"')
                    quoted = !quoted;
                if (i < text.Length && (text[i] != ';' || quoted))
                    continue;
                string piece = text.Substring(start, i - start);
                int at = line;
                Match m;
                while ((m = LabelAtStart.Match(piece)).Success)
                {
                    items.Add(new KeyValuePair<int, string>(at + lines(piece.Substring(0, m.Groups[1].Index)), m.Groups[1].Value + ":"));
                    at += lines(piece.Substring(0, m.Length));
                    piece = piece.Substring(m.Length);
                }
                if (piece.Trim().Length > 0)
                    items.Add(new KeyValuePair<int, string>(at + lines(piece.Substring(0, piece.Length - piece.TrimStart().Length)), piece.Trim()));
                line = at + lines(piece);
                start = i + 1;
            }
            return items;
        }

        /// <summary>
        /// Runs the preprocessor over the text (comments already dropped): directive lines become
        /// empty lines and an included file joins its #include line, so line numbers stay.
        /// </summary>
        static string Preprocess(string text, string dir, Dictionary<string, string> macros, int depth)
        {
            var output = new StringBuilder();
            var open = new Stack<bool[]>();    // per #if: the lines around it were on, a branch was taken
            bool on = true;
            int line = 0;
            foreach (string raw in text.Split('\n'))
            {
                line++;
                Match d = Regex.Match(raw, @"^\s*#\s*(\w*)\s*(.*?)\s*$");
                string word = d.Groups[1].Value, rest = d.Groups[2].Value;
                string name = Regex.Match(rest, @"^[A-Za-z_]\w*").Value;
                if (!d.Success)
                    output.Append(on ? Expand(raw, macros, null) : "");
                else if (word == "if" || word == "ifdef" || word == "ifndef")
                {
                    bool taken = on && (word == "if" ? Condition(rest, macros, line) : macros.ContainsKey(name) == (word == "ifdef"));
                    open.Push(new[] { on, taken });
                    on = taken;
                }
                else if ((word == "elif" || word == "else" || word == "endif") && open.Count == 0)
                    Error(line, "#" + word + " without #if");
                else if (word == "elif" || word == "else")
                {
                    bool[] branch = open.Peek();
                    on = branch[0] && !branch[1] && (word == "else" || Condition(rest, macros, line));
                    branch[1] |= on;
                }
                else if (word == "endif")
                    on = open.Pop()[0];
                else if (on && word == "define" && name.Length > 0)
                    macros[name] = rest.Substring(name.Length).Trim();
                else if (on && word == "undef")
                    macros.Remove(name);
                else if (on && word == "include" && depth < 16)
                {
                    string include = rest.Trim('"', '<', '>', ' ', '\t');
                    string path = new[] { Path.Combine(dir, include), include }.FirstOrDefault(File.Exists);
                    if (path != null)
                        output.Append(Preprocess(StripComments(File.ReadAllText(path)), Path.GetDirectoryName(Path.GetFullPath(path)), macros, depth + 1)
                            .Replace('\n', ' '));
                }
                output.Append('\n');
            }
            if (open.Count > 0)
                Error(line, "#if without #endif");
            return output.ToString(0, Math.Max(0, output.Length - 1));
        }

        /// <summary>Replaces the macros' names outside strings by their bodies, each name once within its own expansion.</summary>
        static string Expand(string text, Dictionary<string, string> macros, HashSet<string> busy) =>
            macros.Count == 0 ? text : Regex.Replace(text, @"""[^""]*""|(?<![\w$])[A-Za-z_]\w*", m =>
                m.Value[0] == '"' || !macros.TryGetValue(m.Value, out string body) || (busy != null && busy.Contains(m.Value)) ? m.Value
                    : Expand(body, macros, new HashSet<string>(busy ?? Enumerable.Empty<string>()) { m.Value }));

        /// <summary>An #if or #elif condition: defined(name) and the macros replaced, other names 0.</summary>
        static bool Condition(string condition, Dictionary<string, string> macros, int line)
        {
            condition = Regex.Replace(condition, @"\bdefined\s*(\(\s*([A-Za-z_]\w*)\s*\)|([A-Za-z_]\w*))",
                m => macros.ContainsKey(m.Groups[2].Value + m.Groups[3].Value) ? "1" : "0");
            Val v = Evaluate(Expand(condition, macros, null), n => new Val());
            if (v == null || v.Symbol != null)
                Error(line, "bad #if condition '" + condition + "'");
            return v != null && v.N != 0;
        }

        /// <summary>An expression's value: a number (Real once a float takes part) plus a symbol's address when Symbol is set.</summary>
        class Val
        {
            public double N;
            public bool Real;
            public string Symbol;

            /// <summary>The 32-bit word: a float's bits, or the integer's low 32 bits.</summary>
            public int Word => Real ? BitConverter.ToInt32(BitConverter.GetBytes((float)N), 0) : (int)(long)N;
        }

        static readonly Regex Token = new Regex(@"\G\s*(0[xX][0-9A-Fa-f]+|(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?[rR]?|[A-Za-z_.$][\w.$]*|<<|>>|<=|>=|==|!=|&&|\|\||[-+*/%()~!<>&|^])");
        static readonly string[][] Levels = { new[] { "||" }, new[] { "&&" }, new[] { "|" }, new[] { "^" }, new[] { "&" },
            new[] { "==", "!=" }, new[] { "<", "<=", ">", ">=" }, new[] { "<<", ">>" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };

        /// <summary>Evaluates an expression with C operators; names go to the given function. Null when it is not one.</summary>
        static Val Evaluate(string expression, Func<string, Val> name)
        {
            var tokens = new List<string>();
            int at = 0;
            for (Match m; (m = Token.Match(expression, at)).Success && m.Length > 0; at += m.Length)
                tokens.Add(m.Groups[1].Value);
            if (expression.Substring(at).Trim().Length > 0 || tokens.Count == 0)
                return null;
            int next = 0;
            try
            {
                Val v = Binary(tokens, ref next, 0, name);
                return next == tokens.Count ? v : null;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return null;
            }
        }

        static Val Binary(List<string> t, ref int next, int level, Func<string, Val> name)
        {
            if (level == Levels.Length)
                return Unary(t, ref next, name);
            Val left = Binary(t, ref next, level + 1, name);
            while (next < t.Count && Levels[level].Contains(t[next]))
            {
                string op = t[next++];
                Val right = Binary(t, ref next, level + 1, name);
                bool real = left.Real || right.Real;
                // A symbol's address allows only a constant added or subtracted.
                if ((left.Symbol != null || right.Symbol != null)
                    && !(op == "+" && (left.Symbol == null || right.Symbol == null) || op == "-" && right.Symbol == null))
                    throw new FormatException();
                double a = left.N, b = right.N;
                long x = (long)a, y = (long)b;
                double r;
                switch (op)
                {
                    case "+": r = a + b; break;
                    case "-": r = a - b; break;
                    case "*": r = a * b; break;
                    case "/": r = real ? a / b : y == 0 ? throw new FormatException() : x / y; break;
                    case "%": r = y == 0 ? throw new FormatException() : x % y; real = false; break;
                    case "<<": r = x << (int)y; real = false; break;
                    case ">>": r = x >> (int)y; real = false; break;
                    case "&": r = x & y; real = false; break;
                    case "|": r = x | y; real = false; break;
                    case "^": r = x ^ y; real = false; break;
                    case "&&": r = a != 0 && b != 0 ? 1 : 0; real = false; break;
                    case "||": r = a != 0 || b != 0 ? 1 : 0; real = false; break;
                    case "==": r = a == b ? 1 : 0; real = false; break;
                    case "!=": r = a != b ? 1 : 0; real = false; break;
                    case "<": r = a < b ? 1 : 0; real = false; break;
                    case "<=": r = a <= b ? 1 : 0; real = false; break;
                    case ">": r = a > b ? 1 : 0; real = false; break;
                    default: r = a >= b ? 1 : 0; real = false; break;
                }
                left = new Val { N = r, Real = real, Symbol = left.Symbol ?? right.Symbol };
            }
            return left;
        }

        static Val Unary(List<string> t, ref int next, Func<string, Val> name)
        {
            if (next >= t.Count)
                throw new FormatException();
            string token = t[next++];
            var inv = CultureInfo.InvariantCulture;
            if (token == "-" || token == "+" || token == "~" || token == "!")
            {
                Val v = Unary(t, ref next, name);
                if (v.Symbol != null && token != "+")
                    throw new FormatException();
                return new Val { N = token == "-" ? -v.N : token == "~" ? ~(long)v.N : token == "!" ? (v.N == 0 ? 1 : 0) : v.N,
                    Real = v.Real && (token == "-" || token == "+") };
            }
            if (token == "(")
            {
                Val v = Binary(t, ref next, 0, name);
                if (next >= t.Count || t[next++] != ")")
                    throw new FormatException();
                return v;
            }
            if (token.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return new Val { N = ulong.Parse(token.Substring(2), NumberStyles.HexNumber, inv) };
            if (char.IsDigit(token[0]) || token[0] == '.' && token.Length > 1 && char.IsDigit(token[1]))
            {
                bool fraction = char.ToLowerInvariant(token[token.Length - 1]) == 'r';
                double n = double.Parse(fraction ? token.Substring(0, token.Length - 1) : token, NumberStyles.Float, inv);
                if (fraction)   // 1.31 fixed point
                    return new Val { N = Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(n * 2147483648.0))) };
                return new Val { N = n, Real = !Regex.IsMatch(token, @"^\d+$") };
            }
            if (Regex.IsMatch(token, @"^[A-Za-z_.$]"))
                return name(token) ?? throw new FormatException();
            throw new FormatException();
        }

        /// <summary>Splits a list at its top-level commas (not inside brackets, braces or quotes).</summary>
        static List<string> SplitList(string list)
        {
            var items = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= list.Length; i++)
            {
                char c = i < list.Length ? list[i] : ',';
                quoted ^= c == '"';
                depth += quoted ? 0 : "([{".IndexOf(c) >= 0 ? 1 : ")]}".IndexOf(c) >= 0 ? -1 : 0;
                if (c == ',' && depth == 0 && !quoted)
                {
                    items.Add(list.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            return items;
        }

        /// <summary>
        /// A .var's declarators (name and length text: null when none is given, "" for []) and its
        /// initial values; false when it is not of that form.
        /// </summary>
        static bool ParseVar(string rest, out List<Tuple<string, string>> decls, out List<string> values)
        {
            decls = new List<Tuple<string, string>>();
            values = new List<string>();
            int eq = rest.IndexOf('=');
            string left = (eq < 0 ? rest : rest.Substring(0, eq)).Trim(), right = eq < 0 ? null : rest.Substring(eq + 1).Trim();
            if (right != null)
            {
                if (right.StartsWith("{") && right.EndsWith("}"))
                    right = right.Substring(1, right.Length - 2);
                values = SplitList(right);
                if (values.Any(v => v.Length == 0))
                    return false;
            }
            if (left.Length == 0)
                return right != null;
            foreach (string decl in SplitList(left))
            {
                Match m = Regex.Match(decl, @"^" + Name + @"\s*(\[(.*)\])?$");
                if (!m.Success)
                    return false;
                decls.Add(Tuple.Create(Unquote(m.Groups[1].Value), m.Groups[2].Success ? m.Groups[3].Value.Trim() : null));
            }
            return true;
        }

        /// <summary>The numbers of a data file named in a .var (beside the source or in the working folder), or null.</summary>
        static List<string> DataFile(string name)
        {
            string path = new[] { Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), name), name }.FirstOrDefault(File.Exists);
            return path == null ? null : File.ReadAllText(path).Split(new[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        static SharcObject Assemble(string source, bool swc)
        {
            var items = Statements(source);
            var obj = new SharcObject();
            // First pass: the names the file defines or declares, so that code can refer forward.
            var known = new HashSet<string>();
            var globals = new HashSet<string>();
            foreach (var item in items)
            {
                string word = item.Value.Split(null)[0].Split('/')[0].ToLowerInvariant(), rest = Rest(item.Value);
                if (item.Value.EndsWith(":"))
                    known.Add(Unquote(item.Value.TrimEnd(':')));
                else if (word == ".global" || word == ".globl")
                    globals.UnionWith(rest.Split(',').Select(Unquote));
                else if (word == ".extern")
                    known.UnionWith(rest.Split(',').Select(Unquote));
                else if (word == ".var" && ParseVar(rest, out var decls, out _))
                    known.UnionWith(decls.Select(v => v.Item1));
            }

            SharcSection section = null;
            Func<SharcSection> current = () => section ?? (section = obj.AddSection(".text", true, swc ? 2 : 6));
            var defined = new Dictionary<string, SharcSymbol>();
            Action<int, string, SharcSymbol> define = (line, name, symbol) =>
            {
                if (defined.ContainsKey(name))
                    Error(line, "symbol '" + name + "' is already defined");
                defined[name] = symbol;
            };
            foreach (var item in items)
            {
                int line = item.Key;
                string text = item.Value;
                string word = text.Split(null)[0].Split('/')[0].ToLowerInvariant(), rest = Rest(text);
                if (text.EndsWith(":"))
                {
                    string name = Unquote(text.TrimEnd(':'));
                    SharcSection s = current();
                    // name.end closes the label name in the same section: it sets that symbol's size.
                    if (name.EndsWith(".end") && defined.TryGetValue(name.Substring(0, name.Length - 4), out SharcSymbol start)
                        && start.Section == s)
                        start.Size = (uint)s.WordCount - start.Value;
                    else
                        define(line, name, obj.AddSymbol(name, s, (uint)s.WordCount, 0, globals.Contains(name),
                            s.Code ? SymbolKind.Function : SymbolKind.Object));
                }
                else if (word == ".section" || word == ".segment")
                {
                    var qualifiers = Regex.Matches(text.Substring(word.Length), @"/\s*(\w+)").Cast<Match>()
                        .Select(m => m.Groups[1].Value.ToLowerInvariant()).ToList();
                    string name = Unquote(Regex.Replace(text.Substring(word.Length), @"/\s*\w+", ""));
                    bool code = !qualifiers.Contains("dm") && !qualifiers.Contains("data");
                    section = obj.Sections.FirstOrDefault(s => s.Name == name)
                        ?? obj.AddSection(name, code, !code ? 5 : swc || qualifiers.Contains("sw") ? 2 : 6);
                }
                else if (word == ".var")
                {
                    SharcSection s = current();
                    if (!ParseVar(rest, out var decls, out var values))
                    {
                        Error(line, "malformed .var");
                        continue;
                    }
                    // a data file in quotes, alone or in braces, gives the values it holds
                    if (values.Count == 1 && Regex.IsMatch(values[0], @"^""[^""]*""$")
                        && (values = DataFile(Unquote(values[0]))) == null)
                    {
                        Error(line, "cannot open data file " + rest.Substring(rest.IndexOf('"')));
                        continue;
                    }
                    if (decls.Count == 0)   // data without a name of its own, after a label
                        decls.Add(Tuple.Create((string)null, ""));
                    foreach (var v in decls)
                    {
                        Val length = v.Item2 == null ? new Val { N = Math.Max(values.Count, 1) }
                            : v.Item2 == "" ? new Val { N = values.Count } : Evaluate(v.Item2, n => null);
                        if (length == null || length.Real || length.N < 0)
                        {
                            Error(line, "bad length '" + v.Item2 + "'");
                            continue;
                        }
                        if (values.Count > length.N)
                        {
                            Error(line, "more initial values than the length of " + v.Item1);
                            continue;
                        }
                        if (v.Item1 != null)
                            define(line, v.Item1, obj.AddSymbol(v.Item1, s, (uint)s.WordCount, (uint)length.N, globals.Contains(v.Item1), SymbolKind.Object));
                        for (int i = 0; i < length.N; i++)
                        {
                            Val value = i >= values.Count ? new Val()
                                : Evaluate(values[i], n => known.Contains(n) ? new Val { Symbol = n } : null);
                            if (value == null)
                                Error(line, "bad value '" + values[i] + "' (not a number or a symbol the file defines or declares)");
                            else if (value.Symbol != null)
                                s.AddRelocation((uint)s.WordCount, value.Symbol, 13, (uint)value.Word);
                            s.AddInt32(value == null || value.Symbol != null ? 0 : value.Word);
                        }
                    }
                }
                else if (word == ".align")
                {
                    SharcSection s = current();
                    int.TryParse(rest, out int align);
                    while (align > 1 && s.WordCount % align != 0)
                        s.AddWord(0);
                }
                else if (!text.StartsWith("."))
                {
                    SharcSection s = current();
                    uint at = (uint)s.WordCount;
                    Match branch = Branch.Match(text);
                    var names = Names.Matches(branch.Success ? text.Substring(branch.Length) : text).Cast<Match>().Select(m => Unquote(m.Value));
                    string target = branch.Success
                        ? names.FirstOrDefault(n => !new[] { "pc", "db", "la", "ci", "lr", "else" }.Contains(n.ToLowerInvariant()))
                        : names.FirstOrDefault(known.Contains);
                    bool call = branch.Success && target != null;
                    s.AddWord(call ? (s.WordBytes == 2 ? 0x0600UL : 0x060000000000UL) : 0);
                    if (s.WordBytes == 2)
                    {
                        s.AddWord(0);
                        s.AddWord(0);
                    }
                    if (target != null)
                        s.AddRelocation(at, target, (byte)(call ? 11 : 12));
                }
            }
            foreach (SharcSection s in obj.Sections.Where(s => s.Code).ToList())
                obj.AddSymbol(s.Name, s, 0, (uint)s.WordCount, false, SymbolKind.Function);
            return obj;
        }

        static string Rest(string statement)
        {
            Match m = Regex.Match(statement, @"^\.\w+(\s*/\s*\w+)*\s*");
            return m.Success ? statement.Substring(m.Length) : statement;
        }
    }
}
