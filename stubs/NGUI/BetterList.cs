// Stand-in for NGUI's BetterList<T>: a growable list with a comparison sort.
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public delegate int CompareFunc(T left, T right);

	private readonly List<T> mItems = new List<T>();

	public T this[int i]
	{
		get { return mItems[i]; }
	}

	public void Add(T item)
	{
		mItems.Add(item);
	}

	public void Sort(CompareFunc comparer)
	{
		// A stable insertion sort, so equal items keep their order.
		for (int i = 1; i < mItems.Count; ++i)
		{
			T item = mItems[i];
			int j = i - 1;
			while (j >= 0 && comparer(mItems[j], item) > 0)
			{
				mItems[j + 1] = mItems[j];
				--j;
			}
			mItems[j + 1] = item;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		return mItems.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
