/*
 * Checks the tree that HtmlDocument.LoadHtml builds and what HtmlNode reads from it, by parsing
 * short strings and asserting on names, parents, attribute values and joined text. Load is shared
 * with HelperTests, which builds its trees the same way. The cases cover case folding, void and
 * self-closed elements, raw script and style content, comments and declarations, recovery from
 * unmatched end tags, stray '<' and truncated markup, and detaching nodes with Remove.
 */
using System.Collections.Generic;
using Xunit;
namespace System.SOLLAVEX.HTML.Tests
{
    /// <summary>
    /// Job 1, parsing HTML text into a node tree, and the parser rules the other jobs rest on.
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// Returns the "#document" root, where every helper search starts.
        /// </summary>
        internal static HtmlNode Load(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);
            return doc.DocumentNode;
        }

        [Fact]
        public void LoadHtmlBuildsTreeUnderDocumentNode()
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml("<html><body><p id=\"a\">Hi <b>there</b></p></body></html>");
            HtmlNode p = HtmlParseBase.FindByID(doc.DocumentNode, "a");
            Assert.Equal("#document", doc.DocumentNode.Name);
            Assert.Equal("body", p.ParentNode.Name);
            Assert.Equal("Hi there", p.InnerText);
            List<string> names = new List<string>();
            foreach (HtmlNode node in doc.DocumentNode.DescendantNodes())
            {
                names.Add(node.Name);
            }
            // A node comes before its children, so the text "Hi " comes before b and the text
            // "there" comes after it.
            Assert.Equal(new[] { "html", "body", "p", "#text", "b", "#text" }, names);
        }

        [Fact]
        public void NamesIgnoreCaseAndValuesStayAsWritten()
        {
            // In "id = k" the spaces around '=' are skipped, "checked" gets "", and the bare "50%"
            // ends at the next space.
            HtmlNode div = HtmlParseBase.FindByTag(Load("<DIV Class='A b' data-x=\"1 &amp; 2\" width=50% checked id = k>t</Div>"), "div");
            Assert.Equal("A b", div.GetAttributeValue("CLASS"));
            Assert.Equal("1 &amp; 2", div.GetAttributeValue("data-x"));
            Assert.Equal("50%", div.GetAttributeValue("width"));
            Assert.Equal("", div.GetAttributeValue("checked"));
            Assert.Equal("k", div.Id);
            Assert.Null(div.GetAttributeValue("title"));
            Assert.Equal("d", div.GetAttributeValue("title", "d"));
            // Exactly one p must have the text "a". That holds only if "</p>" closed "<P>"
            // regardless of case; otherwise the second p would nest inside the first, whose text
            // would then be "ab".
            Assert.Single(Load("<P>a</p><p>b</P>").Descendants("p"), n => n.InnerText == "a");
        }

        [Fact]
        public void VoidAndSelfClosedElementsTakeNoChildren()
        {
            // br and img are void elements, span is closed by "/>", and in "q />" the '/' sits
            // right before '>'. All four must stay childless, so the "abcd" text belongs to p.
            HtmlNode root = Load("<p>a<br>b<img src=x.png>c<span/>d<input name=q /></p>");
            HtmlNode p = HtmlParseBase.FindByTag(root, "p");
            foreach (string name in new[] { "br", "img", "span", "input" })
            {
                HtmlNode node = HtmlParseBase.FindByTag(root, name);
                Assert.Empty(node.DescendantNodes());
                Assert.Same(p, node.ParentNode);
            }
            Assert.Equal("abcd", p.InnerText);
        }

        [Fact]
        public void ScriptAndStyleContentIsOneTextNode()
        {
            // "</SCRIPT>" is found in any case. The '<' and "<div>" inside the script stay text.
            // The style content ends at "</style" and not at its first '>'. The last script has no
            // end tag, so its content runs to the end.
            HtmlNode root = Load("<script>if (a<b) x='<div>';</SCRIPT><style>p>b{}</style><p>t</p><script>open");
            Assert.Empty(root.Descendants("div"));
            Assert.Equal("if (a<b) x='<div>';", HtmlParseBase.FindByTag(root, "script").InnerText);
            Assert.Equal("p>b{}", HtmlParseBase.FindByTag(root, "style").InnerText);
            // The p is a child of the root because script and style are never left open.
            Assert.Same(root, HtmlParseBase.FindByTag(root, "p").ParentNode);
            Assert.Equal("if (a<b) x='<div>';p>b{}topen", root.InnerText);
        }

        [Fact]
        public void CommentsAreNodesAndDeclarationsAreDropped()
        {
            // The declarations make no nodes. The second comment is never closed, so it runs to
            // the end and takes in "<p>".
            HtmlNode root = Load("<!DOCTYPE html><?xml version=\"1.0\"?><!-- c --><p>x</p><!-- open <p>");
            List<HtmlNode> comments = new List<HtmlNode>(root.Descendants("#comment"));
            Assert.Equal(2, comments.Count);
            Assert.Equal(" c ", comments[0].InnerText);
            Assert.Equal(" open <p>", comments[1].InnerText);
            // The four nodes are the two comments, the p and its text.
            Assert.Equal(4, new List<HtmlNode>(root.DescendantNodes()).Count);
        }

        [Fact]
        public void EndTagClosesNearestOpenElementOfItsName()
        {
            // "</div>" closes b and span with it, so "y" goes to the root. "</i>" matches no open
            // element and closes nothing.
            HtmlNode root = Load("<div><span><b>x</div>y</i><ul><li>a<li>b");
            HtmlNode y = HtmlParseBase.FindByTextTag(root, "y", "#text");
            Assert.Same(root, y.ParentNode);
            HtmlNode ul = HtmlParseBase.FindByTag(root, "ul");
            Assert.Same(root, ul.ParentNode);
            // li is not closed by the next li, so the second li nests in the first; the ul's text
            // is still "ab".
            Assert.Equal("ab", ul.InnerText);
        }

        [Fact]
        public void StrayLessThanStaysTextAndMalformedNeverThrows()
        {
            // A '<' before a space or a digit, "</" before a space, and a final '<' with nothing
            // after it all stay text, so the whole string is one text node.
            Assert.Equal("a < b <3 </ x <", Load("a < b <3 </ x <").InnerText);
            // Text made only of white space is kept untrimmed.
            Assert.Equal(" \n", Load("<p> \n</p>").InnerText);
            // Each input is cut short, such as a quote that never closes (its value then runs to
            // the end) or an attribute with an empty name (which is skipped). The test passes only
            // if none of them throws.
            foreach (string html in new[] { "<", "</", "<!", "<!--", "<a href=\"x", "<div =x>", "<a b='", "</p", "<p/" })
            {
                Load(html);
            }
        }

        [Fact]
        public void RemoveDetachesNodeEvenAfterItsParentWasRemoved()
        {
            HtmlNode root = Load("<div><p><b>x</b></p></div>");
            HtmlNode p = HtmlParseBase.FindByTag(root, "p");
            HtmlNode b = HtmlParseBase.FindByTag(root, "b");
            p.Remove();
            // b is removed after p was detached, but its parent is still p, so b leaves p; p ends
            // up empty and the root keeps only the div.
            b.Remove();
            Assert.Null(p.ParentNode);
            Assert.Null(b.ParentNode);
            Assert.Empty(p.DescendantNodes());
            Assert.Single(root.DescendantNodes());
        }
    }
}
