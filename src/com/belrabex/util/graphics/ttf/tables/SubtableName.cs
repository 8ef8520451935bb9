/*
 * Holds one entry of a font's naming table: its platform, encoding, language and name identifiers,
 * along with the decoded string and the length and offset it was read from. Only the four
 * identifiers have getters. The string, length and offset are reachable only through serialize or
 * the JSON text from ToString.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.std;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	
	public class SubtableName   {
		
		private int platformID;
		
		private int platformSpecificID;
		
		private int languageID;
		
		private int nameID;
		
		private int len;
		
		private int offset;
		
		private string value;
		
		public int getPlatformID() {
			return this.platformID;
		}
		
		public int getPlatformSpecificID() {
			return this.platformSpecificID;
		}
		
		public int getLanguageID() {
			return this.languageID;
		}
		
		public int getNameID() {
			return this.nameID;
		}
		
		/// <summary>
		/// The parameters come in a different order from the fields: value comes before len and
		/// offset, so callers must pass them in that order.
		/// </summary>
		public SubtableName(int platformID, int platformSpecificID, int languageID, int nameID, string value, int len, int offset) {
			this.platformID= platformID;
			this.platformSpecificID= platformSpecificID;
			this.languageID= languageID;
			this.nameID= nameID;
			this.len= len;
			this.offset= offset;
			this.value= value;
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		
		/// <summary>
		/// Puts all seven fields into the hash, including those that have no getter.
		/// </summary>
		public Hash<System.Object> serialize() {
			com.belrabex.std.Hash<System.Object> h= new SortedHash<System.Object>();
			h.set("platformID",this.platformID);
			h.set("platformSpecificID",this.platformSpecificID);
			h.set("languageID",this.languageID);
			h.set("nameID",this.nameID);
			h.set("value",this.value);
			h.set("len",this.len);
			h.set("offset",this.offset);
			return h;
		}
	}
}
