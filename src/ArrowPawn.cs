/*
 * Scene arrow placed in world positions: Create spawns it hidden under the scene root.
 * UpdateEndPos passes both ends through Util.PulltoCamera with 5, sizes the arrow from the pulled
 * distance, and aims it in the XZ plane.
 */
using UnityEngine;

public class ArrowPawn : ArrowBase
{
    public static ArrowPawn Create(string asset_path)
    {
        GameObject arrow = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, asset_path);
        arrow.transform.SetParent(SoulzMain.Instance.GetSceneRoot(), false);
        arrow.SetActive(false);
        return arrow.AddComponent<ArrowPawn>();
    }

    public override void SetPosition(Vector3 _startPos, Vector3 _endPos)
    {
        gameObject.SetActive(true);
        transform.position = _startPos;
        startPos = _startPos;
        endPos = _endPos;
        UpdateEndPos();
    }

    /// <summary>
    /// Unlike SetPosition, this does not activate the object, so the arrow stays hidden unless it
    /// was already active.
    /// </summary>
    public override void StartArrow(Vector3 _startPos)
    {
        transform.position = _startPos;
        startPos = _startPos;
        MoveTarget(_startPos);
    }

    public override void MoveTarget(Vector3 _endPos)
    {
        endPos = _endPos;
        UpdateEndPos();
    }

    public override void UpdateEndPos()
    {
        Vector3 start_position = Util.PulltoCamera(startPos, 5f);
        Vector3 end_position = Util.PulltoCamera(endPos, 5f);

        transform.position = start_position;
        var distance = Vector3.Distance(start_position, end_position);
        // A pulled distance of 10 gives y and z scales of 1, equal to x.
        var lineWidth = distance / 10f;
        transform.localScale = new Vector3(1, lineWidth, lineWidth);
        // The direction uses the raw start and end points, while the length uses the pulled ones.
        Util.SetDirectionXZ(endPos - startPos, transform);
    }

    public override void HideArrow()
    {
        gameObject.SetActive(false);
    }

    public override Vector3 GetEndPos()
    {
        return endPos;
    }
}
