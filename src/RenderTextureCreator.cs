/*
 * Captures the screen area covered by a UI RectTransform into a Texture2D. CreateTexture starts a
 * coroutine that waits for the end of the frame, renders the camera into a temporary render
 * texture sized to the CanvasScaler's reference resolution, and reads the target's screen
 * rectangle from it. The coroutine then detaches and frees the render texture and passes the new
 * texture to the callback. SaveToPng writes a texture as a PNG file under Application.dataPath.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class RenderTextureCreator : SingletonDestroy<RenderTextureCreator>
{
	public void CreateTexture(Camera cam, Canvas canvas, RectTransform target, Action<Texture2D> on_complete)
	{
		StartCoroutine(_CreateTexture(cam, canvas, target, on_complete));
	}

	private IEnumerator _CreateTexture(Camera cam, Canvas canvas, RectTransform target, Action<Texture2D> on_complete)
	{
		float executeTime = Time.time;
		// Waiting for the end of the frame lets the frame finish rendering before any pixels are
		// read.
		yield return new WaitForEndOfFrame();
		int ratio = 1;
		CanvasScaler cs = canvas.GetComponent<CanvasScaler>();
		Vector2 screen_size = new Vector2(cs.referenceResolution.x, cs.referenceResolution.y);
		screen_size *= ratio;
		RenderTexture rt = CreateRenderTexture(cam, (int)screen_size.x, (int)screen_size.y);
		// ReadPixels reads from the active render texture, so it must be set before the read and
		// cleared afterwards.
		RenderTexture.active = rt;
		Rect rect = CalcRectFromRectTransform(cam, canvas, target);
		Texture2D texture = new Texture2D((int)((float)ratio * rect.width), (int)((float)ratio * rect.height), TextureFormat.ARGB32, false);
		texture.ReadPixels(rect, 0, 0);
		texture.Apply();
		RenderTexture.active = null;
		cam.targetTexture = null;
		if (rt != null)
		{
			rt.Release();
			Destroy(rt);
		}
		float endTime = Time.time - executeTime;
		if (on_complete != null)
		{
			on_complete(texture);
		}
	}

	public static void SaveToPng(Texture2D tex, string filename)
	{
		byte[] bytes = tex.EncodeToPNG();
		string path = Application.dataPath + "/" + filename + ".png";
		using (FileStream obj = File.OpenWrite(path))
		{
			obj.Write(bytes, 0, bytes.Length);
		}
	}

	public static RenderTexture CreateRenderTexture(Camera cam, int width, int height)
	{
		// Returns null and detaches the camera when Create fails. On success it renders once into
		// the new texture and leaves the camera targeting it until the caller resets
		// targetTexture.
		RenderTexture renderTexture = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);
		if (!renderTexture.Create())
		{
			cam.targetTexture = null;
			return null;
		}
		renderTexture.name = "Render_Texture";
		cam.targetTexture = renderTexture;
		cam.Render();
		return renderTexture;
	}

	public static Rect CalcRectFromRectTransform(Camera cam, Canvas canvas, RectTransform rt)
	{
		Vector3 position = rt.position;
		Vector2 vector = RectTransformUtility.WorldToScreenPoint(cam, new Vector3(position.x, position.y, position.z));
		Rect result = default(Rect);
		// WorldToScreenPoint gives the screen position of the transform, and subtracting half the
		// size gives the lower-left corner, which assumes a centred pivot; a 200x100 rect at
		// screen point (500,300) yields x 400 and y 250.
		result.x = vector.x - Mathf.Abs(rt.rect.width * 0.5f);
		result.y = vector.y - Mathf.Abs(rt.rect.height * 0.5f);
		Rect rect = rt.rect;
		result.width = rect.width;
		result.height = rt.rect.height;
		return result;
	}
}
