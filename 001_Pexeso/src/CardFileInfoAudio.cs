/*
 * Wraps a CardFileInfo with an audio duration; the implicit conversion leaves Duration at zero and
 * maps null to null.
 */
namespace Pexeso
{
	public class CardFileInfoAudio
	{
		public double Duration { get; set; }
		public CardFileInfo FileInfo { get; set; }

		public static implicit operator CardFileInfoAudio(CardFileInfo cfi)
		{
			if (cfi != null)
				return new CardFileInfoAudio { FileInfo = cfi };
			else
				return null;
		}

		public override string ToString()
		{
			return FileInfo?.FileNameWithExt;
		}

	}
}
