#!/usr/bin/python3
# Makes CaldaTest.ttf and CaldaMath.ttf, small TrueType fonts that meet TrueTypeFont.load()'s strict rules:
# cmap format 4 with idDelta-only segments, long loca, two encoding records with platformSpecificID 1.
# Needs Debian's python3-fonttools. Run: /usr/bin/python3 make_font.py
import os
os.environ.setdefault("SOURCE_DATE_EPOCH", "1700000000")  # fixed head dates: same bytes on each run
from fontTools.fontBuilder import FontBuilder
from fontTools.pens.ttGlyphPen import TTGlyphPen
from fontTools.ttLib import newTable
from fontTools.ttLib.tables import otTables as ot
import array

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
def builder(widthOfC, names):
	fb = FontBuilder(1000, isTTF=True)
	fb.setupGlyphOrder(order)
	fb.setupCharacterMap({0x41: "A", 0x42: "B", 0x43: "C"})
	fb.setupGlyf(glyphs)
	fb.setupHorizontalMetrics({".notdef": (500, 50), "A": (600, 20), "B": (700, 60), "C": (widthOfC, 40)})
	fb.setupHorizontalHeader(ascent=800, descent=-200)
	fb.setupNameTable(names)
	fb.setupOS2()
	fb.setupPost()
	for t in fb.font["cmap"].tables:
		t.platEncID = 1  # (3,1) and (0,3) -> (0,1): both records with platformSpecificID 1
	fb.font["glyf"].padding = 0  # odd-length glyphs keep loca long
	return fb

builder(800, {"familyName": "CaldaTest", "styleName": "Regular", "fullName": "CaldaTest Regular",
	"version": "Version 1.000", "licenseDescription": "Public domain test font"}).save("CaldaTest.ttf")

# CaldaMath.ttf: the same glyphs with C as wide as B (three long metrics, one more left side bearing),
# a cvt table, and a MATH table without extended shapes or horizontal variants

def value(v):
	r = ot.MathValueRecord()
	r.Value = v
	r.DeviceTable = None
	return r

def construction(glyph, advance):
	r = ot.MathGlyphVariantRecord()
	r.VariantGlyph = glyph
	r.AdvanceMeasurement = advance
	c = ot.MathGlyphConstruction()
	c.GlyphAssembly = None
	c.MathGlyphVariantRecord = [r]
	c.VariantCount = 1
	return c

fb = builder(700, {"familyName": "CaldaMath", "styleName": "Regular"})
fb.font["cvt "] = newTable("cvt ")
fb.font["cvt "].values = array.array("h", [10, -20, 300, -4000])
constants = ot.MathConstants()
for conv in constants.getConverters():
	setattr(constants, conv.name, value(0) if conv.tableClass is not None else 0)
constants.ScriptPercentScaleDown = 70
info = ot.MathGlyphInfo()
info.MathItalicsCorrectionInfo = ot.MathItalicsCorrectionInfo()
info.MathItalicsCorrectionInfo.Coverage = ot.Coverage()
info.MathItalicsCorrectionInfo.Coverage.glyphs = ["C"]
info.MathItalicsCorrectionInfo.ItalicsCorrection = [value(55)]
info.MathItalicsCorrectionInfo.ItalicsCorrectionCount = 1
info.MathTopAccentAttachment = ot.MathTopAccentAttachment()
info.MathTopAccentAttachment.TopAccentCoverage = ot.Coverage()
info.MathTopAccentAttachment.TopAccentCoverage.glyphs = ["A"]
info.MathTopAccentAttachment.TopAccentAttachment = [value(300)]
info.MathTopAccentAttachment.TopAccentAttachmentCount = 1
info.ExtendedShapeCoverage = None
info.MathKernInfo = None
variants = ot.MathVariants()
variants.MinConnectorOverlap = 20
variants.VertGlyphCoverage = ot.Coverage()
variants.VertGlyphCoverage.glyphs = ["B"]
variants.VertGlyphConstruction = [construction("C", 900)]
variants.VertGlyphCount = 1
variants.HorizGlyphCoverage = None
variants.HorizGlyphConstruction = []
variants.HorizGlyphCount = 0
table = ot.MATH()
table.Version = 0x00010000
table.MathConstants = constants
table.MathGlyphInfo = info
table.MathVariants = variants
fb.font["MATH"] = newTable("MATH")
fb.font["MATH"].table = table
fb.save("CaldaMath.ttf")
