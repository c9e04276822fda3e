namespace System.SOLLAVEX.HTML
{
	/// <summary>
	/// Flags for mixed code document fragments
	/// </summary>
	public enum MixedCodeDocumentFragmentType
	{
		/// <summary>
		/// Code tag type
		/// </summary>
		Code,

		/// <summary>
		/// Text node type
		/// </summary>
		Text
	}
}
