using Xamarin.Forms;

namespace Pexeso
{
	/// <summary>
	/// One card's files; cards whose PairCode is the same form a pair.
	/// </summary>
	public class CardFiles
	{
		public string PairCode { get; set; } // kod pro sparovani karet	

		public CardFileInfoImage ImageFile { get; set; } // obrazek karty
		public CardFileInfoData DataFile { get; set; } // xml data karty
		public CardFileInfoAudio AudioFile { get; set; } // zvuk karty

		/// <summary>
		/// Any missing part shows as an empty slot between the semicolons.
		/// </summary>
		public override string ToString()
		{
			return $"{ImageFile}; {DataFile}; {AudioFile}";
		}
	}
}
