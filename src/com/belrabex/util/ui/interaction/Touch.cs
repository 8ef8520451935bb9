/*
 * One touch point holding x and y, fixed at construction with no setters.
 */
namespace com.belrabex.util.ui.interaction
{
	public class Touch {

		private int x;
		private int y;

		public Touch(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public int getX() {
			return x;
		}

		public int getY() {
			return y;
		}

	}
}
