/*
 * Shows one terrain chunk. Load swaps in a new mesh, then coroutines place one model object per
 * model block and keep asking the mob manager to spawn at the chunk's spawner blocks. modelIndex
 * keeps the model objects between loads, keyed by chunk-local block position, so a reload replaces
 * only models whose type or facing changed and destroys those no longer listed. Clear removes the
 * mesh and all models, and OnEnable and OnDisable start and stop the spawner loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using UnityEngine;
using Blocksters.MathLib;
public class ChunkLoader : MonoBehaviour
{
	/// <summary>
	/// Cache entry for one placed model; updated marks the entries seen in the current LoadModels
	/// pass so the rest can be swept afterwards.
	/// </summary>
	class ModelType
	{
		internal int typeId;
		internal GameObject obj;
		internal bool updated;
		internal int face;        
	}
	Dictionary<Vector3i, ModelType> modelIndex = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());
    public GameObject[] modelTemplate;
	Mesh visibleMesh;
	MeshFilter filter;
	Chunk chunk;
	GameObject mobManager;
	void Awake()
	{
		filter = GetComponent<MeshFilter>();
		// If no object carries this tag, mobManager stays null and runSpawners ends at once.
		mobManager = GameObject.FindGameObjectWithTag("MOBManager");
	}

    void OnEnable()
    {
        if (chunk != null && chunk.Spawners.Count > 0)
        {            
            StartCoroutine(runSpawners());
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
    internal void Load (int x, int y, int z, Chunk chunk, MeshParams chunkMesh)
	{
        this.chunk = chunk;        

		// Stops any LoadModels or spawner pass still running for the chunk this loader showed
		// before.
		StopAllCoroutines();
		
		var newMeshRes = new Mesh();
		
		newMeshRes.name = string.Format("({0}, {1}, {2})", x, y, z);
		
		var tr = transform;
		tr.position = new Vector3(x, y, z);
		
		if(chunkMesh!=null)			
			chunkMesh.ToMesh(newMeshRes);

		// The previous mesh is destroyed only after the new one is assigned, so the filter never
		// points at a destroyed mesh.
		var old = filter.sharedMesh;
		filter.mesh = newMeshRes;
		
		if(old!=null)
			Destroy(old);

        if (gameObject.active && chunk != null && chunkMesh != null)
        {
            StopCoroutine("LoadModels");
            // Started by name so that StopCoroutine with the same string can stop it; a coroutine
            // started from an IEnumerator cannot be stopped that way.
            StartCoroutine("LoadModels", chunkMesh.getModels());
        }

        if (gameObject.active && chunk != null && chunk.Spawners.Count > 0)
        {
            StartCoroutine(runSpawners());
        }
	}    

    IEnumerator LoadModels(Dictionary<Vector3i, int> modelNames)
    {
        // Clears every mark so that entries not met below count as removed.
        foreach (var model in modelIndex)
            model.Value.updated = false;

        foreach (var modelPos in modelNames)
        {            
            Vector3i pos = modelPos.Key;
            int typeIndex = modelPos.Value;

            Block block = chunk[pos.X, pos.Y, pos.Z];
            // The block's data value is read as its facing, which also picks the model's rotation.
            int face = block.data;

            ModelType prevCache;
            
            if (modelIndex.TryGetValue(pos, out prevCache))
            {
                if (prevCache.typeId != typeIndex || prevCache.face != face)
                {
                    Destroy(prevCache.obj);
                    // Waits a frame before each instantiation so a large chunk spreads its models
                    // over frames; unchanged models cost no frame.
                    yield return null;
                    prevCache.obj = InstantiateModel(typeIndex, pos.X, pos.Y, pos.Z, face);
                    prevCache.typeId = typeIndex;
                    prevCache.face = face;
                }
                prevCache.updated = true;
            }
            else
            {
                yield return null;
                prevCache = new ModelType {
                    obj = InstantiateModel(typeIndex, pos.X, pos.Y, pos.Z, face),
                    typeId = typeIndex,
                    updated = true,
                    face = face
                };
                modelIndex.Add(pos, prevCache);
            }            
        }

        // Built as a new dictionary rather than edited in place, because removing entries from a
        // Dictionary while enumerating it throws.
        var newDic = new Dictionary<Vector3i, ModelType>(new Vector3iEqualityComparer());
        foreach (var model in modelIndex)
        {            
            if (!model.Value.updated)
                Destroy(model.Value.obj);
            else
                newDic.Add(model.Key, model.Value);
        }

        modelIndex = newDic;
         
    }

    GameObject InstantiateModel(int index, int x, int y, int z, int face)
    {
		// Rotate for our orientation
		GameObject obj = modelTemplate[index];
		int yRot = 0;
		// Any face value other than these four leaves the rotation at 0, the same as South.
		switch(face)
		{
			case BlockFace.South:
				yRot = 0;
				break;
			case BlockFace.West:
				yRot = 90;
				break;				
			case BlockFace.North:
				yRot = 180;
				break;				
			case BlockFace.East:
				yRot = 270;
				break;				
		}
		
		Quaternion q = Quaternion.Euler(0, yRot, 0);

        GameObject newObj = Instantiate(obj, new Vector3(x + 0.5f, y + 0.5f, z + 0.5f), q) as GameObject;

        newObj.transform.parent = transform;
        // Set again after parenting so the model sits at the block's centre in chunk space: block
        // (2, 5, 7) ends at local (2.5, 5.5, 7.5).
        newObj.transform.localPosition = new Vector3(x + 0.5f, y + 0.5f, z + 0.5f);
        return newObj;
    }

    IEnumerator runSpawners()
    {
        while (this.enabled && mobManager != null)
        {            
            HashSet<Vector3i> spawners = chunk.Spawners;
            
            foreach (var spawnerPos in spawners)
            {
                // A random pause of 0 to 1 second before each spawner staggers the requests.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 1.0f));
                Block block = chunk[spawnerPos.X, spawnerPos.Y, spawnerPos.Z];
                Vector3i origin = chunk.Origin;
                // Spawner positions are chunk-local; adding the chunk origin gives the world block
                // position that the mob manager receives.
                Vector3i worldSpawnerPos = new Vector3i(spawnerPos.X + origin.X, spawnerPos.Y + origin.Y, spawnerPos.Z + origin.Z);
                var param = new MOBManagement.SpawnParams { mobId = block.data, spawnerPos = worldSpawnerPos};
                mobManager.SendMessage("TrySpawn", param);                
            }

            // Each full round over the spawners is followed by a wait of 5 to 10 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 10.0f));
        } 
    }
    internal void Clear ()
	{
		// Coroutines are stopped only when a mesh exists, but the model objects are destroyed
		// either way.
		if(filter.sharedMesh!=null)
		{
			Destroy(filter.sharedMesh);
			StopAllCoroutines();
		}
        foreach (var entry in modelIndex)
            Destroy(entry.Value.obj);

        modelIndex.Clear();
	}
}
