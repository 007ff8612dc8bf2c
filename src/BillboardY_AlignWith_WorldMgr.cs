/*
 * Turns a transform to the world manager's Y angle, with pitch and roll set to zero, then adds
 * rotate_y degrees when it is positive. It does this only in the battleNet scene with a controller
 * and a world manager present; otherwise the transform is left as it was.
 */
using UnityEngine;

/// <summary>
/// ワールドマネージャーの向きを支持する
/// </summary>
public static class BillboardY_AlignWith_WorldMgr
{
    /// ----------------------------------------------------------------
    public static void UpdateProcess(UnityEngine.Transform tr, float rotate_y)
    {
        if (tr == null)
            return;

        if (SoulzMain.GetActiveScene() == SceneName.battleNet && BattlenetController.Instance != null)
        {
            var worldMgr = BattlenetController.Instance.GetWorldManager();
            if (worldMgr != null)
            {
                tr.eulerAngles = new Vector3(0, worldMgr.transform.eulerAngles.y, 0);
                if (rotate_y > 0f) {
                    tr.Rotate(0, rotate_y, 0);
                }
            }
        }
    }
}
