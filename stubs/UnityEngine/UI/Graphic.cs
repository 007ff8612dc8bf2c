// Stands in for the engine (Unity): UnityEngine.UI graphics — Graphic, MaskableGraphic, Image, Text, Mask. They keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static readonly List<Graphic> s_Active = new List<Graphic>();
		static Material s_DefaultGraphicMaterial;

		protected Color m_Color = Color.white;
		protected Material m_Material;
		bool m_RaycastTarget = true;
		CanvasRenderer m_CanvasRenderer;
		[System.NonSerialized] UnityAction m_OnDirtyLayoutCallback;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		static Material DefaultMaterial { get { return s_DefaultGraphicMaterial ?? (s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"))); } }
		public virtual Material material { get { return m_Material != null ? m_Material : DefaultMaterial; } set { m_Material = value; } }
		/// <summary>
		/// Gives null here; Unity's Graphic gives the white texture.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
				if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				return m_CanvasRenderer;
			}
		}

		protected override void OnEnable() { base.OnEnable(); if (!s_Active.Contains(this)) s_Active.Add(this); SetLayoutDirty(); }
		protected override void OnDisable() { s_Active.Remove(this); base.OnDisable(); }
		protected override void OnDestroy() { s_Active.Remove(this); base.OnDestroy(); }

		// Tells the dirty-layout listeners (on enable, and when a change alters the graphic's size).
		protected void SetLayoutDirty() { if (m_OnDirtyLayoutCallback != null) m_OnDirtyLayoutCallback(); }
		public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }

		/// <summary>
		/// Empty in this stub, so no mesh reaches the CanvasRenderer; Unity's Graphic fills one
		/// through OnPopulateMesh.
		/// </summary>
		protected virtual void UpdateGeometry() { }
		protected virtual void UpdateMaterial() { canvasRenderer.SetMaterial(material, mainTexture); }

		// The graphics under a screen point, the front-most (last drawn) first.
		internal static void RaycastGraphics(Vector2 screenPosition, List<RaycastResult> results)
		{
			List<Graphic> hits = new List<Graphic>();
			foreach (Canvas rc in FindObjectsOfType<Canvas>()) rc.ApplyRootLayout();
			foreach (Graphic g in s_Active)
			{
				if (g == null || !g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
				Canvas c = g.canvas;
				if (c == null || !c.isActiveAndEnabled) continue;
				if (!g.GroupsBlockRaycasts()) continue;
				Canvas root = c.Root;
				Camera cam = root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
				// Only the rectangle is tested; Unity also asks each ICanvasRaycastFilter above
				// the graphic, so a point outside a parent Mask hits here but not in Unity.
				if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPosition, cam)) hits.Add(g);
			}
			hits.Sort((a, b) => DrawOrder(b, a));
			// depth is the count of parent transforms here; Unity's GraphicRaycaster reports the
			// graphic's draw depth.
			foreach (Graphic g in hits)
				results.Add(new RaycastResult { gameObject = g.gameObject, depth = g.Depth(), sortingOrder = g.canvas.sortingOrder, screenPosition = screenPosition });
		}

		int Depth() { int d = 0; for (Transform t = transform.parent; t != null; t = t.parent) d++; return d; }

		// Every CanvasGroup above must let raycasts through, up to one that ignores its parents.
		bool GroupsBlockRaycasts()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.blocksRaycasts) return false;
					if (group.ignoreParentGroups) return true;
				}
			return true;
		}

		List<int> HierarchyPath()
		{
			List<int> path = new List<int>();
			for (Transform t = transform; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
			return path;
		}

		// Which is drawn later (in front): canvas sorting order first, then hierarchy order (a later sibling, or a child, draws over).
		static int DrawOrder(Graphic a, Graphic b)
		{
			int c = a.canvas.sortingOrder.CompareTo(b.canvas.sortingOrder);
			if (c != 0) return c;
			List<int> pa = a.HierarchyPath(), pb = b.HierarchyPath();
			for (int i = 0; i < pa.Count && i < pb.Count; i++)
				if (pa[i] != pb[i]) return pa[i].CompareTo(pb[i]);
			return pa.Count.CompareTo(pb.Count);
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : null; } }

		public void SetNativeSize()
		{
			if (m_Sprite == null || rectTransform == null) return;
			// Unity's SetNativeSize also divides by the image's pixelsPerUnit and sets anchorMax
			// to anchorMin first; here the anchors stay, so on stretched anchors the resulting
			// size differs.
			rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		protected string m_Text = string.Empty;
		Font m_Font;
		int m_FontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; SetLayoutDirty(); } }
		public Font font { get { return m_Font; } set { m_Font = value; SetLayoutDirty(); } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetLayoutDirty(); } }
		public bool supportRichText { get; set; } = true;

		// A plain estimate: half the font size per character, one font size per line (rich-text tags not counted).
		public virtual float preferredWidth
		{
			get
			{
				float max = 0f;
				foreach (string line in PlainText().Split('\n')) max = Mathf.Max(max, line.Length * m_FontSize * 0.5f);
				return max;
			}
		}
		public virtual float preferredHeight { get { return PlainText().Split('\n').Length * m_FontSize; } }

		string PlainText() { return supportRichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]+>", "") : m_Text; }
	}

	public class Mask : UIBehaviour
	{
		Graphic m_Graphic;
		public Graphic graphic { get { return m_Graphic ?? (m_Graphic = GetComponent<Graphic>()); } }
	}
}
