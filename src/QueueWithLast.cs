/*
 * A queue that tracks its last enqueued item; Dequeue and calls through a Queue<T> reference leave
 * Last unchanged.
 */
using System.Collections;
using System.Collections.Generic;

public class QueueWithLast<T> : Queue<T>
{
    public QueueWithLast() : base() { }

    public T Last { get; private set; }

    public new void Enqueue(T item)
    {
        Last = item;
        base.Enqueue(item);
    }
}
