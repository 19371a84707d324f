/*
 * Keeps settings in an XML file whose root element holds parent elements with named child values.
 * The constructor loads the file. On any failure, it writes a fresh document with a config root
 * over the file. Reads come from the in-memory document, and each SetValue saves the whole
 * document back to the same file.
 */
using System.Xml;
using System;

namespace Util
{
    public class XmlConfig
    {
        System.Xml.XmlDocument _Doc = null;
        private string _FileName = null;

        public XmlConfig(string filename)
        {
            _Doc = new XmlDocument();
            _FileName = filename;
            try
            {

                _Doc.Load(filename);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Xmlconfig contructor : " + e.Message);
                // A missing or unreadable file, malformed XML included, is replaced here by an
                // empty config document.
                _Doc.AppendChild(_Doc.CreateXmlDeclaration("1.0", "utf-8", "yes"));
                _Doc.AppendChild(_Doc.CreateElement("config"));
                _Doc.Save(filename);
            }
        }

        /// <summary>
        /// Path is an XPath evaluated from the document node. The matching node's text is returned
        /// as a string; with no match, Default is returned.
        /// </summary>
        public object GetValue(string Path, object Default)
        {
            XmlNode node = _Doc.SelectSingleNode(Path);
            if (node != null)
            {
                return node.InnerText;
            }
            return Default;
        }

        public int GetValueInt(string Path, int Default)
        {
            XmlNode node = _Doc.SelectSingleNode(Path);
            if (node != null)
            {
                try
                {
                    // Empty, non-numeric or out-of-range text falls back to Default.
                    return Convert.ToInt32(node.InnerText);
                }
                catch
                {
                }
            }
            return Default;
        }

        public object GetValue(string Parent, string Child, object Default)
        {
            // Looks only at the children named Child of the root's direct children matching
            // Parent.
            XmlNodeList nodes = _Doc.DocumentElement.SelectNodes(Parent + "/" + Child);
            foreach (XmlNode node in nodes)
            {
                if (node.Name == Child)
                {
                    return node.InnerText;
                }
            }
            return Default;
        }

        /// <summary>
        /// With duplicate parent elements, the last one is used, and every child named PropertyName
        /// gets the value. Missing elements are created. Value must not be null, since its ToString
        /// is called.
        /// </summary>
        public void SetValue(string ParentName, string PropertyName, object Value)
        {
            XmlNode root = _Doc.DocumentElement;

            XmlNode parent = null;
            bool property_found = false;

            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.Name == ParentName)
                {
                    parent = node;
                }
            }
            if (parent == null)
            {
                XmlElement element = _Doc.CreateElement(ParentName);
                root.AppendChild(element);
                parent = element;
            }

            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.Name == PropertyName)
                {
                    node.InnerText = Value.ToString();
                    property_found = true;
                }
            }
            if (!property_found)
            {
                XmlElement element = _Doc.CreateElement(PropertyName);

                element.InnerText = Value.ToString();
                parent.AppendChild(element);
            }

            _Doc.Save(_FileName);
        }
    }
}
