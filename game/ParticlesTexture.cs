/*
 * Builds a unit cube mesh whose six faces carry a block type's textures, taken from the shared
 * atlas rectangles in MeshBuilder.textureUv, for use as a block-coloured particle. SelectBlock
 * records the type name and builds the cube. It also takes the renderer material from the top
 * surface's Material index. The cube's side rectangles are chosen after SelectBlock has stored the
 * name. For the types named "Grass" and "Forgotten Grass", fixed atlas entries replace the side
 * textures. OnDisable destroys the mesh currently on the filter, so each generated cube is freed
 * when the object is disabled.
 */
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;
using UnityEngine;

public class ParticlesTexture : MonoBehaviour
{
    public string selected;

    public Material[] materials = new Material[0];

    private Rect rectTop;
    private Rect rectBottom;
    private Rect rectWest;
    private Rect rectEast;
    private Rect rectSouth;
    private Rect rectNorth;


    /// <summary>
    /// Uses 24 vertices, four per face, so each face can carry its own UV corners. Indices 0-3 are
    /// the top face (y=+0.5), 4-7 the bottom (y=-0.5), 8-11 z=-0.5, 12-15 z=+0.5, 16-19 x=-0.5 and
    /// 20-23 x=+0.5.
    /// </summary>
    private Mesh makeCube(BlockType type)
    {
        // build mesh
        Mesh mesh = new Mesh();

        // build geometry
        var vertices = new Vector3[] {
                new Vector3(-0.5f, +0.5f, -0.5f),
                new Vector3(-0.5f, +0.5f, +0.5f),
                new Vector3(+0.5f, +0.5f, +0.5f),
                new Vector3(+0.5f, +0.5f, -0.5f),

                new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3(+0.5f, -0.5f, -0.5f),
                new Vector3(+0.5f, -0.5f, +0.5f),
                new Vector3(-0.5f, -0.5f, +0.5f),

                new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3(-0.5f, +0.5f, -0.5f),
                new Vector3(+0.5f, +0.5f, -0.5f),
                new Vector3(+0.5f, -0.5f, -0.5f),

                new Vector3(-0.5f, -0.5f, +0.5f),
                new Vector3(+0.5f, -0.5f, +0.5f),
                new Vector3(+0.5f, +0.5f, +0.5f),
                new Vector3(-0.5f, +0.5f, +0.5f),

                new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, +0.5f),
                new Vector3(-0.5f, +0.5f, +0.5f),
                new Vector3(-0.5f, +0.5f, -0.5f),

                new Vector3(+0.5f, -0.5f, -0.5f),
                new Vector3(+0.5f, +0.5f, -0.5f),
                new Vector3(+0.5f, +0.5f, +0.5f),
                new Vector3(+0.5f, -0.5f, +0.5f),
        };

        // Each face is split into two triangles taken from its own four vertices, (first, first+1,
        // first+2) and (first, first+2, first+3).
        var triangles = new int[] {
                0, 1, 2, 0, 2, 3,
                4, 5, 6, 4, 6, 7,
                8, 9, 10, 8, 10, 11,
                12, 13, 14, 12, 14, 15,
                16, 17, 18, 16, 18, 19,
                20, 21, 22, 20, 22, 23
        };

        mesh.vertices = vertices;
        mesh.triangles = triangles;

        // build UVs
        var uvs = new Vector2[vertices.Length];

        // Each face is requested with BlockTypes.None as the first argument.
        Surface topSurface = type.GetSurface(BlockTypes.None, BlockFace.Top);
        Surface bottomSurface = type.GetSurface(BlockTypes.None, BlockFace.Bottom);
        Surface westSurface = type.GetSurface(BlockTypes.None, BlockFace.West);
        Surface eastSurface = type.GetSurface(BlockTypes.None, BlockFace.East);
        Surface southSurface = type.GetSurface(BlockTypes.None, BlockFace.South);
        Surface northSurface = type.GetSurface(BlockTypes.None, BlockFace.North);

        // Each Surface.Texture value indexes the atlas rectangle table, so it must be a valid
        // index into MeshBuilder.textureUv.
        rectTop = MeshBuilder.textureUv[topSurface.Texture];
        rectBottom = MeshBuilder.textureUv[bottomSurface.Texture];
        
        // selected holds the block type's name, set by SelectBlock just before this method runs.
        // These two names use atlas entries 1 and 16 on all four sides instead of the type's own
        // side surfaces.
        if (selected == "Grass")
        {
            rectWest = MeshBuilder.textureUv[1];
            rectEast = MeshBuilder.textureUv[1];
            rectSouth = MeshBuilder.textureUv[1];
            rectNorth = MeshBuilder.textureUv[1];
        }
        else if (selected == "Forgotten Grass")
        {
            rectWest = MeshBuilder.textureUv[16];
            rectEast = MeshBuilder.textureUv[16];
            rectSouth = MeshBuilder.textureUv[16];
            rectNorth = MeshBuilder.textureUv[16];
        }
        else
        {
            rectWest = MeshBuilder.textureUv[westSurface.Texture];
            rectEast = MeshBuilder.textureUv[eastSurface.Texture];
            rectSouth = MeshBuilder.textureUv[southSurface.Texture];
            rectNorth = MeshBuilder.textureUv[northSurface.Texture];
        }

        // Each face's UV corners follow its vertex order, (xMin,yMin), (xMin,yMax), (xMax,yMax),
        // (xMax,yMin), so the rectangle's bottom edge lands on vertices with y=-0.5.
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

        // Here the corners are shifted by one vertex, with (xMax,yMin) on index 12 and 16, because
        // those faces list their vertices starting from a different corner. For example, vertex 13
        // (+0.5,-0.5,+0.5) gets (xMin,yMin), which still keeps the texture's bottom edge at
        // y=-0.5.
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
        mesh.uv = uvs;

        // make it render correctly
        mesh.RecalculateNormals();
        mesh.Optimize();

        return mesh;
    }

    // Use this for initialization
    void Start()
    {

    }

    void SelectBlock(Block block)
    {
        // SelectBlock is private, so from outside it can only be reached through Unity messages
        // such as SendMessage.
        BlockType type = block.type;
        selected = type.name;
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // Each call builds a new mesh, and the cube's UVs depend on selected, which the line above
        // has just set.
        meshFilter.mesh = makeCube(block.type);

        Surface topSurface = type.GetSurface(BlockTypes.None, BlockFace.Top);

        // One material, chosen by the top surface, is used for the whole cube. Its index must lie
        // within the materials array.
        int mat = topSurface.Material;

        MeshRenderer rend = GetComponent<MeshRenderer>();
        rend.materials[0] = materials[mat];
        // Assigning material replaces the renderer's first material with materials[mat].
        rend.material = materials[mat];
    }

    void OnDisable()
    {
        // Whatever mesh the filter holds is destroyed here, so after the object is enabled again
        // it shows no cube until SelectBlock runs again.
        MeshFilter filter = GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;
        GameObject.Destroy(mesh);
    }
}
