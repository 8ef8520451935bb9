/*
 * Writes a MathML tree in the compact notation built from CompactCommon's tag codes. encodeXmlImpl
 * walks the tree from the document element. mi, mn, mo and mtext become leaf codes through doText
 * or doMn. Every other element is written as its begin code, then its children, then a closing
 * brace if the begin code opened one. All output goes through add, which also keeps the last
 * character written so doMn can tell when two numbers would run together.
 */
using System;

namespace com.belrabex.util.xml
{
	public class CompactEncode
	{
		private com.belrabex.std.StringBuf sb;
		private int lastChar;
		public CompactEncode()
		{
			com.belrabex.util.xml.CompactCommon.staticInit();
		}
		public System.String encode(System.String str)
		{
			return encodeXml(com.belrabex.util.xml.WXmlUtils.parseXML(str));
		}
		public System.String encodeXml(com.belrabex.std.Xml xml)
		{
			sb = new com.belrabex.std.StringBuf();
			lastChar = 0;
			encodeXmlImpl("ROOT", com.belrabex.util.xml.WXmlUtils.getDocumentElement(xml));
			return sb.ToString();
		}
		private void encodeXmlImpl(System.String parent, com.belrabex.std.Xml xml)
		{
			if (xml.nodeType == com.belrabex.std.Xml.Element)
			{
				if (xml.nodeName.Equals("mi"))
				{
					doMi(xml);
				}
				else
				{
					if (xml.nodeName.Equals("mn"))
					{
						doMn(xml);
					}
					else
					{
						if (xml.nodeName.Equals("mo"))
						{
							doMo(xml);
						}
						else
						{
							if (xml.nodeName.Equals("mtext"))
							{
								doMtext(xml);
							}
							else
							{
								// Text children are skipped when element children exist. Otherwise
								// they are passed on, but encodeXmlImpl writes nothing for
								// non-element nodes.
								int nelems = countElements(xml);
								doBeginTag(parent, xml, nelems);
								bool hasElements = nelems > 0;
								com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.iterator();
								while (it.hasNext())
								{
									com.belrabex.std.Xml child = it.next();
									if (!(hasElements) || child.nodeType != com.belrabex.std.Xml.PCData)
										encodeXmlImpl(xml.nodeName, child);
								}
								doEndTag(parent, xml, nelems);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The math root writes nothing, so its children appear at top level. Generic tags write
		/// just a brace. The exception is an mrow whose parent takes a variable number of children,
		/// which keeps its own code before the brace. Other tags write a backslash and their code,
		/// plus a brace when they take variable children.
		/// </summary>
		private System.String getBeginTag(System.String parent, com.belrabex.std.Xml xml, int nelems)
		{
			if (xml.nodeName.Equals("math"))
			{
				return "";
			}
			System.String beginTag;
			if (com.belrabex.util.xml.CompactCommon.isGenericTag(xml.nodeName))
			{
				beginTag = "";
				if (xml.nodeName.Equals("mrow") && com.belrabex.util.xml.CompactCommon.isVariableChilds(parent))
				{
					beginTag += "\\";
					beginTag += com.belrabex.util.xml.CompactCommon.encodeTag(xml.nodeName);
				}
				return beginTag + "{";
			}
			beginTag = "\\";
			beginTag += com.belrabex.util.xml.CompactCommon.encodeTag(xml.nodeName);
			if (com.belrabex.util.xml.CompactCommon.isVariableChilds(xml.nodeName))
			{
				beginTag += "{";
			}
			return beginTag;
		}
		private void doBeginTag(System.String parent, com.belrabex.std.Xml xml, int nelems)
		{
			this.add(getBeginTag(parent, xml, nelems));
		}
		/// <summary>
		/// Recomputes the begin code so that a closing brace is written exactly when the begin code
		/// opened one.
		/// </summary>
		private void doEndTag(System.String parent, com.belrabex.std.Xml xml, int nelems)
		{
			System.String beginTag = getBeginTag(parent, xml, nelems);
			if (beginTag.EndsWith("{") )
			{
				this.add("}");
			}
		}
		/// <summary>
		/// Inferable text of one character is written bare. Anything else carries the backslash
		/// code, with braces around text longer than one character.
		/// </summary>
		private void doText(System.String tag, bool tagInferable, com.belrabex.std.Xml node, System.String text)
		{
			System.String nodeText = com.belrabex.util.xml.WXmlUtils.getText(node);
			if (tagInferable)
			{
				if (nodeText.Length == 1)
				{
					this.add(nodeText);
				}
				else
				{
					this.add("\\" + tag);
					this.add("{");
					this.add(nodeText);
					this.add("}");
				}
			}
			else
			{
				if (nodeText.Length == 1)
				{
					this.add("\\" + tag);
					this.add(nodeText);
				}
				else
				{
					this.add("\\" + tag + "{");
					this.add(nodeText);
					this.add("}");
				}
			}
		}
		private void doMi(com.belrabex.std.Xml node)
		{
			System.String text = com.belrabex.util.xml.WXmlUtils.getText(node);
			doText(com.belrabex.util.xml.CompactCommon.encodeTag("mi"), com.belrabex.util.xml.CompactCommon.isMi(text), node, text);
		}
		private void doMo(com.belrabex.std.Xml node)
		{
			System.String text = com.belrabex.util.xml.WXmlUtils.getText(node);
			doText(com.belrabex.util.xml.CompactCommon.encodeTag("mo"), com.belrabex.util.xml.CompactCommon.isMo(text), node, text);
		}
		private void doMtext(com.belrabex.std.Xml node)
		{
			System.String text = com.belrabex.util.xml.WXmlUtils.getText(node);
			doText(com.belrabex.util.xml.CompactCommon.encodeTag("mtext"), false, node, text);
		}
		private void doMn(com.belrabex.std.Xml node)
		{
			System.String text = com.belrabex.util.xml.WXmlUtils.getText(node);
			System.String tag = com.belrabex.util.xml.CompactCommon.encodeTag("mn");
			// A bare number written after a digit would merge with it, because a digit run decodes
			// as one number. So mn 1 followed by mn 2 gives "1" and then the mn code with {2}, not
			// "12".
			if (com.belrabex.util.xml.CompactCommon.isMn(text))
			{
				if (!(com.belrabex.util.xml.CompactCommon.isDigit(lastChar)))
				{
					this.add(text);
				}
				else
				{
					this.add("\\" + tag);
					this.add("{");
					this.add(text);
					this.add("}");
				}
			}
			else
			{
				if (text.Length == 1)
				{
					this.add("\\" + tag);
					this.add(text);
				}
				else
				{
					this.add("\\" + tag + "{");
					this.add(text);
					this.add("}");
				}
			}
		}
		private int countElements(com.belrabex.std.Xml xml)
		{
			int count = 0;
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.elements();
			while (it.hasNext())
			{
				count++;
				it.next();
			}
			return count;
		}
		/// <summary>
		/// Keeps the final character of each non-empty piece for doMn.
		/// </summary>
		private void add(System.String str)
		{
			sb.add(str);
			int length = str.Length;
			if (length > 0)
			{
				lastChar = str[length - 1];
			}
		}
	}
}
