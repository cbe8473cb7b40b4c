/*
 * A first-in, first-out queue stored as a singly linked chain of fixed-capacity segments. Enqueue
 * writes into the last segment and links a new one when that segment is full. Dequeue, count and
 * IsEmpty first skip fully read segments at the head, dropping them from the chain. Each segment
 * reads values between its _pos and _count indices.
 */
using System;

public class LocklessQueue<T> : IQueue<T> {
	private class Item {
		public Item Next;
		int _pos;
		int _count;
		readonly T[] _values;

		public Item(int capacity) {
			_pos = _count = 0;
			_values = new T[capacity];
			Next = null;
		}

		public bool IsValid {
			get { return _pos < _count; }
		}

		public int Count {
			get { return _count - _pos; }
		}

		public bool PutValue(T value) {
			if (_count < _values.Length) {
				_values[_count] = value;
				// Volatile.Write publishes the new count only after the value has been stored.
				System.Threading.Volatile.Write(ref _count, _count + 1);
				return true;
			}
			return false;
		}

		public T TakeValue() {
			int index = _pos++;
			var value = _values[index];
			// The read slot is cleared so the segment no longer holds a reference to the value.
			_values[index] = default(T);
			return value;
		}
	}

	private readonly int _allocSize;
	
	private Item _first;
	private Item _last;
	
	public LocklessQueue(int allocSize) {
		// The capacity is at least 1, so an allocSize of 0 becomes 1.
		_allocSize = Math.Max(1, allocSize);
		_first = _last = new Item(_allocSize);
	}
	
	public bool IsEmpty {
		get {
			// Next is set only once _first is full, so it is read before IsValid.
			while (_first.Next != null && !_first.IsValid)
				_first = _first.Next;
			
			return !_first.IsValid;
		}
	}
	
	public void Enqueue(T value) {
		if (!_last.PutValue(value)) {
			var newItem = new Item(_allocSize);
			newItem.PutValue(value);
			_last.Next = newItem;
			_last = newItem;
		}
	}
	
	public T Dequeue() {
		while (_first.Next != null && !_first.IsValid) {
			_first = _first.Next;
		}
		
		// Dequeue throws when the queue is empty, which is why FGWorker checks count() first.
		if (!_first.IsValid)
			throw new InvalidOperationException();
		
		return _first.TakeValue();
	}

	public int count() {
		while (_first.Next != null && !_first.IsValid)
			_first = _first.Next;

		int count = 0;
		for (Item item = _first; item != null; item = item.Next)
			count += item.Count;
		return count;
	}
}
