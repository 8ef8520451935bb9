/*
 * Implements ContentHandler with empty methods for element start and end, text, and document start
 * and end, so every event passed to it is ignored.
 */
using System;

namespace com.belrabex.util.xml
{
	public class DefaultHandler : com.belrabex.util.xml.ContentHandler
	{
		public void startElement(System.String uri, System.String localName, System.String qName, com.belrabex.util.xml.Attributes atts)
		{
		}
		public void endElement(System.String uri, System.String localName, System.String qName)
		{
		}
		public void characters(System.String ch)
		{
		}
		public void startDocument()
		{
		}
		public void endDocument()
		{
		}
		public DefaultHandler()
		{
		}
	}
}
