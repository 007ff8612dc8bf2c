// Stands in for EnhancedScroller (echo17, namespace EnhancedUI.EnhancedScroller): a vertical list on a ScrollRect that
// asks its Delegate for the number of cells, their heights and their views, and keeps under its content ("Container")
// only the cell views that the scroll position shows; the others wait, reusable by cellIdentifier, under an
// inactive "Recycled Cells" object. Cell views are placed top to bottom after padding.top, spacing apart.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	[RequireComponent(typeof(ScrollRect))]
	public class EnhancedScroller : MonoBehaviour
	{
		public enum CellViewPositionEnum
		{
			Before,
		}

		public enum TweenType
		{
			easeInCubic,
		}

		/// <summary>Space between cell views.</summary>
		public float spacing;

		/// <summary>Space before the first cell view (top) and after the last one (bottom).</summary>
		public RectOffset padding = new RectOffset();

		IEnhancedScrollerDelegate m_delegate;
		ScrollRect m_scrollRect;
		RectTransform m_scrollRectTransform;
		RectTransform m_container;
		RectTransform m_recycledContainer;
		readonly List<float> m_cellSizes = new List<float>();
		// Top of each cell view within the content, from its top edge.
		readonly List<float> m_cellStarts = new List<float>();
		readonly List<EnhancedScrollerCellView> m_activeCellViews = new List<EnhancedScrollerCellView>();
		readonly List<EnhancedScrollerCellView> m_recycledCellViews = new List<EnhancedScrollerCellView>();
		float m_contentSize;
		float m_scrollPosition;
		int m_activeStartIndex;
		int m_activeEndIndex = -1;
		bool m_settingScrollRect;
		Coroutine m_tween;

		public IEnhancedScrollerDelegate Delegate
		{
			get { return m_delegate; }
			set { m_delegate = value; }
		}

		/// <summary>Height of the visible area.</summary>
		public float ScrollRectSize
		{
			get
			{
				Init();
				return m_scrollRectTransform.rect.height;
			}
		}

		float ScrollSize
		{
			get { return Mathf.Max(0f, m_contentSize - ScrollRectSize); }
		}

		int NumberOfCells
		{
			get { return m_cellSizes.Count; }
		}

		/// <summary>Distance from the top of the content to the top of the visible area.</summary>
		public float ScrollPosition
		{
			get { return m_scrollPosition; }
			set
			{
				Init();
				value = Mathf.Clamp(value, 0f, ScrollSize);
				if (m_scrollPosition == value)
					return;
				m_scrollPosition = value;
				ApplyScrollPosition();
				RefreshActive();
			}
		}

		/// <summary>Data index of the first cell view shown.</summary>
		public int StartDataIndex
		{
			get { return m_activeStartIndex; }
		}

		/// <summary>Data index of the last cell view shown.</summary>
		public int EndDataIndex
		{
			get { return m_activeEndIndex; }
		}

		void Awake()
		{
			Init();
		}

		void Init()
		{
			if (m_container != null)
				return;

			m_scrollRect = GetComponent<ScrollRect>();
			if (m_scrollRect == null)
				m_scrollRect = gameObject.AddComponent<ScrollRect>();
			m_scrollRectTransform = m_scrollRect.transform as RectTransform;

			// The content is replaced by the scroller's own container, stretched across the top.
			if (m_scrollRect.content != null)
				DestroyImmediate(m_scrollRect.content.gameObject);
			GameObject go = new GameObject("Container", typeof(RectTransform));
			m_container = go.GetComponent<RectTransform>();
			m_container.SetParent(m_scrollRectTransform, false);
			m_container.anchorMin = new Vector2(0f, 1f);
			m_container.anchorMax = Vector2.one;
			m_container.pivot = new Vector2(0.5f, 1f);
			m_container.sizeDelta = Vector2.zero;
			m_container.anchoredPosition = Vector2.zero;
			m_scrollRect.content = m_container;
			m_scrollRect.horizontal = false;
			m_scrollRect.vertical = true;
			m_scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

			go = new GameObject("Recycled Cells", typeof(RectTransform));
			m_recycledContainer = go.GetComponent<RectTransform>();
			m_recycledContainer.SetParent(m_scrollRectTransform, false);
			go.SetActive(false);
		}

		/// <summary>
		/// Asks the delegate again for the cells and shows them from scrollPositionFactor (0 top, 1 bottom) of the
		/// scroll range.
		/// </summary>
		public void ReloadData(float scrollPositionFactor = 0f)
		{
			Init();
			RecycleAllCells();
			Resize();
			m_scrollPosition = Mathf.Clamp(scrollPositionFactor * ScrollSize, 0f, ScrollSize);
			ApplyScrollPosition();
			RefreshActive();
		}

		/// <summary>Calls RefreshCellView on every cell view shown.</summary>
		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView cellView in m_activeCellViews.ToArray())
				cellView.RefreshCellView();
		}

		/// <summary>
		/// A view for the delegate to fill: a recycled one made from the same prefab (same cellIdentifier) or a new
		/// copy of cellPrefab.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			Init();
			EnhancedScrollerCellView cellView = null;
			for (int i = 0; i < m_recycledCellViews.Count; i++)
			{
				if (m_recycledCellViews[i] != null && m_recycledCellViews[i].cellIdentifier == cellPrefab.cellIdentifier)
				{
					cellView = m_recycledCellViews[i];
					m_recycledCellViews.RemoveAt(i);
					break;
				}
			}
			if (cellView == null)
			{
				GameObject go = Instantiate(cellPrefab.gameObject);
				cellView = go.GetComponent<EnhancedScrollerCellView>();
				cellView.cellIdentifier = cellPrefab.cellIdentifier;
				cellView.transform.SetParent(m_container, false);
				cellView.transform.localPosition = Vector3.zero;
				cellView.transform.localRotation = Quaternion.identity;
			}
			return cellView;
		}

		/// <summary>The scroll position that puts the top of the cell view of dataIndex at the top of the view.</summary>
		public float GetScrollPositionForDataIndex(int dataIndex, CellViewPositionEnum insertPosition)
		{
			Init();
			if (NumberOfCells == 0 || dataIndex <= 0)
				return 0f;
			if (dataIndex >= NumberOfCells)
				dataIndex = NumberOfCells - 1;
			return m_cellStarts[dataIndex];
		}

		/// <summary>
		/// Scrolls so that the cell view of dataIndex is at scrollerOffset (0 top, 1 bottom) of the view, moved by
		/// cellOffset of the cell's height, over tweenTime seconds.
		/// </summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime)
		{
			Init();
			if (NumberOfCells == 0)
				return;
			dataIndex = Mathf.Clamp(dataIndex, 0, NumberOfCells - 1);
			float cellSize = m_cellSizes[dataIndex] + (useSpacing ? spacing : 0f);
			float target = GetScrollPositionForDataIndex(dataIndex, CellViewPositionEnum.Before)
				- scrollerOffset * ScrollRectSize + cellOffset * cellSize;
			if (useSpacing)
				target -= spacing;
			target = Mathf.Clamp(target, 0f, ScrollSize);

			if (m_tween != null)
			{
				StopCoroutine(m_tween);
				m_tween = null;
			}
			if (tweenTime <= 0f || !gameObject.activeInHierarchy)
				ScrollPosition = target;
			else
				m_tween = StartCoroutine(TweenPosition(tweenType, tweenTime, m_scrollPosition, target));
		}

		IEnumerator TweenPosition(TweenType tweenType, float time, float start, float end)
		{
			float elapsed = 0f;
			while (elapsed < time)
			{
				elapsed += Time.deltaTime;
				float t = Mathf.Clamp01(elapsed / time);
				// easeInCubic
				ScrollPosition = start + (end - start) * t * t * t;
				yield return null;
			}
			ScrollPosition = end;
			m_tween = null;
		}

		// Sizes and places of every cell, and the content's height.
		void Resize()
		{
			m_cellSizes.Clear();
			m_cellStarts.Clear();
			int count = m_delegate != null ? m_delegate.GetNumberOfCells(this) : 0;
			float offset = padding.top;
			for (int i = 0; i < count; i++)
			{
				float size = m_delegate.GetCellViewSize(this, i);
				m_cellSizes.Add(size);
				m_cellStarts.Add(offset);
				offset += size + (i < count - 1 ? spacing : 0f);
			}
			m_contentSize = offset + padding.bottom;
			m_container.sizeDelta = new Vector2(0f, m_contentSize);
		}

		void ApplyScrollPosition()
		{
			m_container.anchoredPosition = new Vector2(0f, m_scrollPosition);
			float scrollSize = ScrollSize;
			m_settingScrollRect = true;
			m_scrollRect.verticalNormalizedPosition = scrollSize > 0f ? 1f - m_scrollPosition / scrollSize : 1f;
			m_settingScrollRect = false;
		}

		// The user scrolled the ScrollRect.
		void OnScrollRectValueChanged(Vector2 normalizedPosition)
		{
			if (m_settingScrollRect)
				return;
			m_scrollPosition = Mathf.Clamp((1f - normalizedPosition.y) * ScrollSize, 0f, ScrollSize);
			m_container.anchoredPosition = new Vector2(0f, m_scrollPosition);
			RefreshActive();
		}

		// Index of the cell view at a position in the content.
		int CellIndexAtPosition(float position)
		{
			int index = 0;
			for (int i = 0; i < m_cellStarts.Count; i++)
			{
				if (m_cellStarts[i] <= position)
					index = i;
				else
					break;
			}
			return index;
		}

		// Shows the cell views that the visible area covers and recycles the others.
		void RefreshActive()
		{
			if (NumberOfCells == 0)
			{
				RecycleAllCells();
				return;
			}

			int startIndex = CellIndexAtPosition(m_scrollPosition);
			int endIndex = CellIndexAtPosition(m_scrollPosition + ScrollRectSize);

			var kept = new HashSet<int>();
			for (int i = m_activeCellViews.Count - 1; i >= 0; i--)
			{
				EnhancedScrollerCellView cellView = m_activeCellViews[i];
				if (cellView == null)
				{
					m_activeCellViews.RemoveAt(i);
				}
				else if (cellView.cellIndex < startIndex || cellView.cellIndex > endIndex)
				{
					m_activeCellViews.RemoveAt(i);
					Recycle(cellView);
				}
				else
				{
					kept.Add(cellView.cellIndex);
				}
			}

			m_activeStartIndex = startIndex;
			m_activeEndIndex = endIndex;

			if (m_delegate == null)
				return;
			for (int cellIndex = startIndex; cellIndex <= endIndex; cellIndex++)
			{
				if (kept.Contains(cellIndex))
					continue;
				EnhancedScrollerCellView cellView = m_delegate.GetCellView(this, cellIndex, cellIndex);
				if (cellView == null)
					continue;
				cellView.cellIndex = cellIndex;
				cellView.dataIndex = cellIndex;
				Place(cellView);
				m_activeCellViews.Add(cellView);
			}
			m_activeCellViews.Sort((a, b) => a.cellIndex.CompareTo(b.cellIndex));
		}

		// Puts a cell view under the container at its place: full width less the side padding, its own height.
		void Place(EnhancedScrollerCellView cellView)
		{
			RectTransform rectTransform = cellView.transform as RectTransform;
			cellView.transform.SetParent(m_container, false);
			cellView.transform.localScale = Vector3.one;
			if (rectTransform == null)
				return;
			rectTransform.anchorMin = new Vector2(0f, 1f);
			rectTransform.anchorMax = Vector2.one;
			rectTransform.pivot = new Vector2(0.5f, 1f);
			rectTransform.sizeDelta = new Vector2(-(padding.left + padding.right), m_cellSizes[cellView.cellIndex]);
			rectTransform.anchoredPosition = new Vector2((padding.left - padding.right) * 0.5f, -m_cellStarts[cellView.cellIndex]);
		}

		void Recycle(EnhancedScrollerCellView cellView)
		{
			cellView.transform.SetParent(m_recycledContainer, false);
			cellView.dataIndex = 0;
			cellView.cellIndex = 0;
			m_recycledCellViews.Add(cellView);
		}

		void RecycleAllCells()
		{
			foreach (EnhancedScrollerCellView cellView in m_activeCellViews)
			{
				if (cellView != null)
					Recycle(cellView);
			}
			m_activeCellViews.Clear();
			m_activeStartIndex = 0;
			m_activeEndIndex = -1;
		}
	}

	/// <summary>The base of the cell views that an EnhancedScroller shows.</summary>
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		/// <summary>Names the prefab a view was made from, so that recycled views are reused for the same prefab.</summary>
		public string cellIdentifier;

		/// <summary>The data row this view shows.</summary>
		public int dataIndex;

		// The view's position in the list.
		internal int cellIndex;

		/// <summary>Called by EnhancedScroller.RefreshActiveCellViews to redraw the view from its data.</summary>
		public virtual void RefreshCellView()
		{
		}
	}

	/// <summary>What an EnhancedScroller asks of its data source.</summary>
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}
}
