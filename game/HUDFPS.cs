/*
 * Shows the frame rate, chunk count, used heap, camera position and, optionally, object counts on
 * a label. Update accumulates per-frame rates. Each time updateInterval runs out, it averages
 * them, rebuilds the text, colours the label by the rate and resets the counters. The world is
 * taken from terrain once, in Start.
 */
using System;
using UnityEngine;
using Blocksters.Terrain.chunk;
/// <summary>
/// Example script showing how to display the current FPS on an on-screen UILabel.
/// </summary>

[RequireComponent(typeof(UILabel))]
public class HUDFPS : MonoBehaviour
{
    public TerrainLoader terrain;
    IWorld world;
	public float updateInterval = 0.2f;

    public bool ShowAllocated;
    public bool MemoryDump;

	float accum	 = 0f;
	int frames	 = 0;
	float timeleft = 0f;

	UILabel label;

	void Start () 
    {
        world = terrain.getWorld();
		timeleft = updateInterval;
		label = GetComponent<UILabel>();
	}

    private string formatMemory(uint size)
    {
        // For example, 1572864 bytes gives "1.50 MB", 2048 gives "2.00 KB", 512 gives "512 B" and
        // 0 gives an empty string.
        if (size >= 1024*1024)
        {
            float fsize = size / (1024.0f * 1024);
            return String.Format("{0:F2} MB", fsize);
        }

        if (size >= 1024)
        {
            float fsize = size / (1024.0f);
            return String.Format("{0:F2} KB", fsize);
        }

        if (size == 0)
        {
            return String.Empty;
        }

        return String.Format("{0} B", size);
    }

    private string heapSize()
    {
        return formatMemory(UnityEngine.Profiler.usedHeapSize);
    }

    private string allocatedObjects()
    {
        // Each call scans all loaded objects seven times, once for each type.
        return String.Format("\nAll: {0}\nText: {1}\nAudio: {2}\nMeshes: {3}\nMat: {4}\nGO: {5}\n, comp: {6}\n",
        FindObjectsOfType(typeof(UnityEngine.Object)).Length,
        FindObjectsOfType(typeof(UnityEngine.Texture)).Length,
        FindObjectsOfType(typeof(UnityEngine.AudioClip)).Length,
        FindObjectsOfType(typeof(UnityEngine.Mesh)).Length,
        FindObjectsOfType(typeof(UnityEngine.Material)).Length,
        FindObjectsOfType(typeof(UnityEngine.GameObject)).Length,
        FindObjectsOfType(typeof(UnityEngine.Component)).Length);
    }

	void Update () 
    {
		timeleft -= Time.deltaTime;
		// Each frame adds its instantaneous rate scaled by timeScale: three frames of 0.02 s at
		// timeScale 1 add 150, which averages to 50 FPS.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
		    // display two fractional digits (f2 format)
		    float fps = accum / frames;
            String position = Camera.mainCamera.transform.position.ToString("F0");

		    String format = System.String.Format("{0:F2} FPS\n{1} Chunks\n{2}\n{3}", fps, world.ChunkCount, heapSize(), position);
            if (ShowAllocated)
            {
                format += this.allocatedObjects();
            }

            label.text = format;
		    // Below 10 FPS the label is red, below 20 it is yellow, and otherwise it is green.
		    if(fps < 10)
			    label.color = Color.red;
		    else
		    {
			    if(fps < 20)
				    label.color = Color.yellow;
			    else
				    label.color = Color.green;
		    }
			// Resetting the timer and the sums starts a fresh averaging window.
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
