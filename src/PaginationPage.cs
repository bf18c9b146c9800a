using UnityEngine;

// A page tab of the magic shop's pagination bar.
public class PaginationPage : MonoBehaviour
{
}
