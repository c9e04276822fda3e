#pragma warning disable 1591

namespace System.SOLLAVEX.HTML
{
	/// <summary>
	/// Represents the type of a Node.
	/// </summary>
	public enum HtmlNodeType
	{
		/// <summary>
		/// The root of the document.
		/// </summary>
		Document,

		/// <summary>
		/// Represents an Html element.
		/// </summary>
		Element,

		/// <summary>
		/// Represents an Html comment.
		/// </summary>
		Comment,

		/// <summary>
		/// Represents an Html text.
		/// </summary>
		Text
	}
}

#pragma warning restore 1591
