// Stand-in for the cheat-resistant clock plug-in: the machine's UTC clock.
using System;

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime();

	public DateTime Now()
	{
		return DateTime.UtcNow;
	}
}
