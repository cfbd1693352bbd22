/*
 * Applies a sorting layer and order to the MeshRenderer on the same object when it wakes. It
 * re-applies them each frame if they drift, and again whenever the values are edited in the
 * inspector.
 */
using UnityEngine;

public class SortingRenderer : MonoBehaviour
{
    public string layerName;
    public int order;

    MeshRenderer rend;

    void Awake()
    {
        rend = GetComponent<MeshRenderer>();
        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }

    public void Update()
    {
        if (rend.sortingLayerName != layerName)
        {
            rend.sortingLayerName = layerName;
        }

        if (rend.sortingOrder != order)
        {
            rend.sortingOrder = order;
        }
    }

    public void OnValidate()
    {
        rend = GetComponent<MeshRenderer>();
        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }
}
