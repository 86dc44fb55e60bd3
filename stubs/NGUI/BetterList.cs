// Replacement of NGUI's BetterList<T>: a growable array whose buffer and size callers read directly.
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public delegate int CompareFunc(T left, T right);

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public static BetterList<T> Create(T[] items)
    {
        BetterList<T> list = new BetterList<T>();
        list.buffer = (T[])items.Clone();
        list.size = items.Length;
        return list;
    }

    void Reserve(int count)
    {
        if (null == buffer || buffer.Length < count)
        {
            Array.Resize(ref buffer, Math.Max(count, Math.Max(32, size * 2)));
        }
    }

    public void Clear() { size = 0; }

    public void Release()
    {
        size = 0;
        buffer = null;
    }

    public void Resize(int count)
    {
        Reserve(count);
        size = count;
    }

    public void Add(T item)
    {
        Reserve(size + 1);
        buffer[size++] = item;
    }

    public void Append(BetterList<T> list)
    {
        Insert(list, size);
    }

    public void Insert(BetterList<T> list, int index)
    {
        Reserve(size + list.size);
        Array.Copy(buffer, index, buffer, index + list.size, size - index);
        if (list.size > 0)
        {
            Array.Copy(list.buffer, 0, buffer, index, list.size);
        }
        size += list.size;
    }

    public int IndexOf(T item)
    {
        return null == buffer ? -1 : Array.IndexOf(buffer, item, 0, size);
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0)
        {
            return false;
        }
        RemoveAt(index);
        return true;
    }

    // As NGUI's: an index out of range is left alone.
    public void RemoveAt(int index)
    {
        if (index >= 0 && index < size)
        {
            RemoveRange(index, 1);
        }
    }

    public void RemoveRange(int index, int count)
    {
        if (index < 0 || count < 0 || index + count > size)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        size -= count;
        Array.Copy(buffer, index + count, buffer, index, size - index);
        Array.Clear(buffer, size, count);
    }

    public T[] ToArray()
    {
        // NGUI's ToArray trims its own buffer and returns that array, which is null when the list
        // is empty. This one always returns a fresh copy of size items and leaves buffer as it
        // was.
        T[] items = new T[size];
        if (size > 0)
        {
            Array.Copy(buffer, items, size);
        }
        return items;
    }

    // Stable, as NGUI's own sort is.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            for (int j = i; j > 0 && comparer(buffer[j - 1], buffer[j]) > 0; --j)
            {
                (buffer[j - 1], buffer[j]) = (buffer[j], buffer[j - 1]);
            }
        }
    }
}
