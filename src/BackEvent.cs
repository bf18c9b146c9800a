/*
 * Event arguments carrying an optional CML payload, null when none is given.
 */
using UnityEngine;
using MBS;

public class BackEvent : System.EventArgs
{
	public CML details;

	public BackEvent(CML event_details = null)
	{
		details = event_details;
	}
}
