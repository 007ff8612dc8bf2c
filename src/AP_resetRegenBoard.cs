/*
 * Sets the regen team of tile x, z to 0; a tile that is not found is ignored.
 */
using UnityEngine;
using System.Collections;

public class AP_resetRegenBoard : ActionPacketBase
{
	public int x;
	public int z;
	
	public AP_resetRegenBoard() {}
	
	public override IEnumerator coExcute()
	{
		Tile_N tile = BoardManager.Instance.FindTile(x, z);
		if(tile != null)
		{
			tile.SetRegenTeam(0, true);
		}

		yield break;
	}
}
