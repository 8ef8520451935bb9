using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace com.belrabex.std
{
	public class XmlIterator:Iterator<Xml>
	{
		private Xml _xml = null;
		private Xml _current = null;
			
		/**
			* Creates a new XMLIterator object.
			*/
		public XmlIterator(Xml xml)
			: base(xml.iterator())
		{
			_xml = xml;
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
			// _current keeps the last returned node for remove().
			_current = base.next();
			return _current;
		}
		
		/**
			* Removes the current element from the collection.
			*/
		public new void remove()
		{
			// Removing from the DOM does not change the iteration, which runs over the child list
			// taken at construction.
			_xml.XmlNodeObj.RemoveChild(_current.XmlNodeObj);
		}
	}
}
