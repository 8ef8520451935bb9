#!/usr/bin/python3
# Makes the blank placeholders of the product's nine custom fonts, read by TrueTypeFont.convertCustomFontsToType42()
# as resources of CaldaRa.exe (com.belrabex.resources.<name>.ttf, see CaldaRa.csproj). The product's own fonts are not
# part of this code base: each placeholder has only a .notdef glyph without ink and maps no character, but meets
# TrueTypeFont.load()'s strict rules (cmap format 4, long loca, two encoding records with platformSpecificID 1).
# Needs Debian's python3-fonttools. Run: /usr/bin/python3 make_fonts.py
import os
os.environ.setdefault("SOURCE_DATE_EPOCH", "1700000000")  # fixed head dates: same bytes on each run
from fontTools.fontBuilder import FontBuilder
from fontTools.pens.ttGlyphPen import TTGlyphPen

pen = TTGlyphPen(None)
pen.moveTo((0, 0))
pen.lineTo((0, 0))
pen.closePath()
blank = pen.glyph()  # one contour without area: an odd-length glyph, so loca stays long
for name in ["a", "brack_sm", "brackets", "script", "fraktur", "double-struck", "math1", "math1_rtl", "horizontal"]:
	fb = FontBuilder(1000, isTTF=True)
	fb.setupGlyphOrder([".notdef"])
	fb.setupCharacterMap({})
	fb.setupGlyf({".notdef": blank})
	fb.setupHorizontalMetrics({".notdef": (500, 0)})
	fb.setupHorizontalHeader(ascent=800, descent=-200)
	fb.setupNameTable({"familyName": name, "styleName": "Placeholder"})
	fb.setupOS2()
	fb.setupPost()
	for t in fb.font["cmap"].tables:
		t.platEncID = 1  # (3,1) and (0,3) -> (0,1): both records with platformSpecificID 1
	fb.font["glyf"].padding = 0
	fb.save(name + ".ttf")
