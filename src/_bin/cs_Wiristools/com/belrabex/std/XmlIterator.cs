using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace com.belrabex.std
{
	public class XmlIterator:Iterator<Xml>
	{
		private XmlDocument _xmlDocument = null;
		private IEnumerator _enumerator = null;
			
		/**
			* Creates a new XMLIterator object.
			*/
		public XmlIterator(Xml xml)
			: base(xml.iterator())
		{
		}
		
		/**
			* Returns whether if the iterator has more elements.
			* @return true if there are one or more elements in the iterator.
			*/
		public new bool hasNext()
		{
			return base.hasNext();
		}
		
		/**
			* Obtains the next element of the iterator.
			* @return the next XML element.
			*/
		public new Xml next()
		{
			return base.next();
		}
		
		/**
			* Removes the current element from the collection.
			*/
		public new void remove()
		{
			_xmlDocument.DocumentElement.RemoveChild((XmlNode)_enumerator.Current);
		}
	}
}
