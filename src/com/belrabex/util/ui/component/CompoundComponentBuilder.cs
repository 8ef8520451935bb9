/*
 * Tries a list of child builders in the order they were added, and the first non-null result is
 * the built component. Every child is given the top-level builder of the whole tree through
 * setMainComponentBuilder.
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
	public class CompoundComponentBuilder : ComponentBuilder {
		private Array<ComponentBuilder> builders;
		private ComponentBuilder mainBuilder;
		public CompoundComponentBuilder() { unchecked {
			builders = new Array<ComponentBuilder>();
			mainBuilder = this;
		}}
		public void addComponentBuilder(ComponentBuilder builder) {
			builders.push(builder);
			builder.setMainComponentBuilder(mainBuilder);
		}
		/// <summary>
		/// When no child can build the component, the top-level compound throws, but a nested
		/// compound returns null so its parent can go on to the next builder.
		/// </summary>
		public object buildComponent(Component component) { unchecked {
			for (int i = 0; i < builders.Length; ++i) {
				object builtComponent = builders[i].buildComponent(component);
				if (builtComponent != null) {
					return builtComponent;
				}
			}
			if (mainBuilder == this) {
				throw new Error("Cannot build component " + component);
			}
			return null;
		}}
		/// <summary>
		/// Passes the new main builder down to the children already added, so the tree stays
		/// consistent whether builders are added before or after this compound is nested.
		/// </summary>
		public void setMainComponentBuilder(ComponentBuilder builder) {
			mainBuilder = builder;
			for (int i = 0; i < builders.Length; ++i) {
				builders[i].setMainComponentBuilder(mainBuilder);
			}
		}
	}
}
