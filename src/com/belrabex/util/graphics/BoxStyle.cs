/*
 * Holds one box's text and layout style as a set of values plus two bit sets. flags keeps the
 * on/off state of boolean style options, and flagsMask records which properties and options were
 * explicitly specified. Each setter stores its value and marks its mask bit, and isFlag only
 * reports a bit that is both set and specified, so an unspecified option reads as off. Styles are
 * layered with join and joinMe, where only the specified parts of the second style overwrite the
 * first. They are trimmed with remove, removeEqual and restrict, which clear mask bits and then
 * call normalizeMask to reset unspecified values to defaults; setParam and setParams read string
 * key/value pairs into a style, and getParams writes three of them back out.
 */
using System;
using System.Web;
using com.belrabex.system;
using com.belrabex.util;
using com.belrabex.util.type;
using com.belrabex.util.xml;
using com.belrabex.util.css;
namespace com.belrabex.util.graphics{
	public class BoxStyle : BoxStyleInterface{
		/// <summary>
		/// Bits 0 to 22 are one per property or boolean option; the same constants serve both as
		/// value bits in flags and as specified bits in flagsMask.
		/// </summary>
		public static readonly int MTEXT_FLAG = (1);
		public static readonly int MATHVARIANT_FONT_FLAG = (1 << 1);
		public static readonly int FONT_FAMILY_FLAG = (1 << 2);
		public static readonly int ITALIC_FLAG = (1 << 3);
		public static readonly int BOLD_FLAG = (1 << 4);
		public static readonly int PIXELS_SIZE_FLAG = (1 << 5);
		public static readonly int DISPLAY_STYLE_FLAG = (1 << 6);
		public static readonly int PROPORTIONAL_SIZE_FLAG = (1 << 7);
		public static readonly int COLOR_FLAG = (1 << 8);
		public static readonly int LINE_WIDTH_FLAG = (1 << 9);
		public static readonly int ZOOM_FLAG = (1 << 10);
		public static readonly int WIDTH_FLAG = (1 << 11);
		public static readonly int INVISIBLE_FLAG = (1 << 12);
		public static readonly int RTL_FLAG = (1 << 13);
		public static readonly int MAX_WIDTH_FLAG = (1 << 14);
		public static readonly int ALIGN_FLAG = (1 << 15);
		public static readonly int CLASSTYPE_FLAG = (1 << 16);
		public static readonly int FORCED_LIGATURE_FLAG = (1 << 17);
		public static readonly int IGNORE_PROPORTIONAL_SIZE_FLAG = (1 << 18);
		public static readonly int POSITIONABLE_FLAG = (1 << 19);
		public static readonly int SCRIPT_LEVEL_FLAG = (1 << 20);
		public static readonly int BACKGROUNDCOLOR_FLAG = (1 << 21);
		public static readonly int LINE_STYLE_FLAG = (1 << 22);
		/// <summary>
		/// Removal bits start at bit 24 and mirror bits 0 to 5: shifting a removal bit right by 24
		/// gives the flag it removes, for example REMOVE_ITALIC_FLAG at bit 27 shifts to
		/// ITALIC_FLAG at bit 3. Bit 23 is not used by any constant.
		/// </summary>
		public static readonly int BIT_REMOVE_FLAG = 24;
		/// <summary>
		/// Equal to REMOVE_MTEXT_FLAG; FIRST_REMOVE_FLAG - 1 is a mask of bits 0 to 23, which
		/// joinMe uses to drop every removal bit from the mask.
		/// </summary>
		public static readonly int FIRST_REMOVE_FLAG = (1 << BIT_REMOVE_FLAG);
		public static readonly int REMOVE_MTEXT_FLAG = (1 << BIT_REMOVE_FLAG);
		public static readonly int REMOVE_MATHVARIANT_FONT_FLAG = (1 << (BIT_REMOVE_FLAG + 1));
		public static readonly int REMOVE_FONT_FAMILY_FLAG = (1 << (BIT_REMOVE_FLAG + 2));
		public static readonly int REMOVE_ITALIC_FLAG = (1 << (BIT_REMOVE_FLAG + 3));
		public static readonly int REMOVE_BOLD_FLAG = (1 << (BIT_REMOVE_FLAG + 4));
		public static readonly int REMOVE_PIXELS_SIZE_FLAG = (1 << (BIT_REMOVE_FLAG + 5));
		/// <summary>
		/// Alignment codes stored in align and mapped to and from text by alignToString and
		/// stringToAlign.
		/// </summary>
		public static readonly int LEFT_ALIGN = 1;
		public static readonly int RIGHT_ALIGN = 2;
		public static readonly int CENTER_ALIGN = 3;
		public static readonly int DECIMAL_ALIGN = 4;
		public static readonly int RELATION_ALIGN = 5;
		public static readonly int AUTO_ALIGN = 6;

