// Stand-in for Mirror's SyncList<T>: a list whose changes raise Callback at once (host mode: server and client share it).
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    /// <summary>
    /// Mirror's SyncList also has members such as AddRange, Find and RemoveAll. This one has only
    /// the IList members, and its enumerator can be reached only through the interfaces.
    /// </summary>
    public class SyncList<T> : IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }

        public delegate void SyncListChanged(Operation op, int itemIndex, T oldItem, T newItem);

        public event SyncListChanged Callback;

        readonly List<T> objects = new List<T>();
        readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        void Changed(Operation op, int index, T oldItem, T newItem) => Callback?.Invoke(op, index, oldItem, newItem);

        public int Count => objects.Count;
        public bool IsReadOnly => false;

        public T this[int i]
        {
            get => objects[i];
            set
            {
                if (comparer.Equals(objects[i], value)) return;
                T old = objects[i];
                objects[i] = value;
                Changed(Operation.OP_SET, i, old, value);
            }
        }

        public void Add(T item)
        {
            objects.Add(item);
            Changed(Operation.OP_ADD, objects.Count - 1, default, item);
        }

        public void Insert(int index, T item)
        {
            objects.Insert(index, item);
            Changed(Operation.OP_INSERT, index, default, item);
        }

        public void RemoveAt(int index)
        {
            T old = objects[index];
            objects.RemoveAt(index);
            Changed(Operation.OP_REMOVEAT, index, old, default);
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Changed(Operation.OP_CLEAR, 0, default, default);
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < objects.Count; i++)
                if (comparer.Equals(item, objects[i])) return i;
            return -1;
        }

        public bool Contains(T item) => IndexOf(item) >= 0;
        public void CopyTo(T[] array, int index) => objects.CopyTo(array, index);
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }
}
