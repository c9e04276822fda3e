using System;
using System.Collections.Generic;
namespace System.SOLLAVEX.HTML
{
    /// <summary>
    /// One node of the tree that HtmlDocument.LoadHtml builds: the document root, an element, a
    /// comment or a run of text.
    /// </summary>
    public class HtmlNode
    {
        internal List<HtmlNode> ChildNodes = new List<HtmlNode>();
        internal Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal string Text;

        internal HtmlNode(HtmlNodeType nodeType, string name, HtmlDocument ownerDocument)
        {
            NodeType = nodeType;
            Name = name;
            OwnerDocument = ownerDocument;
        }

        /// <summary>
        /// Document, Element, Comment or Text.
        /// </summary>
        public HtmlNodeType NodeType { get; private set; }

        /// <summary>
        /// The element name in lower case, or "#document", "#comment" or "#text".
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Null for the root and for a node taken out with Remove.
        /// </summary>
        public HtmlNode ParentNode { get; private set; }

        public HtmlDocument OwnerDocument { get; private set; }

        /// <summary>
        /// The id attribute's value, or null when there is none.
        /// </summary>
        public string Id
        {
            get { return GetAttributeValue("id"); }
        }

        /// <summary>
        /// The text of a text node, the text between "&lt;!--" and "--&gt;" of a comment, and
        /// the children's texts joined in order for an element or the root. Entities stay as
        /// written.
        /// </summary>
        public string InnerText
        {
            get
            {
                if (NodeType == HtmlNodeType.Text || NodeType == HtmlNodeType.Comment)
                {
                    return Text;
                }
                string text = "";
                foreach (HtmlNode child in ChildNodes)
                {
                    text += child.InnerText;
                }
                return text;
            }
        }

        /// <summary>
        /// The attribute's value as written, "" when it has no value, null when the node has no
        /// such attribute. The name is matched ignoring case.
        /// </summary>
        public string GetAttributeValue(string name)
        {
            return GetAttributeValue(name, null);
        }

        /// <summary>
        /// The attribute's value as written, or def when the node has no such attribute.
        /// </summary>
        public string GetAttributeValue(string name, string def)
        {
            string value;
            if (Attributes.TryGetValue(name, out value))
            {
                return value;
            }
            return def;
        }

        /// <summary>
        /// Every node below this one in document order, a node before its children.
        /// </summary>
        public IEnumerable<HtmlNode> DescendantNodes()
        {
            List<HtmlNode> list = new List<HtmlNode>();
            AddDescendants(list);
            return list;
        }

        /// <summary>
        /// The descendants whose name is the given one, ignoring case.
        /// </summary>
        public IEnumerable<HtmlNode> Descendants(string name)
        {
            List<HtmlNode> list = new List<HtmlNode>();
            foreach (HtmlNode node in DescendantNodes())
            {
                if (string.Equals(node.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(node);
                }
            }
            return list;
        }

        /// <summary>
        /// Takes the node out of its parent's children.
        /// </summary>
        public void Remove()
        {
            if (ParentNode != null)
            {
                ParentNode.ChildNodes.Remove(this);
                ParentNode = null;
            }
        }

        internal void AppendChild(HtmlNode child)
        {
            child.ParentNode = this;
            ChildNodes.Add(child);
        }

        private void AddDescendants(List<HtmlNode> list)
        {
            foreach (HtmlNode child in ChildNodes)
            {
                list.Add(child);
                child.AddDescendants(list);
            }
        }
    }
}
