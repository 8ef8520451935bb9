/*
 * Edits a range as two text fields with a label between them, laid out left to right as min,
 * label, max. As a Field, it reads and writes its value as one comma-joined string.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class Interval : FlowPanel, Field {
		public static readonly string CLASS_INTERVAL = "interval";
		private TextField left;
		private TextField right;
		private Label label;
		public Interval() : base(FlowPanel.DIRECTION_LEFT_TO_RIGHT) {
			addClass(CLASS_INTERVAL);
			left = new TextField();
			right = new TextField();
			label = new Label();
			addComponent(left);
			addComponent(label);
			addComponent(right);
		}
		public static Interval newInterval(string text) {
			Interval interval = new Interval();
			interval.getLabel().setText(text);
			return interval;
		}
		public TextField getMin() {
			return left;
		}
		public TextField getMax() {
			return right;
		}
		public Label getLabel() {
			return label;
		}
		public string getValue() {
			// For a min of 1 and a max of 5 this returns "1,5".
			return left.getValue() + "," + right.getValue();
		}
		public void setValue(string value) {
			// Splits on commas and uses the first two parts, so "1,5" puts 1 in the min field and
			// 5 in the max field.
			com.belrabex.std.Array<string> parts = com.belrabex.std.Std.Split(value, ",");
			left.setValue(parts[0]);
			right.setValue(parts[1]);
		}
		public Component getComponent() {
			return this;
		}
	}
}
