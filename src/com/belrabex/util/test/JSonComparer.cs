/*
 * Compares two JSON texts by decoding them and walking both trees together. It builds one merged
 * tree that keeps matching values as they are and replaces each mismatch with a small hash keyed
 * _left_ and _right_. compare resets the shared equal flag, and compareImpl, compareArray and
 * compareHash recurse into one another, clearing that flag wherever they record a difference. The
 * merged tree is kept in comparison, so getObject and getDifferences report on the most recent
 * compare call. getDifferences then renders that tree as HTML, with depth and lastDepth tracking
 * indentation during the walk.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.type;
using com.belrabex.util.json;
using Type = com.belrabex.std.Type;

namespace com.belrabex.util.test {
	/// <summary>This class compares 2 JSON objects taking care of all the special characteristics of a JavaScript Object Notation.</summary>
	public class JSonComparer {
		public JSonComparer() {
		}
		/// <summary>
		/// Set to true at the start of each compare and only ever set to false during the walk, so
		/// a single mismatch anywhere makes compare return false.
		/// </summary>
		private bool equal;
		private object comparison;
		
		/// <param name="s1">A string used as a JSON object.</param>
		/// <param name="s2">A string used as a JSON object.</param>
		/// <returns>True if the objects are equal, false otherwise.</returns>
		public bool compare(string s1, string s2) {
			equal = true;
			
			comparison = compareImpl(JSon.decode(s1), JSon.decode(s2));
			return equal;
		}

		/// <returns>The hashtable with the comparisons.</returns>
		public object getObject() {
			return comparison;
		}

		/// <summary>
		/// Values of different classes, equal-class scalars that differ, and a null on only one
		/// side all become {_left_: o1, _right_: o2}. Two nulls yield null without counting as a
		/// mismatch.
		/// </summary>
		public object compareImpl(object o1, object o2) {
			if (o1 == null && o2 == null)
				return null;
			if (o1 != null && o2 != null && Type.getClass(o1) == Type.getClass(o2)) {
				if (com.belrabex.system.TypeTools.isArray<object>(o1)) {
					return compareArray((Array<object>)o1, (Array<object>)o2);
				}
				else if (com.belrabex.system.TypeTools.isHash<object>(o1)) {
					return compareHash((Hash<object>)o1, (Hash<object>)o2);
				}
				else if (o1.Equals(o2)) {
					return o1;
				}
			}
			equal = false;
			return wrapper2("_left_", o1, "_right_", o2);
		}

		/// <summary>
		/// Pairs elements by position, not by content: [1,2,3] against [1,5] gives [1,
		/// {_left_:2,_right_:5}, {_left_:3}]. Any leftover tail on either side counts as a
		/// mismatch.
		/// </summary>
		public object compareArray(Array<object> a1, Array<object> a2) {
			int n, m, size1, size2;
			Array<object> array = new Array<object>();
			size1 = a1.Length;
			size2 = a2.Length;
			n = 0;
			m = 0;
			while (n < size1 && m < size2) {
				array.push(compareImpl(a1[n], a2[m]));
				n++;
				m++;
			}
			while (n < size1) {
				array.push(wrapper("_left_", a1[n]));
				n++;
				equal = false;
			}
			while (m < size2) {
				array.push(wrapper("_right_", a2[m]));
				m++;
				equal = false;
			}
			return array;
		}

		/// <summary>
		/// A key found in only one hash is wrapped under _left_ or _right_. The second loop visits
		/// h2 only to find keys missing from h1, because shared keys were already compared in the
		/// first loop.
		/// </summary>
		public object compareHash(Hash<object> h1, Hash<object> h2) {
			Iterator<string> it = h1.keys();
			Hash<object> result = new SortedHash<object>();
			string key;
			object v1 ,v2 ,o;
			// each key in the first hash
			while (it.hasNext()) {
				key = it.next();
				v1 = h1.get(key);
				
				// exists in the second hash
				if (h2.exists(key)) {
					v2 = h2.get(key);

					// each element is compared
					o = compareImpl(v1, v2);
					if (o == null && v1 != null) {
						result.set(key, wrapper2("_left_", v1, "_right_", v2));
						equal = false;
					}
					else {
						result.set(key, o);
					}
				}
				// not exists in the second hash
				else {
					result.set(key, wrapper("_left_", v1));
					equal = false;
				}
				
			}
			
			// each key in the second hash
			it = h2.keys();
			while (it.hasNext()) {
				key = it.next();
				
				// not exists in the first hash
				if (!h1.exists(key)) {
					result.set(key, wrapper("_right_", h2.get(key)));
					equal = false;
				}
			}
			return result;
		}

		public object wrapper(string str, object o) {
			Hash<object> h = new Hash<object>();
			h.set(str, o);
			return h;
		}

		public object wrapper2(string str1, object o1, string str2, object o2) {
			Hash<object> h = new Hash<object>();
			h.set(str1, o1);
			h.set(str2, o2);
			return h;
		}

		private int depth;
		private int lastDepth;

		public string getDifferences() {
			StringBuf sb = new StringBuf();
			depth = 0;
			lastDepth = 0;
			sb.add("<html><body>");
			encodeImpl(sb, comparison);
			sb.add("</body></html>");
			return sb.ToString();
		}

		private void encodeImpl(StringBuf sb, object o) {
			if (com.belrabex.system.TypeTools.isHash<object>(o))
				encodeHash(sb, (Hash<object>) o);
			else if (com.belrabex.system.TypeTools.isArray<object>(o))
				encodeArray(sb, (Array<object>) o);
			else if (o is string) {
				sb.add("'");
				sb.add(o);
				sb.add("'");
			}
			else
				sb.add(o);
		}

		private void encodeHash(StringBuf sb, Hash<object> h) {
			// Any hash holding a _left_ or _right_ key is drawn as a difference, with the left
			// part in green and the right part in red, even if that hash came from the input
			// itself.
			if (h.exists("_left_") || h.exists("_right_")) {
				if (h.exists("_left_")) {
					sb.add("<font color='green'>");
					encodeImpl(sb, h.get("_left_"));
					sb.add("</font>");
				}
				if (h.exists("_right_")) {
					sb.add("<font color='red'>");
					encodeImpl(sb, h.get("_right_"));
					sb.add("</font>");
				}
			}
			else {
				// Only containers deeper than 2 by JSon.getDepth are split over several lines;
				// shallower ones stay on one line.
				bool newline = JSon.getDepth(h) > 2;
				depth++;
				
				// Saved before the children run, because newLine overwrites lastDepth. The closing
				// brace is then indented to the level that was in effect when this object opened.
				int outerDepth = lastDepth;
				sb.add("{");
				if (newline)
					newLine(depth, sb);
				Iterator<string> it = h.keys();
				bool first = true;
				while (it.hasNext()) {
					if (first) {
						first = false;
					}
					else {
						sb.add(",");
						if (newline)
							newLine(depth, sb);
					}
					string key = it.next();
					sb.add(key);
					sb.add(":");
					encodeImpl(sb, h.get(key));
				}
				if (newline)
					newLine(outerDepth, sb);
				sb.add("}");
				depth--;
			}
		}

		private void encodeArray(StringBuf sb, Array<object> v) {
			bool newline = JSon.getDepth(v) > 2;
			depth++;
			int outerDepth = lastDepth;
			sb.add("[");
			if (newline)
				newLine(depth, sb);
			for (int i = 0; i < v.Length; i++) {
				if (i > 0) {
					sb.add(",");
					if (newline)
						newLine(depth, sb);
				}
				encodeImpl(sb, v[i]);
			}
			if (newline)
				newLine(outerDepth, sb);
			sb.add("]");
			depth--;
		}

		private void newLine(int depth, StringBuf sb) {
			sb.add("<br />");
			for (int i = 0; i < depth; i++)
				sb.add("&nbsp;&nbsp;");
			lastDepth = depth;
		}
	}
}
