/*
 * Adds addRenderQueue to the renderer's material render queue once, at Start.
 */
using UnityEngine;

public class RenderQueueControl : MonoBehaviour 
{
    //beta 3207   trail 3200   prism 2450  circular 2500 water 3250
    public int addRenderQueue = 1;
	void Start()
    {
        this.GetComponent<Renderer>().material.renderQueue += addRenderQueue;
    }
}
