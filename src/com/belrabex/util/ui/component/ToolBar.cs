namespace com.belrabex.util.ui.component
{
	public class ToolBar : FlowPanel {
		public static readonly string CLASS_TOOL_BAR = "toolBar";
		public static readonly string CLASS_TOOL_BAR_FLAT = "toolBarFlat";
		public static readonly string CLASS_TOOL_BAR_COMPACT = "toolBarCompact";
		/// <summary>
		/// Non-negative indexes address sections. Negative ones address sectionsAtEnd, with -1 as
		/// its first entry and -2 as its second.
		/// </summary>
		private FlowPanel sections;
		private FlowPanel sectionsAtEnd;

		public ToolBar(int direction) : base(direction) {
			addClass(CLASS_TOOL_BAR).addClass(Panel.CLASS_PANEL_SOLID);
			sections = new FlowPanel(direction);
			sectionsAtEnd = new FlowPanel(direction);
			addComponent(sections);
			addComponent(sectionsAtEnd);
		}

		/* Public methods */

		/**
		 * Gets a FlowPanel of the section corresponding to the given index .
		 *
		 * @param index
		 *            the index of the section
		 * @return the FlowPanel of the corresponding section
		 */
		public FlowPanel getSection(int index) {
			FlowPanel container = sections;
			if (index < 0) {
				container = sectionsAtEnd;
				// For example, -1 maps to 0 and -3 maps to 2 in sectionsAtEnd.
				index = -index - 1;
			} else if (index >= sections.getComponents().Length) {
				// When sections at the end are created, components are added after
				// components in
				// sections section. Then, we need to know in which section is located
				// the component.
				container = sectionsAtEnd;
				// With 2 entries in sections, index 3 resolves to sectionsAtEnd entry 1.
				index -= sections.getComponents().Length;
			}
			// An index past both containers throws here.
			return (FlowPanel)container.getComponents()[index];
		}

		public int getNumberOfSections() {
			// Counts the sections in both containers.
			return sections.getComponents().Length + sectionsAtEnd.getComponents().Length;
		}

		/* Private methods */

		private FlowPanel createSectionImpl(FlowPanel sectionContainer) {
			// Add a FlowPanel.
			FlowPanel section = new FlowPanel(getDirection());
			sectionContainer.addComponent(section);
			return section;
		}

		/* Public methods */

		public FlowPanel createSection() {
			return createSectionImpl(sections);
		}

		public FlowPanel createSectionAtEnd() {
			return createSectionImpl(sectionsAtEnd);
		}

		public void addComponentInSection(Component component, int sectionIndex) {
			FlowPanel sectionContainer = sections;
			// getSection needs the original signed index to pick the same container.
			int unmodifiedSectionIndex = sectionIndex;
			if (sectionIndex < 0) {
				sectionIndex = -sectionIndex - 1;
				sectionContainer = sectionsAtEnd;
			}
			// Create the missing sections up to the requested index.
			while (sectionIndex >= sectionContainer.getComponents().Length) {
				createSectionImpl(sectionContainer);
			}
			FlowPanel section = getSection(unmodifiedSectionIndex);
			section.addComponent(component);
		}

	}
}
