/*
 * Combinable bit flags; each value is a distinct power of two.
 */
using System;

namespace System.SOLLAVEX.HTML
{
	[Flags]
	public enum HtmlElementFlag
	{
		CData = 1,
		Empty = 2,
		Closed = 4,
		CanOverlap = 8
	}
}
