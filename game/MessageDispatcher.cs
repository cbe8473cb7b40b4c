/*
 * Each frame, drains MessageQueue until it is empty or about 1/60 s of real time has passed.
 */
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
		float dispatchStart = Time.realtimeSinceStartup;
		// The do-while makes at least one dispatch attempt every frame.
		do {
			if (!queue.dispatch()) {
				break;
			}
		}
		while (Time.realtimeSinceStartup - dispatchStart < maxLatency);
	}

	public void Send(string go, string method, object key, object data) {
		queue.send(go, method, key, data);
	}
}
