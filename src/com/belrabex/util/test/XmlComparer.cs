/*
 * Compares two XML trees and builds a merged tree that marks where they differ, then renders that
 * tree as colored HTML. compare resets the equality flag and a scratch document. compareImpl then
 * walks both trees in step, matching children by position through compareChildren and attributes
 * by name through compareAttributes. Parts that differ or exist on only one side are cloned with a
 * left_ or right_ prefix and clear the flag. detail reads the tree left by the last compare, so
 * compare must run first.
 */
using System; 
using com.belrabex.std;
using com.belrabex.util.xml;

namespace com.belrabex.util.test {
public class XmlComparer {

	/// <summary>
	/// Cleared by any difference found during compare.
	/// </summary>
	private bool equal;

	private Xml xml;
	private Xml doc;

	public XmlComparer () {
	}
	
	public bool compare(Xml xml1, Xml xml2) {
		this.equal = true;
		this.doc = Xml.createDocument();
		this.xml = this.compareImpl(xml1, xml2);
		if (this.xml == null) {
			// the roots differ: each is kept whole, as compareChildren keeps the children that differ
			this.xml = new Xml(((System.Xml.XmlDocument)this.doc.XmlNodeObj).CreateDocumentFragment());
			this.xml.addChild(this.cloneXml("left_", xml1));
			this.xml.addChild(this.cloneXml("right_", xml2));
			this.equal = false;
		}
		return this.equal;
	}

	public Xml getXml() {
		return this.xml;
	}

	/// <summary>
	/// Returns a merged copy when the two nodes match at this level, and null when their node
	/// types, element names or text differ. Differences in children or attributes do not cause
	/// null; they are marked inside the result.
	/// </summary>
	public Xml compareImpl(Xml xml1, Xml xml2) {
		if (!(xml1.nodeType == xml2.nodeType)) {
			return null;
		} else if (xml1.nodeType == Xml.PCData || xml1.nodeType == Xml.CData) {
			string str1 = WXmlUtils.getNodeValue(xml1);
			string str2 = WXmlUtils.getNodeValue(xml2);
			if (str1.Equals(str2)) {
				return this.cloneXml("", xml1);
			} else
				return null;
		} else if (xml1.nodeType == Xml.Element && !xml1.nodeName.Equals(xml2.nodeName)) {
			return null;
		} else {
			Xml xml;
			// Documents merge into a fragment, and elements into a new element of the same name in
			// the scratch document.
			if (xml1.nodeType == Xml.Document) {
				xml = new Xml(((System.Xml.XmlDocument)this.doc.XmlNodeObj).CreateDocumentFragment());
			} else {
				xml = this.doc.createElement(xml1.nodeName);
			}
			Array<Xml> nodeValues1 = this.simplify(xml1);
			Array<Xml> nodeValues2 = this.simplify(xml2);
			this.compareChildren(xml, nodeValues1, nodeValues2);
			this.compareAttributes(xml, xml1, xml2);
			return xml;
		}
	}

	/// <summary>
	/// Pairs children by position until the first pair for which compareImpl gives null; from there
	/// every remaining child is cloned as left_ or right_. For example, [a,b,c] against [a,d]
	/// merges a, then b and c become left_ and d becomes right_.
	/// </summary>
	public void compareChildren(Xml xml, Array<Xml> a1, Array<Xml> a2) {
		int length1 = a1.Length;
		int length2 = a2.Length;
		int n1 = 0;
		int n2 = 0;
		Xml res;
		// The guard keeps the do-while from indexing into an empty side.
		if (n1 < length1 && n2 < length2) {
			do {
				res = this.compareImpl(a1[n1], a2[n2]);
				if (res != null) {
					xml.addChild(res);
					n1++;
					n2++;
				}
			} while (n1 < length1 && n2 < length2 && res != null);
		}
		while (n1 < length1) {
			res = this.cloneXml("left_", a1[n1]);
			xml.addChild(res);
			n1++;
			this.equal = false;
		}
		while (n2 < length2) {
			res = this.cloneXml("right_", a2[n2]);
			xml.addChild(res);
			n2++;
			this.equal = false;
		}
	}

