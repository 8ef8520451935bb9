using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace com.belrabex.std
{
	/// <summary>
	/// Wrapper around an XML node.
	/// </summary>
	public class Xml
	{
		/// <summary>
		/// Group 1 keeps the DOCTYPE name and external id; the optional [...] internal subset and
		/// anything after it up to &gt; are dropped.
		/// </summary>
		private const string DOCTYPE_REGEX = @"(<!DOCTYPE[^\[>]*)(\[[^\]]*\])?[^>]*>";
		private Object _xmlNodeObj;
		
		public XmlNode XmlNodeObj
		{
			get { return (XmlNode)_xmlNodeObj; }
			set { _xmlNodeObj = value; }
		}

		/// <summary>
		/// These values match System.Xml.XmlNodeType, so the constructor can cast without a
		/// mapping.
		/// </summary>
		public static int Element = 1;
		public static int PCData = 3;
		public static int CData = 4;
		public static int Comment = 8;
		public static int DocType = 10;
		public static int Prolog = 7;
		public static int Document = 9;

		public string nodeName;
		public int nodeType;

		public Xml(XmlNode node)
		{
			_xmlNodeObj = node;
			nodeName = node.Name;
			// Whitespace nodes are reported as PCData, so callers treat them as text.
			if (node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace)
			{
				nodeType = Xml.PCData;
			}
			else
				nodeType = (int)node.NodeType;
		}

		public Iterator<Xml> iterator()
		{
			List<Xml> c = new List<Xml>();
			// Wraps every child, including text, comments and whitespace.
			for (int i = 0; i < XmlNodeObj.ChildNodes.Count; i++)
				c.Add(new Xml(XmlNodeObj.ChildNodes[i]));
			return new Iterator<Xml>(c.GetEnumerator());
		}

		public Iterator<Xml> elements()
		{
			Array<Xml> c = new Array<Xml>();
			// Only element children are kept; text and comments are skipped.
			for (XmlNode node = ((XmlNode)_xmlNodeObj).FirstChild; node != null; node = node.NextSibling)
			{
				if (node.NodeType == XmlNodeType.Element)
					c.push(new Xml(node));
			}

			return c.iterator();
		}
	
		public Iterator<String> attributes()
		{
			var c = new List<String>();
			if (XmlNodeObj != null && XmlNodeObj.Attributes != null)
			{
				for (int i = 0; i < XmlNodeObj.Attributes.Count; i++)
					c.Add(XmlNodeObj.Attributes[i].Name);
			}
			return new Iterator<String>(c.GetEnumerator());
		}

		public string get(string attributeName)
		{
			if (XmlNodeObj.Attributes[attributeName] == null)
				return null;
			return XmlNodeObj.Attributes[attributeName].Value;
		}

		public void remove(string attributeName)
		{
			XmlNodeObj.Attributes.RemoveNamedItem(attributeName);
		}

		public void set(string attributeName, String attributeValue)
		{
			try
			{
				// Only the first two parts of a prefixed name are used, so "a:b" gives prefix a
				// and local name b in a fixed namespace; an "xmlns:" name takes the plain
				// SetAttribute path.
				Array<String> parsedAttributeName = Std.split(attributeName, ":");
				if (parsedAttributeName.length > 1 && parsedAttributeName.get(0) != "xmlns")
				{
					XmlAttribute attribute = XmlNodeObj.OwnerDocument.CreateAttribute(parsedAttributeName.get(0), parsedAttributeName.get(1),"http://www.belrabex.com/xml/mathml-extension");
					attribute.Value = attributeValue;
					((XmlElement)XmlNodeObj).SetAttributeNode(attribute);
				}
				else
				{    
					((XmlElement)XmlNodeObj).SetAttribute(attributeName, attributeValue);
				}
			}
			catch (System.Exception e)
			{
				// Any failure, including the cast on a non-element node, is rethrown with the name
				// and value.
				throw new System.Exception("Cannot set attribute " + attributeName + " with value " + attributeValue,e);
			}
		}

		/** Returns XML string form of XML object. */
		public string toString()
		{
			return XmlNodeObj.OuterXml;
		}

		/** Returns XML string form of XML object. */
		public override string ToString()
		{
			return toString();
		}

		/** Returns the parent node of an XML object */
		public Xml parent()
		{
			// The document node and detached nodes have no parent, so this gives null.
			XmlNode node = XmlNodeObj.ParentNode;
			if (node == null)
				return null;
			return new Xml(node);
		}

		/** Adds an XML node as a child of an XML object */
		public void addChild(Xml x)
		{
			XmlNodeObj.AppendChild(x.XmlNodeObj);
		}

		/** Removes an XML node as a child of an XML object */
		public bool removeChild(Xml x)
		{
			// Only a direct child is removed; any other node returns false and nothing changes.
			bool found = x.parent() != null && x.parent().equals(this);
			if (found) XmlNodeObj.RemoveChild(x.XmlNodeObj);
			return found;
		}

		/** Insert an XML node as a child of an XML object in the given position, if
		* the position is greater than the node's children's size, the node is added
		* at the end
		*/
		public void insertChild(Xml x, int pos)
		{
			// ChildNodes[pos] is null past the last child, and InsertBefore with null appends.
			XmlNodeObj.InsertBefore(x.XmlNodeObj, XmlNodeObj.ChildNodes[pos]);
		}

		/** Creates an XML element.
		* @param name XML element's name
		* @return recently created XML element
		*/
		public static Xml createElementS(string name)
		{
			// Each call makes a new owning document, so the element must be imported before it is
			// added to another document.
			return new Xml(new XmlDocument().CreateElement(name));
		}
	
		public Xml createElement(string name)
		{
			XmlDocument doc;
			// A document node has no OwnerDocument, so the document itself creates the node.
			if (XmlNodeObj.NodeType == XmlNodeType.Document)
				doc = (XmlDocument)_xmlNodeObj;
			else
				doc = XmlNodeObj.OwnerDocument;

			// The new element takes this node's namespace URI.
			XmlElement el = doc.CreateElement(name, XmlNodeObj.NamespaceURI);
			return new Xml(el);
		}

		/** Creates a commentary node. */
		public Xml createComment(string data)
		{
			XmlDocument doc;
			if (XmlNodeObj.NodeType == XmlNodeType.Document)
				doc = (XmlDocument)_xmlNodeObj;
			else
				doc = XmlNodeObj.OwnerDocument;

			XmlComment el = doc.CreateComment(data);
			return new Xml(el);
		}

		/** Creates a pcdata node */
		public Xml createPCData(string text)
		{
			XmlDocument doc;
			if (XmlNodeObj.NodeType == XmlNodeType.Document)
				doc = (XmlDocument)_xmlNodeObj;
			else
				doc = XmlNodeObj.OwnerDocument;

			XmlText el = doc.CreateTextNode(text);
			return new Xml(el);
		}

		/** Creates a cdata node */
		public Xml createCData(string text)
		{
			XmlDocument doc;
			if (XmlNodeObj.NodeType == XmlNodeType.Document)
				doc = (XmlDocument)_xmlNodeObj;
			else
				doc = XmlNodeObj.OwnerDocument;

			XmlCDataSection el = doc.CreateCDataSection(text);
			return new Xml(el);
		}

		/** Parses xml string and returns Xml instance with parent XmlDocument node. */
		public static Xml Parse(string xml)
		{
			return Xml.parse(xml);
		}

		/**
		*	Filters the DOCTYPE declarations to be able to parse non-schema XML content.
		*	@param xml XML content.
		*	@return Filtered XML content.
		*/
		private static string filterDoctypes(string xml)
		{
			// For example, <!DOCTYPE m [<!ENTITY e "x">]> becomes <!DOCTYPE m >, which drops the
			// inline entity.
			return System.Text.RegularExpressions.Regex.Replace(xml, DOCTYPE_REGEX, "$1>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		/** Parses xml string and returns Xml instance with parent XmlDocument node. */
		public static Xml parse(string xml)
		{
			XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // DTDs are allowed but neither fetched nor validated, since XmlResolver is null.
            xmlSettings.ProhibitDtd = false;
			xmlSettings.ValidationType = ValidationType.None;
			xmlSettings.XmlResolver = null;

			// The filter runs first, so inline entity declarations never reach the reader.
			xml = filterDoctypes(xml);
			XmlReader r = XmlReader.Create(new System.IO.StringReader(xml), xmlSettings);
			XmlDocument doc = new XmlDocument();
			// Keeps whitespace nodes, which the constructor reports as PCData.
			doc.PreserveWhitespace = true;
			doc.Load(r);
			return new Xml(doc);
		}

		/** Creates an empty XML document. */
		public static Xml createDocument()
		{
			return new Xml(new XmlDocument());
		}

		/** Returns the node value of an XML node. */
		public string getNodeValue()
		{
			return XmlNodeObj.Value;
		}

		/** Returns true if this Xml instance is equals to other Xml
		* instance (compares the XmlNodeObj_ objects).
		*/
		public bool equals(System.Object o)
		{
			// Two wrappers of the same node are equal; a non-Xml argument gives false.
			return o is Xml && ((Xml)o)._xmlNodeObj.Equals(_xmlNodeObj);
		}

		/** Returns the first child node of an XML node. */
		public Xml firstChild()
		{
			if (XmlNodeObj.FirstChild == null)
				return null;
			return new Xml(XmlNodeObj.FirstChild);
		}

		/** Returns the first child element of an XML node. */
		public Xml firstElement()
		{
			// Skips leading text, comments and whitespace to reach the first element, and gives
			// null when there is none.
			XmlNodeList c = XmlNodeObj.ChildNodes;
			for (int i = 0; i < c.Count; i++)
				if (c[i].NodeType == XmlNodeType.Element)
					return new Xml(c[i]);
			return null;
		}
	}
}
