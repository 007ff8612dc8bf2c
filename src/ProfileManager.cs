/*
 * Singleton component that switches off its own Update calls right after Awake.
 */
using UnityEngine;



public class ProfileManager : SingletonDestroy<ProfileManager>
{
    protected override void Awake()
    {
        base.Awake();
        enabled = false;
    }
}
