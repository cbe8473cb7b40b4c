using System.Linq;
using UnityEngine;
using System.Threading;

// Makes sure all tasks are run at the proper thread - main or load
public class FGWorker : MonoBehaviour {
	IQueue<Job> jobs = new LocklessQueue<Job>(10);
	Thread mainThread;
	public delegate void Job();
	
	void Start() {
		mainThread = Thread.CurrentThread;
	}
	
	void Update() {
		if (jobs.count() > 0) {
			Job job = jobs.Dequeue();
			if (job != null) {
				job();
			}
		}
	}
	
	public void submit(Job job) {
		bool isMain = (Thread.CurrentThread == mainThread);
		if (isMain) {
			// called from the main thread, run this in-place:
			job();
		} else {
			jobs.Enqueue(job);
		}
	}
}
