/*
 * Lets the user choose a color from a menu item whose context panel has three tabs: palette
 * buttons, hex and RGB fields beside a preview, and recently used colors. Color buttons send
 * pickColor actions and the fields send changeInput actions to actionPerformed, and both paths end
 * in pickColorImpl. That method stores the color, calls updateComponents to repaint the picker,
 * move the check mark, refill the fields and rebuild the recent tab, and then performs the change
 * action. When the context panel is hidden, the current color is pushed into recentColors, which
 * is static and so shared by all pickers.
 */
using com.belrabex.util.graphics;
using com.belrabex.util.type;
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class ColorPicker : MenuItem, Field, ActionListener {
        public static readonly string CLASS_COLOR_PICKER = "colorPicker";
        public static readonly string CLASS_COLOR_PICKER_DIALOG = "colorPickerDialog";
        public static readonly string CLASS_COLOR_DISPLAY = "colorDisplay";

        /// <summary>
        /// Text placed on the button of the selected color; it is removed again with setText(null).
        /// </summary>
        private static string CHECK_MARK = com.belrabex.std.Std.fromCharCode(10003);
        private static int COLOR_BUTTON_SIZE = 25;
        /// <summary>
        /// One row of 19 colors shown under the main grid; each value is passed to Color.fromInt.
        /// </summary>
        private static int[] RECOMMENDED_PALETTE = new int[] { 12208200, 13254252, 9256092, 5783702, 4279439, 3503543, 2195891, 1671823, 1206367, 4555080, 6983752, 10330176, 14463564, 14260263, 13729317, 13064761, 7493968, 4872544, 6381921 };
        /// <summary>
        /// 19 rows of 10 colors; createPalette turns each row into a vertical column, and the
        /// table's size also yields the 209 passed when recording recent colors.
        /// </summary>
        private static int[][] PALETTE = new int[][] { new int[] { 16772078, 16764370, 15702682, 15037299, 15684432, 16007990, 15022389, 13840175, 12986408, 12000284 }, new int[] { 16573676, 16301008, 16027569, 15753874, 15483002, 15277667, 14162784, 12720219, 11342935, 8916559 }, new int[] { 15984117, 14794471, 13538264, 12216520, 11225020, 10233776, 9315498, 8069026, 6953882, 4854924 }, new int[] { 15591414, 13747433, 11771355, 9795021, 8280002, 6765239, 6174129, 5320104, 4532128, 3218322 }, new int[] { 15264502, 12962537, 10463450, 7964363, 6056896, 4149685, 3754411, 3162015, 2635155, 1713022 }, new int[] { 14938877, 12312315, 9489145, 6600182, 4367861, 2201331, 2001125, 1668818, 1402304, 870305 }, new int[] { 14808574, 11789820, 8508666, 5227511, 2733814, 240116, 236517, 166097, 161725, 87963 }, new int[] { 14743546, 11725810, 8445674, 5099745, 2541274, 48340, 44225, 38823, 33679, 24676 }, new int[] { 14742257, 11722715, 8440772, 5093036, 2533018, 38536, 35195, 31083, 26972, 19776 }, new int[] { 15267305, 13166281, 10868391, 8505220, 6732650, 5025616, 4431943, 3706428, 3046706, 1793568 }, new int[] { 15857897, 14478792, 12968357, 11457921, 10275941, 9159498, 8172354, 6856504, 5606191, 3369246 }, new int[] { 16382951, 15791299, 15134364, 14477173, 13951319, 13491257, 12634675, 11514923, 10394916, 8550167 }, new int[] { 16776679, 16775620, 16774557, 16773494, 16772696, 16771899, 16635957, 16498733, 16361509, 16088855 }, new int[] { 16775393, 16772275, 16769154, 16766287, 16763432, 16761095, 16757504, 16752640, 16748288, 16740096 }, new int[] { 16774112, 16769202, 16764032, 16758605, 16754470, 16750592, 16485376, 16088064, 15690752, 15094016 }, new int[] { 16509415, 16764092, 16755601, 16747109, 16740419, 16733986, 16011550, 15092249, 14172949, 12531212 }, new int[] { 15723497, 14142664, 12364452, 10586239, 9268835, 7951688, 7162945, 6111287, 5125166, 4073251 }, new int[] { 15527921, 13621468, 11583173, 9479342, 7901340, 6323595, 5533306, 4545124, 3622735, 2503224 }, new int[] { 16777215, 14869218, 13027014, 11184810, 9276813, 7434609, 5592405, 3684408, 1842204, 0 } };
        /// <summary>
        /// Static, so the recent list is shared by every ColorPicker; keys are color values written
        /// as decimal strings.
        /// </summary>
        private static SortedHash<int> recentColors = new SortedHash<int>();

        private Action changeAction;
        private Color color;
        /// <summary>
        /// Palette buttons keyed by the decimal string of their color value, so updateComponents
        /// can find the button for the current color through color.toInt(). Recent-tab buttons are
        /// not stored here.
        /// </summary>
        private com.belrabex.std.Hash<Button> buttons;
        private Button lastSelectedButton;
        private FlowPanel paletteTab;
        private Form colorForm;
        private FlowPanel colorDisplay;
        /// <summary>
        /// Set while a changeInput action is being handled; any changeInput arriving meanwhile
        /// returns at once, so changes made during handling do not recurse.
        /// </summary>
        private bool changingColors;
        private FlowPanel recentTab;

        public ColorPicker() {
            setContextMenuOpenedAtBottom(true);
            // The two animation flags combine into 3, both directions at once.
            setOpenAnimationMode(ANIMATION_MODE_HORIZONTAL | ANIMATION_MODE_VERTICAL);

            buttons = new com.belrabex.std.Hash<Button>();
            lastSelectedButton = null;
            changingColors = false;

            addClass(CLASS_COLOR_PICKER).addClass(Button.CLASS_BUTTON_OUTLINED);

            changeAction = null;
            // Starts as black, so a later pick of black is dropped by the equality check in
            // pickColorImpl.
            color = Color.fromText("black");

            FlowPanel contextPanel = getContextPanel();
            contextPanel.addClass(Panel.CLASS_PANEL_SOLID).addClass(CLASS_COLOR_PICKER_DIALOG);

            TabbedPanel tab = new TabbedPanel();
            contextPanel.addComponent(tab);

            paletteTab = new FlowPanel(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
            tab.createTabWithPanel("Palette", null, null, paletteTab);

            Panel paletteContent = createPalette(PALETTE);
            paletteContent.getStyle().setBorderSize(0, 0, 1, 0);
            paletteTab.addComponent(paletteContent);
            paletteTab.addComponent(createTone(RECOMMENDED_PALETTE, FlowPanel.DIRECTION_LEFT_TO_RIGHT));

            FlowPanel advancedTab = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
            advancedTab.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_CENTER);
            tab.createTabWithPanel("Advanced", null, null, advancedTab);

            colorDisplay = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
            colorDisplay.addClass(CLASS_COLOR_DISPLAY).addClass(Panel.CLASS_PANEL_SOLID);
            colorDisplay.getStyle().setWidth(150).setHeight(150);
            Panel displayPanel = FlowPanel.newWithChild(FlowPanel.DIRECTION_LEFT_TO_RIGHT, colorDisplay);
            displayPanel.getStyle().setBorderSize(50, 50, 50, 50);
            advancedTab.addComponent(displayPanel);

            colorForm = new Form();
            colorForm.addField("hex", "HEX", null, createTextField("hex"));
            colorForm.addField("red", "Red", null, createTextField("red"));
            colorForm.addField("green", "Green", null, createTextField("green"));
            colorForm.addField("blue", "Blue", null, createTextField("blue"));
            advancedTab.addComponent(colorForm);

            recentTab = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT_WITH_WRAP);
            tab.createTabWithPanel("Recent", null, null, recentTab);

            // First fill of the preview, fields and check mark for the black start color.
            updateComponents(null);
        }

        public static ColorPicker newWithTooltip(string tooltip) {
            ColorPicker colorPicker = new ColorPicker();
            colorPicker.setTooltip(tooltip);

            return colorPicker;
        }

        private Panel createPalette(int[][] palette) {
            FlowPanel panel = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);

            for (int i = 0; i < palette.Length; i++) {
                panel.addComponent(createTone(palette[i], FlowPanel.DIRECTION_TOP_TO_BOTTOM));
            }

            return panel;
        }

        private Panel createTone(int[] tone, int direction) {
            int i = 0;
            FlowPanel panel = new FlowPanel(direction);

            while (i < tone.Length) {
                Button button = createColorButton(tone[i]);
                panel.addComponent(button);
                // A later button with the same color value takes over the key, so only that button
                // can receive the check mark.
                buttons.set("" + tone[i], button);
                i++;
            }

            return panel;
        }

        private Button createColorButton(int color) {
            Button button = new Button();
            // The color travels as a decimal string in the action command and is parsed back in
            // actionPerformed.
            button.setActivationAction(new Action("pickColor", "" + color));
            button.addActionListener(this);

            Color c = Color.fromInt(color);
            button.setTooltip(c.toCSSHex());
            // The foreground is the black-or-white opposite of the swatch, so the check mark text
            // contrasts with its background.
            button.getStyle().setBackgroundColor(c).setForegroundColor(c.getBlackOrWhiteOpposite());
            button.getStyle().setWidth(COLOR_BUTTON_SIZE).setHeight(COLOR_BUTTON_SIZE);

            return button;
        }

        private TextField createTextField(string key) {
            TextField textField = new TextField();
            // The field key becomes the action command, telling actionPerformed which field
            // changed.
            textField.setChangeAction(new Action("changeInput", key));
            textField.addActionListener(this);

            return textField;
        }

        /// <summary>
        /// discardedKey names the field being edited; its value is left out of the refill so the
        /// text being typed is not overwritten.
        /// </summary>
        private void updateComponents(string discardedKey) {
            getStyle().setBackgroundColor(color);

            // Clears the mark on the previously marked button before looking up the new one; a
            // color not in the palettes leaves no palette button marked.
            if (lastSelectedButton != null) {
                lastSelectedButton.setText(null);
            }

            lastSelectedButton = buttons.get("" + color.toInt());

            if (lastSelectedButton != null) {
                lastSelectedButton.setText(CHECK_MARK);
            }

            colorDisplay.getStyle().setBackgroundColor(color);

            com.belrabex.std.Hash<string> values = new com.belrabex.std.Hash<string>();
            values.set("hex", color.toCSSHex());
            int[] rgb = color.getRGB();
            values.set("red", "" + rgb[0]);
            values.set("green", "" + rgb[1]);
            values.set("blue", "" + rgb[2]);

            if (discardedKey != null) {
                values.remove(discardedKey);
            }

            colorForm.setValues(values);

            // The recent tab is rebuilt from scratch on each call. Each key is inserted at index
            // 0, which reverses the sorted order: keys a, b, c are shown as c, b, a.
            recentTab.removeAllComponents();
            com.belrabex.std.Iterator<string> recentColorsIt = recentColors.getSortedKeys().iterator();

            while (recentColorsIt.hasNext()) {
                int colorValue = com.belrabex.std.Std.parseInt(recentColorsIt.next());
                Button button = createColorButton(colorValue);

                // Recent buttons are not in buttons, so the one matching the current color is
                // marked here directly.
                if (color.toInt() == colorValue) {
                    button.setText(CHECK_MARK);
                }

                recentTab.insertComponentAt(button, 0);
            }
        }

        public override void mouseClick(MouseEvent e) {
            // Refreshes before the base class opens the context panel, so the recent tab includes
            // colors recorded since the last refresh.
            updateComponents(null);
            base.mouseClick(e);
        }

        public Action getChangeAction() {
            return changeAction;
        }

        public Color getColor() {
            return color;
        }

        public void setChangeAction(Action action) {
            changeAction = action;
        }

        public void pickColor(Color color) {
            pickColorImpl(color, null);
        }

        private void pickColorImpl(Color color, string discardedValue) {
            // An unchanged color returns early: no refresh, no changeState and no change action,
            // so setValue with the current color is silent.
            if (color.isEqualTo(this.color)) {
                return;
            }

            this.color = color;
            updateComponents(discardedValue);
            changeState();

            if (changeAction != null) {
                performAction(changeAction);
            }
        }

        public string getValue() {
            return color.toCSSHex();
        }

        public void setValue(string value) {
            pickColor(Color.fromText(value));
        }

        public Component getComponent() {
            return this;
        }

        public void actionPerformed(ActionEvent e) {
            Action action = e.getAction();
            string actionId = action.getId();

            if ("pickColor".Equals(actionId)) {
                pickColor(Color.fromInt(com.belrabex.std.Std.parseInt(action.getCommand())));
                // Picking from any color button also hides the context panel, which records the
                // color through visibilityChanged.
                getContextPanel().setVisible(false);
            } else { // changeInput
                if (changingColors) {
                    return;
                }
                changingColors = true;
                TextField input = (TextField)e.getSource();
                string key = action.getCommand();
                string value = input.getValue();

                if ("hex".Equals(key)) {
                    // An invalid hex string is ignored: the color and the other fields stay as
                    // they were, and the field keeps its text.
                    if (Color.isValidTextColor(value)) {
                        pickColorImpl(Color.fromText(value), "hex");
                    }
                } else {
                    int intValue = com.belrabex.std.Std.parseInt(value) + 1;
                    intValue--;

                    // Clamps to one channel byte: 300 becomes 255 and -5 becomes 0, and the field
                    // is then rewritten with the clamped number.
                    if (intValue < 0) {
                        intValue = 0;
                    } else if (intValue > 0xff) {
                        intValue = 0xff;
                    }

                    input.setValue("" + intValue);
                    // Only the edited channel is replaced; with the current color at 10, 20, 30
                    // and 99 typed into green, the new color is 10, 99, 30.
                    int[] rgb = color.getRGB();

                    if ("red".Equals(key)) {
                        rgb[0] = intValue;
                    } else if ("green".Equals(key)) {
                        rgb[1] = intValue;
                    } else if ("blue".Equals(key)) {
                        rgb[2] = intValue;
                    }
                    // Passing key keeps updateComponents from overwriting the field being edited.
                    pickColorImpl(Color.fromRGB(rgb), key);
                }
                changingColors = false;
            }
        }

        public override void visibilityChanged(ComponentEvent e) {
            // The base call toggles the pressed class and refocuses the item; on hiding, the
            // current color is then recorded. The third argument works out to 19 × (10 + 1) = 209.
            base.visibilityChanged(e);

            if (!e.getSource().isVisible()) {
                recentColors.push("" + color.toInt(), 1, PALETTE.Length * (PALETTE[0].Length + 1));
            }
        }
    }
} } } } }
