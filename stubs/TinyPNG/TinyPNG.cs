// Stand-in for the TinyPNG texture component: the game only requires and fetches the component.
using UnityEngine;

public class TinyPNG : MonoBehaviour
{
}
