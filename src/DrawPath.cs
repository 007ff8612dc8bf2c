/*
 * Draws, as gizmos, a path through this object's children. Each child gets a red wire sphere of
 * radius 1, and iTween draws a cyan line through them in the order set by
 * Util.AscendingSorterWithIntegerName.
 */
using System;
using UnityEngine;

// iTween.DrawPathを ゲームシーン上で実行する場合は、編集用のこのクラスを通して実行すること。

/// <summary>
/// iTweenのパスを描画する
/// </summary>
public class DrawPath : MonoBehaviour
{
    /// <summary>
    /// The comparer is kept in a static field so a new delegate is not made on every gizmo draw.
    /// </summary>
    private static Comparison<Transform> cdt = null;
	void        OnDrawGizmos()
    {
        if (this.transform.childCount <= 0)
            return;

        var list = Util.GetComponentsInChildrenExcludeRoot(this.transform);
        
        //---------------------
        // 整頓
        if (cdt == null)
        {
            cdt = Util.AscendingSorterWithIntegerName;
        }
        list.Sort(cdt);


        //---------------------
        Gizmos.color = Color.red;
        // ポイント地点を赤くする
        foreach ( Transform child in list ) {
            Gizmos.DrawWireSphere(child.position, 1.0f);
        }

        //-----------------
        // DrawPath for ENGINE
        iTween.DrawPath(list.ToArray(),Color.cyan);
    }

}
