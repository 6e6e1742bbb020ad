/*
 * Moves the trail to the Default sorting layer at order -1, behind renderers on that layer at
 * order 0.
 */
using UnityEngine;

public class TrailRenderSorting : MonoBehaviour {
    // Use this for initialization
    void Start () {
        GetComponent<TrailRenderer>().sortingLayerName = "Default";
        GetComponent<TrailRenderer>().sortingOrder = -1;
    }

}
