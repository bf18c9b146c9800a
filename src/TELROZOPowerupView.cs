using UnityEngine;
using UnityEngine.UI;

// One active power-up over a character: its icon and the turns it has left.
public class TELROZOPowerupView : MonoBehaviour
{
	public Image icon;
	public Text counter;

	public void SetCounterText(int turns_left)
	{
		counter.text = turns_left.ToString();
	}
}
