/*
 * Abstract arrow drawn from a start point toward a movable end point; subclasses place it, redraw
 * it, hide it and report its end.
 */
using UnityEngine;

public abstract class ArrowBase : MonoBehaviour
{
    [SerializeField]
    protected Vector3 startPos = Vector3.zero;
    protected Vector3 endPos = Vector3.zero;

    public abstract void SetPosition(Vector3 _startPos, Vector3 _endPos);

    /// <summary>
    /// Passes the start as both ends, which gives a zero-length arrow.
    /// </summary>
    public void SetPosition(Vector3 _startPos)
    {
        SetPosition(_startPos, _startPos);
    }

    public abstract void StartArrow(Vector3 _startPos);
    public abstract void MoveTarget(Vector3 _endPos);
    public abstract void UpdateEndPos();
    public abstract void HideArrow();

    public abstract Vector3 GetEndPos();
}
