/*
 * Holds a mutable rectangle as an integer origin and size, with a getter and setter for each of
 * the four values.
 */
using System.Web;
using com.belrabex.system;
using com.belrabex.util;
using com.belrabex.util.type;
using com.belrabex.util.xml;
namespace com.belrabex.util.graphics{
	public class Area{
		private int x;
		private int y;
		private int width;
		private int height;

        /// <summary>
        /// Stores the four values as given, with no checks, so negative or zero width and height
        /// are kept unchanged.
        /// </summary>
        public Area(int x, int y, int width, int height)
        {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	
		public int getX(){
			return x;
		}
	
		public int getY(){
			return y;
		}
	
		public int getWidth(){
			return width;
		}
	
		public int getHeight(){
			return height;
		}
	
		public void setX(int x){
			this.x = x;
		}
	
		public void setY(int y){
			this.y = y;
		}
	
		public void setWidth(int width){
			this.width = width;
		}
	
		public void setHeight(int height){
			this.height = height;
		}

    }
}
