/*
 * Downloads an image on a coroutine and, on success, sets it as the material's main texture. A
 * null URL, an empty URL and "0" are skipped, and a failed request leaves the material as it was.
 */
using System.Collections;
using UnityEngine;

public class DownloadUtil : MonoBehaviour
{
    private IEnumerator _GetWebImage(Material mtl, string url)
    {
        if(url != null && url != string.Empty && url != "0")
        {
            WWW www = new WWW(url);
            yield return www;
            if(www == null || www.error != null)
            {

            }
            else
            {
                Texture2D tex = www.texture;
                if(tex != null)
                {
                    mtl.mainTexture = tex;
                }
            }
        }
    }

    public void GetWebImage(Material mtl, string url)
    {
        StartCoroutine(_GetWebImage(mtl, url));
    }
}
