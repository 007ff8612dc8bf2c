/*
 * Turns its own component off as soon as Start runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UILobbyZoneMenuSlideArea : MonoBehaviour
{
	void Start()
	{
		this.enabled = false;
	}
}
