using System;
namespace System.SOLLAVEX.HTML
{
	/// <summary>
	/// Defines the attribute value quotation used.
	/// </summary>
	public enum AttributeValueQuote
	{
		/// <summary>
		/// Single quote character: '
		/// </summary>
		SingleQuote,
	
		/// <summary>
		/// Double quote character: "
		/// </summary>
		DoubleQuote
	}
}
