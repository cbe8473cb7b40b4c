using UnityEngine;

public class MessageDispatcher: MonoBehaviour
{
	const double maxLatency = 1 / 60.0;
	public MessageQueue queue = new MessageQueue();
	
	void Start()
	{
	}

	void Update()
	{
		float dispatchStart = Time.time;
		do {
			if (!queue.dispatch()) {
				break;
			}
		}
		while (Time.time - dispatchStart < maxLatency);
	}

	public void Send(string go, string method, object key, object data) {
		queue.send(go, method, key, data);
	}
}
