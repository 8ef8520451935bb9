using System.IO;

namespace com.belrabex.std
{
	/// <summary>
	/// Haxe FileOutput over a stream.
	/// </summary>
	public class FileOutput
	{
		private Stream stream;

		/// <summary>
		/// The stream is kept as given, and this class never opens or closes it.
		/// </summary>
		public FileOutput(Stream stream)
		{
			this.stream = stream;
		}
	}
}
