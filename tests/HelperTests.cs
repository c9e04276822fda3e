/*
 * Checks the HtmlParseBase helpers against exact expected strings and nodes. Some tests feed
 * string helpers pieces cut out of raw markup or out of attribute values that LoadHtml keeps as
 * written. Others run node helpers on trees built with ParserTests.Load. The expected values fix
 * where each helper cuts a value, what it trims, lowercases or decodes, and what it returns for
 * null, empty or unmatched input.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;
namespace System.SOLLAVEX.HTML.Tests
{
    /// <summary>
    /// Jobs 2 to 8: the helpers of HtmlParseBase on trees built by LoadHtml.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void CutsValuesOutOfRawMarkup()
        {
            // LoadHtml keeps the onclick value as written, inner quotes included, so the cut after
            // "('" leaves "w.aspx?x=1','_blank')" and GetUrlParam must stop at the single quote.
            HtmlNode a = HtmlParseBase.FindByTag(ParserTests.Load("<a href=\"p.aspx?id=2#top\" onclick=\"window.open('w.aspx?x=1','_blank')\">go</a>"), "a");
            string onclick = a.GetAttributeValue("onclick");
            Assert.Equal("w.aspx?x=1", HtmlParseBase.GetUrlParam(onclick.Substring(onclick.IndexOf("('") + 2)));
            // The href "p.aspx?id=2#top" is expected to lose everything from the '?' on.
            Assert.Equal("p.aspx", HtmlParseBase.ClearUrlParam(a.GetAttributeValue("href")));
            string raw = "<a href='a.htm' title=\"x\">";
            // The cut string begins "href='a.htm' title=...", so the value must end at the closing
            // single quote and not run on into the next attribute.
            Assert.Equal("a.htm", HtmlParseBase.GetDotValue(raw.Substring(raw.IndexOf("href"))));
        }

        [Fact]
        public void GetUrlParamEndsAtEarliestDelimiter()
        {
            // The leading space and '=' are dropped and the value ends at '&', keeping the '?' and
            // the first "x=1".
            Assert.Equal("a.aspx?x=1", HtmlParseBase.GetUrlParam(" =a.aspx?x=1&y=2"));
            // Here the single quote comes before the '&', so it ends the value.
            Assert.Equal("a", HtmlParseBase.GetUrlParam("a'b&c"));
            Assert.Equal("u", HtmlParseBase.GetUrlParam("u\"x'y"));
            // With no delimiter at all, the input comes back whole.
            Assert.Equal("plain", HtmlParseBase.GetUrlParam("plain"));
        }

        [Fact]
        public void GetDotValueReadsQuotedOrBareValues()
        {
            // The space after '=' is skipped, and a bare value ends at the next space.
            Assert.Equal("abc", HtmlParseBase.GetDotValue("x= abc >"));
            // Inside double quotes, a single quote is part of the value.
            Assert.Equal("a'b", HtmlParseBase.GetDotValue("title=\"a'b\">"));
            // With no '=', the value runs from the start up to '>'.
            Assert.Equal("abc", HtmlParseBase.GetDotValue("abc>def"));
            // A bare value keeps an apostrophe and ends only at '>'.
            Assert.Equal("abcdefghijkl'm", HtmlParseBase.GetDotValue("v=abcdefghijkl'm>"));
            Assert.Equal("longattribute='x'", HtmlParseBase.GetDotValue("longattribute='x'"));
            // An unclosed quote gives everything after it.
            Assert.Equal("xyz", HtmlParseBase.GetDotValue("a='xyz"));
        }

        [Fact]
        public void ClearUrlParamCutsAtQueryFragmentOrAmpersand()
        {
            // The cut is at the earliest of '#', '?' and '&'; here '#' comes before '?'.
            Assert.Equal("p.htm", HtmlParseBase.ClearUrlParam("p.htm#top?x"));
            Assert.Equal("a", HtmlParseBase.ClearUrlParam("a&b"));
            // Null gives "" rather than null.
            Assert.Equal("", HtmlParseBase.ClearUrlParam(null));
        }

        [Fact]
        public void CleansTextStrings()
        {
            // The title keeps its tab, &quot; and &nbsp; entities and CRLF, so ConvertString has
            // to decode &quot; to a quote and &nbsp; to a space and trim the tab and line break.
            HtmlNode a = HtmlParseBase.FindByTag(ParserTests.Load("<a title=\"\tSay &quot;hi&quot;&nbsp;now\r\n\">x</a>"), "a");
            Assert.Equal("Say \"hi\" now", HtmlParseBase.ConvertString(a.GetAttributeValue("title")));
            // Tags are removed without putting spaces in their place, and outer spaces are
            // trimmed, so " a", "c" and "d " join to "acd".
            Assert.Equal("acd", HtmlParseBase.ClearHTML(" a<b>c</b><br/>d "));
            // A tag with no closing '>' is dropped up to the end of the string.
            Assert.Equal("a", HtmlParseBase.ClearHTML("a<b"));
            Assert.Equal("", HtmlParseBase.ClearHTML(null));
            Assert.Equal("", HtmlParseBase.ConvertString(null));
        }

        [Fact]
        public void CollectsFormInputsAsParameters()
        {
            // The "outside" input is outside the form but is still expected. The unnamed input is
            // dropped, the duplicate "a" keeps its later value y, and "e" with no value gives
            // "e=".
            HtmlNode root = ParserTests.Load("<div><input name=outside value=1><form id=f><input name=a value=x><input value=noname><input name=a value=y><input name=e></form></div>");
            HtmlNode form = HtmlParseBase.FindByTag(root, "form");
            Hashtable ht = HtmlParseBase.GetForm(form);
            // The pairs are split and sorted because Hashtable enumeration order is not fixed, so
            // the joined string may come in any order.
            List<string> pairs = new List<string>(HtmlParseBase.ConvertParams(ht).Split('&'));
            pairs.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { "a=y", "e=", "outside=1" }, pairs);
            Assert.Equal("", HtmlParseBase.ConvertParams(new Hashtable()));
        }

        [Fact]
        public void GetFormFallsBackToDocumentWhenFormHasNoParent()
        {
            HtmlNode root = ParserTests.Load("<input name=top value=1><div><form><input name=in value=2></form></div>");
            HtmlNode form = HtmlParseBase.FindByTag(root, "form");
            // After Remove the form has no parent. Only the input still in the document is
            // expected, not the one inside the detached form.
            form.Remove();
            Assert.Equal("top=1", HtmlParseBase.ConvertParams(HtmlParseBase.GetForm(form)));
        }

        [Fact]
        public void StripsHiddenPartsCommentsScriptsAndStyles()
        {
            // The first p hides itself with "DISPLAY:NONE", matched ignoring case, and takes its
            // script and b with it. The comment, style and script go as well. The last p writes
            // "display: none" with a space and is kept.
            HtmlNode root = ParserTests.Load("<div id=r><p style=\"color:red;DISPLAY:NONE\">hidden<script>s</script><b style=display:none>b</b></p><!-- c --><style>x{}</style><script>y()</script><p style=\"display: none\">shown</p> text</div>");
            HtmlNode div = HtmlParseBase.FindByID(root, "r");
            HtmlParseBase.ClearNodeHTML(ref div);
            Assert.Equal("shown text", div.InnerText);
            HtmlNode none = null;
            // A null node passed by reference must not throw; the test has no other assertion.
            HtmlParseBase.ClearNodeHTML(ref none);
        }

        [Fact]
        public void ReadsNodeTextAndClass()
        {
            HtmlNode p = HtmlParseBase.FindByTag(ParserTests.Load("<p class=\"Big\tBtn\">\n  Hello\t&nbsp; <b>big</b>   world\r\n</p>"), "p");
            // "\n  Hello\t&nbsp; ", "big" and "   world\r\n" are joined; &nbsp; and each run of
            // white space become one space, and the ends are trimmed.
            Assert.Equal("Hello big world", HtmlParseBase.GetInnerText(p));
            // The class is lowercased, its tab becomes a space, and one space is added at each
            // end.
            Assert.Equal(" big btn ", HtmlParseBase.GetClassName(p));
            // With no class attribute, only the two padding spaces remain.
            Assert.Equal("  ", HtmlParseBase.GetClassName(HtmlParseBase.FindByTag(p, "b")));
            Assert.Equal("", HtmlParseBase.GetInnerText(null));
            // For null, GetClassName gives null while GetInnerText gives "".
            Assert.Null(HtmlParseBase.GetClassName(null));
        }

        [Fact]
        public void FindsFirstDescendantByIdTagClassOrAttribute()
        {
            HtmlNode root = ParserTests.Load("<div id=Main><a href=x.htm data-role=\" Nav-Link \" class=\"big btn\">1</a><span class=\"btn-x\">2</span><span class=\"BTN\">3</span></div>");
            HtmlNode a = HtmlParseBase.FindByTag(root, "a");
            Assert.Equal("div", HtmlParseBase.FindByID(root, "MAIN").Name);
            // An empty tag matches any name, so the first descendant in document order, the div,
            // is returned.
            Assert.Equal("div", HtmlParseBase.FindByTag(root, "").Name);
            Assert.Equal("2", HtmlParseBase.FindByTag(root, "span").InnerText);
            // "btn-x" does not count as class btn; "BTN" does, ignoring case.
            Assert.Equal("3", HtmlParseBase.FindByClassTag(root, "btn", "span").InnerText);
            Assert.Same(a, HtmlParseBase.FindByClassTag(root, "btn", ""));
            // The wanted value matches " Nav-Link " ignoring case and the surrounding spaces.
            Assert.Same(a, HtmlParseBase.FindByAttribTag(root, "data-role", "NAV-LINK", "a"));
            Assert.Same(a, HtmlParseBase.FindByContainAttribTag(root, "data-role", "nav", ""));
            // The contain search matches the substring "nav", but no span carries data-role.
            Assert.Null(HtmlParseBase.FindByContainAttribTag(root, "data-role", "nav", "span"));
            Assert.Null(HtmlParseBase.FindByID(root, "none"));
            Assert.Null(HtmlParseBase.FindByTag(root, "table"));
            Assert.Null(HtmlParseBase.FindByTag(null, "a"));
        }

        [Fact]
        public void FindsFirstDescendantByText()
        {
            HtmlNode root = ParserTests.Load("<div class=card><p class=t>Price: 10</p><p class=t> SALE </p></div>");
            // In document order the div comes before its p and its text also contains "Price", so
            // an empty tag returns the div.
            Assert.Equal("div", HtmlParseBase.FindByContainTag(root, "Price", "").Name);
            Assert.Equal("p", HtmlParseBase.FindByContainTag(root, "Price", "p").Name);
            // Text is matched with case here, so "price" finds nothing.
            Assert.Null(HtmlParseBase.FindByContainTag(root, "price", ""));
            Assert.Equal("Price: 10", HtmlParseBase.FindByContainClassTag(root, "10", "t", "").InnerText);
            // The element with class card is a div, so a search limited to p finds nothing.
            Assert.Null(HtmlParseBase.FindByContainClassTag(root, "10", "card", "p"));
            // The text is matched ignoring case and surrounding spaces, while InnerText still
            // returns it as written.
            Assert.Equal(" SALE ", HtmlParseBase.FindByTextTag(root, "sale", "p").InnerText);
        }
    }
}
