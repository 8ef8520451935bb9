/*
 * Declares a builder that turns a Component into an object, and a string-valued field tied to a
 * Component.
 */
namespace com.belrabex.util.ui.component
{
	public interface ComponentBuilder
	{
		object buildComponent(Component component);
		void setMainComponentBuilder(ComponentBuilder builder);
	}

	public interface Field
	{
		string getValue();
		void setValue(string value);
		Component getComponent();
	}
}
