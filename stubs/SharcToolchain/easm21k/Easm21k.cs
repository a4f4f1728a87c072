/*
 * Stand-in for easm21k, the SHARC assembler that BaseSharcIC.GenerateObjectCode runs on the
 * generated assembly file before it reads the object back with ELFObjFileManager. It lays out
 * sections, labels, data and symbols for real and writes them as a SHARC ELF object (SharcElf),
 * but it does not encode SHARC instructions, and it does not run the preprocessor:
 * - '#' lines are skipped, comments (line and block) dropped; statements end with ';'.
 * - .section[/pm|/dm|/sw|/code|/data] name (or .segment) opens or continues a section: /dm and
 *   /data hold 40-bit data words, the others code in 48-bit words (16-bit with /sw or -swc).
 *   Statements before any section go to a code section .text.
 * - name: defines a label (a function in code, an object in data); a later name.end: gives it its
 *   size. .global names, .extern names, .var name[N] = values (integers, 0x hex, floats, 1.31
 *   fractions with an r suffix) and .align N are kept; other directives are ignored.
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
            SharcObject obj = Assemble(source, swc);
            // The 2146x family and its successors carry machine 0x87, the earlier ones 0x25.
            if (proc != null && Regex.IsMatch(proc, @"21[4-9]\d\d"))
                obj.Machine = 0x87;
            if (errors > 0)
                return 1;
            obj.Save(output ?? Path.ChangeExtension(file, ".doj"));
            return 0;
        }

        /// <summary>Drops comments and '#' lines, keeping the line breaks.</summary>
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
                else if ((c == '/' && next == '/')
                    || (c == '#' && text.ToString().Substring(text.ToString().LastIndexOf('\n') + 1).Trim().Length == 0))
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

        /// <summary>The declarators of a .var: name, word count and initial values.</summary>
        static List<Tuple<string, int, string[]>> Variables(string rest)
        {
            var vars = new List<Tuple<string, int, string[]>>();
            int eq = rest.IndexOf('=');
            string[] values = eq < 0 ? new string[0] : rest.Substring(eq + 1).Split(',').Select(v => v.Trim()).ToArray();
            foreach (string decl in (eq < 0 ? rest : rest.Substring(0, eq)).Split(','))
            {
                Match m = Regex.Match(decl, @"^\s*" + Name + @"\s*(\[\s*(\d+)\s*\])?\s*$");
                if (!m.Success)
                    vars.Add(null);
                else
                    vars.Add(Tuple.Create(Unquote(m.Groups[1].Value),
                        m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : Math.Max(values.Length, 1), values));
            }
            return vars;
        }

        /// <summary>An initial value as a 32-bit word: integer, 0x hex, float, or 1.31 fraction ("0.5r").</summary>
        static int? Value(string v)
        {
            var inv = CultureInfo.InvariantCulture;
            if (v.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                && uint.TryParse(v.Substring(2), NumberStyles.HexNumber, inv, out uint hex))
                return (int)hex;
            if (int.TryParse(v, NumberStyles.Integer, inv, out int whole))
                return whole;
            if (v.EndsWith("r", StringComparison.OrdinalIgnoreCase)
                && double.TryParse(v.Substring(0, v.Length - 1), NumberStyles.Float, inv, out double fraction))
                return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(fraction * 2147483648.0)));
            if (float.TryParse(v, NumberStyles.Float, inv, out float real))
                return BitConverter.ToInt32(BitConverter.GetBytes(real), 0);
            return null;
        }

        static SharcObject Assemble(string source, bool swc)
        {
            var items = Statements(StripComments(source));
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
                else if (word == ".var")
                    known.UnionWith(Variables(rest).Where(v => v != null).Select(v => v.Item1));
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
                    foreach (var v in Variables(rest))
                    {
                        if (v == null || v.Item3.Length > v.Item2)
                        {
                            Error(line, "malformed .var");
                            continue;
                        }
                        define(line, v.Item1, obj.AddSymbol(v.Item1, s, (uint)s.WordCount, (uint)v.Item2, globals.Contains(v.Item1), SymbolKind.Object));
                        for (int i = 0; i < v.Item2; i++)
                        {
                            int? value = i < v.Item3.Length ? Value(v.Item3[i]) : 0;
                            if (value == null)
                                Error(line, "bad value '" + v.Item3[i] + "'");
                            s.AddInt32(value ?? 0);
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
            Match m = Regex.Match(statement, @"^\.\w+(/\s*\w+)*\s*");
            return m.Success ? statement.Substring(m.Length) : statement;
        }
    }
}