        /// <summary>
        /// Set through setP, tracked by PROPORTIONAL_SIZE_FLAG, and filled from a percentage font
        /// size in setParam.
        /// </summary>
        private double p;
        private int scriptLevel;
        private int color;
        private int backgroundColor;
        private int lineWidth;
        private int lineStyle;
        private int fontSize;
        private String fontFamily;
        private String mathvariantFont;
        /// <summary>
        /// flags holds on/off values for the boolean options and removal bits; flagsMask holds
        /// which properties and options are specified, and a value counts only where its mask bit
        /// is set.
        /// </summary>
        private int flags;
        private int flagsMask;
        private double zoom;
        private String width;
        private String maxWidth;
        private int align;
        private String classType;
		
		/// <summary>
		/// Fills every value with a default but leaves flagsMask at 0, so nothing counts as
		/// specified; width and maxWidth stay null.
		/// </summary>
		public BoxStyle(){
			this.p = 0d;
			this.scriptLevel = 0;
			this.color = 0;
			this.backgroundColor = 0xffffff;
			this.fontFamily = "inherit";
			this.flags = 0;
			this.flagsMask = 0;
			this.fontSize = 0;
			this.lineWidth = 0;
			this.lineStyle = 0;
			this.zoom = 1d;
			this.align = AUTO_ALIGN;
			this.classType = "";
			this.mathvariantFont = "";
		}

        /// <summary>
        /// Unlike the constructor's default, the value set here is marked specified in the mask.
        /// </summary>
        public static BoxStyle newFontSizeP(double p) {
			BoxStyle style = new BoxStyle();
			style.setP(p);
			return style;
		}
	
		/// <summary>
		/// Copies every value, the flags and the mask, so the copy specifies exactly what the
		/// source does. Color is read with its alpha byte, but background color through
		/// getBackgroundColor, which in this class returns only the low 24 bits.
		/// </summary>
		public virtual void copyStyles(BoxStyleInterface b0){
			p = b0.getP();
			scriptLevel = b0.getScriptLevel();
			fontFamily = b0.getFontFamily();
			fontSize = b0.getFontSize();
			color = b0.getColorWithAlpha();
			backgroundColor = b0.getBackgroundColor();
			flags = b0.getFlags();
			flagsMask = b0.getFlagsMask();
			lineWidth = b0.getLineWidth();
			lineStyle = b0.getLineStyle();
			zoom = b0.getZoom();
			width = b0.getWidth();
			maxWidth = b0.getMaxWidth();
			align = b0.getAlign();
			classType = b0.getClassType();
			mathvariantFont = b0.getMathVariantFont();
		}
	
		public static BoxStyle newBoxStyle(BoxStyleInterface b0){
			BoxStyle style = new BoxStyle();
			style.copyStyles(b0);
			return style;
		}
	
		/// <summary>
		/// Requires equal masks, equal flags and equal raw field values, including the values of
		/// unspecified properties.
		/// </summary>
		public bool equalStyle(BoxStyle style){
			return this.equalStyleIgnoringFlags(style, 0, false);
		}
	
		/// <summary>
		/// Same comparison as equalStyle, but the masks may differ; flags must still match exactly.
		/// </summary>
		public bool equivalentStyle(BoxStyle style){
			return this.equalStyleIgnoringFlags(style, 0, true);
		}
	
