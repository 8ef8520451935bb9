/*
 * Resolves an entity name to an integer by passing it to WXmlUtils.resolveMathMLEntity.
 */
using System;

namespace com.belrabex.util.xml
{
	public class MathMLEntityResolver : com.belrabex.util.xml.EntityResolver
	{
		public MathMLEntityResolver()
		{
		}
		public int resolveEntity(System.String name)
		{
			return com.belrabex.util.xml.WXmlUtils.resolveMathMLEntity(name);
		}
	}
}
