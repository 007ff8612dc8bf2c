/*
 * UI arrow: Create spawns it hidden from the effects bundle under the main UI root, on the UI
 * layer. SetPosition and StartArrow show it at a local position, and MoveTarget changes only the
 * end.
 */
using UnityEngine;

public class ArrowCard : ArrowBase
{
    public static ArrowCard Create(string asset_path)
    {
        GameObject arrow = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects, asset_path);
        arrow.transform.SetParent(UIManager.Instance.GetUIRootMain(), false);
        Util.ChangeLayersRecursively(arrow.transform, LayerType.UI);
        arrow.SetActive(false);
        return arrow.AddComponent<ArrowCard>();
    }

    public override void SetPosition(Vector3 _startPos, Vector3 _endPos)
    {
        gameObject.SetActive(true);
        transform.localPosition = _startPos;
        // Moves the arrow to the end of its parent's children so it draws over the other UI under
        // that root.
        transform.SetAsLastSibling();
        startPos = _startPos;
        endPos = _endPos;
        UpdateEndPos();
    }

    public override void StartArrow(Vector3 _startPos)
    {
        gameObject.SetActive(true);
        transform.localPosition = _startPos;
        transform.SetAsLastSibling();
        startPos = _startPos;
        // With the end equal to the start, the distance is 0, so the y and z scales stay 0 until
        // MoveTarget moves the end.
        MoveTarget(_startPos);
    }

    public override void MoveTarget(Vector3 _endPos)
    {
        endPos = _endPos;
        UpdateEndPos();
    }

    public override void UpdateEndPos()
    {
        var distance = Vector3.Distance(startPos, endPos);
        // Width grows with length: a distance of 200 gives y and z scales of 20, while x stays 30.
        var lineWidth = distance / 10f;
        transform.localScale = new Vector3(30, lineWidth, lineWidth);
        Util.SetDirectionXY(endPos - startPos, transform);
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