		public bool equalStyleIgnoringFlags(BoxStyle style, int ignoredFlags, bool ignoreFlagMasks){
			if (!ignoreFlagMasks && style.flagsMask != flagsMask){
				return false;
			}
			// perm has a bit set wherever the two styles disagree on a flag, and the test passes
			// only if every such bit is in ignoredFlags. For example, with ignoredFlags =
			// ITALIC_FLAG and only italic differing, perm = 8 and (8 | 8) == 8, so the styles
			// count as equal.
			int perm = style.flags ^ this.flags;
			return style.p == p && style.scriptLevel == scriptLevel && equalStrings(style.fontFamily, fontFamily) && equalStrings(style.mathvariantFont, mathvariantFont) && style.fontSize == fontSize && style.color == color && style.backgroundColor == backgroundColor && (perm | ignoredFlags) == ignoredFlags && style.lineWidth == lineWidth && style.lineStyle == lineStyle && style.zoom == zoom && equalStrings(style.width, width) && equalStrings(style.maxWidth, maxWidth) && style.align == align && equalStrings(style.classType, classType);
		}
	
		public BoxStyle cloneStyle(){
			return newBoxStyle(this);
		}
	
		/// <summary>
		/// Returns a new style starting from a1 with a2's specified parts layered on top; neither
		/// argument is changed.
		/// </summary>
		public static BoxStyle join(BoxStyleInterface a1, BoxStyleInterface a2){
			BoxStyle result = newBoxStyle(a1);
			result.joinMe(a2);
			return result;
		}
	
		/// <summary>
		/// Each value property overwrites this style's value only if style specifies it;
		/// unspecified values of style are ignored.
		/// </summary>
		public void joinMe(BoxStyleInterface style){
			if (style.isFlagMask(MATHVARIANT_FONT_FLAG)){
				this.mathvariantFont = style.getMathVariantFont();
			}
			if (style.isFlagMask(COLOR_FLAG)){
				this.color = style.getColorWithAlpha();
			}
			if (style.isFlagMask(BACKGROUNDCOLOR_FLAG)){
				this.backgroundColor = style.getBackgroundColor();
			}
			if (style.isFlagMask(SCRIPT_LEVEL_FLAG)){
				this.scriptLevel = style.getScriptLevel();
			}
			if (style.isFlagMask(PROPORTIONAL_SIZE_FLAG)){
				this.p = style.getP();
			}
			if (style.isFlagMask(ZOOM_FLAG)){
				this.zoom = style.getZoom();
			}
			if (style.isFlagMask(WIDTH_FLAG)){
				this.width = style.getWidth();
			}
			if (style.isFlagMask(LINE_WIDTH_FLAG)){
				this.lineWidth = style.getLineWidth();
			}
			if (style.isFlagMask(LINE_STYLE_FLAG)){
				this.lineStyle = style.getLineStyle();
			}
			if (style.isFlagMask(PIXELS_SIZE_FLAG)){
				this.fontSize = style.getFontSize();
			}
			if (style.isFlagMask(FONT_FAMILY_FLAG)){
				this.fontFamily = style.getFontFamily();
			}
			if (style.isFlagMask(MAX_WIDTH_FLAG)){
				this.maxWidth = style.getMaxWidth();
			}
			if (style.isFlagMask(ALIGN_FLAG)){
				this.align = style.getAlign();
			}
			if (style.isFlagMask(CLASSTYPE_FLAG)){
				this.classType = style.getClassType();
			}
			// Masks are united, then the flags covered by style's mask are cleared and style's
			// flags ORed in, so style's boolean options win wherever it specifies them.
			flagsMask |= style.getFlagsMask();
			this.flags = copyFlags(this.flags, style.getFlags(), style.getFlagsMask());
			// Removal bits that style both specifies and sets are shifted down onto the flags they
			// remove. Example: style has REMOVE_ITALIC_FLAG (bit 27) in mask and flags, so dels =
			// 8 = ITALIC_FLAG and italic is dropped from this style's mask and flags; then all
			// mask bits from 24 up are cleared so removal requests are not carried forward.
			int dels = (style.getFlagsMask() & style.getFlags()) >> BIT_REMOVE_FLAG;
			if (dels != 0){
				this.flagsMask &= ~dels;
				this.flags &= ~dels;
				this.flagsMask &= (FIRST_REMOVE_FLAG - 1);
			}
		}
	
		/// <summary>
		/// The result keeps those parts of a1 that a2 does not specify, whatever a2's values are.
		/// </summary>
		public static BoxStyle @remove(BoxStyleInterface a1, BoxStyleInterface a2){
			BoxStyle result = newBoxStyle(a1);
			result.restrict(a2, true);
			return result;
		}
	
