/*
 * Builds modal dialogs with a message, a slot for extra controls such as a text field, and up to
 * two primary buttons plus any number of secondary ones. Each button wraps the caller's action.
 * Clicking it runs that action and then closes the dialog. Closing any other way, such as Escape
 * or an outside close(), instead performs the last primary button's activation action, and Enter
 * performs the first one.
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
	public class Dialog : Window, ActionListener {
		/// <summary>
		/// A primary button whose text has at least this many characters, or at least three
		/// space-separated words, makes the primary buttons stack vertically.
		/// </summary>
		private static readonly int LONG_ACTION_TEXT_LENGTH_LIMIT = 11;
		private static readonly int LONG_ACTION_TEXT_WORDS_LIMIT = 3;
		public static readonly string CLASS_DIALOG = "dialog";
		public static readonly string CLASS_DIALOG_MESSAGE = "dialogMessage";
		public static readonly string CLASS_DIALOG_CONTROL = "dialogControl";
		public static readonly string CLASS_DIALOG_PRIMARY_BUTTONS = "dialogPrimaryButtons";
		public static readonly string CLASS_DIALOG_SECONDARY_BUTTONS = "dialogSecondaryButtons";
		private Label message;
		private FlowPanel controlSlot;
		private FlowPanel primarySlot;
		private FlowPanel secondarySlot;
		/// <summary>
		/// True except while actionPerformed is closing the dialog. It decides whether close()
		/// hides directly or goes through the last primary button.
		/// </summary>
		private bool closingWithoutAction;
		/// <summary>
		/// Escape closes the dialog because easy modal close is on, and that Window close is
		/// redirected by the close override below.
		/// </summary>
		public Dialog() { unchecked {
			setModal(true);
			setEasyModalCloseEnabled(true);
			addClass(CLASS_DIALOG);
			closingWithoutAction = true;
			// Message
			message = new Label();
			addComponent(message.addClass(CLASS_DIALOG_MESSAGE));
			// Control slot
			controlSlot = new FlowPanel(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
			controlSlot.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_CENTER);
			addComponent(controlSlot.addClass(CLASS_DIALOG_CONTROL));
			// Slot layout
			BorderPanel slotLayout = new BorderPanel(false);
			// Primary slot
			primarySlot = new FlowPanel(FlowPanel.DIRECTION_RIGHT_TO_LEFT_WITH_WRAP);
			// Secondary slot
			secondarySlot = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT_WITH_WRAP);
			// Add slots to layout
			slotLayout.addComponent(primarySlot.addClass(CLASS_DIALOG_PRIMARY_BUTTONS), BorderPanel.POSITION_SOUTH_EAST);
			// Primary buttons flow right to left, so the first one added sits rightmost; secondary
			// buttons flow left to right from the other corner.
			slotLayout.addComponent(secondarySlot.addClass(CLASS_DIALOG_SECONDARY_BUTTONS), BorderPanel.POSITION_SOUTH_WEST);
			// Add slot layout
			addComponent(slotLayout);
		}}
		/// <summary>
		/// With a single primary button, Enter and Escape both lead to the acknowledge button.
		/// </summary>
		public static Dialog newAcknowledgementDialog(string title, string messageText, string acknowledgeText, Action acknowledgeAction) { unchecked {
			Dialog dialog = new Dialog();
			dialog.setTitle(title);
			dialog.setMessageText(messageText);
			dialog.addPrimaryAction(acknowledgeText, acknowledgeAction);
			return dialog;
		}}
		/// <param name="dismissAction">Might be <code>null</code></param>
		public static Dialog newConfirmDialog(string title, string messageText, string confirmText, string dismissText, Action confirmAction, Action dismissAction) { unchecked {
			// The confirm button is added first, so Enter performs it, while Escape or close()
			// performs the dismiss button, which is last. A null dismissAction still closes the
			// dialog.
			Dialog dialog = new Dialog();
			dialog.setTitle(title);
			dialog.setMessageText(messageText);
			dialog.addPrimaryAction(confirmText, confirmAction);
			dialog.addPrimaryAction(dismissText, dismissAction);
			return dialog;
		}}
		/// <param name="cancelAction">Might be <code>null</code></param>
		public static Dialog newTextDialog(string title, string messageText, string confirmText, string cancelText, Action confirmAction, Action cancelAction,
				string label, string placeholder, string defaultValue) { unchecked {
			// Null label, placeholder or default value leaves the text field's own setting in
			// place.
			Dialog dialog = new Dialog();
			dialog.setTitle(title);
			dialog.setMessageText(messageText);
			TextField textField = new TextField();
			if (label != null) {
				textField.setLabel(label);
			}
			if (placeholder != null) {
				textField.setPlaceholder(placeholder);
			}
			if (defaultValue != null) {
				textField.setValue(defaultValue);
			}
			dialog.addControlComponent(textField);
			dialog.addPrimaryAction(confirmText, confirmAction);
			dialog.addPrimaryAction(cancelText, cancelAction);
			return dialog;
		}}
		public void setMessageText(string messageText) { unchecked {
			message.setText(messageText);
		}}
		public void addControlComponent(Component controlComponent) { unchecked {
			controlSlot.addComponent(controlComponent);
		}}
		public void addPrimaryAction(string text, Action action) { unchecked {
			// Checked before adding, so the third call throws and adds nothing.
			if (primarySlot.getComponents().Length == 2) {
				throw new Error("Dialogs must have 2 primary buttons as maximum");
			}
			addAction(text, action, primarySlot);
			// Too much text
			if (text.Length >= LONG_ACTION_TEXT_LENGTH_LIMIT || text.Split(' ').Length >= LONG_ACTION_TEXT_WORDS_LIMIT) {
				// Once a long text is seen the slot stays vertical for every button. Example:
				// "Cancel" (6 characters, 1 word) keeps the row, while "Save changes" (12
				// characters) switches it.
				primarySlot.setDirection(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
				primarySlot.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_RIGHT);
			}
		}}
		public void addSecondaryAction(string text, Action action) { unchecked {
			addAction(text, action, secondarySlot);
		}}
		private void addAction(string text, Action action, FlowPanel slot) { unchecked {
			// Use a copy of the action, as the buttons modify the comes from outside,
			// but close the dialog here.
			Action safeAction = new Action(null, null);
			// The caller's action, possibly null, is stored as a parameter on a fresh action that
			// the button gets, and actionPerformed reads it back from there.
			safeAction.setParameter("originalAction", action);
			// The dialog also listens to the button's keys, which lets keyType tell Enter on a
			// button apart from Enter on the dialog.
			slot.addComponent(Button.newWithText(text, safeAction, this).addKeyListener(this));
		}}
		public void actionPerformed(ActionEvent e) { unchecked {
			if (!isVisible()) {
				return;
			}
			// Read from the wrapper action that addAction created for the button.
			Action decoratedAction = (Action) e.getAction().getParameter("originalAction");
			// For actions with decorations
			if (decoratedAction != null) {
				performAction(decoratedAction);
			}
			// Clearing the flag makes close() hide the dialog instead of performing a primary
			// button's action again. It is set back to true right afterwards for later closes.
			closingWithoutAction = false;
			close();
			closingWithoutAction = true;
		}}
		public override void keyType(KeyEvent e) { unchecked {
			// Check for ENTER
			if (e.getKeyCode() == KeyCode.ENTER) {
				if (e.getSource() == this) {
					// Index 0 is the first primary button added, for example the confirm button of
					// newConfirmDialog.
					Array<Component> primaryButtons = primarySlot.getComponents();
					if (primaryButtons.Length > 0) {
						Button button = (Button) primaryButtons[0];
						button.performAction(button.getActivationAction());
					}
				}
				// Stop event propagation if it comes from the children
				else { 
					// Enter coming from a child such as a button performs no primary action here.
					e.stopPropagation();
				}
			}
		}}
		public override void close() { unchecked {
			// Activate the last primary button
			if (closingWithoutAction) {
				// The last primary button is the dismiss or cancel button in the factory dialogs.
				// With no primary buttons the dialog just hides.
				Array<Component> primaryButtons = primarySlot.getComponents();
				if (primaryButtons.Length > 0) {
					Button button = (Button) primaryButtons[primaryButtons.Length - 1];
					button.performAction(button.getActivationAction());
				} else {
					base.close();
				}
			}
			// Close normally from clicking a button
			else {
				// Reached when actionPerformed closes the dialog after a button's action has
				// already run.
				base.close();
			}
		}}
	}
}
