/*
 * A ScriptableObject asset that holds a list of sprites, which starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpAtlas : ScriptableObject
{
	public List<Sprite> Sprites = new List<Sprite>();
}