		/// <summary>
		/// The result keeps only what a1 says differently from a2: each property a2 specifies with
		/// the same value is dropped from the copy's mask. Colors are compared without the alpha
		/// byte.
		/// </summary>
		public static BoxStyle removeEqual(BoxStyleInterface a1, BoxStyleInterface a2){
			BoxStyle rm = newBoxStyle(a1);
			if (a2.isFlagMask(COLOR_FLAG) && a1.getColor() == a2.getColor()){
				rm.flagsMask &= ~COLOR_FLAG;
			}
			if (a2.isFlagMask(BACKGROUNDCOLOR_FLAG) && a1.getBackgroundColor() == a2.getBackgroundColor()){
				rm.flagsMask &= ~BACKGROUNDCOLOR_FLAG;
			}
			if (a2.isFlagMask(SCRIPT_LEVEL_FLAG) && a1.getScriptLevel() == a2.getScriptLevel()){
				rm.flagsMask &= ~SCRIPT_LEVEL_FLAG;
			}
			if (a2.isFlagMask(PROPORTIONAL_SIZE_FLAG) && a1.getP() == a2.getP()){
				rm.flagsMask &= ~PROPORTIONAL_SIZE_FLAG;
			}
			if (a2.isFlagMask(ZOOM_FLAG) && a1.getZoom() == a2.getZoom()){
				rm.flagsMask &= ~ZOOM_FLAG;
			}
			if (a2.isFlagMask(WIDTH_FLAG) && equalStrings(a1.getWidth(), a2.getWidth())){
				rm.flagsMask &= ~WIDTH_FLAG;
			}
			if (a2.isFlagMask(LINE_WIDTH_FLAG) && a1.getLineWidth() == a2.getLineWidth()){
				rm.flagsMask &= ~LINE_WIDTH_FLAG;
			}
			if (a2.isFlagMask(LINE_STYLE_FLAG) && a1.getLineStyle() == a2.getLineStyle()){
				rm.flagsMask &= ~LINE_STYLE_FLAG;
			}
			if (a2.isFlagMask(PIXELS_SIZE_FLAG) && a1.getFontSize() == a2.getFontSize()){
				rm.flagsMask &= ~PIXELS_SIZE_FLAG;
			}
			if (a2.isFlagMask(MAX_WIDTH_FLAG) && equalStrings(a1.getMaxWidth(), a2.getMaxWidth())){
				rm.flagsMask &= ~MAX_WIDTH_FLAG;
			}
			if (a2.isFlagMask(ALIGN_FLAG) && a1.getAlign() == a2.getAlign()){
				rm.flagsMask &= ~ALIGN_FLAG;
			}
			if (a2.isFlagMask(FONT_FAMILY_FLAG) && equalStrings(a1.getFontFamily(), a2.getFontFamily())){
				rm.flagsMask &= ~FONT_FAMILY_FLAG;
			}
			if (a2.isFlagMask(MATHVARIANT_FONT_FLAG) && equalStrings(a1.getMathVariantFont(), a2.getMathVariantFont())){
				rm.flagsMask &= ~MATHVARIANT_FONT_FLAG;
			}
			if (a2.isFlagMask(CLASSTYPE_FLAG) && equalStrings(a1.getClassType(), a2.getClassType())){
				rm.flagsMask &= ~CLASSTYPE_FLAG;
			}
			// For the listed boolean options, drops the bits a2 specifies and on which both styles
			// agree. Example: a1 has italic and bold on, a2 specifies italic on and bold off; the
			// xor is BOLD_FLAG, so only ITALIC_FLAG is dropped and bold stays. Other bits, such as
			// removal bits, are not touched here.
			rm.flagsMask &= ~(a2.getFlagsMask() & ~(a1.getFlags() ^ a2.getFlags()) & (ITALIC_FLAG | BOLD_FLAG | MTEXT_FLAG | INVISIBLE_FLAG | RTL_FLAG | FORCED_LIGATURE_FLAG | POSITIONABLE_FLAG));
			rm.normalizeMask();
			return rm;
		}
	
