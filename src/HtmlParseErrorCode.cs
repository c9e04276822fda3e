namespace System.SOLLAVEX.HTML
{
	/// <summary>
	/// Defines the Html parsing error codes.
	/// </summary>
	public enum HtmlParseErrorCode
	{
		/// <summary>
		/// The tag is not closed.
		/// </summary>
		TagNotClosed,
		
		/// <summary>
		/// The tag is not opened.
		/// </summary>
		TagNotOpened,
		
		/// <summary>
		/// The tag charset mismatches the documents encoding.
		/// </summary>
		CharsetMismatch,
		
		/// <summary>
		/// An end tag is not required.
		/// </summary>
		EndTagNotRequired,
		
		/// <summary>
		/// An end tag is invalid at this position.
		/// </summary>
		EndTagInvalidHere
	}
}
