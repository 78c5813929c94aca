/*
 * Holds one card's XML elements for text, label, info and speech, plus its background, text color
 * and text image.
 */
using System.Xml.Linq;

using Xamarin.Forms;

namespace Pexeso
{
	public class CardDataInfo
	{
		public XElement Text { get; set; }
		public XElement Label { get; set; }
		public XElement Info { get; set; }
		public XElement Speech { get; set; }

		public Color Background { get; set; }
		public Color TextColor { get; set; }
		public ImageSource TextImage { get; set; }
	}
}