		/// <summary>
		/// inverse true drops every part a2 specifies; false keeps only those parts. Values of the
		/// dropped parts are reset by normalizeMask.
		/// </summary>
		public void restrict(BoxStyleInterface a2, bool inverse){
			if (inverse){
				flagsMask &= ~a2.getFlagsMask();
			}
			else{
				flagsMask &= a2.getFlagsMask();
			}
			normalizeMask();
		}
	
		public void restrictMask(int mask){
			this.flagsMask &= mask;
			normalizeMask();
		}
	
		/// <summary>
		/// Brings values in line with the mask: clears flags that are not specified and resets
		/// every unspecified value. The reset values differ from the constructor's for color
		/// (0xff000000 here, 0 there) and zoom (0 here, 1 there), which matters to equalStyle since
		/// it compares raw fields.
		/// </summary>
		public void normalizeMask(){
			this.flags &= flagsMask;
			if (!isFlagMask(COLOR_FLAG)){
				this.color = unchecked((int)(0xff000000));
			}
			if (!isFlagMask(BACKGROUNDCOLOR_FLAG)){
				this.backgroundColor = 0xffffff;
			}
			if (!isFlagMask(SCRIPT_LEVEL_FLAG)){
				this.scriptLevel = 0;
			}
			if (!isFlagMask(PROPORTIONAL_SIZE_FLAG)){
				this.p = 0d;
			}
			if (!isFlagMask(ZOOM_FLAG)){
				this.zoom = 0d;
			}
			if (!isFlagMask(WIDTH_FLAG)){
				this.width = null;
			}
			if (!isFlagMask(LINE_WIDTH_FLAG)){
				this.lineWidth = 0;
			}
			if (!isFlagMask(LINE_STYLE_FLAG)){
				this.lineStyle = 0;
			}
			if (!isFlagMask(PIXELS_SIZE_FLAG)){
				this.fontSize = 0;
			}
			if (!isFlagMask(MAX_WIDTH_FLAG)){
				this.maxWidth = null;
			}
			if (!isFlagMask(ALIGN_FLAG)){
				this.align = AUTO_ALIGN;
			}
			if (!isFlagMask(FONT_FAMILY_FLAG)){
				this.fontFamily = "inherit";
			}
			if (!isFlagMask(MATHVARIANT_FONT_FLAG)){
				this.mathvariantFont = "";
			}
			if (!isFlagMask(CLASSTYPE_FLAG)){
				this.classType = "";
			}
		}
	
		public void removeFromFlag(int flag){
			this.flagsMask &= ~flag;
			this.normalizeMask();
		}
	
		public virtual bool isFlagMask(int flag){
			return !((this.flagsMask & flag) == 0);
		}
	
		/// <summary>
		/// Clears in flagsDest the bits covered by flagsMask, then ORs in all of flagsSrc. Example:
		/// dest 0b1010, src 0b0001, mask 0b0011 gives 0b1000 | 0b0001 = 0b1001.
		/// </summary>
		public static int copyFlags(int flagsDest, int flagsSrc, int flagsMask){
			flagsDest &= ~flagsMask;
			flagsDest |= flagsSrc;
			return flagsDest;
		}
	
		public double getP(){
			return this.p;
		}
	
		public void setP(double p){
			this.p = p;
			flagsMask |= PROPORTIONAL_SIZE_FLAG;
		}
	
		public double getZoom(){
			return this.zoom;
		}
	
		public void setZoom(double zoom){
			this.zoom = zoom;
			flagsMask |= ZOOM_FLAG;
		}
	
		public int getLineWidth(){
			return this.lineWidth;
		}
	
		public void setLineWidth(int ls){
			this.lineWidth = ls;
			flagsMask |= LINE_WIDTH_FLAG;
		}
	
		public int getLineStyle(){
			return this.lineStyle;
		}
	
		public void setLineStyle(int ls){
			this.lineStyle = ls;
			flagsMask |= LINE_STYLE_FLAG;
		}
	
		public int getScriptLevel(){
			return this.scriptLevel;
		}
	
		public void setScriptLevel(int scriptLevel){
			this.scriptLevel = scriptLevel;
			this.flagsMask |= SCRIPT_LEVEL_FLAG;
		}
	
