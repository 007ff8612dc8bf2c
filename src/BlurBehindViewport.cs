/*
 * Sets BlurBehind's viewport before each render of this camera and resets it afterward, in edit
 * mode too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[AddComponentMenu("Image Effects/Blur Behind Viewport")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class BlurBehindViewport : MonoBehaviour
{
    void OnPreRender()
    {
        BlurBehind.SetViewport();
    }

    void OnPostRender()
    {
        BlurBehind.ResetViewport();
    }
}
