/*
 * Holds pending SendMessage calls behind a lock, and dispatch delivers them one at a time by
 * GameObject name. A non-null key coalesces repeated sends: only the latest target, method and
 * data for that key are delivered, at the first send's position in the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MessageQueue {
	
	class Message {
		public string gameObject;
		public string method;
		public object key;
		public object data;
	}
	
	private System.Object lockThis = new System.Object();
	private Queue<Message> messages = new Queue<Message>();
	private Dictionary<object, Message> indexedMessages = new Dictionary<object, Message>();
	
	public void send(string go, string method, object key, object data)
	{
		lock (lockThis) {
			Message message = null;
			// A null key never coalesces; each such send adds a new message.
			if (key != null) {
				indexedMessages.TryGetValue(key, out message);
			}
			if (message == null) {
				message = new Message();
				message.gameObject = go;
				message.method = method;
				message.key = key;
				message.data = data;
				messages.Enqueue(message);
				if (key != null) {
					indexedMessages.Add(key, message);
				}
			} else {
				message.gameObject = go;
				message.method = method;
				message.key = key;
				message.data = data;
			}
		}
	}
	
	// Dispatch next invocation and return whether there are still some left
	public bool dispatch() {
		Message message = null;
		// The lock covers only the dequeue, so Find and SendMessage run without holding it.
		lock (lockThis) {
			if (messages.Count == 0) {
				return false;
			}
			message = messages.Dequeue();
			if (message.key != null) {
				// Removing the key lets a later send with the same key enqueue a fresh message.
				indexedMessages.Remove(message.key);
			}
		}
		GameObject go = GameObject.Find(message.gameObject);
		go.SendMessage(message.method, message.data);
		return true;
	}
	
}
