/*
 * Holds notification objects for a set time. AddChild activates the container and the object, then
 * reparents the object without keeping its world position. After life_time it destroys the object
 * and hides the container if no children remain.
 */
using UnityEngine;

public class UIScrollNotify : MonoBehaviour
{
    public virtual void Awake()
    {
        this.enabled = false;
    }

    public void AddChild(GameObject go, float life_time)
    {
        if (go == null)
            return;

        gameObject.SetActive(true);
        go.SetActive(true);
        go.transform.SetParent(transform, false);

        this.WaitCoroutine(life_time, () => {
            if (go != null)
              Util.DestoryGameObject(go);
            if (transform.childCount <= 0)
                gameObject.SetActive(false);
        });
    }
}
