using com.belrabex.std;
using Area = com.belrabex.util.graphics.Area;

namespace com.belrabex.util.ui
{
	/**
	 * Class to represent an icon and to store all the information to load it, used
	 * by {@link Button}.
	 */
	public class ImageIcon : Icon {

		/// <summary>
		/// When base64Data is set, hasData and ToString treat the icon as loaded from data, even if
		/// filePath is also set.
		/// </summary>
		private string filePath;
		private Area cropBounds;
		private string base64Data;

		public ImageIcon() {
			filePath = null;
			cropBounds = null;
			base64Data = null;
		}

		/// <summary>
		/// Each factory sets one source and leaves the other null.
		/// </summary>
		public static ImageIcon newFromFile(string filePath) {
			ImageIcon image = new ImageIcon();
			image.setFilePath(filePath);
			return image;
		}

		public static ImageIcon newFromData(string base64Data) {
			ImageIcon image = new ImageIcon();
			image.setBase64Data(base64Data);
			return image;
		}

		/**
		 * Returns the the path to the icon file
		 */
		public string getFilePath() {
			return filePath;
		}

		/**
		 * Returns the bounds to crop the icon
		 */
		public Area getCropBounds() {
			return cropBounds;
		}

		/**
		 * Returns the byte data loaded in base64
		 */
		public Bytes getBytes() {
			// Icons built from a file path have no data, so this returns null.
			if (base64Data == null) {
				return null;
			}
			// Decoding happens on every call. The result is not cached.
			BaseCode baseCode = new BaseCode(Bytes.ofString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"));
			return baseCode.decodeBytes(Bytes.ofString(base64Data));
		}

		/**
		 * the byte data loaded in base64
		 */
		public string getBase64Data() {
			return base64Data;
		}

		/**
		 * Sets the the path to the icon file
		 * 
		 */
		public void setFilePath(string filePath) {
			this.filePath = filePath;
		}

		/**
		 * Sets the bounds to crop the icon
		 * 
		 */
		public void setCropBounds(Area cropBounds) {
			this.cropBounds = cropBounds;
		}

		/**
		 * Sets the byte data loaded in base64
		 * 
		 */
		public void setBase64Data(string base64Data) {
			this.base64Data = base64Data;
		}

		public bool hasData() {
			return base64Data != null;
		}

		public override string ToString() {
			if (hasData()) {
				return "ImageIcon loaded from data";
			}
			// With neither source set, filePath is null and the text ends right after "from ".
			return "ImageIcon loaded from " + filePath;
		}
	}
}