		/// <summary>
		/// Drops the alpha byte; getColorWithAlpha returns the stored value.
		/// </summary>
		public int getColor(){
			return this.color & 0xffffff;
		}
	
		public int getColorWithAlpha(){
			return this.color;
		}
	
		/// <summary>
		/// Forces the alpha byte to 0xff, so a plain RGB value such as 0x00ff00 is stored as
		/// 0xff00ff00.
		/// </summary>
		public void setColor(int color){
			this.color = color | unchecked((int)(0xff000000));
			flagsMask |= COLOR_FLAG;
		}
	
		public void setColorWithAlpha(int color){
			this.color = color;
			flagsMask |= COLOR_FLAG;
		}
	
		public int getBackgroundColor(){
			return this.backgroundColor & 0xffffff;
		}
	
		public int getBackgroundColorWithAlpha(){
			return this.backgroundColor;
		}
	
		public void setBackgroundColor(int backgroundColor){
			this.backgroundColor = backgroundColor | unchecked((int)(0xff000000));
			flagsMask |= BACKGROUNDCOLOR_FLAG;
		}
	
		public void setBackgroundColorWithAlpha(int backgroundColor){
			this.backgroundColor = backgroundColor;
			flagsMask |= BACKGROUNDCOLOR_FLAG;
		}
	
		public String getClassType(){
			return this.classType;
		}
	
		public void setClassType(String classType){
			this.classType = classType;
			flagsMask |= CLASSTYPE_FLAG;
		}
	
		/// <summary>
		/// Marks the flag specified even when state is false, so an explicit off differs from
		/// unspecified and overwrites the target's flag in joinMe.
		/// </summary>
		public virtual void setFlag(int flag, bool state){
			if (state) flags |= flag; else flags &= ~flag;
			flagsMask |= flag;
		}
	
		/// <summary>
		/// True only if the bit is both set and specified.
		/// </summary>
		public virtual bool isFlag(int flag){
			return !((this.flags & flag & this.flagsMask) == 0);
		}
	
		public String getFontFamily(){
			return this.fontFamily;
		}
	
		public void setFontFamily(String fontFamily){
			this.fontFamily = fontFamily;
			this.flagsMask |= FONT_FAMILY_FLAG;
		}
	
		public String getMathVariantFont(){
			return this.mathvariantFont;
		}
	
		public void setMathVariantFont(String mathvariantFont){
			this.mathvariantFont = mathvariantFont;
			this.flagsMask |= MATHVARIANT_FONT_FLAG;
		}
	
		public int getFontSize(){
			return this.fontSize;
		}
	
		/// <summary>
		/// Also turns IGNORE_PROPORTIONAL_SIZE_FLAG on and marks it specified.
		/// </summary>
		public void setFontSize(int size){
			this.fontSize = size;
			this.flagsMask |= PIXELS_SIZE_FLAG;
			this.setFlag(IGNORE_PROPORTIONAL_SIZE_FLAG, true);
		}
	
		public String getWidth(){
			return this.width;
		}
	
		public void setWidth(String width){
			this.width = width;
			flagsMask |= WIDTH_FLAG;
		}
	
		public void setMaxWidth(String maxWidth){
			this.maxWidth = maxWidth;
			this.flagsMask |= MAX_WIDTH_FLAG;
		}
	
		public void setAlign(int align){
			this.align = align;
			this.flagsMask |= ALIGN_FLAG;
		}
	
		public String getMaxWidth(){
			return this.maxWidth;
		}
	
		public int getAlign(){
			return this.align;
		}
	
		public int getFlags(){
			return this.flags;
		}
	
		public int getFlagsMask(){
			return this.flagsMask;
		}
	
