/*
 * Immutable holder pairing a font name with its size and style code, each set once by the
 * constructor and read through getters.
 */
namespace com.belrabex.util.graphics
{
	
	public class FontData
	{
		
		private  string name;
		private  int size;
		private  int style;
		
		public FontData(string name, int size, int style)
		{
			this.name = name;
			this.size = size;
			this.style = style;
		}
		
		public string getName()
		{
			return name;
		}
		
		public int getSize()
		{
			return size;
		}
		
		public int getStyle()
		{
			return style;
		}
	}
}
