/*
 * Records freehand strokes from mouse and single-finger touch input as lists of points in a
 * virtual coordinate space. It keeps an undo and redo history of stroke adds, removals and clears,
 * and recognises a scribble-out gesture that erases the strokes it touches. A press starts a
 * stroke and records its undo entry, a move appends points, and a release (also reached from mouse
 * exit and touch release) tests the finished stroke for the gesture before notifying listeners.
 * getDeletionPolygon fills lastDeletedStrokes, which strokeWillBeDeleted and applyDeletionGesture
 * then read, so it has to run first.
 */
using System;
using com.belrabex.util.geometry;
using com.belrabex.util.graphics;
using com.belrabex.util.type;
using com.belrabex.system;
using com.belrabex.util.ui;
using com.belrabex.util.ui.interaction;
using com.belrabex.util.xml;
using com.belrabex.util.math;
using com.belrabex.util.sys;

using com.belrabex.std;
namespace com.belrabex.util.ui.component {
	public class DrawingPanel : BorderPanel, MouseListener, MouseMotionListener, ChangeListener, TouchListener {
		public static readonly string CLASS_DRAWING_PANEL = "drawingPanel";
		public static readonly string CLASS_DRAWING_PANEL_EMPTY = "drawingPanelEmpty";
		public static readonly string CLASS_DRAWING_PANEL_WITH_GRID = "drawingPanelWithGrid";
		private static readonly int DEFAULT_LINE_WIDTH = 3;
		private static Color DEFAULT_DELETED_STROKE_COLOR = Color.fromInt(0xed1a26);
		private static Color DEFAULT_DELETION_LINE_COLOR = Color.fromInt(0xed1a26);
		private static Color DEFAULT_LINE_COLOR = Color.fromInt(0x244283);
		/// <summary>
		/// A scribble must cross both diagonals of one pair at least this many times to count as a
		/// deletion gesture.
		/// </summary>
		private static int DELETION_GESTURE_INTERSECTIONS = 5;
		/// <summary>
		/// Each diagonal is shifted by this fraction of the bounding box size.
		/// </summary>
		private static double DELETION_DIAGONAL_OFFSET = 0.15;
		/// <summary>
		/// Margin and thickness are in screen pixels and are divided by the zoom before use on
		/// virtual points.
		/// </summary>
		private static double DELETION_SAFE_MARGIN = 20;
		private static double DELETION_RECTANGLE_THICKNESS = 10;
		/// <summary>
		/// Undo entries are hashes with a "type" key. ADD also stores "stroke", REMOVE stores
		/// "stroke" and "position", and CLEAR stores the previous "strokes" list.
		/// </summary>
		private static int UNDO_TYPE_ADD = 0;
		private static int UNDO_TYPE_REMOVE = 1;
		private static int UNDO_TYPE_CLEAR = 2;
		/// <summary>
		/// Each stroke is a list of virtual [x, y] points, and only the last stroke receives new
		/// points.
		/// </summary>
		private Array<Array<double[]>> strokes;
		/// <summary>
		/// Virtual to real mapping is real = d + v * zoom; for example, zoom 2 and dx 10 map
		/// virtual x 10 to real x 30.
		/// </summary>
		private double strokesZoom;
		private double strokesDX;
		private double strokesDY;
		/// <summary>
		/// Starts at -1, and addPoint rejects any point above these bounds, so no points are
		/// recorded until setCanvasSize is called.
		/// </summary>
		private int canvasWidth;
		private int canvasHeight;
		private bool painting;
		private bool playing;
		/// <summary>
		/// Strokes that the pending deletion gesture would erase, compared by reference. It is
		/// rebuilt on each successful getDeletionPolygon call.
		/// </summary>
		private Array<Array<double[]>> lastDeletedStrokes;
		private Array<Hash<object>> undoBuffer;
		/// <summary>
		/// Count of entries currently applied. Entries at or after this index are the redo list.
		/// </summary>
		private int undoPosition;
		private Array<DrawingListener> listeners;
		private int lineWidth;
		private Color lineColor;
		private Color deletionLineColor;
		private Color deletedStrokeColor;
		private bool deletionGestureEnabled;
		private bool emptyStyleShown;
		public DrawingPanel() : base(true) { unchecked {
			// Class
			addClass(CLASS_DRAWING_PANEL)
					.addClass(CLASS_DRAWING_PANEL_EMPTY);
			// Attributes
			strokes = newStrokeBuffer(null);
			resetUndoBuffer();
			strokesZoom = 1;
			strokesDX = 0;
			strokesDY = 0;
			canvasWidth = - 1;
			canvasHeight = - 1;
			painting = false;
			playing = false;
			listeners = new Array<DrawingListener>();
			lineWidth = DEFAULT_LINE_WIDTH;
			lineColor = DEFAULT_LINE_COLOR;
			deletionLineColor = DEFAULT_DELETION_LINE_COLOR;
			deletedStrokeColor = DEFAULT_DELETED_STROKE_COLOR;
			deletionGestureEnabled = true;
			emptyStyleShown = true;
			// Events
			addDefaultMouseListener(this);
			addDefaultMouseMotionListener(this);
			addDefaultTouchListener(this);
			// The panel listens to its own change events so the empty class follows the stroke
			// count.
			addChangeListener(this);
		}}
		public void addDrawingListener(DrawingListener listener) { unchecked {
			listeners.push(listener);
		}}
		public int getCanvasWidth() { unchecked {
			return canvasWidth;
		}}
		public int getCanvasHeight() { unchecked {
			return canvasHeight;
		}}
		public void setCanvasSize(int width, int height) { unchecked {
			canvasWidth = width;
			canvasHeight = height;
		}}
		public Array<Array<double[]>> getStrokes() { unchecked {
			return strokes;
		}}
		/// <summary>
		/// Coordinates are the stored virtual ones truncated to integers. Example: one stroke with
		/// point (1.7, 2.2) gives "[[[1,2]]]".
		/// </summary>
		public string getStrokesAsString() { unchecked {
			if (strokes == null || strokes.Length == 0) {
				return "[]";
			}
			Array<string> strokesString = new Array<string>();
			Iterator<Array<double[]>> strokesiterator = strokes.iterator();
			while(strokesiterator.hasNext()){
				Array<double[]> stroke = strokesiterator.next();
				Array<string> strokeString = new Array<string>();
				Iterator<double[]> strokeiterator = stroke.iterator();
			
				while(strokeiterator.hasNext()){
					double[] point = strokeiterator.next();
					strokeString.push("[" + (int) point[0] + "," + (int) point[1] + "]");
				}

				strokesString.push("[" + strokeString.join(",") + "]");
			}
			return "[" + strokesString.join(",") + "]";
		}}
		public void setStrokes(Array<Array<double[]>> strokes) { unchecked {
			// The list is kept as given, not copied, and the undo history is dropped because it
			// referred to the previous strokes.
			this.strokes = strokes;
			resetUndoBuffer();
			changeState();
		}}
		public int getLineWidth() { unchecked {
			return lineWidth;
		}}
		public void setLineWidth(int lineWidth) { unchecked {
			this.lineWidth = lineWidth;
		}}
		public Color getLineColor() { unchecked {
			return lineColor;
		}}
		public void setLineColor(Color lineColor) { unchecked {
			this.lineColor = lineColor;
		}}
		public Color getDeletionLineColor() { unchecked {
			return deletionLineColor;
		}}
		public void setDeletionLineColor(Color deletionLineColor) { unchecked {
			this.deletionLineColor = deletionLineColor;
		}}
		public Color getDeletedStrokeColor() { unchecked {
			return deletedStrokeColor;
		}}
		public void setDeletedStrokeColor(Color deletedStrokeColor) { unchecked {
			this.deletedStrokeColor = deletedStrokeColor;
		}}
		public void setDeletionGestureEnabled(bool enabled) { unchecked {
			deletionGestureEnabled = enabled;
		}}
		public bool isDeletionGestureEnabled() { unchecked {
			return deletionGestureEnabled;
		}}
		public void showEmptyStyle(bool enabled) { unchecked {
			emptyStyleShown = enabled;
			updateEmptyStyle();
		}}
		public bool isEmptyStyleShown() { unchecked {
			return emptyStyleShown;
		}}
		public Array<double[]> getDeletionPolygon() { unchecked {
			// Check if the gesture is enabled
			if (!deletionGestureEnabled || !painting && !playing) {
				// Returns null outside an active stroke, so calls after release find nothing.
				return null;
			}
			// Check if there are strokes
			if (strokes.Length == 0) {
				return null;
			}
			// The stroke just drawn is the candidate gesture and is never itself a deletion
			// target.
			Array<double[]> stroke = strokes[strokes.Length - 1];
			// Check if the last stroke is empty
			if (stroke.Length == 0) {
				return null;
			}
			// 1. Check number of intersections
			// Get bounding rectangle
			Iterator<double[]> iterator = stroke.iterator();
			double[] point = iterator.next();
			double xmin = point[0];
			double xmax = point[0];
			double ymin = point[1];
			double ymax = point[1];
			bool intersectionValid = false;
			// While no pair has enough crossings, every new point widens the bounding box and the
			// whole stroke is recounted against diagonals of the new box. Once a pair passes, the
			// flag stays set and later points only widen the box.
			int intersections = DELETION_GESTURE_INTERSECTIONS;
			
			while(iterator.hasNext()){
				point = iterator.next();
				// Get bounding box
				if (point[0] < xmin) {
					xmin = point[0];
				} else if (point[0] > xmax) {
					xmax = point[0];
				}
				if (point[1] < ymin) {
					ymin = point[1];
				} else if (point[1] > ymax) {
					ymax = point[1];
				}
				// Count the intersections of the path with a pair of diagonals of the bounding box
				if (!intersectionValid) {
					int intersections1 = 0;
					int intersections2 = 0;
					int intersections3 = 0;
					int intersections4 = 0;
					// Example: a 100 by 100 box gives offsets of 15, so the first diagonal runs
					// from (15,0) to (100,85) and the second from (0,15) to (85,100), two parallel
					// lines. The third and fourth form the same kind of pair in the other
					// direction.
					double xOffset = (xmax - xmin) * DELETION_DIAGONAL_OFFSET;
					double yOffset = (ymax - ymin) * DELETION_DIAGONAL_OFFSET;
					Iterator<double[]> pointsIterator = stroke.iterator();
					double[] a = pointsIterator.next();
					while(pointsIterator.hasNext()){
						double[] b = pointsIterator.next();
						// Intersection with the first diagonal
						if (GeometryTools.segmentsIntersect(a, b, new double[] {xmin + xOffset, ymin}, new double[] {xmax, 
								ymax - yOffset})) {
							intersections1++;
						}
						// Intersection with the second diagonal
						if (GeometryTools.segmentsIntersect(a, b, new double[] {xmin, ymin + yOffset}, new double[] {xmax - 
								xOffset, ymax})) {
							intersections2++;
						}
						// Intersection with the third diagonal
						if (GeometryTools.segmentsIntersect(a, b, new double[] {xmax - xOffset, ymin}, new double[] {xmin, 
								ymax - yOffset})) {
							intersections3++;
						}
						// Intersection with the fourth diagonal
						if (GeometryTools.segmentsIntersect(a, b, new double[] {xmax, ymin + yOffset}, new double[] {xmin + 
								xOffset, ymax})) {
							intersections4++;
						}
						a = b;
					}
					if (intersections1 >= intersections && intersections2 >= intersections || intersections3 >= intersections
							 && intersections4 >= intersections) {
						intersectionValid = true;
					}
				}
			}
			// Check number of intersections
			if (!intersectionValid) {
				return null;
			}
			// Compute the deletion polygon
			lastDeletedStrokes = newStrokeBuffer(null);
			// The gesture stroke is widened into a polygon within its bounding box plus a safety
			// margin, both converted into virtual units by dividing by the zoom.
			Array<double[]> deletionPolygon = GeometryTools.polyineToPolygonImpl(stroke, DELETION_RECTANGLE_THICKNESS 
					/ strokesZoom, xmin, ymin, xmax, ymax, DELETION_SAFE_MARGIN / strokesZoom);
			if (deletionPolygon == null) {
				return null;
			}
			// Check if polygon contains strokes
			for (int i = 0, n = strokes.Length - 1; i < n; i++) {
				// Only strokes before the gesture stroke are tested, and the same stroke object is
				// listed at most once.
				Array<double[]> s = strokes[i];
				if (!strokeIsContained(s, lastDeletedStrokes) && strokeIsDeleted(s, deletionPolygon)) {
					lastDeletedStrokes.push(s);
				}
			}
			// No strokes to delete
			if (lastDeletedStrokes.Length == 0) {
				return null;
			}
			return deletionPolygon;
		}}
		/// <summary>
		/// Valid only after getDeletionPolygon has returned a polygon for the current gesture.
		/// </summary>
		public bool strokeWillBeDeleted(Array<double[]> stroke) { unchecked {
			return strokeIsContained(stroke, lastDeletedStrokes);
		}}
		public double[] virtualToRealPoint(double[] point) { unchecked {
			return new double[] {virtualToRealPointX(point[0]), virtualToRealPointY(point[1])};
		}}
		public double virtualToRealPointX(double x) { unchecked {
			return strokesDX + x * strokesZoom;
		}}
		public double virtualToRealPointY(double y) { unchecked {
			return strokesDY + y * strokesZoom;
		}}
		public double[] realToVirtualPoint(double[] point) { unchecked {
			return new double[] {realToVirtualPointX(point[0]), realToVirtualPointY(point[1])};
		}}
		/// <summary>
		/// Inverse of the virtual to real mapping. With zoom 2 and dx 10, real x 30 gives virtual x
		/// 10.
		/// </summary>
		public double realToVirtualPointX(double x) { unchecked {
			return (x - strokesDX) / strokesZoom;
		}}
		public double realToVirtualPointY(double y) { unchecked {
			return (y - strokesDY) / strokesZoom;
		}}
		public void undo() { unchecked {
			if (undoPosition == 0) {
				return;
			}
			// The entry just below undoPosition is reverted, and it stays in the buffer for redo.
			undoPosition--;
			Hash<object> action = undoBuffer[undoPosition];
			int actionType = (int) action.get("type");
			if (actionType == UNDO_TYPE_ADD) {
				// An ADD entry always refers to the stroke on top, because strokes are only pushed
				// at the end.
				strokes.pop();
			} else if (actionType == UNDO_TYPE_REMOVE) {
				// REMOVE entries are reverted newest first, so each index is valid again. Removing
				// B and then D from [A,B,C,D] records positions 1 and 2, and undo inserts D at 2,
				// then B at 1.
				strokes.insert((int) action.get("position"), (Array<double[]>) action.get("stroke"));
			} else if (actionType == UNDO_TYPE_CLEAR) {
				// The stored list is copied again so later edits do not change the undo entry.
				strokes = newStrokeBuffer((Array<Array<double[]>>) action.get("strokes"));
			}
			changeState();
		}}
		public void redo() { unchecked {
			if (undoPosition >= undoBuffer.Length) {
				return;
			}
			// Re-applies the entry at undoPosition. The ADD case pushes back the same stroke
			// object together with its points.
			Hash<object> action = undoBuffer[undoPosition];
			undoPosition++;
			int actionType = (int) action.get("type");
			if (actionType == UNDO_TYPE_ADD) {
				strokes.push((Array<double[]>) action.get("stroke"));
			} else if (actionType == UNDO_TYPE_REMOVE) {
				strokes.splice((int) action.get("position"), 1);
			} else if (actionType == UNDO_TYPE_CLEAR) {
				strokes = newStrokeBuffer(null);
			}
			changeState();
		}}
		public void clear() { unchecked {
			Hash<object> action = new Hash<object>();
			action.set("type", UNDO_TYPE_CLEAR);
			// A shallow copy: the list is new, but the stroke arrays are shared with the previous
			// state.
			action.set("strokes", newStrokeBuffer(strokes));
			insertUndoItem(action);
			strokes = newStrokeBuffer(null);
			changeState();
		}}
		public bool isEmpty() { unchecked {
			return strokes.Length == 0;
		}}
		public bool canUndo() { unchecked {
			return undoPosition > 0;
		}}
		public bool canRedo() { unchecked {
			return undoPosition < undoBuffer.Length;
		}}
		public void mouseClick(MouseEvent e) { unchecked {
		}}
		public void mouseDoubleClick(MouseEvent e) { unchecked {
		}}
		public void mousePress(MouseEvent e) { unchecked {
			// Only left click
			if (e.getButton() != 1) {
				return;
			}
			// The stroke and its undo entry are created before the first point, so a stroke can
			// stay empty if every point is out of bounds.
			e.preventDefault();
			startStroke();
			addPoint(new double[] {e.getX(), e.getY()});
			painting = true;
		}}
		public void mouseMove(MouseMotionEvent e) { unchecked {
			if (painting) {
				e.preventDefault();
				addPoint(new double[] {e.getX(), e.getY()});
			}
		}}
		public void mouseRelease(MouseEvent e) { unchecked {
			// Captured first, because the branch below clears painting before listeners are
			// notified.
			bool painted = painting;
			// Must run before applyDeletionGesture, which reads the lastDeletedStrokes set here.
			if (getDeletionPolygon() != null) {
				applyDeletionGesture();
				painting = false;
				changeState();
			} else {
				painting = false;
			}
			// Listeners hear only of releases that ended a stroke, so the mouse exit and touch
			// release calls that arrive when no stroke is in progress notify nobody.
			if (painted) {
				// Notify
				Iterator<DrawingListener> iterator = listeners.iterator();
				while(iterator.hasNext()){
					iterator.next().drawingStrokesChanged(this);
				}
			}
		}}
		public void mouseEnter(MouseEvent e) { unchecked {
		}}
		public void mouseExit(MouseEvent e) { unchecked {
			// Leaving the panel ends the stroke as a release would, including the gesture check.
			mouseRelease(e);
		}}
		public void touchPress(TouchEvent e) { unchecked {
			if (e.getTouches().Length > 1) {
				// Delete last stroke when a new finger is pressed during strokes paint
				if (painting && e.getTouches().Length == 2) {
					// Clearing painting first keeps later moves from adding to the stroke. The
					// undo pops the in-progress stroke, whose ADD entry is the newest, and leaves
					// that entry in the redo list.
					painting = false;
					undo();
				}
				return;
			}
			startStroke();
			Touch touch = e.getTouches()[0];
			addPoint(new double[] {touch.getX(), touch.getY()});
			painting = true;
		}}
		public void touchRelease(TouchEvent e) { unchecked {
			mouseRelease(null);
			e.preventDefault();
		}}
		public void touchMove(TouchEvent e) { unchecked {
			// Multi-finger moves are ignored so only single-finger drags draw.
			if (e.getTouches().Length > 1) {
				return;
			}
			if (painting) {
				e.preventDefault();
				Touch touch = e.getTouches()[0];
				addPoint(new double[] {touch.getX(), touch.getY()});
			}
		}}
		/// <summary>
		/// Copies the stroke references into a new list; the point arrays themselves are shared.
		/// </summary>
		private Array<Array<double[]>> newStrokeBuffer(Array<Array<double[]>> source) { unchecked {
			Array<Array<double[]>> strokeBuffer = new Array<Array<double[]>>();
			if (source != null) {
				Iterator<Array<double[]>> iterator = source.iterator();
				while(iterator.hasNext()){
					strokeBuffer.push(iterator.next());
				}
			}
			return strokeBuffer;
		}}
		/// <summary>
		/// The ADD entry truncates the redo list, so starting a stroke drops anything that was
		/// undone before.
		/// </summary>
		private Array<double[]> startStroke() { unchecked {
			Array<double[]> stroke = new Array<double[]>();
			strokes.push(stroke);
			Hash<object> action = new Hash<object>();
			action.set("type", UNDO_TYPE_ADD);
			action.set("stroke", stroke);
			insertUndoItem(action);
			return stroke;
		}}
		private void addPoint(double[] point) { unchecked {
			if (strokes.Length == 0) {
				return;
			}
			// Bounds are checked on the raw event coordinates before the point is converted to
			// virtual space.
			if (point[0] < 0 || point[1] < 0 || point[0] > canvasWidth || point[1] > canvasHeight) {
				return;
			}
			// Save point
			Array<double[]> stroke = strokes[strokes.Length - 1];
			stroke.push(realToVirtualPoint(point));
			// Repaint
			changeState();
			// Notify
			Iterator<DrawingListener> iterator = listeners.iterator();
			while(iterator.hasNext()){
				iterator.next().drawingPointsChanged(this);
			}
		}}
		private void applyDeletionGesture() { unchecked {
			// Remove last stroke
			strokes.pop();
			// The gesture stroke's ADD entry is still the newest, so discarding it leaves the
			// gesture out of the history.
			discardLastUndoItem();
			// The index advances only when nothing is removed, because splice shifts the next
			// stroke into place i.
			for (int i = 0; i < strokes.Length; ) {
				if (strokeIsContained(strokes[i], lastDeletedStrokes)) {
					Hash<object> action = new Hash<object>();
					action.set("type", UNDO_TYPE_REMOVE);
					action.set("stroke", strokes[i]);
					// The position recorded is the index at removal time, which undo relies on
					// when reinserting in reverse order.
					action.set("position", i);
					insertUndoItem(action);
					strokes.splice(i, 1);
				} else {
					i++;
				}
			}
		}}
		/// <summary>
		/// Membership is by reference, not by equal points. A null stroke or list gives false.
		/// </summary>
		private bool strokeIsContained(Array<double[]> stroke, Array<Array<double[]>> stack) { unchecked {
			if (stroke == null || stack == null) {
				return false;
			}
			Iterator<Array<double[]>> iterator = stack.iterator();
			while(iterator.hasNext()){
				if (iterator.next() == stroke) {
					return true;
				}
			}
			return false;
		}}
		/// <summary>
		/// A stroke counts as hit when any of its points lies inside the polygon or any of its
		/// segments crosses an edge between consecutive polygon vertices. A one-point stroke is
		/// tested only by its point.
		/// </summary>
		private bool strokeIsDeleted(Array<double[]> stroke, Array<double[]> deletionPolygon) { unchecked {
			// Check if all points are inside the deletion polygon
			if (stroke.Length == 0) {
				return false;
			}
			Iterator<double[]> iterator = stroke.iterator();
			double[] a = iterator.next();
			if (GeometryTools.pointInsidePolygon(a, deletionPolygon)) {
				return true;
			}
			while (iterator.hasNext()) {
				double[] b = iterator.next();
				if (GeometryTools.pointInsidePolygon(b, deletionPolygon)) {
					return true;
				}
				Iterator<double[]> polygonIterator = deletionPolygon.iterator();
				double[] p = polygonIterator.next();
				while(polygonIterator.hasNext()){
					double[] q = polygonIterator.next();
					if (GeometryTools.segmentsIntersect(a, b, p, q)) {
						return true;
					}
					p = q;
				}
				a = b;
			}
			return false;
		}}
		private void resetUndoBuffer() { unchecked {
			undoBuffer = new Array<Hash<object>>();
			undoPosition = 0;
		}}
		private void deleteRedoBuffer() { unchecked {
			// Removes every entry from undoPosition to the end, meaning all redo entries.
			undoBuffer.splice(undoPosition, undoBuffer.Length - undoPosition);
		}}
		private void insertUndoItem(Hash<object> undoItem) { unchecked {
			undoBuffer.insert(undoPosition, undoItem);
			undoPosition++;
			// Dropping the redo entries keeps the history linear: a new action after an undo
			// cannot be redone past.
			deleteRedoBuffer();
		}}
		private void discardLastUndoItem() { unchecked {
			// Removes the newest applied entry, which must exist; callers use it right after
			// insertUndoItem.
			undoBuffer.splice(undoPosition - 1, 1);
			undoPosition--;
		}}
		/// <summary>
		/// Keeps the empty class in step each time a change event for this panel arrives.
		/// </summary>
		public void stateChanged(ChangeEvent e) { unchecked {
			updateEmptyStyle();
		}}
		private void updateEmptyStyle() { unchecked {
			// The empty class is present only when there are no strokes and the empty style is
			// enabled.
			if (strokes.Length == 0 && emptyStyleShown) {
				addClass(CLASS_DRAWING_PANEL_EMPTY);
			} else {
				removeClass(CLASS_DRAWING_PANEL_EMPTY);
			}
		}}
	}
}
