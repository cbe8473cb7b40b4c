/*
 * Shows the currently held block as a textured cube. SelectBlock stores the type name, rebuilds
 * the cube mesh with per-face UVs from the type's surfaces and applies the material of the top
 * surface. OnDisable destroys the mesh when blur is enabled and the filter's mesh is not cubeMesh.
 */
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using UnityEngine;

public class HandBlock : MonoBehaviour {
    private Vector2 baseuvs;
    public Material[] materials = new Material[0];
    public string selected;
    public MotionBlur blur;
    public Mesh cubeMesh;
    
    Rect rectTop;
    Rect rectBottom;
    Rect rectWest;
    Rect rectEast;
    Rect rectSouth;
    Rect rectNorth;
    
    private Mesh makeCube(BlockType type) {
        // The cube is written into the cubeMesh object itself, so each call overwrites the same
        // mesh.
        var mesh = cubeMesh;
        // Four corners per face let each face carry its own UVs. The faces run y=1, y=0, z=0, z=1,
        // x=0, x=1, matching the UV blocks below.
        Vector3[] verts = new Vector3[24]  {
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 1),
            new Vector3(1, 1, 1),
            new Vector3(1, 1, 0), 
            new Vector3(0, 0, 0),
            new Vector3(1, 0, 0), 
            new Vector3(1, 0, 1), 
            new Vector3(0, 0, 1), 
            new Vector3(0, 0, 0), 
            new Vector3(0, 1, 0), 
            new Vector3(1, 1, 0), 
            new Vector3(1, 0, 0),
            new Vector3(0, 0, 1), 
            new Vector3(1, 0, 1),
            new Vector3(1, 1, 1), 
            new Vector3(0, 1, 1),
            new Vector3(0, 0, 0), 
            new Vector3(0, 0, 1), 
            new Vector3(0, 1, 1), 
            new Vector3(0, 1, 0), 
            new Vector3(1, 0, 0),
            new Vector3(1, 1, 0),
            new Vector3(1, 1, 1),
            new Vector3(1, 0, 1) 
            };
        mesh.vertices = verts;

        // Two triangles per face, both fanning from that face's first corner.
        mesh.triangles = new int[] {
            0, 1, 2, 0, 2, 3, 
            4, 5, 6, 4, 6, 7, 
            8, 9, 10, 8, 10, 11, 
            12, 13, 14, 12, 14, 15, 
            16, 17, 18, 16, 18, 19, 
            20, 21, 22, 20, 22, 23
        };

        Vector2[] uvs = new Vector2[verts.Length];
        
        // Each surface is requested with BlockTypes.None as the neighbour, as for a block standing
        // alone.
        Surface top = type.GetSurface(BlockTypes.None, BlockFace.Top);
        Surface bottom = type.GetSurface(BlockTypes.None, BlockFace.Bottom);
        Surface west = type.GetSurface(BlockTypes.None, BlockFace.West);
        Surface east = type.GetSurface(BlockTypes.None, BlockFace.East);
        Surface south = type.GetSurface(BlockTypes.None, BlockFace.South);
        Surface north = type.GetSurface(BlockTypes.None, BlockFace.North);
        
        rectTop = MeshBuilder.textureUv[top.Texture];
        rectBottom = MeshBuilder.textureUv[bottom.Texture];
        // Grass and Forgotten Grass replace all four side textures with fixed atlas entries. Top
        // and bottom still come from the type.
        if(selected == "Grass"){
            rectWest = MeshBuilder.textureUv[1];
            rectEast = MeshBuilder.textureUv[1];
            rectSouth = MeshBuilder.textureUv[1];
            rectNorth = MeshBuilder.textureUv[1];
        }else if(selected == "Forgotten Grass"){
            rectWest = MeshBuilder.textureUv[16];
            rectEast = MeshBuilder.textureUv[16];
            rectSouth = MeshBuilder.textureUv[16];
            rectNorth = MeshBuilder.textureUv[16];
        }else{
            rectWest = MeshBuilder.textureUv[west.Texture];
            rectEast = MeshBuilder.textureUv[east.Texture];
            rectSouth = MeshBuilder.textureUv[south.Texture];
            rectNorth = MeshBuilder.textureUv[north.Texture];
        }
        // Corners 0 to 3 take the atlas rect's corners in the order min-min, min-max, max-max,
        // max-min.
        uvs[0] = new Vector2(rectTop.xMin, rectTop.yMin);
        uvs[1] = new Vector2(rectTop.xMin, rectTop.yMax);
        uvs[2] = new Vector2(rectTop.xMax, rectTop.yMax);
        uvs[3] = new Vector2(rectTop.xMax, rectTop.yMin);

        uvs[4] = new Vector2(rectBottom.xMin, rectBottom.yMin);
        uvs[5] = new Vector2(rectBottom.xMin, rectBottom.yMax);
        uvs[6] = new Vector2(rectBottom.xMax, rectBottom.yMax);
        uvs[7] = new Vector2(rectBottom.xMax, rectBottom.yMin);

        uvs[8] = new Vector2(rectWest.xMin, rectWest.yMin);
        uvs[9] = new Vector2(rectWest.xMin, rectWest.yMax);
        uvs[10] = new Vector2(rectWest.xMax, rectWest.yMax);
        uvs[11] = new Vector2(rectWest.xMax, rectWest.yMin);

        // East and south start the same corner pattern one vertex later. Their last corner wraps
        // to the face's first index, 12 or 16.
        uvs[13] = new Vector2(rectEast.xMin, rectEast.yMin);
        uvs[14] = new Vector2(rectEast.xMin, rectEast.yMax);
        uvs[15] = new Vector2(rectEast.xMax, rectEast.yMax);
        uvs[12] = new Vector2(rectEast.xMax, rectEast.yMin);

        uvs[17] = new Vector2(rectSouth.xMin, rectSouth.yMin);
        uvs[18] = new Vector2(rectSouth.xMin, rectSouth.yMax);
        uvs[19] = new Vector2(rectSouth.xMax, rectSouth.yMax);
        uvs[16] = new Vector2(rectSouth.xMax, rectSouth.yMin);

        uvs[20] = new Vector2(rectNorth.xMin, rectNorth.yMin);
        uvs[21] = new Vector2(rectNorth.xMin, rectNorth.yMax);
        uvs[22] = new Vector2(rectNorth.xMax, rectNorth.yMax);
        uvs[23] = new Vector2(rectNorth.xMax, rectNorth.yMin);

        mesh.uv =  uvs;

        // Faces share no vertices, so the recalculated normals stay flat per face.
        mesh.RecalculateNormals();
        mesh.Optimize();

        return mesh;
    }
    
    void Start() {
    }
    
    /// <summary>
    /// Not called within this class. Unity message dispatch can reach it by name even though it is
    /// private.
    /// </summary>
    private void SelectBlock(BlockType type) {
        selected = type.name;
        Debug.Log("Setting block type" + type.name);
        MeshFilter filter = GetComponent<MeshFilter>();
        filter.mesh = makeCube(type);
        Surface surface = type.GetSurface(BlockTypes.None, BlockFace.Top);
        // The top surface's material index selects the entry in materials, and it must be within
        // that array.
        int material = surface.Material;
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        renderer.materials[0] = materials[material];
        renderer.material = materials[material];
    }
    
    void OnDisable(){
        MeshFilter filter = GetComponent<MeshFilter>();
        var m = filter.sharedMesh;
        // The mesh is destroyed only when blur is enabled and it is not the cubeMesh object.
        if(blur.enabled && m != cubeMesh){
            Destroy(m);
        }
    }
}
