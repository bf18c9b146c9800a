using UnityEngine;

/// <summary>
/// Added to the tile prefab. Once the tile has scaled up,
/// moves the highlight under the target parent.
/// </summary>
public class TELROZOTileWhiteTileDispute : MonoBehaviour
{
    public Transform highlight;
    public Transform target_parent;

    public void OnTileScaled()
    {
        StartCoroutine(WaitItOut());
    }

    System.Collections.IEnumerator WaitItOut()
    {
        while (transform.localScale.x < 1.125f)
        {
            yield return 1;
        }

        highlight.SetParent(target_parent, true);
    }
}
