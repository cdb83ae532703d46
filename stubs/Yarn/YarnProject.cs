// Stand-in for Yarn Spinner for Unity: YarnProject, the asset holding .yarn scripts, with a parser for the plain subset DialogueRunner runs.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Holds the text of each .yarn file; the nodes are parsed again whenever the texts change.
    /// </summary>
    public class YarnProject : ScriptableObject
    {
        /// <summary>The contents of each .yarn file of the project.</summary>
        public List<string> Sources = new List<string>();

        private string parsedText;
        private Dictionary<string, YarnNode> nodes;

        internal bool TryGetNode(string title, out YarnNode node)
        {
            var text = string.Join("\n===\n", Sources ?? new List<string>());
            if (nodes == null || text != parsedText)
            {
                nodes = YarnParser.Parse(Sources ?? new List<string>());
                parsedText = text;
            }
            return nodes.TryGetValue(title ?? "", out node);
        }
    }

    internal sealed class YarnNode
    {
        public List<YarnStatement> Body;
    }

    internal abstract class YarnStatement
    {
    }

    /// <summary>A line of dialogue, with the character name split off.</summary>
    internal sealed class YarnLine : YarnStatement
    {
        public string Text;
        public string TextWithoutCharacterName;

        public LocalizedLine ToLocalizedLine()
        {
            return new LocalizedLine
            {
                Text = new MarkupParseResult(Text),
                TextWithoutCharacterName = new MarkupParseResult(TextWithoutCharacterName),
            };
        }
    }

    /// <summary>Consecutive <c>-&gt;</c> lines at one indent.</summary>
    internal sealed class YarnOptionGroup : YarnStatement
    {
        public readonly List<YarnOption> Options = new List<YarnOption>();
    }

    internal sealed class YarnOption
    {
        public YarnLine Line;
        /// <summary>The expression of <c>&lt;&lt;if EXPR&gt;&gt;</c>, or null when always available.</summary>
        public string Condition;
        public List<YarnStatement> Body;
    }

    /// <summary>Any <c>&lt;&lt;...&gt;&gt;</c>: the words inside.</summary>
    internal sealed class YarnCommand : YarnStatement
    {
        public string[] Tokens;
    }

    internal static class YarnParser
    {
        private static readonly Regex OptionCondition = new Regex(@"^(.*?)\s*<<\s*if\s+(.*?)\s*>>\s*$");

        private readonly struct SourceLine
        {
            public readonly int Indent;
            public readonly string Text;

            public SourceLine(int indent, string text)
            {
                Indent = indent;
                Text = text;
            }
        }

        public static Dictionary<string, YarnNode> Parse(IEnumerable<string> sources)
        {
            var nodes = new Dictionary<string, YarnNode>();
            foreach (var source in sources)
            {
                if (string.IsNullOrEmpty(source))
                {
                    continue;
                }

                string title = null;
                var inBody = false;
                var body = new List<SourceLine>();
                foreach (var raw in source.Replace("\r\n", "\n").Split('\n'))
                {
                    var text = StripComment(raw);
                    var trimmed = text.Trim();
                    if (!inBody)
                    {
                        if (trimmed == "---")
                        {
                            inBody = true;
                            body.Clear();
                        }
                        else if (trimmed.StartsWith("title:"))
                        {
                            title = trimmed.Substring("title:".Length).Trim();
                        }
                        continue;
                    }

                    if (trimmed == "===")
                    {
                        AddNode(nodes, title, body);
                        title = null;
                        inBody = false;
                    }
                    else if (trimmed.Length > 0)
                    {
                        body.Add(new SourceLine(Indent(text), trimmed));
                    }
                }

                if (inBody)
                {
                    Debug.LogError($"Yarn: node '{title}' has no closing ===; it ends with its file.");
                    AddNode(nodes, title, body);
                }
            }
            return nodes;
        }

        private static void AddNode(Dictionary<string, YarnNode> nodes, string title, List<SourceLine> body)
        {
            if (string.IsNullOrEmpty(title))
            {
                Debug.LogError("Yarn: a node has no 'title:' header and is skipped.");
                return;
            }
            // Yarn Spinner's compiler reports a node name defined twice as an error, but this stub
            // only logs it, keeps the first body and goes on.
            if (nodes.ContainsKey(title))
            {
                Debug.LogError($"Yarn: node '{title}' is defined twice; the first one is kept.");
                return;
            }

            var index = 0;
            nodes[title] = new YarnNode { Body = ParseBlock(body, ref index, -1) };
        }

        /// <summary>
        /// Parses the statements from <paramref name="index"/> on while lines are indented deeper
        /// than <paramref name="parentIndent"/>.
        /// </summary>
        private static List<YarnStatement> ParseBlock(List<SourceLine> lines, ref int index, int parentIndent)
        {
            var block = new List<YarnStatement>();
            while (index < lines.Count && lines[index].Indent > parentIndent)
            {
                var line = lines[index];
                if (line.Text.StartsWith("->"))
                {
                    var group = new YarnOptionGroup();
                    while (index < lines.Count && lines[index].Indent == line.Indent && lines[index].Text.StartsWith("->"))
                    {
                        var option = ParseOption(lines[index].Text.Substring(2).Trim());
                        index++;
                        // The option's body is every following line indented deeper than its arrow.
                        option.Body = ParseBlock(lines, ref index, line.Indent);
                        group.Options.Add(option);
                    }
                    block.Add(group);
                    continue;
                }

                index++;
                if (!line.Text.StartsWith("<<"))
                {
                    block.Add(ParseLine(line.Text));
                }
                else if (!line.Text.EndsWith(">>") || Tokenize(line.Text.Substring(2, line.Text.Length - 4)).Length == 0)
                {
                    Debug.LogError($"Yarn: malformed command '{line.Text}' is skipped.");
                }
                else
                {
                    block.Add(new YarnCommand { Tokens = Tokenize(line.Text.Substring(2, line.Text.Length - 4)) });
                }
            }
            return block;
        }

        private static YarnOption ParseOption(string text)
        {
            string condition = null;
            var match = OptionCondition.Match(text);
            if (match.Success)
            {
                text = match.Groups[1].Value;
                condition = match.Groups[2].Value;
            }
            return new YarnOption { Line = ParseLine(text), Condition = condition };
        }

        /// <summary>Splits "Name: text" at the first ": "; a line without one has no character.</summary>
        private static YarnLine ParseLine(string text)
        {
            var colon = text.IndexOf(": ");
            return new YarnLine
            {
                Text = text,
                TextWithoutCharacterName = colon > 0 ? text.Substring(colon + 2).TrimStart() : text,
            };
        }

        private static string[] Tokenize(string text) => text.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        /// <summary>Cuts a "//" comment that starts the line or follows whitespace.</summary>
        private static string StripComment(string line)
        {
            for (var at = line.IndexOf("//"); at >= 0; at = line.IndexOf("//", at + 1))
            {
                if (at == 0 || char.IsWhiteSpace(line[at - 1]))
                {
                    return line.Substring(0, at);
                }
            }
            return line;
        }

        /// <summary>Leading spaces, a tab counting as four.</summary>
        private static int Indent(string line)
        {
            var indent = 0;
            foreach (var c in line)
            {
                if (c == ' ')
                {
                    indent++;
                }
                else if (c == '\t')
                {
                    indent += 4;
                }
                else
                {
                    break;
                }
            }
            return indent;
        }
    }
}
