/*
 * Wraps a CardFileInfo with an image source; converting from CardFileInfo leaves Image unset, maps
 * null to null, and ToString shows the file name.
 */
using Xamarin.Forms;

namespace Pexeso
{
	public class CardFileInfoImage
	{
		public ImageSource Image { get; set; }
		public CardFileInfo FileInfo { get; set; }

		public static implicit operator CardFileInfoImage(CardFileInfo cfi)
		{
			if (cfi != null)
				return new CardFileInfoImage { FileInfo = cfi };
			else
				return null;
		}

		public override string ToString()
		{
			return FileInfo?.FileNameWithExt;
		}
	}
}
