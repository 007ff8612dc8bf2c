/*
 * A list with a cursor that wraps around. Next and Prev move m_Index one step, from the last item
 * to the first and back, and return the item there; Peek returns the current item without moving.
 * The cursor never removes items; only Clear does. An index out of range returns default(T)
 * instead of throwing, which also covers an empty list. Both fields are serialized, so Unity
 * stores the contents and the position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 循環キュー
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class CircularQueue<T>
{
    [SerializeField]
    private List<T> m_list = new List<T>();
    [SerializeField]
    private int m_Index;
    public CircularQueue()
    {
        m_list.Clear();
    }
    public CircularQueue(IEnumerable<T> collection)
    {
        m_list.Clear();
        m_list.AddRange(collection);
    }

    /// <summary>
    /// 全部クリア
    /// </summary>
    public void Clear()
    {
        // m_Index is kept, so after refilling, Peek starts again at the old position if it is
        // still in range.
        m_list.Clear();
    }

    /// <summary>
    /// 追加
    /// </summary>
    /// <param name="item"></param>
    public void Add(T item)
    {
        m_list.Add(item);
    }

    /// <summary>
    /// 複数追加
    /// </summary>
    /// <param name="collection"></param>
    public void AddRange(IEnumerable<T> collection)
    {
        m_list.AddRange(collection);
    }

    /// <summary>
    /// リストのめんばにおけるインデックスを指定してPeekを変える
    /// </summary>
    /// <param name="_array_index"></param>
    public void SetCurrentIndex(int _array_index)
    {
        if (_array_index < 0)
        {
            return;
        }
        else if (_array_index > m_list.Count)
        {
            return;
        }
        // Values from 0 to Count are accepted. At Count, Peek returns default(T) until Next wraps
        // to 0.
        m_Index = _array_index;
    }

    /// <summary>
    /// 今見ているキューを取得
    /// </summary>
    /// <returns></returns>
    public T Peek()
    {
        return GetItem(m_Index);
    }

    public T Prev()
    {
        int tmp = m_Index - 1;

        int next_index = 0;
        if (tmp < 0)
        {
            // Example: with 3 items, Prev from 0 goes to 2. On an empty list it sets -1 and
            // returns default(T).
            next_index = m_list.Count - 1;
        }
        else
        {
            next_index = tmp;
        }
        m_Index = next_index;

        return GetItem(m_Index);
    }

    public T Next()
    {
        int tmp = m_Index + 1;

        int next_index = 0;
        if (tmp >= m_list.Count)
        {
            // Example: with 3 items, Next from 2 goes to 0.
            next_index = 0;
        }
        else
        {
            next_index = tmp;
        }
        m_Index = next_index;

        return GetItem(m_Index);

    }

    T GetItem(int index)
    {
        if (index >= 0 && index < m_list.Count)
        {
            return m_list[index];
        }
        return default(T);
    }


    /// <summary>
    /// アクションを行う
    /// </summary>
    /// <param name="action"></param>
    public void ForEach(Action<T> action)
    {
        m_list.ForEach(action);
    }

    /// <summary>
    /// 探す
    /// </summary>
    /// <param name="match"></param>
    /// <returns></returns>
    public int FindIndex(Predicate<T> match)
    {
        return m_list.FindIndex(match);
    }
}
