/*
 * Wraps LINQ to XML for simple path lookups. Parse returns a document-level XMLNode whose only
 * child is the root element. GetNodeList walks alternating element names and zero-based indexes
 * separated by '>', and GetValue reads either an attribute named with '@' or a child element's
 * text.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// 简单 XML 解析：Parse 返回文档节点；GetNodeList("root>0>server") 按 名字>序号>名字 逐级取，GetValue("@id") 取属性
    /// </summary>
    public class XMLParser
    {
        public XMLNode Parse(string content)
        {
            // Input is trimmed and a leading BOM stripped before parsing; malformed XML throws
            // from XDocument.Parse.
            return new XMLNode(XDocument.Parse(content.Trim().TrimStart('\uFEFF')).Root, true);
        }
    }

    public class XMLNode
    {
        private readonly XElement mElement;
        private readonly bool mIsDocument;   // 文档节点：它的子节点就是根元素

        public XMLNode(XElement element, bool isDocument = false)
        {
            mElement = element;
            mIsDocument = isDocument;
        }

        private List<XMLNode> Children(string name)
        {
            var list = new List<XMLNode>();
            if (mIsDocument)
            {
                // At document level the root is returned only when its name matches, so every path
                // must start with the root's name.
                if (mElement.Name.LocalName == name) list.Add(new XMLNode(mElement));
                return list;
            }
            foreach (XElement e in mElement.Elements(name))
            {
                list.Add(new XMLNode(e));
            }
            return list;
        }

        public List<XMLNode> GetNodeList(string path)
        {
            string[] parts = path.Split('>');
            XMLNode node = this;
            // "root>0>server" splits into root, 0 and server: the root list is taken, index 0
            // picks the root, then the list of its server children is returned.
            for (int i = 0; ; i += 2)
            {
                List<XMLNode> list = node.Children(parts[i]);
                if (i + 1 >= parts.Length) return list;
                int index = int.Parse(parts[i + 1]);
                // An index past the end gives an empty list rather than throwing.
                if (index >= list.Count) return new List<XMLNode>();
                node = list[index];
            }
        }

        /// <summary> "@attr" 取属性，其它取子元素文本 </summary>
        public string GetValue(string path)
        {
            // Only the first direct child with that name is read; a missing attribute or child
            // gives null.
            if (path.StartsWith("@"))
            {
                XAttribute attr = mElement.Attribute(path.Substring(1));
                return attr == null ? null : attr.Value;
            }
            XElement child = mElement.Element(path);
            return child == null ? null : child.Value;
        }
    }
}
