/*
 * Vertical list whose rows are left-to-right panels with up to three slots: primary, text and a
 * right-aligned secondary. Indentation is built by wrapping the row in one indented panel per
 * level. Headers and dividers are added as plain children.
 */
namespace com.belrabex.util.ui.component {
	public class List : FlowPanel {
		public static readonly string CLASS_LIST = "list";
		public List() : base(FlowPanel.DIRECTION_TOP_TO_BOTTOM) {
			addClass(CLASS_LIST);
		}
		#region data-methods
		public void addHeader(string text) {
			addComponent(Label.newWithText(text));
		}
		public void addDivider() {
			addComponent(new Divider(false));
		}
		public void addItem(Component primary, string text, Component secondary) {
			addIndentedItem(primary, text, secondary, 0);
		}
		public void addIndentedItem(Component primary, string text, Component secondary, int indentationLevel) {
			// A null caption leaves the text slot empty rather than adding an empty label.
			Label textLabel = (text == null) ? null : Label.newWithText(text);
			addCustomItem(primary, textLabel, secondary, indentationLevel);
		}
		public void addCustomItem(Component primary, Component textReplacement, Component secondary, int indentationLevel) {
			FlowPanel item = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
			FlowPanel outer = item;
			// Each level wraps the row in one more indented panel, so level 2 gives
			// indented(indented(row)). Zero or a negative level adds no wrapper.
			while (indentationLevel > 0) {
				FlowPanel wrapped = FlowPanel.newWithChild(FlowPanel.DIRECTION_LEFT_TO_RIGHT, outer);
				wrapped.addClass(Panel.CLASS_PANEL_INDENTED);
				outer = wrapped;
				indentationLevel--;
			}
			// Each non-null slot gets its own left-to-right wrapper, and null slots are left out
			// entirely.
			if (primary != null) {
				item.addComponent(FlowPanel.newWithChild(FlowPanel.DIRECTION_LEFT_TO_RIGHT, primary));
			}
			if (textReplacement != null) {
				item.addComponent(FlowPanel.newWithChild(FlowPanel.DIRECTION_LEFT_TO_RIGHT, textReplacement));
			}
			if (secondary != null) {
				Component secondaryWrapper = FlowPanel.newWithChild(FlowPanel.DIRECTION_LEFT_TO_RIGHT, secondary);
				// Only the secondary slot's wrapper is right-aligned, which pushes shortcuts and
				// field editors to the right edge.
				secondaryWrapper.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_RIGHT);
				item.addComponent(secondaryWrapper);
			}
			// The outermost wrapper is the one added, so indentation surrounds the whole row.
			addComponent(outer);
		}
		#endregion
	}
}
