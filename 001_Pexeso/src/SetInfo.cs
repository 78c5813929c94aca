namespace Pexeso
{
	/// <summary>
	/// The set's "_info.xml" as edited in the set editor; SetUtils.LoadXmlInfo reads it back
	/// (elements name, desc, author, license, url and settings).
	/// </summary>
	[FromClassAtribute(XmlElementName = "info")]
	public class SetInfo : DataObjectBase
	{
		[FromPropertyAtribute]
		public string Name { get; set; }

		[FromPropertyAtribute(XmlName = "desc", MultiLine = true)]
		public string Description { get; set; }

		[FromPropertyAtribute]
		public string Author { get; set; }

		[FromPropertyAtribute]
		public string License { get; set; }

		[FromPropertyAtribute]
		public string Url { get; set; }

		/// <summary>
		/// Saved as the "settings" child element, with the values as its attributes.
		/// </summary>
		[FromPropertyAtribute]
		public SetSettings Settings { get; set; } = new SetSettings();
	}
}
