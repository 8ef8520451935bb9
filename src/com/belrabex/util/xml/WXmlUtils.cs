using System;
using System.Text.RegularExpressions;
using System.Xml;
using com.belrabex.std;

namespace com.belrabex.util.xml
{
	/// <summary>
	/// XML helpers over the std Xml wrapper.
	/// </summary>
	public class WXmlUtils
	{
		private static Hash<string> entities = null;

		public static void setAttribute(Xml node, string name, string value)
		{
			node.set(name, value);
		}

		/** Parses XML text; MathML named entities are replaced by their characters first. */
		public static Xml parseXML(string xml)
		{
			xml = Regex.Replace(xml, "&([A-Za-z][A-Za-z0-9]*);", delegate(Match m)
			{
				string name = m.Groups[1].Value;
				int c = (name == "amp" || name == "lt" || name == "gt" || name == "quot" || name == "apos") ? -1 : resolveMathMLEntity(name);
				return c == -1 ? m.Value : "&#x" + c.ToString("X") + ";";
			});
			return Xml.parse(xml);
		}

		/** As parseXML, but a document holding an empty math element when the text does not parse. */
		public static Xml safeParseXML(string xml)
		{
			try
			{
				return parseXML(xml);
			}
			catch (Exception)
			{
				return parseXML("<math/>");
			}
		}

		public static string serializeXML(Xml xml)
		{
			return xml.ToString();
		}

		/** The root element of a document, or the node itself. */
		public static Xml getDocumentElement(Xml xml)
		{
			return xml.nodeType == Xml.Document ? xml.firstElement() : xml;
		}

		/** The text that the node holds. */
		public static string getText(Xml node)
		{
			return node.XmlNodeObj.InnerText;
		}

		public static string getNodeValue(Xml node)
		{
			return node.getNodeValue();
		}

		/** A text node of the document of node. */
		public static Xml createPCData(Xml node, string text)
		{
			return node.createPCData(text);
		}

		/** Escapes &amp; &lt; &gt; and &quot;. */
		public static string htmlEscape(string s)
		{
			return escapeXmlEntities(s).Replace("\"", "&quot;");
		}

		/** Escapes &amp; &lt; and &gt;. */
		public static string escapeXmlEntities(string s)
		{
			return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

		/** Trims and turns each run of white space into one space. */
		public static string normalizeWhitespace(string s)
		{
			return s == null ? null : Regex.Replace(s, "\\s+", " ").Trim();
		}

		/** A deep copy of node (the root element of a document) in the document of targetParent. */
		public static Xml importXml(Xml node, Xml targetParent)
		{
			return new Xml(document(targetParent).ImportNode(getDocumentElement(node).XmlNodeObj, true));
		}

		/** A copy of node with its attributes and without its children, in the document of targetParent. */
		public static Xml importXmlWithoutChildren(Xml node, Xml targetParent)
		{
			return new Xml(document(targetParent).ImportNode(node.XmlNodeObj, false));
		}

		/** Appends copies of the children of from to to. */
		public static void copyChildren(Xml from, Xml to)
		{
			Iterator<Xml> it = from.iterator();
			while (it.hasNext())
				to.addChild(importXml(it.next(), to));
		}

		public static int getChildElementCount(Xml node)
		{
			return getElements(node).Length;
		}

		public static Array<Xml> getElements(Xml node)
		{
			Array<Xml> a = new Array<Xml>();
			Iterator<Xml> it = node.elements();
			while (it.hasNext())
				a.push(it.next());
			return a;
		}

		/** The elements named name among the nodes. */
		public static Array<Xml> getElementsByTagName(Iterator<Xml> nodes, string name)
		{
			Array<Xml> a = new Array<Xml>();
			while (nodes.hasNext())
			{
				Xml x = nodes.next();
				if (x.nodeType == Xml.Element && x.nodeName == name)
					a.push(x);
			}
			return a;
		}

		/** The serialized children of the element. */
		public static string getElementContent(Xml element)
		{
			return element.XmlNodeObj.InnerXml;
		}

		/** The elements among the nodes and their descendants whose attribute has the value. */
		public static Array<Xml> getElementsByAttributeValue(Iterator<Xml> nodes, string attribute, string value)
		{
			Array<Xml> a = new Array<Xml>();
			while (nodes.hasNext())
			{
				Xml x = nodes.next();
				if (x.nodeType != Xml.Element)
					continue;
				if (value == x.get(attribute))
					a.push(x);
				a = a.concat(getElementsByAttributeValue(x.iterator(), attribute, value));
			}
			return a;
		}

		/** The code point of a MathML named entity, -1 if unknown. */
		public static int resolveMathMLEntity(string name)
		{
			if (entities == null)
			{
				Hash<string> h = new Hash<string>();
				string[] s = WEntities.MATHML_ENTITIES.Split('@');
				for (int i = 0; i + 1 < s.Length; i += 2)
					h.set(s[i], s[i + 1]);
				entities = h;
			}
			string hex = entities.get(name);
			return hex == null ? -1 : Convert.ToInt32(hex, 16);
		}

		private static XmlDocument document(Xml node)
		{
			return node.nodeType == Xml.Document ? (XmlDocument)node.XmlNodeObj : node.XmlNodeObj.OwnerDocument;
		}
	}
}