		/// <summary>
		/// Only the key is lowercased, so the camelCase keys from getParams match; values are
		/// compared as given. Unknown keys are ignored.
		/// </summary>
		public void setParam(String key, String value){
			key = key.ToLower();
			if ("color".Equals(key)){
				setColor(CSSUtils.colorToInt(value));
			}
			else if ("fontfamily".Equals(key)){
				setFontFamily(value);
			}
			else if ("fontsize".Equals(key)){
				// A percentage sets the proportional size and unspecifies the pixel size, which
				// normalizeMask then resets to 0; a pixel value of 0 or less is ignored.
				if (value.IndexOf("%") >= 0){
					setP(CSSUtils.percentageToFloat(value));
					removeFromFlag(BoxStyle.PIXELS_SIZE_FLAG);
				}
				else{
					int pixels = CSSUtils.pixelsToInt(value);
					if (pixels > 0){
						setFontSize(pixels);
					}
				}
			}
			else if ("zoom".Equals(key)){
				this.setZoom(com.belrabex.std.Std.parseFloat(value));
			}
			else if ("width".Equals(key)){
				this.setWidth(value);
			}
			else if ("maxwidth".Equals(key)){
				this.setMaxWidth(value);
			}
			else if ("fontstyle".Equals(key)){
				// italic turns italic on and records that no removal is requested.
				if (value.Equals("italic")){
					setFlag(BoxStyle.ITALIC_FLAG, true);
					setFlag(BoxStyle.REMOVE_ITALIC_FLAG, false);
				}
				else if (value.Equals("initial")){
					setFlag(BoxStyle.ITALIC_FLAG, false);
					setFlag(BoxStyle.REMOVE_ITALIC_FLAG, false);
					removeFromFlag(BoxStyle.REMOVE_ITALIC_FLAG);
				}
				else{
					setFlag(BoxStyle.ITALIC_FLAG, false);
					setFlag(BoxStyle.REMOVE_ITALIC_FLAG, true);
				}
			}
			else if ("fontweight".Equals(key)){
				// Any value other than bold records bold as explicitly off.
				setFlag(BoxStyle.BOLD_FLAG, value.Equals("bold"));
			}
			else if ("classtype".Equals(key)){
				setClassType(value);
			}
			else if ("textalign".Equals(key)){
				setAlign(stringToAlign(value));
			}
		}
	
		/// <summary>
		/// Exports only font family, width and max width, each only if specified; setParam accepts
		/// these keys after lowercasing them.
		/// </summary>
		public static com.belrabex.std.Hash<string> getParams(BoxStyleInterface style){
			com.belrabex.std.Hash<string> ret = new com.belrabex.std.Hash<string>();
			if (style.isFlagMask(FONT_FAMILY_FLAG)){
				ret.@set("fontFamily", style.getFontFamily());
			}
			if (style.isFlagMask(WIDTH_FLAG)){
				ret.@set("width", style.getWidth());
			}
			if (style.isFlagMask(MAX_WIDTH_FLAG)){
				ret.@set("maxWidth", style.getMaxWidth());
			}
			return ret;
		}
	
		/// <summary>
		/// Each pair goes through setParam, so the same rules and ignored keys apply.
		/// </summary>
		public void setParams(com.belrabex.std.Hash<string> parameters){
			com.belrabex.std.Iterator<string> it = parameters.keys();
			while (it.hasNext()){
				String key = it.next();
				String val = parameters.@get(key);
				setParam(key, val);
			}
		}
	
		/// <summary>
		/// Treats two nulls as equal and null versus non-null as unequal.
		/// </summary>
		private static bool equalStrings(String s1, String s2){
			return s1 == s2 || (s1 != null && s1.Equals(s2));
		}
	
		/// <summary>
		/// AUTO_ALIGN and any unknown code give auto.
		/// </summary>
		public static String alignToString(int align){
			if (align == RIGHT_ALIGN){
				return "right";
			}
			else if (align == LEFT_ALIGN){
				return "left";
			}
			else if (align == CENTER_ALIGN){
				return "center";
			}
			else if (align == DECIMAL_ALIGN){
				return "wrs_decimal";
			}
			else if (align == RELATION_ALIGN){
				return "wrs_relation";
			}
			return "auto";
		}
	
		/// <summary>
		/// Exact, case-sensitive match; any other text gives AUTO_ALIGN.
		/// </summary>
		public static int stringToAlign(String s){
			if (s.Equals("right")){
				return RIGHT_ALIGN;
			}
			else if (s.Equals("left")){
				return LEFT_ALIGN;
			}
			else if (s.Equals("center")){
				return CENTER_ALIGN;
			}
			else if (s.Equals("wrs_decimal")){
				return DECIMAL_ALIGN;
			}
			else if (s.Equals("wrs_relation")){
				return RELATION_ALIGN;
			}
			return AUTO_ALIGN;
		}
	
