/*
 * Holds one horizontal metric pair, an advance width and a left side bearing, as plain public
 * ints, and renders it as indented text lines or as a two-element array.
 */
namespace com.belrabex.util.graphics.ttf.tables;

using System;
using com.belrabex.std;
using com.belrabex.util.json;
using com.belrabex.util.type;

public class LongHorMetric { 
    public static readonly int SIZE = 4;  
	public int advanceWidth;	
	public int leftSideBearing;
	
	public LongHorMetric(int advanceWidth, int leftSideBearing) {
		this.advanceWidth = advanceWidth;
		this.leftSideBearing = leftSideBearing;
	}
	
	public override String ToString() {
		StringBuf b = new StringBuf();
		String endl = "\n";
		b.add("   advanceWidth: " + advanceWidth + endl);
		b.add("   leftSideBearing: " + leftSideBearing + endl);
		return b.ToString();
	}
	
	/// <summary>
	/// The array is positional: index 0 is advanceWidth and index 1 is leftSideBearing, so
	/// consumers depend on this push order.
	/// </summary>
	public Array<Object> serialize() {
		Array<Object> ret = new Array<Object>();
		ret.push(advanceWidth);
		ret.push(leftSideBearing);
    	return ret;
	}
}
