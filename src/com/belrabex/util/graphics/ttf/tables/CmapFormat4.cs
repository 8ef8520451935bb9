/*
 * Parses a cmap format 4 subtable from a byte buffer into its segment arrays and answers
 * character-to-glyph lookups. It can also rebuild the arrays for a chosen set of characters with
 * new glyph indices and write them back out. The constructor fills every field through
 * readFormat4, and getGlyphIndex, getChars, getNChars and validate all read the same parallel
 * arrays indexed by segment. reconstruct and reconstructModePDF replace those arrays and then
 * recompute segCount, the search fields and len. Only after that should reloadBytes run, so it
 * emits the new layout in the same field order it was read.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;


public class CmapFormat4 {
	
	private int format ;
	
	private int len ;
	
	private int language ;
	
	private int segCountX2 ;
	
	/// <summary>
	/// Half of segCountX2; it sizes each of the four segment arrays and bounds every segment loop.
	/// </summary>
	private int segCount ;
	
	private int searchRange ;
	
	private int entrySelector ;
	
	private int rangeShift ;
	
	private int[] endCode ;
	
	private int reservedPad ;
	
	private int[] startCode ;
	
	private int[] idDelta ;
	
	private int[] idRangeOffset ;
	
	/// <summary>
	/// The words left after the header and the four segment arrays, reached only through
	/// idRangeOffset lookups.
	/// </summary>
	private int[] glyphIdArray ;
	
	public CmapFormat4(Bytes bytes) {
		readFormat4(bytes);
	}
	
	private void readFormat4(Bytes bytes) {
		TrueTypeTools tools = TrueTypeTools.newReader(bytes);
		format = tools.readUInt16();
		len = tools.readUInt16();
		language = tools.readUInt16();
		segCountX2 = tools.readUInt16();
		segCount = segCountX2 / 2;
		searchRange = tools.readUInt16();
		entrySelector = tools.readUInt16();
		rangeShift = tools.readUInt16();
		endCode = new int[segCount];
		for(int i = 0; i < segCount; i++) {
			endCode[i] = tools.readUInt16();
		}
		// Sits between endCode and startCode; it is read signed and kept only so reloadBytes can
		// write it back.
		reservedPad = tools.readInt16();
		startCode = new int[segCount];
		for(int i = 0; i < segCount; i++) {
			startCode[i] = tools.readUInt16();
		}
		idDelta = new int[segCount];
		for(int i = 0; i < segCount; i++) {
			// Stored unsigned, so a negative delta such as -3 appears as 65533; lookups undo this
			// with modulo 65536.
			idDelta[i] = tools.readUInt16();
		}
		idRangeOffset = new int[segCount];
		for(int i = 0; i < segCount; i++) {
			idRangeOffset[i] = tools.readUInt16();
		}
		// The header is 8 words (16 bytes) and the four arrays take 8 bytes per segment, so the
		// rest is glyph ids: len 40 with 2 segments gives (40-16-16)/2 = 4 entries.
		glyphIdArray = new int[(len - 16 - 8 * segCount) / 2];
		for(int i = 0; i < glyphIdArray.Length; i++) {
			glyphIdArray[i] = tools.readUInt16();
		}
	}
	
	public override String ToString() {
		JSon json = new JSon();
		json.setAddNewLines(true);
		return json.encodeObject(serialize());
	}
	
	/// <summary>
	/// glyphIdArray and reservedPad are not included in the output.
	/// </summary>
	public Hash<Object> serialize() {
		SortedHash<Object> ret = new SortedHash<Object>();
		ret.set("format", format);
		ret.set("len", len);
		ret.set("language", language);
		ret.set("segCountX2", segCountX2);
		ret.set("searchRange", searchRange);
		ret.set("entrySelector", entrySelector);
		ret.set("rangeShift", rangeShift);
		Array<Object> endCodes = new Array<Object>();
		for(int i = 0; i < endCode.Length; i++) {
			endCodes.push(endCode[i]);
		}
		ret.set("endCode", endCodes);
		Array<Object> startCodes = new Array<Object>();
		for(int i = 0; i < startCode.Length; i++) {
			startCodes.push(startCode[i]);
		}
		ret.set("startCode", startCodes);
		Array<Object> idDeltas = new Array<Object>();
		for(int i = 0; i < idDelta.Length; i++) {
			idDeltas.push(idDelta[i]);
		}
		ret.set("idDelta", idDeltas);
		Array<Object> idRangeOffsets = new Array<Object>();
		for(int i = 0; i < idRangeOffset.Length; i++) {
			idRangeOffsets.push(idRangeOffset[i]);
		}
		ret.set("idRangeOffset", idRangeOffsets);
		return ret;
	}
	
	public int getLen() {
		return len;
	}
	
	/// <summary>
	/// Scans segments in order and uses the first whose range holds the code; returns -1 when none
	/// does.
	/// </summary>
	public int getGlyphIndex(int characterCode) {
		for(int i = 0; i < endCode.Length; i++) {
			if(endCode[i] >= characterCode && startCode[i] <= characterCode) {
				// Delta mapping: code 100 with stored delta 65533 gives 65633 % 65536 = 97.
				if(idRangeOffset[i] == 0) {
					return (idDelta[i] + characterCode) % 65536;
				}
				// idRangeOffset is a byte offset from its own slot. Halving it gives words, and
				// subtracting segCount - i skips the rest of the idRangeOffset array, so the index
				// lands in glyphIdArray. A stored glyph id of 0 stays 0; others get the delta
				// added.
				int glyphId = glyphIdArray[idRangeOffset[i] / 2 + (characterCode - startCode[i]) + i - segCount];
				return glyphId == 0 ? 0 : (idDelta[i] + glyphId) % 65536;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Like reconstruct, but reserves one extra segment at index 0 for code 0xF066, which resolves
	/// through glyphIdArray instead of a delta. Codes of 65535 and above are dropped along with
	/// their glyph index, so newGlyphIndex must line up with characterCodes.
	/// </summary>
	public void reconstructModePDF(ArrayInt characterCodes, int[] newGlyphIndex) {
		ArrayInt bmpCodes = new ArrayInt();
		ArrayInt bmpGlyphIndex = new ArrayInt();
		for(int i = 0; i < characterCodes.Length; i++) {
			if(characterCodes[i] < 65535) {
				bmpCodes.push(characterCodes[i]);
				bmpGlyphIndex.push(newGlyphIndex[i]);
			}
		}
		// One segment per kept code, plus the fixed first segment and the copied last one.
		int newArraySize = bmpCodes.Length + 2;
		int[] newStartCode = new int[newArraySize];
		int[] newEndCode = new int[newArraySize];
		int[] newIdDelta = new int[newArraySize];
		int[] newIdRangeOffset = new int[newArraySize];
		int[] newGlyphIdArray = new int[newArraySize - 1];
		int count = 0;
		for(int i = 0; i < bmpCodes.Length; i++) {
			int character = bmpCodes[i];
			for(int j = 0; j < endCode.Length; j++) {
				// Fires only once, before the first code is matched. With idRangeOffset
				// 2*newArraySize, getGlyphIndex computes index newArraySize + 0 + 0 - newArraySize
				// = 0 and reads glyph 1 from newGlyphIdArray. With no kept codes this never runs.
				if(i == 0 && j == 0) {
					newStartCode[count] = 0xF066;
					newEndCode[count] = 0xF066;
					newIdDelta[count] = 0;
					newIdRangeOffset[count] = 2 * newArraySize;
					newGlyphIdArray[count] = 1;
					count++;
				}
				// A kept code is written only if some original segment covers it. Each becomes a
				// one-character segment whose delta maps it straight to its new glyph: code 65 to
				// glyph 3 gives (65536+3-65)%65536 = 65474.
				if(endCode[j] >= character && startCode[j] <= character) {
					newStartCode[count] = character;
					newEndCode[count] = character;
					newIdDelta[count] = (65536 + bmpGlyphIndex[i] - character) % 65536;
					newIdRangeOffset[count] = 0;
					count++;
				}
			}
		}
		// The final slot copies the original table's last segment unchanged.
		newEndCode[newEndCode.Length - 1] = endCode[endCode.Length - 1];
		newStartCode[newStartCode.Length - 1] = startCode[startCode.Length - 1];
		newIdDelta[newIdDelta.Length - 1] = idDelta[idDelta.Length - 1];
		newIdRangeOffset[newIdRangeOffset.Length - 1] = idRangeOffset[idRangeOffset.Length - 1];
		endCode = newEndCode;
		startCode = newStartCode;
		idDelta = newIdDelta;
		idRangeOffset = newIdRangeOffset;
		glyphIdArray = newGlyphIdArray;
		// Header fields are rederived from the new segment count; len counts the glyph array too.
		segCount = newArraySize;
		segCountX2 = segCount * 2;
		searchRange = reconstructSearchRange();
		entrySelector = reconstructEntrySelector();
		rangeShift = reconstructRangeShift();
		len = 16 + 8 * segCount + 2 * glyphIdArray.Length;
	}
	
	 /// <summary>
	 /// Same rebuild without the fixed extra segment. All mapping is by delta, so glyphIdArray is
	 /// emptied and len drops its term.
	 /// </summary>
	 public void reconstruct(ArrayInt characterCodes, int[] newGlyphIndex) {
		ArrayInt bmpCodes = new ArrayInt();
		ArrayInt bmpGlyphIndex = new ArrayInt();
		for(int i = 0; i < characterCodes.Length; i++) {
			if(characterCodes[i] < 65535) {
				bmpCodes.push(characterCodes[i]);
				bmpGlyphIndex.push(newGlyphIndex[i]);
			}
		}
		int newArraySize = bmpCodes.Length + 1;
		int[] newStartCode = new int[newArraySize];
		int[] newEndCode = new int[newArraySize];
		int[] newIdDelta = new int[newArraySize];
		int[] newIdRangeOffset = new int[newArraySize];
		int count = 0;
		for(int i = 0; i < bmpCodes.Length; i++) {
			int character = bmpCodes[i];
			for(int j = 0; j < endCode.Length; j++) {
				if(endCode[j] >= character && startCode[j] <= character) {
					newStartCode[count] = character;
					newEndCode[count] = character;
					newIdDelta[count] = (65536 + bmpGlyphIndex[i] - character) % 65536;
					newIdRangeOffset[count] = 0;
					count++;
				}
			}
		}
		newEndCode[newEndCode.Length - 1] = endCode[endCode.Length - 1];
		newStartCode[newStartCode.Length - 1] = startCode[startCode.Length - 1];
		newIdDelta[newIdDelta.Length - 1] = idDelta[idDelta.Length - 1];
		newIdRangeOffset[newIdRangeOffset.Length - 1] = idRangeOffset[idRangeOffset.Length - 1];
		endCode = newEndCode;
		startCode = newStartCode;
		idDelta = newIdDelta;
		idRangeOffset = newIdRangeOffset;
		glyphIdArray = new int[0];
		segCount = newArraySize;
		segCountX2 = segCount * 2;
		searchRange = reconstructSearchRange();
		entrySelector = reconstructEntrySelector();
		rangeShift = reconstructRangeShift();
		len = 16 + 8 * segCount;
	}
	
	 /// <summary>
	 /// Twice the largest power of two not above segCount: 5 segments gives 2*4 = 8.
	 /// </summary>
	 private int reconstructSearchRange() {
		return (int) (2 * Math.Pow(2, (int) (Math.Log(segCount) / Math.Log(2))));
	}
	
	 /// <summary>
	 /// Reads searchRange, so it must run after reconstructSearchRange: 8 gives log2(4) = 2.
	 /// </summary>
	 private int reconstructEntrySelector() {		
		return (int) (Math.Log(searchRange / 2) / Math.Log(2));
	}
	
	 /// <summary>
	 /// With 5 segments and searchRange 8 this is 10 - 8 = 2.
	 /// </summary>
	 private int reconstructRangeShift() {		
		return 2 * segCount - searchRange;
	}
	
	/// <summary>
	/// Writes fields in the order readFormat4 reads them. segCountX2 is taken from endCode.Length,
	/// so it follows the arrays rather than the stored field.
	/// </summary>
	public void reloadBytes(TrueTypeTools t) {
		t.writeUInt16(format);
		t.writeUInt16(len);
		t.writeUInt16(language);
		t.writeUInt16(endCode.Length * 2);
		t.writeUInt16(searchRange);
		t.writeUInt16(entrySelector);
		t.writeUInt16(rangeShift);
		for(int i = 0; i < endCode.Length; i++) {
			t.writeUInt16(endCode[i]);
		}
		t.writeUInt16(reservedPad);
		for(int i = 0; i < startCode.Length; i++) {
			t.writeUInt16(startCode[i]);
		}
		for(int i = 0; i < idDelta.Length; i++) {
			t.writeUInt16(idDelta[i]);
		}
		for(int i = 0; i < idRangeOffset.Length; i++) {
			t.writeUInt16(idRangeOffset[i]);
		}
		for(int i = 0; i < glyphIdArray.Length; i++) {
			t.writeUInt16(glyphIdArray[i]);
		}
	}
	
	/// <summary>
	/// Expands every segment into its consecutive codes; the array is sized by getNChars, which
	/// sums the same ranges.
	/// </summary>
	public int[] getChars() {
		int nchars = getNChars();
		int[] chars = new int[nchars];
		for(int i = 0, ic = 0; i < segCount; i++) {
			int unicode = startCode[i];
			while(unicode <= endCode[i]) {
				chars[ic++] = unicode;
				++unicode;
			}
		}
		return chars;
	}
	
	/// <summary>
	/// Throws on the first segment whose start exceeds its end, or whose delta-mapped first or last
	/// glyph falls outside 0..numGlyphs-1. Other mismatches go through checkValidateInt.
	/// </summary>
	public void validate(TableCmap cmap, TrueTypeFont ttf) {
		int nChars = getNChars();
		TableMaxp maxp = ttf.getTableMaxp();
		// The character-count check against numGlyphs is applied only when the cmap has no format
		// 12 subtable.
		if(!cmap.isHasFormat12()) {
			ttf.checkValidateInt("CmapFormat4: Invalid number of glyf", "maxp.getNumGlyphs()", "nChars", maxp.getNumGlyphs(), nChars, ToString());
		}
		for(int i = 0; i < segCount; i++) {
			if(startCode[i] > endCode[i]) throw new Error("Incorrect startCode[" + i + "]:" + startCode[i] + " and endCode[" + i + "]:" + endCode[i] + " => startCode cannot be > endCode");
			// Every segment is checked as delta-mapped, without consulting idRangeOffset.
			int unicode = (startCode[i] + idDelta[i]) % 65536;
			if(unicode < 0 || unicode >= maxp.getNumGlyphs()) {
				throw new Error("Incorrect delta " + idDelta[i]);
			} 
			int unicodeEnd = unicode + endCode[i] - startCode[i];
			if(unicodeEnd < 0 || unicodeEnd >= maxp.getNumGlyphs()) {
				throw new Error("Incorrect delta " + idDelta[i]);
			} 
		}
		ttf.checkValidateInt("CmapFormat4: Invalid field len", "len", "16 + 8 * segCount + 2 * glyphIdArray.length", len, 16 + 8 * segCount + 2 * glyphIdArray.Length, ToString());
		ttf.checkValidateInt("CmapFormat4: Invalid field segCountX2 ", "segCountX2", "2*segCount", segCountX2, 2 * segCount, ToString());
	}
	
	/// <summary>
	/// Each segment covers end - start + 1 codes, so start 65 and end 70 count 6.
	/// </summary>
	public int getNChars() {
		int nchars = 0;
		for(int i = 0; i < segCount; i++) {
			nchars += (endCode[i] - startCode[i]) + 1;
		}
		return nchars;
	}
}
