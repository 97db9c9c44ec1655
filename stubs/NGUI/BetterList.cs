// Stand-in for NGUI's BetterList<T>: a growable array with public buffer and size, as NGUI's.
using System;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] b = new T[Math.Max(32, size * 2)];
			if (size > 0) Array.Copy(buffer, b, size);
			buffer = b;
		}
		buffer[size++] = item;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear() { size = 0; }

	public T[] ToArray()
	{
		T[] a = new T[size];
		if (size > 0) Array.Copy(buffer, a, size);
		return a;
	}
}
