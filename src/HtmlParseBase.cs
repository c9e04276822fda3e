/*
 * Static helpers for scraping HTML, with no shared state between calls. One group walks an
 * HtmlNode subtree through DescendantNodes and returns the first node that matches, or null when
 * nothing matches or the start node is null. Another group reads that tree to collect form inputs
 * or prunes it in place. The rest trim and clean raw strings such as URLs, attribute fragments and
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace System.SOLLAVEX.HTML
{
    public class HtmlParseBase
    {
        /// <summary>
        /// Cuts the URL at the earliest of '&amp;', a single quote or a double quote, after
        /// trimming it and dropping one leading '='. For example, "=a.htm?x=1&amp;y=2" becomes
        /// "a.htm?x=1", and "page.htm','_blank');" becomes "page.htm".
        /// </summary>
        public static string GetUrlParam(string url)
        {
            string newurl = url.Trim();
            if (newurl.StartsWith("="))
            {
                newurl = newurl.Substring(1);
            }
            int p = newurl.IndexOf('&');

            // Check if there is a Javascript function call with 'url', like onclick="javascript:window.open('url','_blank');" type.
            int p2 = newurl.IndexOf('\'');
            // A quote replaces the current cut point only when there is no cut yet or the quote
            // comes before it.
            if (p2 > -1 && (p == -1 || p > p2))
            {
                p = p2;
            }

            p2 = newurl.IndexOf('"');
            if (p2 > -1 && (p == -1 || p > p2))
            {
                p = p2;
            }

            if (p > -1)
            {
                newurl = newurl.Substring(0, p);
            }

            return newurl;

        }

        /// <summary>
        /// Pulls a value out of an attribute-like fragment. For example, "href='a.htm' target"
        /// drops "href=" and then takes the text between the single quotes, giving "a.htm". An
        /// unquoted "x=abc&gt;rest" gives "abc". An '=' at index 10 or later is not treated as a
        /// separator, and the whole string goes on to the quote search.
        /// </summary>
        public static string GetDotValue(string html)
        {
            int p;
            string value = html;
            p = value.IndexOf('=');
            
            // An '=' within the first ten characters is treated as the name/value separator and
            // everything up to it is dropped. Input with no '=' gets -1 here, so p + 1 keeps
            // the whole string.
            if (p < 10)
            {
                value = value.Substring(p + 1);
            }

            char delimiter = '\'';
            p = value.IndexOf('\'');
            int p2 = value.IndexOf('"');

            // Quotes found after index 10 are ignored, so only a quote near the start can open the
            // value.
            if (p > 10)
            {
                p = -1;

            }
            if (p2 > 10)
            {
                p2 = -1;
            }
            // With no usable quote the value runs up to '>'. If there is no '>', it is returned as
            // is, without trimming.
            if (p == -1 && p2 == -1)
            {
                delimiter = '>';
            }
            else if (p == -1)
            {
                delimiter = '"';
            }
            else if (p2 == -1)
            {
                delimiter = '\'';
            }
            else if (p > p2)
            {
                delimiter = '"';
            }

            if (delimiter == '>')
            {
                p = value.IndexOf('>');
                if (p > -1)
                {
                    value = value.Substring(0, p).Trim();
                }
            }
            else
            {


                // The chosen delimiter was found above, so this skips past its first occurrence.
                // If there is no second occurrence, the rest of the string is kept.
                value = value.Substring(value.IndexOf(delimiter) + 1);

                p = value.IndexOf(delimiter);
                if (p > -1)
                {
                    value = value.Substring(0, p);
                }
            }

            return value;

        }

        /// <summary>
        /// Searches the descendants of the form's parent rather than the form itself, so inputs in
        /// sibling elements are collected too. When the form has no parent, the whole document is
        /// searched.
        /// </summary>
        public static Hashtable GetForm(HtmlNode hnform)
        {
            HtmlNode parent = hnform.ParentNode;
            if (parent == null)
            {
                parent = hnform.OwnerDocument.DocumentNode;
            }
            Hashtable ht = new Hashtable();
            string aname;
            foreach (HtmlNode hn in parent.DescendantNodes())
            {
                if (hn.Name != null && hn.Name.ToLower() == "input")
                {
                    aname = hn.GetAttributeValue("name");
                    if (!string.IsNullOrEmpty(aname))
                    {
                        // Indexer assignment means a later input with the same name overwrites an
                        // earlier one.
                        ht[aname] = hn.GetAttributeValue("value");
                    }

                }
            }
            return ht;

        }

        /// <summary>
        /// Joins entries as key=value pairs separated by '&amp;', with keys and values used as they
        /// are. Hashtable order is not fixed, so {a:1, b:2} may give "a=1&amp;b=2" or
        /// "b=2&amp;a=1". An empty table gives "".
        /// </summary>
        public static string ConvertParams(Hashtable ht)
        {
            string parms = "";
            foreach (DictionaryEntry de in ht)
            {
                if (!string.IsNullOrEmpty(de.Key.ToString()))
                {
                    parms += de.Key + "=" + de.Value + "&";
                }
            }
            parms = parms.TrimEnd(new char[] { '&' });
            return parms;
        }

        /// <summary>
        /// Prunes the subtree in place. Elements whose style contains "display:none" are removed
        /// along with comments, and then script and style elements are removed. The node reference
        /// itself is not reassigned.
        /// </summary>
        public static void ClearNodeHTML(ref HtmlNode hn)
        {
            if (hn == null)
            {
                return;
            }

            // Nodes are gathered first and removed afterwards, so the tree is not changed while
            // DescendantNodes is being enumerated.
            List<HtmlNode> li = new List<HtmlNode>();
            string style;
            foreach (HtmlNode chnode in hn.DescendantNodes())
            {
                style = chnode.GetAttributeValue("style");
                if (style != null)
                {
                    style = style.ToLower();
                    // Only the exact text "display:none" matches, so "display: none" with a space
                    // leaves the node in place.
                    if (style.IndexOf("display:none", StringComparison.CurrentCultureIgnoreCase) > -1)
                    {
                        li.Add(chnode);
                    }
                }
            }


            // Remove comments
            foreach (HtmlNode chnode in hn.Descendants("#comment"))
            {
                li.Add(chnode);
            }

            foreach (HtmlNode chnode in li)
            {
                chnode.Remove();
            }

            // The list is emptied so the second pass does not remove the first batch again. That
            // pass runs after the first removals, so scripts inside hidden nodes are already gone.
            li.Clear();

            // Remove scripts.
            foreach (HtmlNode chnode in hn.Descendants("script"))
            {
                li.Add(chnode);
            }


            // Remove css
            foreach (HtmlNode chnode in hn.Descendants("style"))
            {
                li.Add(chnode);
            }


            foreach (HtmlNode chnode in li)
            {
                chnode.Remove();
            }

        }


        /// <summary>
        /// Normalises inner text. Newlines, carriage returns and tabs are deleted outright rather
        /// than turned into spaces, so text on separate lines joins together. Runs of spaces then
        /// shrink to one, so "a   b" becomes "a b".
        /// </summary>
        public static string GetInnerText(HtmlNode hn)
        {
            if (hn == null)
            {
                return "";
            }
            string str = hn.InnerText;
            if (str == null)
            {
                return "";
            }
            // &nbsp; becomes a space before Trim, so non-breaking spaces at the ends are trimmed
            // too.
            str = str.Replace("&nbsp;", " ");
            str = str.Replace("\n", "").Replace("\r", "").Replace("\t", "").Trim();

            string newstr = "";
            int spacecount = 0;
            foreach (char c in str)
            {
                if (c == ' ')
                {
                    spacecount = spacecount + 1;
                }
                else
                {
                    spacecount = 0;
                }
                // spacecount reaches 2 on the second consecutive space, so only the first space of
                // each run is kept.
                if (spacecount < 2)
                {
                    newstr = newstr + c;
                }
            }
            return newstr;
        }

        /// <summary>
        /// Unlike GetInnerText, this turns control characters into spaces, also decodes &amp;quot;,
        /// and keeps repeated spaces.
        /// </summary>
        public static string ConvertString(String str)
        {
            if (str == null)
            {
                return "";
            }
            return str.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ').Replace("&quot;", "\"").Replace("&nbsp;", " ").Trim();
        }

        /// <summary>
        /// Keeps only the part before the first '?', then '#', then '&amp;'. For example,
        /// "p.htm?a=1#top" becomes "p.htm".
        /// </summary>
        public static string ClearUrlParam(string str)
        {
            if (str == null)
            {
                return "";
            }

            int p;

            p = str.IndexOf('?');
            if (p > -1)
            {
                str = str.Substring(0, p);
            }

            p = str.IndexOf('#');
            if (p > -1)
            {
                str = str.Substring(0, p);
            }

            p = str.IndexOf('&');
            if (p > -1)
            {
                str = str.Substring(0, p);
            }



            return str;
        }

        /// <summary>
        /// Removes everything from each '&lt;' through the next '&gt;'. For example,
        /// "a&lt;b&gt;c&lt;/b&gt;d" becomes "acd". Entities are left as they are.
        /// </summary>
        public static string ClearHTML(string str)
        {
            if (str == null)
            {
                return "";
            }

            string news = "";

            int p;
            while (true)
            {
                p = str.IndexOf('<');
                if (p == -1)
                {
                    news += str;
                    break;
                }
                news += str.Substring(0, p);
                str = str.Substring(p);
                p = str.IndexOf('>');
                // A '<' with no closing '>' discards the rest of the input.
                if (p == -1)
                {
                    break;
                }

                str = str.Substring(p + 1);

            }


            return news.Trim();
        }
        /// <summary>
        /// Get a class name lower case and padded with single space.
        /// </summary>
        /// <param name="hn">The Node</param>
        /// <returns>Lower case class name with single space pad.</returns>
        public static string GetClassName(HtmlNode hn)
        {
            if (hn == null)
            {
                return null;
            }

            // The padding lets callers test for a whole class name as " name ", which cannot match
            // part of a longer name.
            string cls = " " + hn.GetAttributeValue("class", "") + " ";
            cls = cls.ToLower().Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
            return cls;
        }

        public static HtmlNode FindByID(HtmlNode hn, string id)
        {
            if (hn == null)
            {
                return null;
            }
            // Both sides are lowercased, so ids match regardless of case.
            id = id.ToLower();
            foreach (HtmlNode chnode in hn.DescendantNodes())
            {
                if (chnode.Id != null && chnode.Id.ToLower() == id)
                {
                    return chnode;
                }
            }
            return null;
        }

        public static HtmlNode FindByContainAttribTag(HtmlNode hn, string attr, string contain, string tag)
        {
            if (hn == null)
            {
                return null;
            }


            string val;
            string nodename;

            foreach (HtmlNode chnode in hn.DescendantNodes())
            {

                nodename = "";

                if (chnode.Name != null)
                {
                    nodename = chnode.Name.ToLower();

                }
                // Atribute
                val = chnode.GetAttributeValue(attr,"");

                if (val == null)
                {
                    val="";
                }
                // The attribute value is trimmed and lowercased, but contain is used as given in
                // an ordinal Contains, so it must be lowercase to match. An empty contain matches
                // every node, including nodes without the attribute.
                val=val.Trim().ToLower();
    
                if (val.Contains(contain))
                {
                    // Tag is compared with the lowercased node name, so it must be lowercase. ""
                    // accepts any node.
                    if (tag == "" || nodename == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;

        }

        public static HtmlNode FindByAttribTag(HtmlNode hn, string attr, string value, string tag)
        {
            if (hn == null)
            {
                return null;
            }


            string val;
            string nodename;

            foreach (HtmlNode chnode in hn.DescendantNodes())
            {

                nodename = "";

                if (chnode.Name != null)
                {
                    nodename = chnode.Name.ToLower();

                }
                // Atribute
                val = chnode.GetAttributeValue(attr, "");

                if (val == null)
                {
                    val = "";
                }
                val = val.Trim().ToLower();

                // A missing attribute reads as "", so passing value "" matches nodes that lack the
                // attribute.
                if (val.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (tag == "" || nodename == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;

        }

        public static HtmlNode FindByTag(HtmlNode hn, string tag)
        {
            if (hn == null)
            {
                return null;
            }
            string nodename;

            foreach (HtmlNode chnode in hn.DescendantNodes())
            {

                nodename = "";

                if (chnode.Name != null)
                {
                    nodename = chnode.Name.ToLower();

                }


                // With tag "", the first descendant in enumeration order is returned, whatever its
                // kind.
                if (tag == "" || nodename == tag)
                {
                    return chnode;

                }
            }
            return null;
        }

        public static HtmlNode FindByClassTag(HtmlNode hn, string classname, string tag)
        {
            if (hn == null)
            {
                return null;
            }
            // The node's class is lowercased and padded, so classname must be lowercase. For
            // example, class "btn main" becomes " btn main ", which contains " main ". A
            // multi-word classname only matches when its names appear next to each other in that
            // order.
            string _class = " " + classname + " ";

            string cls;
            string nodename;
            foreach (HtmlNode chnode in hn.DescendantNodes())
            {
                // Class
                cls = " " + chnode.GetAttributeValue("class", "").ToLower().Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ') + " ";
                nodename = "";
                if (chnode.Name != null)
                {
                    nodename = chnode.Name.ToLower();
                }
                if (cls.Contains(_class))
                {
                    if (tag == "" || nodename == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;
        }

        public static HtmlNode FindByContainTag(HtmlNode hn, string contain, string tag)
        {
            if (hn == null)
            {
                return null;
            }


            foreach (HtmlNode chnode in hn.DescendantNodes())
            {

                // The text match is case-sensitive. An ancestor's inner text contains its
                // children's text, so a container can qualify as well as the innermost element.
                if (chnode.Name != null && chnode.InnerText != null && chnode.InnerText.Contains(contain))
                {
                    if (tag == "" || chnode.Name.ToLower() == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;

        }

        public static HtmlNode FindByContainClassTag(HtmlNode hn, string contain, string classname, string tag)
        {
            if (hn == null)
            {
                return null;
            }

            string _class = " " + classname + " ";

            string cls;
            foreach (HtmlNode chnode in hn.DescendantNodes())
            {
                // Class
                cls = " " + chnode.GetAttributeValue("class", "").ToLower().Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ') + " ";

                // Both the text condition and the whole-word class condition must hold for the
                // same node.
                if (chnode.Name != null && chnode.InnerText != null && chnode.InnerText.Contains(contain) && cls.Contains(_class))
                {
                    if (tag == "" || chnode.Name.ToLower() == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;
        }

        public static HtmlNode FindByTextTag(HtmlNode hn, string text, string tag)
        {
            if (hn == null)
            {
                return null;
            }


            foreach (HtmlNode chnode in hn.DescendantNodes())
            {
                // The node's inner text is lowercased and trimmed, so text must be given lowercase
                // and trimmed to compare equal.
                if (chnode.Name != null && chnode.InnerText != null && (chnode.InnerText.ToLower().Trim() == text))
                {
                    if (tag == "" || chnode.Name.ToLower() == tag)
                    {
                        return chnode;
                    }
                }
            }
            return null;

        }

    }
}
