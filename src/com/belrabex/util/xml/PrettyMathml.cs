/*
 * Renders MathML source as HTML that shows the markup itself. Tags are escaped and wrapped in
 * 'tag' spans, line breaks become <br /> and indentation becomes spacer spans. process handles
 * documents, elements and non-blank text, and sends elements to processElement3. processElement3
 * either lays a subtree out across indented lines or, for short subtrees, renders it flat through
 * a child PrettyMathml and places it on the current or next line if it fits within charsPerLine.
 * Three shared counters drive layout: current counts characters written, last holds current at the
 * latest break, and previousNewLine tells whether output is at a line start.
 */
using System;

namespace com.belrabex.util.xml
{
	public class PrettyMathml
	{
		/// <summary>
		/// Set when the last output was an element; processElement and processElement2 then start
		/// the next element on a new line.
		/// </summary>
		private bool previousElement;
		private int indent;
		private bool joinLeaf = false;
		/// <summary>
		/// True only while toHtml runs; it lets shallow subtrees share a line.
		/// </summary>
		private bool joinShort = false;
		/// <summary>
		/// Set on child renderers made for measuring; processElement2 skips line breaks when it is
		/// true.
		/// </summary>
		private bool flat;
		private bool previousIsLeaf;
		private int last = 0;
		private int current = 0;
		private int charsPerLine = 60;
		private bool previousNewLine = true;
		private bool previousIdented;
		/// <summary>
		/// Non-null only in a child renderer, where processElement3 writes everything on one line.
		/// </summary>
		private com.belrabex.util.xml.PrettyMathml parent;
		public PrettyMathml()
		{
		}
		public System.String toHtml(System.String src)
		{
			// The finally block restores joinShort even when rendering throws, so later
			// toNarrowHtml calls on this instance keep the narrow layout.
			joinShort = true;
			try
			{
				return toNarrowHtml(src);
			}
			finally
			{
				joinShort = false;
			}
		}
		public System.String toNarrowHtml(System.String src)
		{
			com.belrabex.std.Xml mathml = com.belrabex.util.xml.WXmlUtils.parseXML(src);
			com.belrabex.std.StringBuf sb = new com.belrabex.std.StringBuf();
			// Layout state is reset on each call, so one instance can render several strings in
			// turn.
			previousElement = false;
			indent = 0;
			current = 0;
			last = 0;
			previousNewLine = true;
			process(mathml, sb);
			return sb.ToString();
		}
		public void process(com.belrabex.std.Xml xml, com.belrabex.std.StringBuf sb)
		{
			if (xml.nodeType == com.belrabex.std.Xml.Document)
			{
				com.belrabex.std.Iterator<com.belrabex.std.Xml> itr = xml.elements();
				while (itr.hasNext())
				{
					com.belrabex.std.Xml x = itr.next();
					process(x, sb);
				}
			}
			else
			{
				if (xml.nodeType == com.belrabex.std.Xml.Element)
				{
					processElement3(xml, sb);
				}
				else
				{
					if (xml.nodeType == com.belrabex.std.Xml.PCData)
					{
						System.String cd = xml.getNodeValue();
						if (cd.Trim().Length > 0)
						{
							appendXml(sb, cd);
							previousElement = false;
						}
					}
				}
			}
		}
		private void appendXml(com.belrabex.std.StringBuf sb, System.String str)
		{
			appendXml2(sb, str, false);
		}
		/// <summary>
		/// Copies a child renderer's output and takes over its width and its line-start state.
		/// </summary>
		private void appendPrettyMathml(com.belrabex.std.StringBuf sb, com.belrabex.std.StringBuf sb2, com.belrabex.util.xml.PrettyMathml pm)
		{
			sb.add(sb2.ToString());
			current += pm.current;
			previousNewLine = pm.previousNewLine;
		}
		private void appendXml2(com.belrabex.std.StringBuf sb, System.String str, bool xml)
		{
			// Width counts source characters, so an escaped '<' adds 1 to current even though it
			// is written as &lt;.
			current += str.Length;
			if (!xml)
			{
				int n = str.Length;
				int i = 0;
				while (i < n)
				{
					int c = str[i];
					if (c == 60)
						sb.add("&lt;");
					else
						sb.addChar(c);
					i++;
				}
			}
			else
			{
				sb.add(str);
			}
			previousNewLine = false;
		}
		/// <summary>
		/// Storing current in last makes current - last the length of the line that follows.
		/// </summary>
		public void newLine(com.belrabex.std.StringBuf sb)
		{
			last = current;
			sb.add("<br />");
		}
		/// <summary>
		/// In the plain layout, each element after another element starts on a new line. It is
		/// indented by up to ten spacers, each counted as three characters.
		/// </summary>
		public void processElement(com.belrabex.std.Xml xml, com.belrabex.std.StringBuf sb)
		{
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.iterator();
			if (previousElement)
			{
				newLine(sb);
				int i = 0;
				while (i < System.Math.Min(indent, 10))
				{
					current += 3;
					sb.add("<span class=\"indent-space\">&nbsp;</span>");
					i++;
				}
			}
			appendXml(sb, "<" + xml.nodeName);
			com.belrabex.std.Iterator<System.String> att = xml.attributes();
			while (att.hasNext())
			{
				System.String name = att.next();
				sb.add(" ");
				if (name.StartsWith("right:") )
				{
					sb.add("<span class='right'>");
				}
				appendXml(sb, name);
				sb.add("=\"");
				appendXml(sb, xml.get(name));
				sb.add("\"");
				if (name.StartsWith("right:") )
				{
					sb.add("</span>");
				}
			}
			appendXml(sb, ">");
			indent++;
			previousElement = true;
			while (it.hasNext())
			{
				com.belrabex.std.Xml x = it.next();
				process(x, sb);
			}
			appendXml(sb, "</" + xml.nodeName + ">");
			indent--;
			previousElement = true;
		}
		public void processElement3(com.belrabex.std.Xml xml, com.belrabex.std.StringBuf sb)
		{
			// Inside a child renderer, output stays on one line: a blank before the tag, then the
			// children, then a blank before the end tag unless the element is a leaf.
			if (parent != null)
			{
				appendBlank(sb);
				doAttributes(sb, xml);
				addAllChildren(sb, xml);
				if (!(isLeaf(xml)))
					appendBlank(sb);
				endTag(sb, xml);
				previousIdented = false;
			}
			else
			{
				bool _isLeaf = isLeaf(xml);
				// The subtree is rendered flat to measure its width l. With 30 characters on the
				// line and l = 25, 55 < 60, so it follows on the same line. With l = 35 it goes on
				// a new line if 3 * indent + 35 < 60, which holds up to indent 8.
				if ((joinShort && isShort(xml, 2)) || (joinLeaf && _isLeaf))
				{
					com.belrabex.util.xml.PrettyMathml pm = new com.belrabex.util.xml.PrettyMathml();
					com.belrabex.std.StringBuf sb2 = new com.belrabex.std.StringBuf();
					pm.flat = true;
					pm.parent = this;
					pm.process(xml, sb2);
					int l = pm.current;
					if (current - last + l < charsPerLine)
					{
						appendBlank(sb);
						appendPrettyMathml(sb, sb2, pm);
						previousIdented = false;
						return;
					}
					if (3 * indent + l < charsPerLine)
					{
						newLine2(sb);
						appendPrettyMathml(sb, sb2, pm);
						previousIdented = false;
						return;
					}
				}
				// Full layout breaks before the tag unless the element is the first child or
				// output is already at a line start. It breaks inside non-leaf elements around
				// their children, and breaks after the element unless it is the last element
				// child.
				if (!(isFirstChild(xml)) && !(previousNewLine))
				{
					newLine2(sb);
				}
				doAttributes(sb, xml);
				indent++;
				if (!(_isLeaf))
					newLine2(sb);
				previousIdented = false;
				addAllChildren(sb, xml);
				indent--;
				if (!(_isLeaf))
					newLine2(sb);
				endTag(sb, xml);
				if (!(isLastChildElement(xml)) && !(previousNewLine))
				{
					newLine2(sb);
				}
				previousIdented = true;
			}
		}
		/// <summary>
		/// Avoids a leading space at the start of a line.
		/// </summary>
		private void appendBlank(com.belrabex.std.StringBuf sb)
		{
			if (!(previousNewLine))
				sb.add(" ");
		}
		private void newLine2(com.belrabex.std.StringBuf sb)
		{
			newLine(sb);
			int i = 0;
			while (i < System.Math.Min(indent, 10))
			{
				current += 3;
				sb.add("<span class=\"indent-space\">&nbsp;</span>");
				i++;
			}
			previousNewLine = true;
		}
		public void addAllChildren(com.belrabex.std.StringBuf sb, com.belrabex.std.Xml xml)
		{
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.iterator();
			while (it.hasNext())
			{
				com.belrabex.std.Xml x = it.next();
				process(x, sb);
			}
		}
		/// <summary>
		/// Alternate layout that joins consecutive short or leaf elements on one line while they
		/// fit, using previousIsLeaf to know the previous sibling was joinable. The end tag goes on
		/// its own line only if some child was laid out on indented lines.
		/// </summary>
		public void processElement2(com.belrabex.std.Xml xml, com.belrabex.std.StringBuf sb)
		{
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.iterator();
			bool _isLeaf = false;
			System.String l;
			if (!(flat))
			{
				if ((joinShort && isShort(xml, 2)) || (joinLeaf && isLeaf(xml)))
				{
					if (!(isFirstChild(xml)) && previousIsLeaf)
					{
						l = leafToString(xml);
						if (current - last + l.Length < charsPerLine)
						{
							appendXml(sb, " ");
							appendXml(sb, l);
							previousElement = true;
							previousIsLeaf = true;
							previousIdented = false;
							return;
						}
					}
					_isLeaf = true;
				}
			}
			if (!(flat) && previousElement)
			{
				doIdent(sb, indent);
			}
			doAttributes(sb, xml);
			indent++;
			previousElement = true;
			previousIdented = false;
			previousIsLeaf = false;
			bool lastIdented = false;
			while (it.hasNext())
			{
				com.belrabex.std.Xml x = it.next();
				process(x, sb);
				lastIdented = lastIdented || previousIdented;
			}
			indent--;
			if (lastIdented)
			{
				doIdent(sb, indent);
			}
			appendXml(sb, "</" + xml.nodeName + ">");
			previousIdented = true;
			previousElement = true;
			previousIsLeaf = _isLeaf;
		}
		/// <summary>
		/// Works like newLine2 but leaves previousNewLine unchanged.
		/// </summary>
		private void doIdent(com.belrabex.std.StringBuf sb, int indent)
		{
			newLine(sb);
			int i = 0;
			while (i < System.Math.Min(indent, 10))
			{
				current += 3;
				sb.add("<span class=\"indent-space\">&nbsp;</span>");
				i++;
			}
		}
		private void endTag(com.belrabex.std.StringBuf sb, com.belrabex.std.Xml xml)
		{
			sb.add("<span class='tag'>");
			appendXml(sb, "</" + xml.nodeName + ">");
			sb.add("</span>");
		}
		private void doAttributes(com.belrabex.std.StringBuf sb, com.belrabex.std.Xml xml)
		{
			sb.add("<span class='tag'>");
			appendXml(sb, "<" + xml.nodeName);
			com.belrabex.std.Iterator<System.String> att = xml.attributes();
			while (att.hasNext())
			{
				System.String name = att.next();
				sb.add(" ");
				if (name.StartsWith("right:") )
				{
					sb.add("<span class='right'>");
				}
				appendXml(sb, name);
				sb.add("=\"");
				appendXml(sb, xml.get(name));
				sb.add("\"");
				if (name.StartsWith("right:") )
				{
					sb.add("</span>");
				}
			}
			appendXml(sb, ">");
			sb.add("</span>");
		}
		/// <summary>
		/// True for an element with no children, or with exactly one text child.
		/// </summary>
		public bool isLeaf(com.belrabex.std.Xml xml)
		{
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.iterator();
			if (it.hasNext())
			{
				com.belrabex.std.Xml x = it.next();
				if (!(x.nodeType == com.belrabex.std.Xml.PCData))
					return false;
				if (it.hasNext())
					return false;
			}
			return true;
		}
		/// <summary>
		/// Flat single-line rendering of xml, produced by a child renderer.
		/// </summary>
		public System.String leafToString(com.belrabex.std.Xml xml)
		{
			com.belrabex.util.xml.PrettyMathml pm = new com.belrabex.util.xml.PrettyMathml();
			com.belrabex.std.StringBuf sb2 = new com.belrabex.std.StringBuf();
			pm.flat = true;
			pm.parent = this;
			pm.process(xml, sb2);
			return sb2.ToString();
		}
		public bool isFirstChild(com.belrabex.std.Xml xml)
		{
			// Compares against the parent's first child of any node type, text included.
			return xml.parent().firstChild().equals(xml);
		}
		/// <summary>
		/// False for a node with no parent. Otherwise true when xml is its parent's last element
		/// child.
		/// </summary>
		public bool isLastChildElement(com.belrabex.std.Xml xml)
		{
			if (xml.parent() == null)
				return false;
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.parent().elements();
			while (it.hasNext())
			{
				com.belrabex.std.Xml c = it.next();
				if (!(it.hasNext()))
				{
					return c.equals(xml);
				}
			}
			return false;
		}
		/// <summary>
		/// True when the subtree is at most n element levels deep, counting itself. With n = 2,
		/// &lt;mfrac&gt;&lt;mn&gt;1&lt;/mn&gt;&lt;mn&gt;2&lt;/mn&gt;&lt;/mfrac&gt; is short, but an
		/// mrow holding it is not. n = 0 always gives false.
		/// </summary>
		public bool isShort(com.belrabex.std.Xml xml, int n)
		{
			if (n == 0)
				return false;
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.elements();
			while (it.hasNext())
			{
				if (!(isShort(it.next(), n - 1)))
					return false;
			}
			return true;
		}
	}
}
