#!/usr/bin/python3
# Makes CaldaTest.ttf, a small TrueType font that meets TrueTypeFont.load()'s strict rules:
# cmap format 4 with idDelta-only segments, long loca, two encoding records with platformSpecificID 1.
# Needs Debian's python3-fonttools. Run: /usr/bin/python3 make_font.py
import os
os.environ.setdefault("SOURCE_DATE_EPOCH", "1700000000")  # fixed head dates: same bytes on each run
from fontTools.fontBuilder import FontBuilder
from fontTools.pens.ttGlyphPen import TTGlyphPen

def shape(points):
	pen = TTGlyphPen(None)
	pen.moveTo(points[0])
	for p in points[1:]:
		pen.lineTo(p)
	pen.closePath()
	return pen.glyph()

order = [".notdef", "A", "B", "C"]
glyphs = {
	".notdef": shape([(50, 0), (50, 700), (450, 700), (450, 0)]),
	"A": shape([(20, 0), (300, 720), (580, 0)]),
	"B": shape([(60, -10), (60, 700), (640, 700), (640, -10)]),
	"C": shape([(40, -150), (40, 710), (760, 710), (760, 400), (300, -150)]),
}
fb = FontBuilder(1000, isTTF=True)
fb.setupGlyphOrder(order)
fb.setupCharacterMap({0x41: "A", 0x42: "B", 0x43: "C"})
fb.setupGlyf(glyphs)
fb.setupHorizontalMetrics({".notdef": (500, 50), "A": (600, 20), "B": (700, 60), "C": (800, 40)})
fb.setupHorizontalHeader(ascent=800, descent=-200)
fb.setupNameTable({"familyName": "CaldaTest", "styleName": "Regular", "fullName": "CaldaTest Regular",
	"version": "Version 1.000", "licenseDescription": "Public domain test font"})
fb.setupOS2()
fb.setupPost()
for t in fb.font["cmap"].tables:
	t.platEncID = 1  # (3,1) and (0,3) -> (0,1): both records with platformSpecificID 1
fb.font["glyf"].padding = 0  # odd-length glyphs keep loca long
fb.save("CaldaTest.ttf")