		/// <summary>
		/// classType is a space-separated list; the trimmed name is appended after one space, or
		/// becomes the whole list when the list is empty. No check is made for a name already
		/// present.
		/// </summary>
		public void addClassType(String className){
			String current = this.getClassType();
			className = com.belrabex.std.StringTools.Trim(className);
			if (current != null && current.Length > 0){
				this.setClassType(current + " " + className);
			}
			else{
				this.setClassType(className);
			}
		}
	
		public void removeClassType(String className){
			String current = this.getClassType();
			if (current == null){
				return;
			}
			className = com.belrabex.std.StringTools.Trim(className);
			// Splits on single spaces; classType is rewritten, and marked specified, only when the
			// remove call reports the name was found.
			com.belrabex.std.Array<string> classes = com.belrabex.std.Std.Split(current, " ");
			if (classes.@remove(className)){
				this.setClassType(classes.join(" "));
			}
		}
	
		public bool hasClassType(String c){
			String current = this.getClassType();
			if (current == null){
				return false;
			}
			// Matches whole space-separated names exactly and case-sensitively.
			com.belrabex.std.Iterator<string> it = com.belrabex.std.Std.Split(current, " ").iterator();
			while (it.hasNext()){
				if (it.next().Equals(c)){
					return true;
				}
			}
			return false;
		}
	
		/// <summary>
		/// Lists set flags by name in the order of the calls below, clearing each as it goes;
		/// whatever bits remain, such as removal bits, are appended as one hex value. Example:
		/// ITALIC_FLAG | BOLD_FLAG gives the text ITALIC_FLAG | BOLD_FLAG.
		/// </summary>
		public static String styleFlagsToString(int flags){
			if (flags == 0){
				return "0";
			}
			com.belrabex.std.Array<string> setFlags = new com.belrabex.std.Array<string>();
			flags = styleFlagsToStringSub(flags, MTEXT_FLAG, "MTEXT_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, MATHVARIANT_FONT_FLAG, "MATHVARIANT_FONT_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, FONT_FAMILY_FLAG, "FONT_FAMILY_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, ITALIC_FLAG, "ITALIC_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, BOLD_FLAG, "BOLD_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, PIXELS_SIZE_FLAG, "PIXELS_SIZE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, DISPLAY_STYLE_FLAG, "DISPLAY_STYLE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, PROPORTIONAL_SIZE_FLAG, "PROPORTIONAL_SIZE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, COLOR_FLAG, "COLOR_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, LINE_WIDTH_FLAG, "LINE_WIDTH_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, LINE_STYLE_FLAG, "LINE_STYLE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, ZOOM_FLAG, "ZOOM_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, WIDTH_FLAG, "WIDTH_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, INVISIBLE_FLAG, "INVISIBLE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, RTL_FLAG, "RTL_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, MAX_WIDTH_FLAG, "MAX_WIDTH_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, ALIGN_FLAG, "ALIGN_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, CLASSTYPE_FLAG, "CLASSTYPE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, FORCED_LIGATURE_FLAG, "FORCED_LIGATURE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, IGNORE_PROPORTIONAL_SIZE_FLAG, "IGNORE_PROPORTIONAL_SIZE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, POSITIONABLE_FLAG, "POSITIONABLE_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, SCRIPT_LEVEL_FLAG, "SCRIPT_LEVEL_FLAG", setFlags);
			flags = styleFlagsToStringSub(flags, BACKGROUNDCOLOR_FLAG, "BACKGROUNDCOLOR_FLAG", setFlags);
			// The remaining bits serve as their own mask, so any leftover value is appended once
			// and cleared; nothing is added when none remain.
			flags = styleFlagsToStringSub(flags, flags, com.belrabex.std.StringTools.hex(flags, 0), setFlags);
			return setFlags.join(" | ");
		}
	
		/// <summary>
		/// Appends flagName and clears the bits of flagMask when any of them is set; returns the
		/// remaining flags.
		/// </summary>
		private static int styleFlagsToStringSub(int flags, int flagMask, String flagName, com.belrabex.std.Array<string> setFlags){
			if ((flags & flagMask) != 0){
				setFlags.push(flagName);
				flags &= ~flagMask;
			}
			return flags;
		}

    }
}
