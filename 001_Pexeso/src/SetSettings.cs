/*
 * Display settings for a card set (background, border width and color, fill), read from a
 * "settings" XML element, with defaults when it is absent.
 */
using System.Xml.Linq;

using Xamarin.Forms;

namespace Pexeso
{
	[FromClassAtribute(XmlElementName = "settings")]
	public class SetSettings : DataObjectBase
	{
		/// <summary>
		/// A null element returns an instance that keeps the property defaults declared below.
		/// </summary>
		public static SetSettings FromXml(XElement xml)
		{
			var res = new SetSettings();
			if (xml != null)
				res.LoadFromXml(xml);
			return res;
		}

		[FromPropertyAtribute(SaveAsAtribut = true)]
		public Color Background { get; set; } = Settings.ColorPage;

		[FromPropertyAtribute(SaveAsAtribut = true)]
		public double Border { get; set; } = 1;

		[FromPropertyAtribute(SaveAsAtribut = true)]
		public Color BorderColor { get; set; } = Settings.ColorCard;

		[FromPropertyAtribute(SaveAsAtribut = true)]
		public Color Fill { get; set; } = Color.White;
	}
}
