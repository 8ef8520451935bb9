/*
 * Stacks checkboxes vertically and records in selectedValues which ones are checked, keyed by each
 * box's name. The group listens to every box it creates, and stateChanged routes each check or
 * uncheck into addSelectedValue or removeSelectedValue. Those two methods also show or hide the
 * box's optional panel and perform the change action, and they can be called directly to change a
 * selection from code.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class CheckGroup : FlowPanel, ChangeListener {
        public static readonly string CLASS_CHECK_GROUP = "checkGroup";
        public static readonly string CLASS_CHECK_GROUP_CHECKBOX_WITH_PANEL = "checkGroupCheckboxWithPanel";

        private Action changeAction;
        /// <summary>
        /// options, panels and selectedValues share the checkbox name as key; panels has entries
        /// only for boxes added with a panel.
        /// </summary>
        private com.belrabex.std.Hash<CheckBox> options;
        private com.belrabex.std.Hash<Panel> panels;
        private com.belrabex.std.Hash<com.belrabex.std.StdBoolean> selectedValues;

        public CheckGroup() : base(FlowPanel.DIRECTION_TOP_TO_BOTTOM) {
            addClass(CLASS_CHECK_GROUP);
            options = new com.belrabex.std.Hash<CheckBox>();
            panels = new com.belrabex.std.Hash<Panel>();
            selectedValues = new com.belrabex.std.Hash<com.belrabex.std.StdBoolean>();
        }

        public CheckBox addCheckbox(string name, string text) {
            CheckBox checkBox = CheckBox.newCheckBox(name, text, this);
            options.set(name, checkBox);
            // Each new box starts recorded as unchecked, so getSelectedValues lists every name,
            // not only the checked ones.
            selectedValues.set(name, com.belrabex.std.StdBoolean.FALSE);
            addComponent(checkBox);

            return checkBox;
        }

        public CheckBox addCheckboxWithPanel(string name, string text, Panel panel) {
            CheckBox checkBox = CheckBox.newCheckBox(name, text, this);
            checkBox.addClass(CLASS_CHECK_GROUP_CHECKBOX_WITH_PANEL);
            options.set(name, checkBox);
            selectedValues.set(name, com.belrabex.std.StdBoolean.FALSE);
            addComponent(checkBox);

            // The panel is added right after its checkbox, indented, and stays hidden until the
            // box is checked.
            panel.addClass(Panel.CLASS_PANEL_INDENTED);
            panel.setVisible(false);
            panels.set(name, panel);
            addComponent(panel);

            return checkBox;
        }

        public void stateChanged(ChangeEvent e) {
            CheckBox source = (CheckBox)e.getSource();

            if (source.isChecked()) {
                addSelectedValue(source.getName());
            } else {
                removeSelectedValue(source.getName());
            }
        }

        public com.belrabex.std.Hash<com.belrabex.std.StdBoolean> getSelectedValues() {
            return selectedValues;
        }

        public Action getChangeAction() {
            return changeAction;
        }

        public void addSelectedValue(string name) {
            selectedValues.set(name, com.belrabex.std.StdBoolean.TRUE);
            // setChecked does nothing when the box already has that state, so calling it here from
            // stateChanged does not start another round.
            options.get(name).setChecked(true);

            if (panels.get(name) != null) {
                panels.get(name).setVisible(true);
            }

            // The change action runs on every call, even when the name already had this value.
            if (changeAction != null) {
                performAction(changeAction);
            }
        }

        public void removeSelectedValue(string name) {
            selectedValues.set(name, com.belrabex.std.StdBoolean.FALSE);
            options.get(name).setChecked(false);

            if (panels.get(name) != null) {
                panels.get(name).setVisible(false);
            }

            if (changeAction != null) {
                performAction(changeAction);
            }
        }

        public string getTextByName(string name) {
            return options.get(name).getText();
        }

        public void setChangeAction(Action action) {
            changeAction = action;
        }

        public Component getComponent() {
            return this;
        }
    }
} } } } }
