using Xamarin.Forms;

namespace Pexeso
{
	/// <summary>
	/// A text card's XML file as edited in the set editor; SetUtils.LoadXmlCard reads it back
	/// (root attributes background and textColor, elements text, label, info and speech).
	/// </summary>
	[FromClassAtribute(XmlElementName = "card")]
	public class CardInfo : DataObjectBase
	{
		[FromPropertyAtribute(MultiLine = true)]
		public string Text { get; set; }

		/// <summary>
		/// Colours left unset are not saved: SetUtils.LoadXmlCard then uses black text and the
		/// background of the set's "_default" card, if any.
		/// </summary>
		[FromPropertyAtribute(SaveAsAtribut = true)]
		public Color TextColor { get; set; } = Color.Default;

		[FromPropertyAtribute(SaveAsAtribut = true)]
		public Color Background { get; set; } = Color.Default;

		[FromPropertyAtribute]
		public string Label { get; set; }

		[FromPropertyAtribute(MultiLine = true)]
		public string Info { get; set; }

		[FromPropertyAtribute]
		public string Speech { get; set; }
	}
}
