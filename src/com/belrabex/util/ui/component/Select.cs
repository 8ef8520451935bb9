/*
 * Single-choice list: options maps each option value to its display text, and the selection is
 * stored as a position in the sorted key array. Choosing by index or by value records that
 * position, signals a state change and then runs the change action if one is set.
 */
using com.belrabex.std;
using com.belrabex.util.type;
using com.belrabex.util.ui.interaction;

namespace com.belrabex.util.ui.component
{
	public class Select : Component, Field {
		public static readonly string CLASS_SELECT = "select";

		private SortedHash<string> options;
		private Action changeAction;
		private int selectedIndex;

		public Select() {
			addClass(CLASS_SELECT);
			options = new SortedHash<string>();
			changeAction = null;
			selectedIndex = 0;
		}

		/// <summary>
		/// The index is not adjusted here, so adding a key that sorts before the selected one
		/// changes which value selectedIndex designates.
		/// </summary>
		public void addOption(string value, string text) {
			options.set(value, text);
		}

		public Action getChangeAction() {
			return changeAction;
		}

		public void setChangeAction(Action action) {
			changeAction = action;
		}

		public int getSelectedIndex() {
			return selectedIndex;
		}

		public string getSelectedValue() {
			return options.getSortedKeys()[selectedIndex];
		}

		public Array<string> getValues() {
			return options.getSortedKeys();
		}

		public string getTextByValue(string value) {
			return options.get(value);
		}

		public bool isEmpty() {
			return !options.keys().hasNext();
		}

		public void selectIndex(int index) {
			selectedIndex = index;
			changeState();
			if (changeAction != null) {
				performAction(changeAction);
			}
		}

		public void selectValue(string value) {
			// Scans the sorted keys in order; value must not be null, and a value with no option
			// changes nothing and fires no action.
			Iterator<string> i = options.getSortedKeys().iterator();
			int index = 0;
			while (i.hasNext()) {
				string key = i.next();
				if (value.Equals(key)) {
					selectIndex(index);
					return;
				}
				index++;
			}
		}

		public string getValue() {
			return getSelectedValue();
		}

		public void setValue(string value) {
			selectValue(value);
		}

		public Component getComponent() {
			return this;
		}

	}
}
