//---------------------------------------------------------------------------------
public class AppearAnimation : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set to true once the appear clip has been started, so Update stops checking the viewport
    /// after the object first becomes visible.
    /// </summary>
    private bool playAnim;

    private string idleAniName;
    private string appearAniName;

    /// ----------------------------------------------------------------
    public void SetAniName(string idle, string appear)
    {
        idleAniName = idle;
        appearAniName = appear;
    }

    // Use this for initialization
    void Start()
    {
        // Sets an absolute scale of 0.7 on every axis, which replaces any scale given in the
        // editor.
        this.transform.localScale = UnityEngine.Vector3.one * 0.7f;       
    }

    void Update()
    {
        if (playAnim)
            return;

        if (this.GetComponent<UnityEngine.Animation>() == null)
            return;

        if (Util.IsInViewport(this.transform.position, 0f))
        {
            this.GetComponent<UnityEngine.Animation>().Play(appearAniName);
            // Queues the idle clip to run after the appear clip. Both clip names come from
            // SetAniName.
            this.GetComponent<UnityEngine.Animation>().PlayQueued(idleAniName);
            playAnim = true;
        }
    }
}
