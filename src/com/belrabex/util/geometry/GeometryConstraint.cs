/*
 * Wraps a JSON-style hash that describes one geometric construction: a type string naming the
 * construction, plus lists of input and output identifiers. The public constants are type strings
 * for setType, and the three private ones are the hash keys. The getters read through JSon
 * converters and return new string arrays, and the setters replace the entry with a fresh Array.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.json;

namespace com.belrabex.util.geometry
{
	/**
	 * Based on the GeometryConstraint Haxe class, this class represents a geometry
	 * constraint.
	 * 
	 */
	public class GeometryConstraint
	{
		/// <summary>
		/// Type names stored under the "type" key; getType returns them as stored, so checks
		/// against these constants are exact string matches.
		/// </summary>
		public static readonly String LINE_BY_TWO_POINTS = "line_by_two_points";
		public static readonly String LINE_BY_POINT = "line_by_point";
		public static readonly String LINE_SEGMENT_BY_POINTS = "line_segment_by_points";
		public static readonly String VECTOR_BY_POINTS = "vector_by_points";
		public static readonly String CIRCLE_BY_CENTER_AND_POINT = "circle_by_center_and_point";
		public static readonly String CIRCLE_BY_THREE_POINTS = "circle_by_three_points";
		public static readonly String CONIC_BY_FIVE_POINTS = "conic_by_five_points";
		public static readonly String ELLIPSE_BY_FOCI_AND_POINT = "ellipse_by_foci_and_point";
		public static readonly String HYPERBOLA_BY_FOCI_AND_POINT = "hyperbola_by_foci_and_point";
		public static readonly String LINE_PARALLEL_TO_LINE_BY_POINT = "line_parallel_to_line_by_point";
		public static readonly String POINT_INTERSECTION_OF_TWO_LINES = "point_intersection_of_two_lines";
		public static readonly String POINT_ON_LINE = "point_on_line";
		public static readonly String RAY_FROM_POINT_BY_POINT = "ray_from_point_by_point";

		public static readonly String ARC_BY_THREE_POINTS = "arc_by_three_points";
		public static readonly String ELLIPSE_ARC_BY_FIVE_POINTS = "ellipse_arc_by_five_points";
		public static readonly String LINE_PERPENDICULAR_TO_ELEMENT_BY_EXTERIOR_POINT = "line_perpendicular_to_element_by_exterior_point";
		public static readonly String LINE_PERPENDICULAR_TO_ELEMENT_BY_POINT = "line_perpendicular_to_element_by_point";
		public static readonly String LINE_PERPENDICULAR_TO_LINE_BY_POINT = "line_perpendicular_to_line_by_point";
		public static readonly String LINE_TANGENT_TO_ELEMENT_BY_EXTERIOR_POINT = "line_tangent_to_element_by_exterior point";
		public static readonly String LINE_TANGENT_TO_ELEMENT_BY_POINT = "line_tangent_to_element_by_point";
		public static readonly String PARABOLA_BY_FOCUS_AND_DIRECTRIX = "parabola_by_focus_and_directrix";
		public static readonly String PARABOLA_BY_FOCUS_AND_VERTEX = "parabola_by_focus_and_vertex";
		public static readonly String POINT_CENTER_OF_CIRCLE = "point_center_of_circle";
		public static readonly String POINT_CRITICAL_OF_FUNCTION = "point_critical_of_function";
		public static readonly String POINT_FIXED = "point_fixed";
		public static readonly String POINT_INTERSECTION_OF_TWO_ELEMENTS = "point_intersection_of_two_elements";
		public static readonly String POINT_MIDPOINT_OF_LINE_SEGMENT = "point_midpoint_of_line_segment";
		public static readonly String POINT_ON_CONIC = "point_on_conic";
		public static readonly String POINT_ON_FUNCTION = "point_on_function";
		public static readonly String POINT_ON_GENERIC_ELEMENT = "point_on_generic_element";
		public static readonly String POINTS_INTERSECTION_OF_CONIC_AND_LINE = "points_intersection_of_conic_and_line";
		public static readonly String POLYGON_BY_POINTS = "polygon_by_points";
		public static readonly String POLYLINE_BY_POINTS = "polyline_by_points";

		/// <summary>
		/// Keys of the wrapped hash; each get and set pair uses the same key, so what setInput
		/// writes is what getInput reads.
		/// </summary>
		private static readonly String TYPE = "type";
		private static readonly String INPUT = "input";
		private static readonly String OUTPUT = "output";

		/// <summary>
		/// The underlying hash is public and is the only state, so entries written to it directly
		/// are seen by the accessors.
		/// </summary>
		public Hash<Object> data;

		/// <summary>
		/// Starts with an empty hash, so the type, input and output entries are absent until they
		/// are set.
		/// </summary>
		public static GeometryConstraint newGeometryConstraint()
		{
			return new GeometryConstraint(new Hash<Object>());
		}

		/// <summary>
		/// Keeps the given hash itself rather than a copy, so changes made through either reference
		/// are shared.
		/// </summary>
		public GeometryConstraint(Hash<Object> data)
		{
			this.data = data;
		}

		public String getType()
		{
			return JSon.getString (data.get (TYPE));
		}

		public void setType(String type)
		{
			data.set (TYPE, type);
		}

		/// <summary>
		/// Converts each element with JSon.getString into a new array, so changing the returned
		/// array does not change the stored list.
		/// </summary>
		public String[] getOutput()
		{
			Array<Object> a = JSon.getArray (data.get (OUTPUT));
			String[] output = new String[a.Length];
			for (int i = 0; i < a.Length; i++) {
				output [i] = JSon.getString (a [i]);
			}
			return output;
		}

		/// <summary>
		/// Stores a new Array holding the given strings and replaces any earlier output list; later
		/// changes to the passed array are not reflected.
		/// </summary>
		public void setOutput(String[] output)
		{
			Array<Object> a = new Array<Object> ();
			for (int i = 0; i < output.Length; i++) {
				a.push (output [i]);
			}
			data.set (OUTPUT, a);
		}

		/// <summary>
		/// Same conversion as getOutput, applied to the input list.
		/// </summary>
		public String[] getInput()
		{
			Array<Object> a = JSon.getArray (data.get (INPUT));
			String[] input = new String[a.Length];
			for (int i = 0; i < a.Length; i++) {
				input [i] = JSon.getString (a [i]);
			}
			return input;
		}

		/// <summary>
		/// Mirrors setOutput for the input key, copying the strings into a new Array.
		/// </summary>
		public void setInput(String[] input)
		{
			Array<Object> a = new Array<Object> ();
			for (int i = 0; i < input.Length; i++) {
				a.push (input [i]);
			}
			data.set (INPUT, a);
		}
	}
}
