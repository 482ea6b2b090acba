// Stand-in for an Analysis Services server (no OLAP server is available here): tokenizer and parser of the MDX
// subset the OLAP providers send (SELECT with WITH MEMBER/SET, CREATE [SESSION] SET, DROP SET, DROP ... VISUAL TOTALS).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OlapServer.Mdx
{
    internal enum TokenKind { Word, Id, Key, Number, String, Op, End }

    internal class Token
    {
        public TokenKind Kind;
        public string Text;
        public int Position;
        public bool Is(string word) { return (Kind == TokenKind.Word || Kind == TokenKind.Op) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public override string ToString() { return Kind == TokenKind.Id ? "[" + Text + "]" : Kind == TokenKind.End ? "end of statement" : Text; }
    }

    internal abstract class Node { }
    internal class LiteralNode : Node { public object Value; }
    /// <summary>A name path such as [Product].[Category].&amp;[1] or count0.</summary>
    internal class NameNode : Node
    {
        public List<NameSegment> Segments = new List<NameSegment>();
        public bool IsBareWord { get { return Segments.Count == 1 && !Segments[0].Bracketed; } }
        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (NameSegment s in Segments)
                {
                    if (sb.Length > 0) sb.Append('.');
                    sb.Append(s.Key ? "&[" : "[").Append(s.Text.Replace("]", "]]")).Append(']');
                }
                return sb.ToString();
            }
        }
    }
    internal class NameSegment { public string Text; public bool Bracketed; public bool Key; }
    /// <summary>target.Word or target.Word(args): a property or method of a member, level, hierarchy, set or tuple.</summary>
    internal class DotNode : Node { public Node Target; public string Word; public List<Node> Args; }
    internal class CallNode : Node { public string Name; public List<Node> Args; }
    internal class SetNode : Node { public List<Node> Items; }
    internal class ParenNode : Node { public List<Node> Items; }
    internal class BinaryNode : Node { public string Op; public Node Left, Right; }
    internal class UnaryNode : Node { public string Op; public Node Operand; }

    internal abstract class Statement { }
    internal class SelectStatement : Statement
    {
        public List<Definition> With = new List<Definition>();
        public List<AxisSpec> Axes = new List<AxisSpec>();
        public string Cube;
        public Node Where;
    }
    internal class Definition { public bool IsSet; public List<NameSegment> Name; public Node Expression; }
    internal class AxisSpec { public bool NonEmpty; public Node Set; public List<string> Properties = new List<string>(); public int Ordinal; }
    internal class CreateSetStatement : Statement { public string Cube; public string Name; public Node Expression; }
    internal class DropSetStatement : Statement { public string Cube; public string Name; }
    internal class DropVisualTotalsStatement : Statement { public string Cube; }

    internal class Parser
    {
        private static readonly HashSet<string> s_dotWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "MEMBERS", "ALLMEMBERS", "CHILDREN", "PARENT", "CURRENTMEMBER", "CURRENT", "ITEM",
            "COUNT", "LEVEL", "ORDINAL", "HIERARCHY", "DIMENSION", "NAME", "UNIQUENAME", "CAPTION", "MEMBERVALUE",
        };
        private static readonly string[] s_axisNames = { "COLUMNS", "ROWS", "PAGES", "SECTIONS", "CHAPTERS" };

        private readonly List<Token> _tokens;
        private int _pos;

        private Parser(string text) { _tokens = Tokenize(text); }

        internal static Statement ParseStatement(string text)
        {
            Parser p = new Parser(text);
            Statement s = p.Statement();
            if (p.Peek.Kind != TokenKind.End) throw p.Error("Unexpected " + p.Peek);
            return s;
        }

        internal static Node ParseExpression(string text)
        {
            Parser p = new Parser(text);
            Node n = p.Expression();
            if (p.Peek.Kind != TokenKind.End) throw p.Error("Unexpected " + p.Peek);
            return n;
        }

        private Token Peek { get { return _tokens[_pos]; } }
        private Token PeekAt(int ahead) { return _tokens[Math.Min(_pos + ahead, _tokens.Count - 1)]; }
        private Token Next() { Token t = _tokens[_pos]; if (t.Kind != TokenKind.End) _pos++; return t; }
        private bool Accept(string text) { if (Peek.Is(text)) { _pos++; return true; } return false; }
        private void Expect(string text) { if (!Accept(text)) throw Error("Expected '" + text + "' but found " + Peek); }
        private OlapException Error(string message) { return new OlapException("Query (" + (Peek.Position + 1) + "): Parser: " + message + "."); }

        private Statement Statement()
        {
            if (Accept("CREATE"))
            {
                if (!Accept("SESSION")) Accept("GLOBAL");
                Expect("SET");
                List<NameSegment> path = NamePath();
                Expect("AS");
                CreateSetStatement c = new CreateSetStatement { Name = path[path.Count - 1].Text, Cube = CubeOf(path) };
                c.Expression = QuotedOrExpression();
                return c;
            }
            if (Accept("DROP"))
            {
                if (Accept("SET"))
                {
                    List<NameSegment> path = NamePath();
                    return new DropSetStatement { Name = path[path.Count - 1].Text, Cube = CubeOf(path) };
                }
                // DROP [GLOBAL CUBE] VISUAL TOTALS {FOR | FROM | ON} [cube][.[cube]]
                bool visual = false;
                while (Peek.Kind == TokenKind.Word)
                {
                    Token w = Next();
                    if (w.Is("TOTALS") && visual) { if (!Accept("FOR") && !Accept("FROM")) Expect("ON"); return new DropVisualTotalsStatement { Cube = NamePath()[0].Text }; }
                    visual = w.Is("VISUAL");
                }
                throw Error("Expected SET or VISUAL TOTALS after DROP");
            }
            SelectStatement s = new SelectStatement();
            if (Accept("WITH"))
            {
                while (Peek.Is("MEMBER") || Peek.Is("CALCULATED") || Peek.Is("SET"))
                {
                    Definition d = new Definition();
                    if (Accept("CALCULATED")) Expect("MEMBER");
                    else d.IsSet = Next().Is("SET");
                    d.Name = NamePath();
                    Expect("AS");
                    d.Expression = QuotedOrExpression();
                    // member properties: , SOLVE_ORDER = n, FORMAT_STRING = '...'
                    while (Peek.Is(",") && PeekAt(1).Kind == TokenKind.Word && PeekAt(2).Is("="))
                    {
                        // Calculated-member properties such as SOLVE_ORDER or FORMAT_STRING are
                        // skipped: the comma, property name and equals sign are stepped over and
                        // one further token is taken as the value and dropped. The Definition
                        // keeps only its expression, whereas Analysis Services applies these
                        // properties to the member it defines.
                        _pos += 3;
                        Next();
                    }
                    s.With.Add(d);
                }
            }
            Expect("SELECT");
            if (!Peek.Is("FROM"))
            {
                do
                {
                    AxisSpec a = new AxisSpec();
                    if (Accept("NON")) { Expect("EMPTY"); a.NonEmpty = true; }
                    a.Set = Expression();
                    if (Accept("DIMENSION")) Expect("PROPERTIES");
                    else Accept("PROPERTIES");
                    if (_tokens[_pos - 1].Is("PROPERTIES"))
                    {
                        do
                        {
                            List<NameSegment> p = NamePath();
                            a.Properties.Add(p[p.Count - 1].Text);
                        } while (Accept(","));
                    }
                    Expect("ON");
                    a.Ordinal = AxisOrdinal();
                    s.Axes.Add(a);
                } while (Accept(","));
            }
            Expect("FROM");
            if (Peek.Kind != TokenKind.Id && Peek.Kind != TokenKind.Word) throw Error("Expected a cube name but found " + Peek);
            s.Cube = Next().Text;
            if (Accept("WHERE")) s.Where = Expression();
            // CELL PROPERTIES names are read and thrown away, so the SelectStatement carries no
            // record of which cell properties were asked for, whereas Analysis Services returns
            // the requested cell properties with the result.
            if (Accept("CELL")) { Expect("PROPERTIES"); do { NamePath(); } while (Accept(",")); }
            for (int i = 0; i < s.Axes.Count; i++)
                if (s.Axes[i].Ordinal != i) throw new OlapException("Query: Axis numbers must be consecutive, starting with 0 (COLUMNS).");
            return s;
        }

        private int AxisOrdinal()
        {
            Token t = Next();
            if (t.Kind == TokenKind.Number) return Convert.ToInt32(t.Text, CultureInfo.InvariantCulture);
            int i = Array.FindIndex(s_axisNames, n => t.Is(n));
            if (i >= 0) return i;
            if (t.Is("AXIS")) { Expect("("); int n = Convert.ToInt32(Next().Text, CultureInfo.InvariantCulture); Expect(")"); return n; }
            _pos--;
            throw Error("Expected an axis name but found " + t);
        }

        private static string CubeOf(List<NameSegment> path)
        {
            return path.Count > 1 && !string.Equals(path[0].Text, "CURRENTCUBE", StringComparison.OrdinalIgnoreCase) ? path[0].Text : null;
        }

        private List<NameSegment> NamePath()
        {
            List<NameSegment> list = new List<NameSegment>();
            do
            {
                Token t = Next();
                if (t.Kind != TokenKind.Id && t.Kind != TokenKind.Word && t.Kind != TokenKind.Key) { _pos--; throw Error("Expected a name but found " + t); }
                list.Add(new NameSegment { Text = t.Text, Bracketed = t.Kind != TokenKind.Word, Key = t.Kind == TokenKind.Key });
            } while (Accept("."));
            return list;
        }

        private Node QuotedOrExpression()
        {
            if (Peek.Kind == TokenKind.String && (PeekAt(1).Kind == TokenKind.End || PeekAt(1).Is(",") || PeekAt(1).Kind == TokenKind.Word))
                return ParseExpression(Next().Text);
            return Expression();
        }

        internal Node Expression()
        {
            Node left = And();
            // Only OR is handled at this lowest precedence level. XOR, which Analysis Services
            // accepts as a logical operator, is left unconsumed here, so it surfaces as an
            // unexpected word in the caller.
            while (Peek.Is("OR"))
                left = new BinaryNode { Op = Next().Text.ToUpperInvariant(), Left = left, Right = And() };
            return left;
        }

        private Node And()
        {
            Node left = Not();
            while (Peek.Is("AND"))
            {
                Next();
                left = new BinaryNode { Op = "AND", Left = left, Right = Not() };
            }
            return left;
        }

        private Node Not()
        {
            if (Accept("NOT")) return new UnaryNode { Op = "NOT", Operand = Not() };
            Node left = Additive();
            if (Peek.Is("IS"))
            {
                Next();
                return new BinaryNode { Op = "IS", Left = left, Right = Additive() };
            }
            if (Peek.Kind == TokenKind.Op && (Peek.Text == "=" || Peek.Text == "<>" || Peek.Text == "<" || Peek.Text == ">" || Peek.Text == "<=" || Peek.Text == ">="))
                return new BinaryNode { Op = Next().Text, Left = left, Right = Additive() };
            return left;
        }

        private Node Additive()
        {
            Node left = Multiplicative();
            while (Peek.Is("+") || Peek.Is("-"))
                left = new BinaryNode { Op = Next().Text, Left = left, Right = Multiplicative() };
            return left;
        }

        private Node Multiplicative()
        {
            Node left = Unary();
            while (Peek.Is("*") || Peek.Is("/"))
                left = new BinaryNode { Op = Next().Text, Left = left, Right = Unary() };
            return left;
        }

        private Node Unary()
        {
            if (Accept("-")) return new UnaryNode { Op = "-", Operand = Unary() };
            if (Accept("+")) return Unary();
            Node n = Postfix();
            if (Accept(":")) n = new CallNode { Name = ":", Args = new List<Node> { n, Postfix() } };
            return n;
        }

        private Node Postfix()
        {
            Node n = Primary();
            while (Peek.Is("."))
            {
                Token t = PeekAt(1);
                NameNode name = n as NameNode;
                if (t.Kind == TokenKind.Word && (s_dotWords.Contains(t.Text) || t.Text.StartsWith("MEMBER_", StringComparison.OrdinalIgnoreCase)
                    || t.Text.StartsWith("LEVEL_", StringComparison.OrdinalIgnoreCase) || name == null))
                {
                    _pos += 2;
                    DotNode d = new DotNode { Target = n, Word = t.Text.ToUpperInvariant() };
                    if (Accept("(")) d.Args = Arguments(")");
                    n = d;
                }
                else if (name != null && (t.Kind == TokenKind.Word || t.Kind == TokenKind.Id || t.Kind == TokenKind.Key))
                {
                    _pos += 2;
                    name.Segments.Add(new NameSegment { Text = t.Text, Bracketed = t.Kind != TokenKind.Word, Key = t.Kind == TokenKind.Key });
                }
                else if (t.Kind == TokenKind.Id)
                {
                    _pos += 2;
                    n = new DotNode { Target = n, Word = t.Text.ToUpperInvariant() };
                }
                else
                    throw Error("Unexpected " + t + " after '.'");
            }
            return n;
        }

        private List<Node> Arguments(string close)
        {
            List<Node> args = new List<Node>();
            if (Accept(close)) return args;
            do { args.Add(Expression()); } while (Accept(","));
            Expect(close);
            return args;
        }

        private Node Primary()
        {
            Token t = Next();
            switch (t.Kind)
            {
                case TokenKind.Number:
                    int i;
                    if (int.TryParse(t.Text, NumberStyles.None, CultureInfo.InvariantCulture, out i)) return new LiteralNode { Value = i };
                    return new LiteralNode { Value = double.Parse(t.Text, NumberStyles.Float, CultureInfo.InvariantCulture) };
                case TokenKind.String:
                    return new LiteralNode { Value = t.Text };
                case TokenKind.Id:
                case TokenKind.Key:
                    NameNode n = new NameNode();
                    n.Segments.Add(new NameSegment { Text = t.Text, Bracketed = true, Key = t.Kind == TokenKind.Key });
                    return n;
                case TokenKind.Op:
                    if (t.Text == "{") return new SetNode { Items = Arguments("}") };
                    if (t.Text == "(") return new ParenNode { Items = Arguments(")") };
                    break;
                case TokenKind.Word:
                    if (Accept("(")) return new CallNode { Name = t.Text.ToUpperInvariant(), Args = Arguments(")") };
                    if ((t.Is("EXISTING") || t.Is("DISTINCT")) && (Peek.Kind == TokenKind.Word || Peek.Kind == TokenKind.Id || Peek.Is("{")))
                        return new CallNode { Name = t.Text.ToUpperInvariant(), Args = new List<Node> { Unary() } };
                    NameNode w = new NameNode();
                    w.Segments.Add(new NameSegment { Text = t.Text, Bracketed = false });
                    return w;
            }
            _pos--;
            throw Error("Unexpected " + t);
        }

        private static List<Token> Tokenize(string s)
        {
            List<Token> list = new List<Token>();
            int i = 0;
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) break;
                int start = i;
                char c = s[i];
                Token t = new Token { Position = start };
                if (c == '[' || (c == '&' && i + 1 < s.Length && s[i + 1] == '['))
                {
                    t.Kind = c == '&' ? TokenKind.Key : TokenKind.Id;
                    i += c == '&' ? 2 : 1;
                    StringBuilder sb = new StringBuilder();
                    while (true)
                    {
                        if (i >= s.Length) throw new OlapException("Query (" + (start + 1) + "): Parser: An identifier is not closed with ']'.");
                        if (s[i] == ']') { if (i + 1 < s.Length && s[i + 1] == ']') { sb.Append(']'); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t.Text = sb.ToString();
                }
                else if (c == '"' || c == '\'')
                {
                    t.Kind = TokenKind.String;
                    i++;
                    StringBuilder sb = new StringBuilder();
                    while (true)
                    {
                        if (i >= s.Length) throw new OlapException("Query (" + (start + 1) + "): Parser: A string is not closed.");
                        if (s[i] == c) { if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    t.Text = sb.ToString();
                }
                else if (char.IsDigit(c))
                {
                    t.Kind = TokenKind.Number;
                    while (i < s.Length && (char.IsDigit(s[i]) || (s[i] == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E')) { i++; if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++; while (i < s.Length && char.IsDigit(s[i])) i++; }
                    t.Text = s.Substring(start, i - start);
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    t.Kind = TokenKind.Word;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$')) i++;
                    t.Text = s.Substring(start, i - start);
                }
                else
                {
                    t.Kind = TokenKind.Op;
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "<=" || two == ">=" || two == "<>") { t.Text = two; i += 2; }
                    else if ("(){},.+-*/<>=:".IndexOf(c) >= 0) { t.Text = c.ToString(); i++; }
                    else throw new OlapException("Query (" + (start + 1) + "): Parser: Unexpected character '" + c + "'.");
                }
                list.Add(t);
            }
            list.Add(new Token { Kind = TokenKind.End, Text = string.Empty, Position = s.Length });
            return list;
        }
    }
}
