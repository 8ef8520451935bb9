/*
 * Turns an XML tree into objects by reflection: an element's tag picks a registered type. Child
 * elements become add<Tag> or set<Tag> calls, attributes become set<Attr> calls, and text goes to
 * setValue. loadElement and addChildren recurse into each other. The optional context is passed to
 * any created object that has a setContext method.
 */
using System; 
using System.Reflection;
using com.belrabex.std;
using com.belrabex.util.xml;

namespace com.belrabex.util.test {

public class Unserializer {
	private Hash<System.Type> classes;
	private Object context;

	private Array<string> parametrizedElements;

	public Unserializer(Hash<System.Type> classes) {
		this.classes = classes;
		parametrizedElements = new Array<string>(); 
	}

	public void addParametrizedElement(string elementTag)
	{
		parametrizedElements.push(elementTag);
	}

	/// <summary>
	/// Only the first element child of the given node is converted; the result is null when there
	/// is none.
	/// </summary>
	public Object unserialize(Xml xml) {
		Iterator<Xml> i = xml.elements();
		while (i.hasNext()) {
			Xml node = i.next();
			if (node.nodeType == Xml.Element) {
				return loadElement(node);
			}
		}
		return null;
	}

	public Object loadElement(Xml xml) {
		string name = xml.nodeName;
		System.Type cls = classes.get(name);
		if (cls == null) {
			throw new Error("Missing class for element "+name);
		}
		// The instance is created by full type name from the type's own assembly.
		Object obj = cls.Assembly.CreateInstance(cls.FullName);

		Iterator<Xml> it = xml.elements();
		// For a parametrized tag with child elements, each child calls set<Child> with its content
		// as a string, e.g. <name>abc</name> calls setName("abc").
		if (it.hasNext() && parametrizedElements.contains(name))
		{
			while (it.hasNext())
			{
				Xml node = it.next();
				string methodName = "set" + uppercase(node.nodeName);
				Object f = Reflect.field(obj, methodName);
				if (f == null) {
					throw new Error("Missing method "+methodName+" in "+name);
				}
				Array<Object> arg = new Array<Object>();
				arg.push(childrenToString(node));
				Reflect.callMethod(obj, f, arg);
			}
		}
		else
		{
			// Without child elements, the walk switches to all child nodes so that text reaches
			// addChildren and ends in setValue.
			if (!it.hasNext()) {
				it = xml.iterator();
			}
			
			while (it.hasNext()) {
				Xml node = it.next();
				addChildren(obj, node);
			}
		}
		// Each attribute calls set<Attr> with its string value; a missing setter is an error.
		Iterator<string> attrs = xml.attributes();
		while (attrs.hasNext()) {
			string attribute = attrs.next();
			string methodName = "set" + uppercase(attribute);
			Object f = Reflect.field(obj, methodName);
			if (f == null) {
				throw new Error("Missing method "+methodName+" in "+name);
			}
			Array<Object> arg = new Array<Object>();
			arg.push(xml.get(attribute));
			Reflect.callMethod(obj, f, arg);
		}

		if (context != null) {
			Object f = Reflect.field(obj, "setContext");
			if (f != null) {
				Array<Object> arg = new Array<Object>();
				arg.push(context);
				Reflect.callMethod(obj, f, arg);
			}
		}
		
		return obj;
	}

	/// <summary>
	/// Known tags are built recursively and passed to add&lt;Tag&gt;, or to addObject when there is
	/// none. Unknown elements pass their content string to add&lt;Tag&gt;. Anything else, text
	/// included, goes whole to setValue, and no matching method throws.
	/// </summary>
	public void addChildren(Object obj, Xml xml) {
		string name = xml.nodeType == Xml.Element ? xml.nodeName : null;
		System.Type cls = name != null ? classes.get(name) : null;
		bool found = false;
		Object f;
		Array<Object> arg = new Array<Object>();
		if (cls != null) {
			arg.push(loadElement(xml));
			f = Reflect.field(obj, "add" + uppercase(name));
			if (f != null) {
				Reflect.callMethod(obj, f, arg);
				found = true;
			} else {
				f = Reflect.field(obj, "addObject");
				if (f != null) {
					Reflect.callMethod(obj, f, arg);
					found = true;
				}
			}
		} else {
			f = name != null ? Reflect.field(obj, "add" + uppercase(name)) : null;
			if (f != null) {
				arg.push(childrenToString(xml));
				Reflect.callMethod(obj, f, arg);
				found = true;
			} else {
				f = Reflect.field(obj, "setValue");
				if (f != null) {
					arg.push(xmlToString(xml));
					Reflect.callMethod(obj, f, arg);
					found = true;
				}
			}
		}
		if (!found) {
			throw new Error("Impossible to set element with name: " + name);
		}
	}

	/// <summary>
	/// Capitalizes only the first character: "id" becomes "Id", so an id attribute calls setId.
	/// </summary>
	public string uppercase(string str) {
		return str.Substring(0, 1).ToUpper() + str.Substring(1); 
	}

	/// <summary>
	/// An empty node gives ""; text-only content gives its concatenated node values; content with
	/// elements gives the concatenated markup of every child.
	/// </summary>
	private string childrenToString(Xml xml) {
		if (xml.firstChild() == null) return "";

		StringBuf sb = new StringBuf();
		Iterator<Xml> it = xml.iterator();
		if (xml.firstElement() == null) {
			while (it.hasNext()) {
				sb.add(WXmlUtils.getNodeValue(it.next()));
			}
		} else {
			while (it.hasNext()) {
				sb.add(it.next().ToString());
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Elements and documents give their markup; other nodes give only their text.
	/// </summary>
	private string xmlToString(Xml xml) {
		if (xml.nodeType == Xml.Document || xml.nodeType == Xml.Element) {
			return xml.ToString();
		} else {
			return WXmlUtils.getNodeValue(xml);
		}
	}

	public void setContext(Object c) {
		this.context = c;
	}
}
}
