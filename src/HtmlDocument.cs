using System;
using System.Collections.Generic;
namespace System.SOLLAVEX.HTML
{
    /// <summary>
    /// Holds the node tree parsed from HTML text. Malformed markup never throws: what cannot be
    /// read as a tag stays text, and elements still open at the end are closed there.
    /// </summary>
    public class HtmlDocument
    {
        /// <summary>
        /// Empty marks void elements, which take no children; CData marks elements whose content
        /// is one text node up to their end tag.
        /// </summary>
        private static readonly Dictionary<string, HtmlElementFlag> ElementsFlags = new Dictionary<string, HtmlElementFlag>
        {
            { "area", HtmlElementFlag.Empty }, { "base", HtmlElementFlag.Empty }, { "br", HtmlElementFlag.Empty },
            { "col", HtmlElementFlag.Empty }, { "embed", HtmlElementFlag.Empty }, { "hr", HtmlElementFlag.Empty },
            { "img", HtmlElementFlag.Empty }, { "input", HtmlElementFlag.Empty }, { "link", HtmlElementFlag.Empty },
            { "meta", HtmlElementFlag.Empty }, { "param", HtmlElementFlag.Empty }, { "source", HtmlElementFlag.Empty },
            { "track", HtmlElementFlag.Empty }, { "wbr", HtmlElementFlag.Empty },
            { "script", HtmlElementFlag.CData }, { "style", HtmlElementFlag.CData }
        };

        /// <summary>
        /// The root of the tree.
        /// </summary>
        public HtmlNode DocumentNode { get; private set; }

        /// <summary>
        /// Parses the text into a new tree under DocumentNode.
        /// </summary>
        public void LoadHtml(string html)
        {
            DocumentNode = new HtmlNode(HtmlNodeType.Document, "#document", this);
            List<HtmlNode> open = new List<HtmlNode>();
            open.Add(DocumentNode);
            int len = html.Length;
            int pos = 0;
            int textStart = 0;
            while (pos < len)
            {
                if (html[pos] != '<' || pos + 1 >= len)
                {
                    pos++;
                    continue;
                }
                char next = html[pos + 1];
                bool endTag = next == '/' && pos + 2 < len && char.IsLetter(html[pos + 2]);
                if (!endTag && next != '!' && next != '?' && !char.IsLetter(next))
                {
                    // A '<' that starts no tag, end tag, comment or declaration stays text.
                    pos++;
                    continue;
                }
                AddText(open[open.Count - 1], html, textStart, pos);
                int end;
                if (string.CompareOrdinal(html, pos, "<!--", 0, 4) == 0)
                {
                    end = html.IndexOf("-->", pos + 4, StringComparison.Ordinal);
                    HtmlNode comment = new HtmlNode(HtmlNodeType.Comment, "#comment", this);
                    comment.Text = html.Substring(pos + 4, (end == -1 ? len : end) - pos - 4);
                    open[open.Count - 1].AppendChild(comment);
                    pos = end == -1 ? len : end + 3;
                }
                else if (next == '!' || next == '?')
                {
                    // A declaration such as <!DOCTYPE html> or <?xml ...?> makes no node.
                    end = html.IndexOf('>', pos);
                    pos = end == -1 ? len : end + 1;
                }
                else if (endTag)
                {
                    string name = html.Substring(pos + 2, NameEnd(html, pos + 2) - pos - 2).ToLower();
                    // The nearest open element of that name is closed with all opened inside it.
                    for (int i = open.Count - 1; i > 0; i--)
                    {
                        if (open[i].Name == name)
                        {
                            open.RemoveRange(i, open.Count - i);
                            break;
                        }
                    }
                    end = html.IndexOf('>', pos);
                    pos = end == -1 ? len : end + 1;
                }
                else
                {
                    pos = ReadElement(open, html, pos + 1);
                }
                textStart = pos;
            }
            AddText(open[open.Count - 1], html, textStart, len);
        }

        /// <summary>
        /// Reads a start tag from its name on, adds the element to the innermost open one and
        /// returns the position after the tag, or after the end tag of script and style.
        /// </summary>
        private int ReadElement(List<HtmlNode> open, string html, int pos)
        {
            int len = html.Length;
            int nameEnd = NameEnd(html, pos);
            string name = html.Substring(pos, nameEnd - pos).ToLower();
            HtmlNode element = new HtmlNode(HtmlNodeType.Element, name, this);
            open[open.Count - 1].AppendChild(element);
            bool selfClosed = false;
            pos = nameEnd;
            while (pos < len && html[pos] != '>')
            {
                if (char.IsWhiteSpace(html[pos]))
                {
                    pos++;
                    continue;
                }
                if (html[pos] == '/')
                {
                    pos++;
                    selfClosed = pos < len && html[pos] == '>';
                    continue;
                }
                int start = pos;
                while (pos < len && !char.IsWhiteSpace(html[pos]) && html[pos] != '=' && html[pos] != '>' && html[pos] != '/')
                {
                    pos++;
                }
                string attrName = html.Substring(start, pos - start).ToLower();
                while (pos < len && char.IsWhiteSpace(html[pos]))
                {
                    pos++;
                }
                string value = "";
                if (pos < len && html[pos] == '=')
                {
                    pos++;
                    while (pos < len && char.IsWhiteSpace(html[pos]))
                    {
                        pos++;
                    }
                    if (pos < len && (html[pos] == '"' || html[pos] == '\''))
                    {
                        int close = html.IndexOf(html[pos], pos + 1);
                        if (close == -1)
                        {
                            close = len;
                        }
                        value = html.Substring(pos + 1, close - pos - 1);
                        pos = Math.Min(close + 1, len);
                    }
                    else
                    {
                        start = pos;
                        while (pos < len && !char.IsWhiteSpace(html[pos]) && html[pos] != '>')
                        {
                            pos++;
                        }
                        value = html.Substring(start, pos - start);
                    }
                }
                if (attrName != "")
                {
                    element.Attributes.TryAdd(attrName, value);
                }
            }
            pos = Math.Min(pos + 1, len);

            HtmlElementFlag flags;
            ElementsFlags.TryGetValue(name, out flags);
            if (selfClosed || (flags & HtmlElementFlag.Empty) != 0)
            {
                return pos;
            }
            if ((flags & HtmlElementFlag.CData) != 0)
            {
                // The content up to the end tag, in any case, is one text node and is not parsed.
                int end = html.IndexOf("</" + name, pos, StringComparison.OrdinalIgnoreCase);
                if (end == -1)
                {
                    end = len;
                }
                AddText(element, html, pos, end);
                end = html.IndexOf('>', end);
                return end == -1 ? len : end + 1;
            }
            open.Add(element);
            return pos;
        }

        /// <summary>
        /// Returns where the tag name that starts at pos ends: at white space, '/' or '&gt;'.
        /// </summary>
        private static int NameEnd(string html, int pos)
        {
            while (pos < html.Length && !char.IsWhiteSpace(html[pos]) && html[pos] != '/' && html[pos] != '>')
            {
                pos++;
            }
            return pos;
        }

        /// <summary>
        /// Adds the text between start and end, when there is any, to the parent.
        /// </summary>
        private void AddText(HtmlNode parent, string html, int start, int end)
        {
            if (end > start)
            {
                HtmlNode text = new HtmlNode(HtmlNodeType.Text, "#text", this);
                text.Text = html.Substring(start, end - start);
                parent.AppendChild(text);
            }
        }
    }
}
