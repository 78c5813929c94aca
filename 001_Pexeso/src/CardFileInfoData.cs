/*
 * Wraps a CardFileInfo with card data; converting from CardFileInfo leaves Data unset, maps null
 * to null, and ToString shows the file name.
 */
using Xamarin.Forms;

namespace Pexeso
{
	public class CardFileInfoData
	{
		public CardDataInfo Data { get; set; }
		public CardFileInfo FileInfo { get; set; }

		public static implicit operator CardFileInfoData(CardFileInfo cfi)
		{
			if (cfi != null)
				return new CardFileInfoData { FileInfo = cfi };
			else
				return null;
		}

		public override string ToString()
		{
			return FileInfo?.FileNameWithExt;
		}

	}
}
