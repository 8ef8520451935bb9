/*
 * Classifies MathML strings as presentation or content markup by searching for known tag names,
 * and strips JSON annotations from semantics blocks. The tag lists are '@'-separated strings,
 * split into static arrays on first use. isMathMLType parses the markup and hands the root to
 * isMathMLTypeImpl, a depth-first search that stops at the first listed tag.
 */
using System;

namespace com.belrabex.util.xml
{
	public class MathMLUtils
	{
		private static com.belrabex.std.Array<System.String> contentTags;
		private static com.belrabex.std.Array<System.String> presentationTags;
		private static readonly System.String contentTagsString = "ci@cn@apply@integers@reals@rationals@naturalnumbers@complexes@primes@exponentiale@imaginaryi@notanumber@true@false@emptyset@pi@eulergamma@infinity";
		private static readonly System.String presentationTagsString = "mrow@mn@mi@mo@mfrac@mfenced@mroot@maction@mphantom@msqrt@mstyle@msub@msup@msubsup@munder@mover@munderover@menclose@mspace@mtext@ms";
		public MathMLUtils()
		{
		}
		public static bool isPresentationMathML(System.String mathml)
		{
			if (presentationTags == null)
				presentationTags = com.belrabex.std.Std.Split(presentationTagsString, "@");
			return isMathMLType(mathml, false, presentationTags);
		}
		public static bool isContentMathML(System.String mathml)
		{
			if (contentTags == null)
				contentTags = com.belrabex.std.Std.Split(contentTagsString, "@");
			return isMathMLType(mathml, true, contentTags);
		}
		private static bool isMathMLType(System.String mathml, bool content, com.belrabex.std.Array<System.String> tags)
		{
			com.belrabex.std.Xml xml = com.belrabex.util.xml.WXmlUtils.parseXML(mathml);
			if (xml.nodeType == com.belrabex.std.Xml.Document)
				xml = xml.firstElement();
			// A math root with two or more element children counts as presentation at once,
			// without checking any tags.
			if (xml.nodeName.Equals("math"))
			{
				com.belrabex.std.Iterator<com.belrabex.std.Xml> it = xml.elements();
				if (it.hasNext() && it.next() != null && it.hasNext())
				{
					return !content;
				}
			}
			return isMathMLTypeImpl(xml, tags);
		}
		private static bool isMathMLTypeImpl(com.belrabex.std.Xml node, com.belrabex.std.Array<System.String> tags)
		{
			com.belrabex.std.Iterator<System.String> itr;
			if (node.nodeType == com.belrabex.std.Xml.Element)
			{
				// Annotation subtrees are not searched, so tags inside them never decide the type.
				if (node.nodeName.Equals("annotation-xml") || node.nodeName.Equals("annotation"))
				{
					return false;
				}
				itr = tags.iterator();
				while (itr.hasNext())
				{
					if (node.nodeName.Equals(itr.next()))
					{
						return true;
					}
				}
			}
			com.belrabex.std.Iterator<com.belrabex.std.Xml> it = node.elements();
			while (it.hasNext())
			{
				if (isMathMLTypeImpl(it.next(), tags))
				{
					return true;
				}
			}
			return false;
		}
		public static bool isContentMathMLTag(System.String tag)
		{
			// Padding with '@' matches whole names only: "cn" is found as "@cn@", but "c" is not
			// found.
			return !(("@" + contentTagsString + "@").IndexOf("@" + tag + "@") == - 1);
		}
		/// <summary>
		/// Works on each semantics block that holds the literal tag &lt;annotation
		/// encoding="application/json"&gt;. It removes that annotation, and if no other annotation
		/// remains in the block, it drops the semantics tags too. For example,
		/// "&lt;semantics&gt;&lt;mi&gt;x&lt;/mi&gt;&lt;annotation
		/// encoding="application/json"&gt;{}&lt;/annotation&gt;&lt;/semantics&gt;" becomes
		/// "&lt;mi&gt;x&lt;/mi&gt;".
		/// </summary>
		public static System.String removeStrokesAnnotation(System.String mathml)
		{
			int from;
			int end = 0;
			while ((from = mathml.IndexOf("<semantics>", end)) != - 1)
			{
				end = mathml.IndexOf("</semantics>", from);
				if (end == - 1)
				{
					throw new com.belrabex.std.Error("Error parsing semantics tag in MathML.");
				}
				int start = mathml.IndexOf("<annotation encoding=\"application/json\">", from);
				if (start != - 1 && start < end)
				{
					int finish = mathml.IndexOf("</annotation>", start);
					if (finish == - 1 || finish >= end)
					{
						throw new com.belrabex.std.Error("Error parsing annotation tag in MathML.");
					}
					// 13 is the length of "</annotation>". end moves back by the removed length so
					// it stays on "</semantics>".
					finish = finish + 13;
					mathml = mathml.Substring(0, start) + mathml.Substring(finish);
					end -= finish - start;
					int next = mathml.IndexOf("<annotation", from);
					if (next == - 1 || next > end)
					{
						// Cuts "<semantics>" (11 characters) and "</semantics>" (12). end moves
						// back 11 so the next search starts just after the old block.
						mathml = mathml.Substring(0, from) + mathml.Substring(from + 11, end - (from + 11)) + mathml.Substring(end + 12);
						end -= 11;
					}
				}
			}
			return mathml;
		}
	}
}
