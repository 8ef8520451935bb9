/*
 * A collapsible section with a left-to-right summary row and a top-to-bottom content panel. The
 * primary label is kept at index 0 of the summary, with secondary labels appended after it.
 * addComponent is redirected into the content panel. Clicks on the summary toggle the expanded and
 * collapsed classes and then fire the expand/collapse action. newExpansionPanel builds the labels
 * from strings and attaches the given listener to the content panel.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class ExpansionPanel : FlowPanel, com.belrabex.util.ui.interaction.MouseListener {
		public static readonly string CLASS_EXPANSION_PANEL = "expansionPanel";
		public static readonly string CLASS_EXPANSION_PANEL_SUMMARY = "expansionPanelSummary";
		public static readonly string CLASS_EXPANSION_PANEL_PRIMARY_LABEL = "expansionPanelPrimaryLabel";
		public static readonly string CLASS_EXPANSION_PANEL_SECONDARY_LABEL = "expansionPanelSecondaryLabel";
		public static readonly string CLASS_EXPANSION_PANEL_CONTENT = "expansionPanelContent";
		public static readonly string CLASS_EXPANSION_PANEL_COLLAPSED = "expansionPanelCollapsed";
		public static readonly string CLASS_EXPANSION_PANEL_EXPANDED = "expansionPanelExpanded";
		/// <summary>
		/// Mirrors which of the collapsed or expanded classes is on the panel; expand and collapse
		/// keep the two in step.
		/// </summary>
		private bool expanded;
		private FlowPanel summary;
		private FlowPanel content;
		private Component primaryLabel;
		private com.belrabex.std.Array<Component> secondaryLabels;
		private Action expandCollapseAction;
		public ExpansionPanel() : base(FlowPanel.DIRECTION_TOP_TO_BOTTOM) {
			getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_STRETCH);
			addClass(CLASS_EXPANSION_PANEL);
			addClass(CLASS_EXPANSION_PANEL_COLLAPSED);
			expanded = false;
			summary = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
			summary.addClass(CLASS_EXPANSION_PANEL_SUMMARY);
			content = new FlowPanel(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
			content.addClass(CLASS_EXPANSION_PANEL_CONTENT);
			primaryLabel = null;
			secondaryLabels = new com.belrabex.std.Array<Component>();
			// Only the summary listens for clicks, so clicks inside the content panel do not
			// toggle the section.
			summary.addDefaultMouseListener(this);
		}
		public static ExpansionPanel newExpansionPanel(string primaryLabel, com.belrabex.std.Array<string> secondaryLabels, Action expandCollapseAction, com.belrabex.util.ui.interaction.ActionListener listener) {
			ExpansionPanel panel = new ExpansionPanel();
			if (primaryLabel != null) {
				panel.setPrimaryTextLabel(primaryLabel);
			}
			if (secondaryLabels != null) {
				com.belrabex.std.Iterator<string> itSecLabels = secondaryLabels.iterator();
				while (itSecLabels.hasNext()) {
					panel.addSecondaryTextLabel(itSecLabels.next());
				}
			}
			panel.setExpandCollapseAction(expandCollapseAction);
			// The listener is registered on the content panel, not on the ExpansionPanel itself.
			panel.content.addActionListener(listener);
			return panel;
		}
		public void expand() {
			// Calling expand while already expanded does nothing, so no classes change and no
			// state change is signalled.
			if (isExpanded()) {
				return;
			}
			expanded = true;
			removeClass(CLASS_EXPANSION_PANEL_COLLAPSED);
			addClass(CLASS_EXPANSION_PANEL_EXPANDED);
			changeState();
		}
		public void collapse() {
			// Calling collapse while already collapsed does nothing.
			if (!isExpanded()) {
				return;
			}
			expanded = false;
			removeClass(CLASS_EXPANSION_PANEL_EXPANDED);
			addClass(CLASS_EXPANSION_PANEL_COLLAPSED);
			changeState();
		}
		public bool isExpanded() {
			return expanded;
		}
		public Action getExpandCollapseAction() {
			return expandCollapseAction;
		}
		public void setExpandCollapseAction(Action action) {
			this.expandCollapseAction = action;
		}
		public Panel getSummary() {
			return summary;
		}
		public Panel getContent() {
			return content;
		}
		public Component getPrimaryLabel() {
			return primaryLabel;
		}
		public com.belrabex.std.Array<Component> getSecondaryLabels() {
			return secondaryLabels;
		}
		/// <summary>
		/// Children added to an ExpansionPanel end up in the content panel, not beside the summary.
		/// </summary>
		public override void addComponent(Component component) {
			content.addComponent(component);
		}
		public void setPrimaryLabel(Component primaryLabel) {
			// The primary label always sits at index 0 of the summary, so replacing it removes
			// that slot before inserting the new one.
			if (this.primaryLabel != null) {
				summary.removeComponent(0);
			}
			primaryLabel.addClass(CLASS_EXPANSION_PANEL_PRIMARY_LABEL);
			// Inserting at 0 keeps the primary label ahead of any secondary labels added earlier.
			summary.insertComponentAt(primaryLabel, 0);
			this.primaryLabel = primaryLabel;
			changeState();
		}
		public void setPrimaryTextLabel(string text) {
			Label primaryLabelAux = Label.newWithText(text);
			// Text primary labels get the important label style on top of the primary label class.
			primaryLabelAux.addClass(Label.CLASS_LABEL_IMPORTANT);
			setPrimaryLabel(primaryLabelAux);
		}
		public Component addSecondaryLabel(Component secondaryLabel) {
			secondaryLabel.addClass(CLASS_EXPANSION_PANEL_SECONDARY_LABEL);
			// Secondary labels are appended, so they appear after the primary label in the order
			// they were added.
			summary.addComponent(secondaryLabel);
			secondaryLabels.push(secondaryLabel);
			changeState();
			return secondaryLabel;
		}
		public Component addSecondaryTextLabel(string text) {
			Label secondaryLabel = Label.newWithText(text);
			return addSecondaryLabel(secondaryLabel);
		}
		public void mouseClick(com.belrabex.util.ui.interaction.MouseEvent e) {
			// Clicks whose source is not the summary are ignored.
			if (e.getSource() == summary) {
				// A disabled panel ignores clicks on the summary.
				if (!isEnabled()) {
					return;
				}
				e.preventDefault();
				if (!isExpanded()) {
					expand();
				} else {
					collapse();
				}
				// The action fires after the toggle, so a handler calling isExpanded sees the new
				// state.
				if (expandCollapseAction != null) {
					performAction(expandCollapseAction);
				}
			}
		}
		public void mouseDoubleClick(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mousePress(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseRelease(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseEnter(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseExit(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
	}
}
