using System;
using com.belrabex.util.geometry;
using com.belrabex.util.graphics;
using com.belrabex.util.image;
using com.belrabex.util.type;
using com.belrabex.settings;
using com.belrabex.system;
using com.belrabex.util.math.position;
using com.belrabex.util.ui;
using com.belrabex.util.ui.interaction;
using com.belrabex.util.xml;
using com.belrabex.util.math;
using com.belrabex.util.apps;
using com.belrabex.util.debug;
using com.belrabex.util.log;
using com.belrabex.util.param;
using com.belrabex.util.plugin;
using com.belrabex.util.sys;
using com.belrabex.util.mathml.postprocessor.math;
using com.belrabex.util.mathml.postprocessor.media;
using com.belrabex.util.mathml.postprocessor.param;
using com.belrabex.util.mathml.postprocessor.serializer;
using com.belrabex.util.math.commands;
using com.belrabex.util.math.format.apply.converters;
using com.belrabex.util.math.format.apply;
using com.belrabex.util.math.format;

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
		public void setMainComponentBuilder(ComponentBuilder builder) {
			mainBuilder = builder;
			for (int i = 0; i < builders.Length; ++i) {
				builders[i].setMainComponentBuilder(mainBuilder);
			}
		}
	}
}
