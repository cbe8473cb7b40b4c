using System.Collections.Generic;
using UnityEngine;

public interface IQueue<T> {
	void Enqueue(T data);
	T Dequeue();
	int count();
}
class BlockingQueue<T> : IQueue<T> {
	Queue<T> _queue = new Queue<T>();
	public BlockingQueue() { }
	
	public void Enqueue(T data)
	{
		lock (_queue) {
			_queue.Enqueue(data);
			// Pulse wakes up the thread at Monitor.Wait
			System.Threading.Monitor.Pulse(_queue);
		}
	}
	
	public T Dequeue()
	{
		lock (_queue) {
			if (_queue.Count == 0)
				System.Threading.Monitor.Wait(_queue); // Wait until queue has an element
			return _queue.Dequeue();
		}
	}

	public int count() {
		lock (_queue) {
			return _queue.Count;
		}
	}
}