	/// <summary>
	/// Equal values are copied once; differing values keep both as left_name and right_name; a name
	/// found on only one side gets that side's prefix. Both lookups are nested loops over the two
	/// name arrays.
	/// </summary>
	public void compareAttributes(Xml xml, Xml xml1, Xml xml2) {
		string[] attribs1 = this.getAttributes(xml1);
		string[] attribs2 = this.getAttributes(xml2);
		int i, j;
		for (i = 0; i < attribs1.Length; i++) {
			bool found = false;
			string str1 = xml1.get(attribs1[i]);
			for (j = 0; j < attribs2.Length; j++) {
				if (attribs1[i].Equals(attribs2[j])) {
					found = true;
					string str2 = xml2.get(attribs2[j]);
					if (str1.Equals(str2)) {
						xml.set(attribs1[i], str1);
					} else {
						this.equal = false;
						xml.set("left_" + attribs1[i], str1);
						xml.set("right_" + attribs2[j], str2);
					}
				}
			}
			if (!found) {
				this.equal = false;
				xml.set("left_" + attribs1[i], str1);
			}
		}
		for (j = 0; j < attribs2.Length; j++) {
			bool found = false;
			for (i = 0; i < attribs1.Length; i++) {
				if (attribs1[i].Equals(attribs2[j])) {
					found = true;
				}
			}
			if (!found) {
				this.equal = false;
				xml.set("right_" + attribs2[j], xml2.get(attribs2[j]));
			}
		}
	}

	/// <summary>
	/// Lists element and text children. When element children exist, whitespace-only text is
	/// dropped and other text is trimmed, so indentation does not count as a difference; text-only
	/// content is kept untouched.
	/// </summary>
	public Array<Xml> simplify(Xml xml) {
		Array<Xml> nodes = new Array<Xml>();
		bool hasElements = xml.firstElement() != null;
		Iterator<Xml> it = xml.iterator();
		while (it.hasNext()) {
			Xml node = it.next();
			if (node.nodeType == Xml.Element) {
				nodes.push(node);
			}
			if (node.nodeType == Xml.PCData || node.nodeType == Xml.CData) {
				string nodeValue = WXmlUtils.getNodeValue(node);
				if (hasElements) {
					if (nodeValue.Trim().Length > 0) {
						nodes.push(WXmlUtils.createPCData(xml, nodeValue.Trim()));
					}
				} else {
					nodes.push(node);
				}
			}
		}
		return nodes;
	}

	/// <summary>
	/// Non-elements give an empty array; otherwise names are counted in one pass and copied into an
	/// array of that size in a second.
	/// </summary>
	private string[] getAttributes(Xml xml) {
		if (!(xml.nodeType == Xml.Element)) {
			return new string[0];
		}
		Iterator<string> it = xml.attributes();
		int n = 0;
		while (it.hasNext()) {
			it.next();
			n++;
		}
		string[] attribs = new string[n];
		it = xml.attributes();
		n = 0;
		while (it.hasNext()) {
			attribs[n++] = it.next();
		}
		return attribs;
	}

	/// <summary>
	/// Copies a node into the scratch document, prefixing element and attribute names with ns. With
	/// a non-empty ns, text is wrapped in an ns+"TEXT" element so it can be colored; other node
	/// types give null.
	/// </summary>
	public Xml cloneXml(string ns, Xml xml) {
		if (xml.nodeType == Xml.Element || xml.nodeType == Xml.Document) {
			Xml x;
			if (xml.nodeType == Xml.Element) {
				x = this.doc.createElement(ns + xml.nodeName);
			}
			else {
				x = new Xml(((System.Xml.XmlDocument)this.doc.XmlNodeObj).CreateDocumentFragment());
			}

			Iterator<Xml> it = xml.iterator();
			while (it.hasNext()) {
				Xml n = it.next();
				x.addChild(cloneXml(ns, n));
			}
			Iterator<string> it2 = xml.attributes();
			while (it2.hasNext()) {
				string n = it2.next();
				x.set(ns + n, xml.get(n));
			}
			return x;
		} else if (xml.nodeType == Xml.PCData || xml.nodeType == Xml.CData) {
			string value = xml.getNodeValue();
			Xml x = xml.nodeType == Xml.PCData ? this.doc.createPCData(value) : this.doc.createCData(value);
			
			if (ns.Length > 0) {
				Xml wrapper = this.doc.createElement(ns + "TEXT");
				wrapper.addChild(x);
				return wrapper;
			} else
				return x;
		} else
			return null;
	}

