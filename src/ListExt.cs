/*
 * Lets foreach walk a List<T> through a struct enumerator: Iter returns the struct, its
 * GetEnumerator returns a copy of itself, and foreach binds to MoveNext and Current by pattern,
 * with no interface boxing. The index starts at -1 so that the first MoveNext lands on element 0.
 */
using System.Collections.Generic;

public static class ListExt
{
	public static GCFreeListIterator<T> Iter<T>(this List<T> list)
	{
		return new GCFreeListIterator<T>(list);
	}
}

public struct GCFreeListIterator<T>
{
    int index;
    List<T> list;
    
    public GCFreeListIterator( List<T> aList ) {
        list = aList;
        index = -1;
    }
    
    public GCFreeListIterator<T> GetEnumerator() {
        return this;
    }
    
    public T Current {
        get {
            return list[index];
        }
    }
    
    public bool MoveNext() {
        return ++index < list.Count;
    }
}
