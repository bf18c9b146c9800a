using System;
/// <summary>
/// Class that defines an invalid tile exception
/// </summary>
public class InvalidTileException : ApplicationException
{
	/// <summary>
	/// Initializes a new instance of the InvalidTileException class.
	/// </summary>
	public InvalidTileException()
	{
	}

	/// <summary>
	/// Initializes a new instance of the InvalidTile class with a specific message.
	/// </summary>
	/// <param name="s">A specific message</param>
	public InvalidTileException(string s) : base(s)
	{
	}

	/// <summary>
	/// Initializes a new instance of the InvalidTile class with a specific message and inner exception.
	/// </summary>
	/// <param name="s">A specific message</param>
	/// <param name="ex">An exception associated with this excepton</param>
	public InvalidTileException(string s, Exception ex) : base(s, ex)
	{
	}
}