	/// <summary>
	/// Puts the two labels in green and red above the rendering of the last compared tree.
	/// </summary>
	public string detail(string left, string right) {
		string str = "<font color='green'>" + left + "</font><br/>";
		str += "<font color='red'>" + right + "</font><br/>";
		return str + this.display(this.xml, 0);
	}

	/// <summary>
	/// Removes the side prefix: "left_id" and "left:id" lose 5 characters, "right_id" and
	/// "right:id" lose 6, each giving "id".
	/// </summary>
	private string displayTagName(string tagName) {
		if (this.isLeftElement(tagName)) {
			return tagName.Substring(5);
		} else if (this.isRightElement(tagName)) {
			return tagName.Substring(6);
		} else {
			return tagName;
		}
	}

	private bool isLeftElement(string tagName) {
		return (tagName.StartsWith("left:") || tagName.StartsWith("left_"));
	}

	private bool isRightElement(string tagName) {
		return (tagName.StartsWith("right:") || tagName.StartsWith("right_"));
	}

	/// <summary>
	/// Renders the tree as indented HTML with left_ parts green and right_ parts red; children
	/// indent by two more spaces, and TEXT wrappers print only their content. A closing tag goes on
	/// its own line only when the first child is an element other than TEXT.
	/// </summary>
	private string display(Xml xml, int indent) {
		if (xml.nodeType == Xml.Document || xml.nodeType == (int)System.Xml.XmlNodeType.DocumentFragment) {
			string str = "";
			Iterator<Xml> it = xml.iterator();
			while (it.hasNext()) {
				str += display(it.next(), indent);
			}
			return str;
		} else if (xml.nodeType == Xml.Element) {
			string tagName = xml.nodeName;
			string openColor = "";
			string closeColor = "";
			if (this.isLeftElement(tagName)) {
				openColor = "<font color='green'>";
				closeColor = "</font>";
			}
			if (this.isRightElement(tagName)) {
				openColor = "<font color='red'>";
				closeColor = "</font>";
			}

			tagName = this.displayTagName(tagName);
			string str = openColor;
			if (!tagName.Equals("TEXT")) {
				str += "<br/>";
				for (int i = 0; i < indent; i++)
					str += "&nbsp;";
				str += "&lt" + tagName;
				Iterator<string> attrs = xml.attributes();
				while (attrs.hasNext()) {
					string n = attrs.next();
					string str1 = n;
					if (this.isLeftElement(n)) {
						str += "<font color='green'>";
					}
					if (this.isRightElement(n)) {
						str += "<font color='red'>";
					}
					str1 = this.displayTagName(n);
					str += " " + str1 + "=\"" + xml.get(n) + "\"";
					if (this.isRightElement(n) || this.isLeftElement(n)) {
						str += "</font>";
					}
				}
				str += ">";
			}
			Iterator<Xml> it = xml.iterator();
			while (it.hasNext()) {
				str += this.display(it.next(), indent + 2);
			}
			if (!tagName.Equals("TEXT")) {
				if (xml.firstElement() != null && !this.displayTagName(xml.firstElement().nodeName).Equals("TEXT")) {
					str += "<br/>";
					for (int i = 0; i < indent; i++)
						str += "&nbsp;";
				}
				str += "&lt/" + tagName + ">";
			}
			return str + closeColor;
		} else if (xml.nodeType == Xml.PCData) {
			return WXmlUtils.htmlEscape(WXmlUtils.htmlEscape(WXmlUtils.getNodeValue(xml)));
		} else if (xml.nodeType == Xml.CData) {
			return WXmlUtils.htmlEscape("<![CDATA[" + WXmlUtils.getNodeValue(xml) + "]]>");
		} else
			return "";
	}
}
}
