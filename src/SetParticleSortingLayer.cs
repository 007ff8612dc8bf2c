/*
 * Applies a sorting layer named after the enum value, plus a sorting order, to this object's
 * renderer on every enable. SetSortingOrder can also set them directly.
 */
using UnityEngine;

public class SetParticleSortingLayer : MonoBehaviour {

    public eSortingLayerType sortingLayerType;
    public int sortingOrder;

    Renderer cached_renderer;
    private void OnEnable()
    {
        SetSortingOrder(sortingOrder);
    }

    public void SetSortingOrder(int _sorting_order)
    {
        //파티클에 레이어를 조정합니다
        if ( cached_renderer == null )
        {
            cached_renderer = gameObject.GetComponent<Renderer>();
        }

        if ( cached_renderer != null )
        {
            // The enum member's name is used as the layer name, so it must match a sorting layer
            // defined in the project.
            cached_renderer.sortingLayerName = sortingLayerType.ToString();
            cached_renderer.sortingOrder = _sorting_order;
        }
    }
}
