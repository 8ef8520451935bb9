/*
 * Declares SAX-style callbacks for elements, text and document start and end, and a resolver that
 * maps an entity name to an int.
 */
namespace com.belrabex.util.xml
{
	public interface ContentHandler
	{
		void startElement(string uri, string localName, string qName, Attributes atts);
		void endElement(string uri, string localName, string qName);
		void characters(string ch);
		void startDocument();
		void endDocument();
	}

	public interface EntityResolver
	{
		int resolveEntity(string name);
	}
}
