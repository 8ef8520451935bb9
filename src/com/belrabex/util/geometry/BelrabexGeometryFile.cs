/*
 * Reads, builds and writes a geometry document held as a tree of JSON-style Hash and Array values,
 * and adds a few plane-geometry helpers. GeometryFile is the root: readJSON decodes a string into
 * its hash, and toJSON encodes it back. The root hash keeps four arrays, under elements,
 * constraints, displays and handwriting. GeometryElement, GeometryDisplay and GeometryHandwriting
 * each wrap one hash from those arrays and read or write its keys, so adding one pushes its data
 * hash into the root's array, and getting one wraps the stored entry at an index. GeometryTools
 * works on raw double[] points apart from the document: it tests segment crossings and
 * point-in-polygon, measures bounds, and turns a polyline into a strip polygon of a given
 * thickness.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.json;

namespace com.belrabex.util.geometry {

    /// <summary>
    /// A view over one element hash: the first group of constants are values stored under TYPE, and
    /// the rest are key names. Each setter replaces the value under its key, so every coordinate
    /// setter below overwrites whatever COORDINATES held before.
    /// </summary>
    public class GeometryElement {
        public static readonly string POINT = "point";
        public static readonly string LINE = "line";
        public static readonly string LINE_SEGMENT = "line_segment";
        public static readonly string VECTOR = "vector";
        public static readonly string RAY = "ray";
        public static readonly string POLYLINE = "polyline";
        public static readonly string ARC = "arc";
        public static readonly string ARC_BY_POINTS = "arc_by_points";
        public static readonly string CIRCLE_ARC = "circle_arc";
        public static readonly string CIRCLE = "circle";
        public static readonly string PATH = "path";
        public static readonly string POLYGON = "polygon";
        public static readonly string COMPOUND = "compound_element";
        public static readonly string CONIC = "conic";
        public static readonly string FUNCTION_GRAPH = "function_graph";
        public static readonly string REGION = "region";
        public static readonly string REGION_ARC = "region_arc";
        public static readonly string REGION_CIRCLE_ARC = "region_circle_arc";
        public static readonly string TEXT_BOX = "text_box";
        public static readonly string PARAMETRIC_CURVE = "parametric_curve";

        public static readonly string TYPE = "type";
        public static readonly string ID = "id";
        public static readonly string COORDINATES = "coordinates";
        public static readonly string PATH_CLOSED = "closed";
        public static readonly string INTERVAL = "interval";

        // Used in compound_element, region, arc_region and circle_arc_region.
        public static readonly string VALUE = "value_content";
        public static readonly string DEFINITION = "definition_content";
        public static readonly string ELEMENTS = "elements";

        // Used in vectors:
        public static readonly string START_POINT = "start_point";
        public static readonly string END_POINT = "end_point";

        // Used in conic sections:
        public static readonly string CONIC_TYPE = "conic_type";

        // Text Boxes
        public static readonly string TEXT = "text";
        public static readonly string TEXT_BOX_VERTICAL_POSITION = "text_box_vertical_position";
        public static readonly string TEXT_BOX_HORIZONTAL_POSITION = "text_box_horizontal_position";

        public static readonly string DELETE_FROM_CONSTRUCTION = "deleteFromConstruction";
        public static readonly string FROM_CAS_KERNEL = "belrabex_cas_kernel_computed";


        /// <summary>
        /// Backing hash; GeometryFile.addElement pushes this same reference into the file's
        /// elements array.
        /// </summary>
        public Hash<Object> data;

        public GeometryElement(Hash<Object> data) {
            this.data = data;
        }

        public String getType() {
            return JSon.getString(data.get(TYPE));
        }

        public void setType(String type) {
            data.set(TYPE, type);
        }

        public String getId() {
            return JSon.getString(data.get(ID));
        }

        public void setId(String id) {
            data.set(ID, id);
        }

        /// <summary>
        /// Returned by a direct cast; its shape depends on which setter wrote it: [x, y], [[x1,
        /// y1], [x2, y2]], [[x, y], r], [[x, y], [v0, v1]] or a flat list of numbers.
        /// </summary>
        public Array<Object> getCoordinates() {
            return (Array<Object>)data.get(COORDINATES);
        }

        /// <summary>
        /// Starts with an empty hash; no type, id or coordinates exist until the setters run.
        /// </summary>
        public static GeometryElement newGeometryElement() {
            return new GeometryElement(new Hash<Object>());
        }

        /// <summary>
        /// Point layout is a flat pair, e.g. setPointCoordinates(1, 2) stores [1, 2].
        /// </summary>
        public void setPointCoordinates(double x, double y) {
            Array<Object> p = new Array<Object>();
            p.push(x);
            p.push(y);
            data.set(COORDINATES, p);
        }

        /// <summary>
        /// Segment layout is two nested pairs, e.g. (0, 0) to (3, 4) stores [[0, 0], [3, 4]].
        /// </summary>
        public void setSegmentCoordinates(double x1, double y1, double x2, double y2) {
            Array<Object> c = new Array<Object>();

            Array<Object> p1 = new Array<Object>();
            p1.push(x1);
            p1.push(y1);
            c.push(p1);

            Array<Object> p2 = new Array<Object>();
            p2.push(x2);
            p2.push(y2);
            c.push(p2);

            data.set(COORDINATES, c);
        }

        /// <summary>
        /// Circle layout is the centre pair followed by the radius as a bare number, e.g. [[1, 2],
        /// 5]; setArcCoordinates reuses this layout.
        /// </summary>
        public void setCircumferenceCoordinates(double x, double y, double r) {
            Array<Object> c = new Array<Object>();

            Array<Object> p = new Array<Object>();
            p.push(x);
            p.push(y);
            c.push(p);

            c.push(r);

            data.set(COORDINATES, c);
        }

        public void setConicCoordinates(double[] coords) {
            setCoordinates(coords);
        }

        /// <summary>
        /// Copies every number of coords, in order, into one flat array; conics, conic arcs and
        /// lines use it, so their coordinate count is whatever the caller passes.
        /// </summary>
        private void setCoordinates(double[] coords) {
            Array<Object> c = new Array<Object>();

            for (int i = 0; i < coords.Length; i++) {
                c.push(coords[i]);
            }
            data.set(COORDINATES, c);
        }

        /// <summary>
        /// Stores the circle layout under COORDINATES and the start/end pair separately under
        /// INTERVAL as [start, end].
        /// </summary>
        public void setArcCoordinates(double x, double y, double r, double start, double end) {
            setCircumferenceCoordinates(x, y, r);
            setInterval(start, end);
        }

        /// <summary>
        /// Writes a two-number array under INTERVAL, replacing any earlier one.
        /// </summary>
        private void setInterval(double start, double end) {
            Array<Object> c = new Array<Object>();
            c.push(start);
            c.push(end);
            data.set(INTERVAL, c);
        }

        public void setConicArcCoordinates(double[] coords, double start, double end) {
            setCoordinates(coords);
            setInterval(start, end);
        }

        /// <summary>
        /// Only the first n entries of x and y are read, so both arrays need at least n values.
        /// Each vertex becomes its own [x, y] pair: n = 2 gives [[x0, y0], [x1, y1]], and n &lt;= 0
        /// stores an empty array.
        /// </summary>
        public void setPolygonalCoordinates(int n, double[] x, double[] y) {
            Array<Object> p = new Array<Object>();

            for (int i = 0; i < n; i++) {
                Array<Object> coord = new Array<Object>();
                coord.push(x[i]);
                coord.push(y[i]);
                p.push(coord);
            }

            data.set(COORDINATES, p);
        }

        /// <summary>
        /// Creates the ELEMENTS array on first use and appends the child's hash to it, so compound
        /// elements and regions can nest other elements.
        /// </summary>
        public void addElement(GeometryElement e) {
            Array<Object> a = data.exists(ELEMENTS) ? JSon.getArray(data.get(ELEMENTS)) : new Array<Object>();
            a.push(e.data);
            data.set(ELEMENTS, a);
        }

        /// <summary>
        /// Reports 0 when no child has been added yet.
        /// </summary>
        public int getElementsLength() {
            return data.exists(ELEMENTS) ? JSon.getArray(data.get(ELEMENTS)).Length : 0;
        }

        /// <summary>
        /// Wraps the i-th child hash; the index is not range-checked here.
        /// </summary>
        public GeometryElement getElement(int i) {
            return new GeometryElement(JSon.getHash(JSon.getArray(data.get(ELEMENTS))[i]));
        }
        public void setValue(String value) {
            data.set(VALUE, value);
        }

        public String getValue() {
            return JSon.getString(data.get(VALUE));
        }
        public void setDefinition(String definition) {
            data.set(DEFINITION, definition);
        }

        public void setLineCoordinates(double[] coords) {
            setCoordinates(coords);
        }

        /// <summary>
        /// Ray layout is the start point pair followed by the direction pair: [[x, y], [v0, v1]].
        /// </summary>
        public void setRayCoordinates(double x, double y, double v0, double v1) {

            Array<Object> start = new Array<Object>();
            Array<Object> direction = new Array<Object>();
            Array<Object> c = new Array<Object>();

            start.push(x);
            start.push(y);

            direction.push(v0);
            direction.push(v1);

            c.push(start);
            c.push(direction);


            data.set(COORDINATES, c);

        }

        /// <summary>
        /// Stored as the string "true" or "false", not as a boolean value.
        /// </summary>
        public void setBelrabexCasComputed(Boolean belrabexCasComputed) {
            String value = belrabexCasComputed ? "true" : "false";
            data.set(FROM_CAS_KERNEL, value);
        }

        /// <summary>
        /// Puts the text under the TEXT key.
        /// </summary>
        public void setTextBoxMathML(string text){
            this.data.set(TEXT, text);
        }
    }

    /// <summary>
    /// A view over one display hash. Display-wide settings go straight into the hash through
    /// setProperty. Per-element settings live in the STYLES array, one hash per element, each
    /// tagged with the element's id under REFER.
    /// </summary>
    public class GeometryDisplay {
        public static readonly string ID = "id";
        public static readonly string BACKGROUND_COLOR = "background_color";
        public static readonly string CENTER = "center";
        public static readonly string HEIGHT = "height";
        public static readonly string WIDTH = "width";
        public static readonly string WINDOW_WIDTH = "window_width";
        public static readonly string WINDOW_HEIGHT = "window_height";

        public static readonly string AXIS_X = "axis_x";
        public static readonly string AXIS_Y = "axis_y";
        public static readonly string AXIS_COLOR = "axis_color";
        public static readonly string VERTICAL_AXIS_VALUES_POSITION = "vertical_axis_values_position";
        public static readonly string HORIZONTAL_AXIS_VALUES_POSITION = "horizontal_axis_values_position";
        public static readonly string VERTICAL_AXIS_LABEL = "vertical_axis_label";
        public static readonly string HORIZONTAL_AXIS_LABEL = "horizontal_axis_label";
        public static readonly string HORIZONTAL_AXIS_STEP = "horizontal_axis_step";
        public static readonly string VERTICAL_AXIS_STEP = "vertical_axis_step";

        public static readonly string GRID_X = "grid_x";
        public static readonly string GRID_Y = "grid_y";
        public static readonly string GRID_SUBDIVISIONS = "grid_subdivisions";
        public static readonly string GRID_PRIMARY_COLOR = "grid_primary_color";
        public static readonly string GRID_SECONDARY_COLOR = "grid_secondary_color";
        public static readonly string HORIZONTAL_GRID_STEP = "horizontal_grid_step";
        public static readonly string VERTICAL_GRID_STEP = "vertical_grid_step";

        public static readonly string STROKE = "stroke";
        public static readonly string STROKE_WIDTH = "stroke_width";
        public static readonly string STROKE_DASHARRAY = "stroke_dasharray";
        public static readonly string LINE_STYLE = "lineStyle";
        public static readonly string BORDER_WIDTH = "border_width";
        public static readonly string BORDER_OPACITY = "border_opacity";
        public static readonly string FILL = "fill";
        public static readonly string FILL_OPACITY = "fill_opacity";
        public static readonly string POINT_SIZE = "point_size";
        public static readonly string POINT_STYLE = "point_style";
        public static readonly string LABEL = "label";
        public static readonly string VISIBLE = "visible";
        public static readonly string FIXED = "fixed";
        public static readonly string COLOR = "color";
        public static readonly string FONT_SIZE = "font_size";

        public static readonly string ABOVE = "above";
        public static readonly string RIGHT = "right";
        public static readonly string BELOW = "below";
        public static readonly string LEFT = "left";

        public static readonly string NONE = "none";
        public static readonly string CENTERED = "centered";
        public static readonly string BASELINE = "baseline";
        public static readonly string TOP = "top";
        public static readonly string BOTTOM = "bottom";

        public static readonly string STYLES = "styles";
        public static readonly string REFER = "ref";

        public Hash<Object> data;

        public GeometryDisplay(Hash<Object> data) {
            this.data = data;
        }

        /// <summary>
        /// No key check is made: any string can be written, including ones outside the constants
        /// above.
        /// </summary>
        public void setProperty(String key, Object value) {
            data.set(key, value);
        }

        public Object getProperty(String key) {
            return data.get(key);
        }

        public void setStyle(String id, String key, Object value) {
            getOrCreateStyle(id).set(key, value);
        }

        /// <summary>
        /// Counts style entries in STYLES, not geometry elements; returns 0 when STYLES has not
        /// been created.
        /// </summary>
        public int getElementsLength() {
            return data.exists(STYLES) ? JSon.getArray(data.get(STYLES)).Length : 0;
        }

        public Hash<Object> getElementStyles(int i) {
            Array<Object> a = (Array<Object>)data.get(STYLES);
            return (Hash<Object>)a[i];
        }

        /// <summary>
        /// The value is cast to String, so the stored value must be a string or absent.
        /// </summary>
        public String getStringElementStyle(int i, string key) {
            return (String)getElementStyles(i).get(key);
        }

        /// <summary>
        /// Searches linearly for the style whose REFER equals id, and returns -1 when STYLES is
        /// absent or no entry matches. id must be non-null because Equals is called on it.
        /// </summary>
        public int getElementPosition(String id) {
            Array<Object> a = (Array<Object>)data.get(STYLES);
            if (a == null) return -1;
            for (int i = 0; i < a.Length; i++) {
                Hash<Object> h = (Hash<Object>)a[i];
                String refid = (String)h.get(REFER);
                if (id.Equals(refid)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs the same search as getElementPosition, but creates STYLES when it is missing and
        /// appends a new style tagged with id when none matches. Repeated calls with one id
        /// therefore keep returning the same hash instead of adding duplicates.
        /// </summary>
        public Hash<Object> getOrCreateStyle(String id) {
            Array<Object> a = (Array<Object>)data.get(STYLES);
            if (a == null) {
                a = new Array<Object>();
                data.set(STYLES, a);
            }
            for (int i = 0; i < a.Length; i++) {
                Hash<Object> h = (Hash<Object>)a[i];
                String refid = (String)h.get(REFER);
                if (id.Equals(refid)) {
                    return h;
                }
            }
            Hash<Object> style = new Hash<Object>();
            style.set(REFER, id);
            a.push(style);
            return style;
        }

    }

    /// <summary>
    /// A view over one handwriting hash: stroke data sits under STROKES, and the id of the display
    /// it belongs to sits under DISPLAY_ID.
    /// </summary>
    public class GeometryHandwriting {
        public static readonly string RECOGNIZER = "recognizer";
        public static readonly string DISPLAY_ID = "display_id";
        public static readonly string STROKES = "strokes";

        public Hash<Object> data;

        
        //returns stroke in [stroke][vertex][(x,y)] format
        public Array<Array<double[]>> getStrokes() {
            // Rebuilds typed arrays from the nested JSON arrays. Each stroke is a list of
            // vertices, and each vertex is a double[] as long as the stored vertex, its numbers
            // read through JSon.getFloat; e.g. [[[0, 0], [1, 2]]] becomes one stroke of two
            // vertices.
            Array<Array<double[]>> res = new Array<Array<double[]>>();
            Object strokes = data.get(STROKES);
            Array<Object> strokesArray = JSon.getArray(strokes);
            for (int i = 0; i < strokesArray.Length; i++) {
                Object subStrokes = strokesArray[i];
                Array<Object> subStrokesArray = JSon.getArray(subStrokes);
                Array<double[]> newSubStroke = new Array<double[]>();
                for (int j = 0; j < subStrokesArray.Length; j++) {
                    Array<Object> vertex = JSon.getArray(subStrokesArray[j]);
                    double[] vertexCopy = new double[vertex.Length];
                    for (int k = 0; k < vertex.Length; k++) {
                        vertexCopy[k] = JSon.getFloat(vertex[k]);
                    }
                    newSubStroke.push(vertexCopy);
                }
                res.push(newSubStroke);
            }
            return res;
        }

        public GeometryHandwriting(Hash<Object> data) {
            this.data = data;
        }

        public static GeometryHandwriting newGeometryHandwriting() {
            Hash<Object> data = new Hash<Object>();
            return new GeometryHandwriting(data);
        }

        /// <summary>
        /// Inverse of getStrokes: copies each number into new nested arrays and replaces STROKES
        /// entirely.
        /// </summary>
        public void setStrokes(Array<Array<double[]>> strokes) {
            Array<Object> a = new Array<Object>();
            for (int i = 0; i < strokes.Length; i++) {
                Array<Object> stroke = new Array<Object>();
                for (int j = 0; j < strokes[i].Length; j++) {
                    Array<Object> vertex = new Array<Object>();
                    for (int k = 0; k < strokes[i][j].Length; k++) {
                        vertex.push(strokes[i][j][k]);
                    }
                    stroke.push(vertex);
                }
                a.push(stroke);
            }
            data.set(STROKES, a);
        }

        public String getDisplayId() {
            return JSon.getString(data.get(DISPLAY_ID));
        }

        public void setDisplayId(String displayId) {
            data.set(DISPLAY_ID, displayId);
        }
    }

    /// <summary>
    /// Root of the document. newGeometryFile starts all four arrays empty, but a file read with
    /// readJSON has only the keys present in its input. The length getters then return 0 for a
    /// missing array, while the add methods push onto an existing array and so need the key
    /// present.
    /// </summary>
    public class GeometryFile {

        public static readonly string ELEMENTS = "elements";
        public static readonly string CONSTRAINTS = "constraints";
        public static readonly string DISPLAYS = "displays";
        public static readonly string HANDWRITING = "handwriting";

        public Hash<Object> data;


        /// <summary>
        /// The JSON text must decode to an object, since the result is taken as a hash.
        /// </summary>
        public static GeometryFile readJSON(String json) {
            Object jsonData = JSon.decode(json);
            return new GeometryFile(JSon.getHash(jsonData));
        }

        public static GeometryFile newGeometryFile() {
            Hash<Object> data = new Hash<Object>();
            data.set(ELEMENTS, new Array<Object>());
            data.set(CONSTRAINTS, new Array<Object>());
            data.set(DISPLAYS, new Array<Object>());
            data.set(HANDWRITING, new Array<Object>());
            return new GeometryFile(data);
        }

        public GeometryFile(Hash<Object> data) {
            this.data = data;
        }

        public String toJSON() {
            return JSon.encode(data);
        }

        private Array<Object> getElements() {
            return JSon.getArray(data.get(ELEMENTS));
        }

        public int getElementsLength() {
            Array<Object> a = getElements();
            return a != null ? a.Length : 0;
        }

        /// <summary>
        /// Wraps the stored hash by a direct cast, so changes made through the returned element
        /// change this file's data.
        /// </summary>
        public GeometryElement getElement(int i) {
            return new GeometryElement((Hash<Object>)getElements()[i]);
        }

        public void addElement(GeometryElement e) {
            getElements().push(e.data);
        }

        private Array<Object> getDisplays() {
            return JSon.getArray(data.get(DISPLAYS));
        }

        public int getDisplaysLength() {
            Array<Object> a = getDisplays();
            return a != null ? a.Length : 0;
        }

        /// <summary>
        /// Appends an empty display hash and returns the wrapper for that last entry, so the new
        /// display's index is getDisplaysLength() - 1.
        /// </summary>
        public GeometryDisplay newDisplay() {
            getDisplays().push(new Hash<Object>());
            return getDisplay(getDisplaysLength() - 1);
        }

        public GeometryDisplay getDisplay(int i) {
            return new GeometryDisplay(JSon.getHash(getDisplays()[i]));
        }

        private Array<Object> getConstraints() {
            return JSon.getArray(data.get(CONSTRAINTS));
        }

        public int getConstraintsLength() {
            Array<Object> a = getConstraints();
            return a != null ? getConstraints().Length : 0;
        }

        public void addConstraint(GeometryConstraint c) {
            getConstraints().push(c.data);
        }

        public GeometryConstraint getGeometryConstraint(int i) {
            return new GeometryConstraint(JSon.getHash(getConstraints()[i]));
        }

        /// <summary>
        /// Out-of-range indexes are ignored. splice removes one entry, so displays after i move
        /// down one index.
        /// </summary>
        public void removeDisplay(int i) {
            if (i < 0 || i >= getDisplaysLength()) return;
            getDisplays().splice(i, 1);
        }

        public void addHandwriting(GeometryHandwriting h) {
            getHandwritings().push(h.data);
        }

        private Array<Object> getHandwritings() {
            return JSon.getArray(data.get(HANDWRITING));
        }

        public int getHandwritingsLength() {
            Array<Object> a = getHandwritings();
            return a == null ? 0 : a.Length;
        }

        public GeometryHandwriting getGeometryHandwriting(int i) {
            return new GeometryHandwriting(JSon.getHash(getHandwritings()[i]));
        }

    }

    /// <summary>
    /// Static helpers on points given as double[] {x, y}, and on polygons or polylines given as
    /// arrays of such points.
    /// </summary>
    public class GeometryTools {

        /// <summary>
        /// True only for a proper crossing, where each segment's endpoints lie strictly on opposite
        /// sides of the other segment's line. A zero side value, from touching at an endpoint or
        /// being collinear, makes the product 0 and the result false. E.g. (0,0)–(2,2) against
        /// (0,2)–(2,0): the sides of (0,2) and (2,0) are 4 and -4, product -16; the reverse test is
        /// also negative, so they cross.
        /// </summary>
        public static Boolean segmentsIntersect(double[] s1A, double[] s1B, double[] s2A, double[] s2B) {
            return pointSegmentPosition(s1A, s1B, s2A) * pointSegmentPosition(s1A, s1B, s2B) < 0
                && pointSegmentPosition(s2A, s2B, s1A) * pointSegmentPosition(s2A, s2B, s1B) < 0;
        }

        /// <summary>
        /// Nonzero winding test. An edge crossing the horizontal line through p upward, with p on
        /// its left, adds one; a downward edge with p on its right subtracts one; p is inside when
        /// the sum is not zero. The half-open rule (start at or below p, end strictly above) counts
        /// a vertex at p's height once. E.g. square (0,0),(2,0),(2,2),(0,2) with p (1,1): only edge
        /// (2,0)–(2,2) counts, side value 2 &gt; 0, winding 1, inside.
        /// </summary>
        public static Boolean pointInsidePolygon(double[] p, Array<double[]> polygon) {
            int winding = 0;

            // Consider all the segments of the polygon as vertices (p[i], p[(i + 1) % p.Length]).

            for (int i = 0, n = polygon.Length; i < n; i++) {
                double[] start = polygon[i];
                // The modulo joins the last vertex back to the first, closing the polygon.
                double[] end = polygon[(i + 1) % n];

                if (start[1] <= p[1]) {
                    if (end[1] > p[1]) {
                        if (pointSegmentPosition(start, end, p) > 0) {
                            winding++;
                        }
                    }
                } else if (end[1] <= p[1]) {
                    if (pointSegmentPosition(start, end, p) < 0) {
                        winding--;
                    }
                }
            }
            return winding != 0;
        }

        /**
         *
         * @param polyline
         * @return bounds of the polyline {xMin,xMax,yMin,yMax}
         */
        public static double[] getPolylineBounds(Array<double[]> polyline) {
            // Seeded from the first point, so the polyline needs at least one point. E.g.
            // (1,5),(3,2) gives {1, 3, 2, 5}.
            double[] bounds = new double[] { polyline[0][0], polyline[0][0], polyline[0][1], polyline[0][1] };
            for (int i = 1, n = polyline.Length; i < n; i++) {
                double[] p = polyline[i];
                if (p[0] < bounds[0]) {
                    bounds[0] = p[0];
                }
                if (p[0] > bounds[1]) {
                    bounds[1] = p[0];
                }
                if (p[1] < bounds[2]) {
                    bounds[2] = p[1];
                }
                if (p[1] > bounds[3]) {
                    bounds[3] = p[1];
                }
            }
            return bounds;
        }

        /**
         * Converts a given polyline in a polygon that traces a strip around the polyline with a given line
         * thickness.
         *
         * @param polyline
         * @param lineThickness
         * @return polygon
         */
        public static Array<double[]> polyineToPolygon(Array<double[]> polyline, double lineThickness) {
            // Bounds are reordered into minX, minY, maxX, maxY. With a zero margin the box
            // encloses every point, so no point is skipped.
            double[] bounds = getPolylineBounds(polyline);
            return polyineToPolygonImpl(polyline, lineThickness, bounds[0], bounds[2], bounds[1], bounds[3], 0);
        }

        /// <summary>
        /// Only points inside the box [minX, maxX] × [minY, maxY] are used. Each inside point after
        /// the first is joined to the previous inside point, even across skipped outside points,
        /// and that segment is widened into a rectangle. Corners are inserted so the result runs
        /// forward along one side of all the strips and back along the other.
        /// </summary>
        public static Array<double[]> polyineToPolygonImpl(Array<double[]> polyline, double lineThickness,
                                                           double minX, double minY, double maxX, double maxY, double margin) {

            // Trim the strips (customized for well formed polylines whose relevant points are often cluttered inside
            // the viewport).
            if (2 * margin < maxX - minX && 2 * margin < maxY - minY) {
                // The margin shrinks the box only when the box is wider and taller than twice the
                // margin; a smaller box is left as it is.
                minX += margin;
                minY += margin;
                maxX -= margin;
                maxY -= margin;
            }
            int i = 0;
            int n = polyline.Length;
            int prev = -1;
            // Finds the first point inside the box. prev stays -1 when no point is inside, and the
            // next loop then finds nothing either.
            while (i < n) {
                double[] curr = polyline[i];
                if (curr[0] >= minX && curr[0] <= maxX && curr[1] >= minY && curr[1] <= maxY) {
                    prev = i;
                    break;
                }
                i++;
            }
            Array<double[]> polygon = new Array<double[]>();
            i = prev + 1;

            int I = 0;

            while (i < n) {
                double[] curr = polyline[i];
                if (curr[0] >= minX && curr[0] <= maxX && curr[1] >= minY && curr[1] <= maxY) {
                    Array<double[]> rectangle = segmentToRectangle(polyline[prev], curr, lineThickness);
                    if (rectangle != null) {
                        // Corners 0 and 1 go in at I, which advances, building the forward side.
                        // Corners 3 then 2 are both inserted at I, so they land as 2, 3 ahead of
                        // the earlier back-side corners. E.g. after strips R then S: R0, R1, S0,
                        // S1, S2, S3, R2, R3.
                        polygon.insert(I++, rectangle[0]);
                        polygon.insert(I++, rectangle[1]);
                        polygon.insert(I, rectangle[3]);
                        polygon.insert(I, rectangle[2]);
                    }
                    // prev moves whenever the point is inside the box, even when the rectangle was
                    // null for a zero-length segment.
                    prev = i;
                }
                i++;
            }
            // The polygon may be empty. Avoid returning a polygon with less than 4 points.
            if (polygon.Length == 0) {
                return null;
            }
            return polygon;
        }

        /// <summary>
        /// Builds the four corners of a rectangle of the given thickness centred on segment a–b, or
        /// returns null when a and b coincide. Corner 0 is a moved half the thickness along the
        /// left normal (-uy, ux), corner 1 adds the segment vector, corner 2 moves a full thickness
        /// along the right normal, and corner 3 subtracts the segment vector. E.g. a (0,0), b
        /// (4,0), thickness 2 gives (0,1), (4,1), (4,-1), (0,-1).
        /// </summary>
        public static Array<double[]> segmentToRectangle(double[] a, double[] b, double thickness) {
            double x = b[0] - a[0];
            double y = b[1] - a[1];
            double norm = System.Math.Sqrt(x * x + y * y);

            if (norm == 0) {// Avoid point-polylines.
                return null;
            }
            double ux = x / norm;
            double uy = y / norm;//unit vector parallel to the segment.

            Array<double[]> rectangle = new Array<double[]>();

            rectangle.push(new double[] { a[0] - uy * thickness / 2, a[1] + ux * thickness / 2 });
            rectangle.push(new double[] { rectangle[0][0] + x, rectangle[0][1] + y });
            rectangle.push(new double[] { rectangle[1][0] + uy * thickness, rectangle[1][1] - ux * thickness });
            rectangle.push(new double[] { rectangle[2][0] - x, rectangle[2][1] - y });

            return rectangle;
        }

        /// <summary>
        /// Cross product of sB - sA and p - sA: positive when p is left of the direction sA→sB on
        /// y-up axes, negative when right, zero when collinear. E.g. sA (0,0), sB (1,0), p (0,1)
        /// gives 1.
        /// </summary>
        private static double pointSegmentPosition(double[] sA, double[] sB, double[] p) {
            return (sB[0] - sA[0]) * (p[1] - sA[1]) - (sB[1] - sA[1]) * (p[0] - sA[0]);
        }
    }
}
