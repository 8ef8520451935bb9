/*
 * Parses a math variants table from a byte block into its header counts, its two coverage offsets,
 * two lists of construction offsets and one parsed construction table per offset, and can turn the
 * result into a sorted hash for JSON output. The constructor does all the reading in one pass.
 * serialize and ToString only read the fields the constructor fills. Each construction table is
 * cut out of the same byte block by measuring from its offset to the next one, so the layout is
 * expected to keep the vertical offsets ascending and followed by the horizontal ones.
 */
namespace com.belrabex.util.graphics.ttf.tables {
	using com.belrabex.common;
	using com.belrabex.util.json;
	using com.belrabex.util.type;
	using com.belrabex.std;
	
	public class MathVariantsTable   {
		
		public int minConnectorOverlap;
		
		public int vertGlyphCoverage;
		
		public int horizGlyphCoverage;
		
		public int vertGlyphCount;
		
		public int horizGlyphCount;
		
		public int [] vertGlyphConstruction;
		
		public int [] horizGlyphConstruction;
		
		public Array<MathGlyphConstructionTable> mathGlyphConstructionTableArray;
		
		/// <summary>
		/// Fields are read in table order: overlap, the two coverage offsets, the two counts, then
		/// the vertical and the horizontal offset arrays.
		/// </summary>
		public MathVariantsTable(Bytes bytes) {
			com.belrabex.util.graphics.ttf.TrueTypeTools t= com.belrabex.util.graphics.ttf.TrueTypeTools.newReader(bytes);
			this.minConnectorOverlap= t.readUInt16();
			this.vertGlyphCoverage= t.readOffset();
			this.horizGlyphCoverage= t.readOffset();
			this.vertGlyphCount= t.readUInt16();
			this.horizGlyphCount= t.readUInt16();
			this.vertGlyphConstruction= new int[this.vertGlyphCount];
			int i= 0;
			while((i < this.vertGlyphCount)) {
				this.vertGlyphConstruction[i]= t.readOffset();
				++i;
			}
			this.horizGlyphConstruction= new int[this.horizGlyphCount];
			i= 0;
			while((i < this.horizGlyphCount)) {
				this.horizGlyphConstruction[i]= t.readOffset();
				++i;
			}
			this.mathGlyphConstructionTableArray= new Array<MathGlyphConstructionTable>();
			i= 0;
			// Each slice runs from one offset to the next. With a count of 0 or 1 the bound is 0
			// or less, so nothing is pushed here. For vertical offsets 10, 30 and 50 this pushes
			// the slices (10, 20) and (30, 20).
			while((i < (this.vertGlyphCount - 1))) {
				this.mathGlyphConstructionTableArray.push(new MathGlyphConstructionTable(bytes.sub(this.vertGlyphConstruction[i],(this.vertGlyphConstruction[(i + 1)] - this.vertGlyphConstruction[i]))));
				++i;
			}
			if((this.vertGlyphCount > 0)) {
				// The last vertical slice ends where the first horizontal one starts, or at the
				// end of the block when there are none. With the example above and a horizontal
				// offset of 70, it is (50, 20).
				this.mathGlyphConstructionTableArray.push(new MathGlyphConstructionTable(bytes.sub(this.vertGlyphConstruction[(this.vertGlyphConstruction.Length - 1)],(((this.horizGlyphCount > 0) ? this.horizGlyphConstruction[0] : bytes.Length) - this.vertGlyphConstruction[(this.vertGlyphConstruction.Length - 1)]))));
			}
			i= 0;
			while((i < (this.horizGlyphCount - 1))) {
				this.mathGlyphConstructionTableArray.push(new MathGlyphConstructionTable(bytes.sub(this.horizGlyphConstruction[i],(this.horizGlyphConstruction[(i + 1)] - this.horizGlyphConstruction[i]))));
				++i;
			}
			if((this.horizGlyphCount > 0)) {
				// The final horizontal slice runs to the end of the byte block. The array
				// therefore holds the vertical tables first and then the horizontal ones, each in
				// offset-list order.
				this.mathGlyphConstructionTableArray.push(new MathGlyphConstructionTable(bytes.sub(this.horizGlyphConstruction[(this.horizGlyphConstruction.Length - 1)],(bytes.Length - this.horizGlyphConstruction[(this.horizGlyphConstruction.Length - 1)]))));
			}
		}
		
		public override System.String ToString() {
			// The JSon classes are used to make the output prettier.
			com.belrabex.util.json.JSon json= new com.belrabex.util.json.JSon();
			json.setAddNewLines(true);
			return json.encodeObject(this.serialize());
		}
		/// <summary>
		/// Plain int arrays are copied into the library Array type and nested tables are serialized
		/// recursively, so the encoder only receives hashes, arrays and numbers.
		/// </summary>
		public Hash<System.Object> serialize() {
			SortedHash<System.Object> h= new SortedHash<System.Object>();
			h.set("minConnectorOverlap",this.minConnectorOverlap);
			h.set("vertGlyphCoverage",this.vertGlyphCoverage);
			h.set("horizGlyphCoverage",this.horizGlyphCoverage);
			h.set("vertGlyphCount",this.vertGlyphCount);
			h.set("horizGlyphCount",this.horizGlyphCount);
			com.belrabex.std.Array<System.Object> auxVertGlyphConstruction= new com.belrabex.std.Array<System.Object>();
			int i= 0;
			while((i < this.vertGlyphConstruction.Length)) {
				auxVertGlyphConstruction.push(this.vertGlyphConstruction[i]);
				++i;
			}
			h.set("vertGlyphConstruction",auxVertGlyphConstruction);
			com.belrabex.std.Array<System.Object> auxHorizGlyphConstruction= new com.belrabex.std.Array<System.Object>();
			i= 0;
			while((i < this.horizGlyphConstruction.Length)) {
				auxHorizGlyphConstruction.push(this.horizGlyphConstruction[i]);
				++i;
			}
			h.set("horizGlyphConstruction",auxHorizGlyphConstruction);
			com.belrabex.std.Array<System.Object> auxMathGlyphConstructionTableArray= new com.belrabex.std.Array<System.Object>();
			i= 0;
			while((i < this.mathGlyphConstructionTableArray.Length)) {
				auxMathGlyphConstructionTableArray.push(this.mathGlyphConstructionTableArray[i].serialize());
				++i;
			}
			h.set("mathGlyphConstructionTableArray",auxMathGlyphConstructionTableArray);
			return h;
		}
	}
}
