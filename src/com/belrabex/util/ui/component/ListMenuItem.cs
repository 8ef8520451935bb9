/*
 * A menu button whose context panel holds a List of option buttons, with an optional shortcut
 * label on the right of each row. Each option button is built with an Action carrying its value
 * and with this menu item as its listener. When an option is clicked, actionPerformed fires that
 * button's action from the menu item and hides the panel.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class ListMenuItem : MenuItem, com.belrabex.util.ui.interaction.ActionListener {
		public static readonly string CLASS_LIST_MENU_ITEM = "listMenuItem";
		public static readonly string CLASS_LIST_MENU_ITEM_DIALOG = "listMenuItemDialog";
		public static readonly string CLASS_LIST_MENU_ITEM_BUTTON_MENU_ITEM = "buttonMenuItem";
		/// <summary>
		/// The List is the only child of the context panel, and every option and divider is added
		/// to it.
		/// </summary>
		private List listContextPanel;
		/// <summary>
		/// Maps option values to their buttons; a repeated value replaces the earlier map entry.
		/// </summary>
		private com.belrabex.std.Hash<Button> options;
		public ListMenuItem() {
			addClass(CLASS_LIST_MENU_ITEM);
			options = new com.belrabex.std.Hash<Button>();
			listContextPanel = new List();
			// The solid panel class is removed from the context panel and replaced by the dialog
			// class.
			getContextPanel().removeClass(Panel.CLASS_PANEL_SOLID);
			getContextPanel().addClass(CLASS_LIST_MENU_ITEM_DIALOG);
			getContextPanel().addComponent(listContextPanel);
		}
		public static ListMenuItem newWithText(string text) {
			ListMenuItem menuItem = new ListMenuItem();
			menuItem.setText(text);
			return menuItem;
		}
		public static ListMenuItem newWithIcon(Icon icon) {
			ListMenuItem menuItem = new ListMenuItem();
			menuItem.setNormalIcon(icon);
			return menuItem;
		}
		public void addOption(string value, string text) {
			Button btn = Button.newWithText(text, new Action(value, null), this);
			btn.addClass(CLASS_LIST_MENU_ITEM_BUTTON_MENU_ITEM);
			options.set(value, btn);
			// The button fills the primary slot and the text slot is left empty, since the button
			// shows its own text.
			listContextPanel.addItem(btn, null, null);
		}
		public void addOptionWithShortcut(string value, string text, string shortcut) {
			Button btn = Button.newWithText(text, new Action(value, null), this);
			btn.addClass(CLASS_LIST_MENU_ITEM_BUTTON_MENU_ITEM);
			options.set(value, btn);
			// The shortcut text becomes a label in the right-aligned secondary slot.
			listContextPanel.addItem(btn, null, Label.newWithText(shortcut));
		}
		public void addOptionWithIcon(string value, string text, Icon icon) {
			Button btn = Button.newWithTextAndIcon(text, icon, new Action(value, null), this);
			btn.addClass(CLASS_LIST_MENU_ITEM_BUTTON_MENU_ITEM);
			options.set(value, btn);
			listContextPanel.addItem(btn, null, null);
		}
		public void addOptionWithShortcutAndIcon(string value, string text, string shortcut, Icon icon) {
			Button btn = Button.newWithTextAndIcon(text, icon, new Action(value, null), this);
			btn.addClass(CLASS_LIST_MENU_ITEM_BUTTON_MENU_ITEM);
			options.set(value, btn);
			listContextPanel.addItem(btn, null, Label.newWithText(shortcut));
		}
		public void addDivider() {
			listContextPanel.addDivider();
		}
		public void actionPerformed(com.belrabex.util.ui.interaction.ActionEvent e) {
			// The source must be one of this item's option buttons, since they are the only ones
			// created with this as listener.
			Button btn = (Button)e.getSource();
			// Firing the button's action through performAction means this menu item is the one
			// that performs it.
			performAction(btn.getActivationAction());
			// The popup is hidden after the action has been performed.
			getContextPanel().setVisible(false);
		}
	}
}
