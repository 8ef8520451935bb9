/*
 * Integer key codes for special keys and the letters, compared by value; a key with no constant
 * here has no name in this class.
 */
namespace com.belrabex.util.ui.interaction
{
	/**
	 * This class contains keycodes for special keys on the keyboard. This keycodes
	 * are system independent.
	 */
	public class KeyCode {

		/// <summary>
		/// Special key codes do not form one range, from CANCEL at 3 up to DELETE at 127, so test
		/// them by name rather than by range.
		/// </summary>
		public static readonly int ENTER = 10;
		public static readonly int BACK_SPACE = 8;
		public static readonly int TAB = 9;
		public static readonly int CANCEL = 3;
		public static readonly int CLEAR = 12;
		public static readonly int SHIFT = 16;
		public static readonly int CONTROL = 17;
		public static readonly int ALT = 18;
		public static readonly int PAUSE = 19;
		public static readonly int CAPS_LOCK = 20;
		public static readonly int ESCAPE = 27;
		public static readonly int SPACE = 32;
		public static readonly int PAGE_UP = 33;
		public static readonly int PAGE_DOWN = 34;
		public static readonly int END = 35;
		public static readonly int HOME = 36;
		/// <summary>
		/// The arrow keys LEFT, UP, RIGHT and DOWN are consecutive, 37 to 40, so code - LEFT gives
		/// 0 to 3 in that order.
		/// </summary>
		public static readonly int LEFT = 37;
		public static readonly int UP = 38;
		public static readonly int RIGHT = 39;
		public static readonly int DOWN = 40;
		public static readonly int DELETE = 127;

		/// <summary>
		/// Letters A to Z are contiguous, 65 to 90, the ASCII uppercase codes; for example code - A
		/// is 2 for C (67 - 65).
		/// </summary>
		public static readonly int A = 65;
		public static readonly int B = 66;
		public static readonly int C = 67;
		public static readonly int D = 68;
		public static readonly int E = 69;
		public static readonly int F = 70;
		public static readonly int G = 71;
		public static readonly int H = 72;
		public static readonly int I = 73;
		public static readonly int J = 74;
		public static readonly int K = 75;
		public static readonly int L = 76;
		public static readonly int M = 77;
		public static readonly int N = 78;
		public static readonly int O = 79;
		public static readonly int P = 80;
		public static readonly int Q = 81;
		public static readonly int R = 82;
		public static readonly int S = 83;
		public static readonly int T = 84;
		public static readonly int U = 85;
		public static readonly int V = 86;
		public static readonly int W = 87;
		public static readonly int X = 88;
		public static readonly int Y = 89;
		public static readonly int Z = 90;

		/// <summary>
		/// Only these two keypad operators have constants, and their codes are not adjacent (106
		/// and 111).
		/// </summary>
		public static readonly int DIVIDE = 111;
		public static readonly int MULTIPLY = 106;
	}
}
