/*
 * Draws the player's three target paths as one coloured mesh of thin quads, one quad per pair of
 * consecutive path points. Each path gets a wide underline strip, and a path that TargetManager
 * reports as complete also gets a thinner strip in its cell colour. The mesh is rebuilt from
 * scratch on every grid update from TargetManager and on every step of the end-of-level tween.
 * That tween moves the shared _ending_anim_weight from 0 to 1, blending the completed strips
 * toward the positive colour. Entering a level start stage or leaving the game clears the mesh.
 */
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(MeshFilter))]
public class TargetView : MonoSingleton<TargetView>
{
    /// <summary>
    /// Depth of the underline strips; the completed strips sit at -MeshZPos + 0.85, which is z =
    /// -0.15, so the two layers are drawn at different depths.
    /// </summary>
    private const float MeshZPos = 1.0f;

    private MeshFilter _MeshFilter;

    /// <summary>
    /// Tweened by name in OnEndingLevelEnter, so it must stay public and keep this exact name; 0
    /// leaves completed strips in their cell colour, and 1 turns them fully positive.
    /// </summary>
    [HideInInspector] public float _ending_anim_weight = 0.0f;       // [HACK] animatable property

    // Temp lists used to construct the moving mesh
    readonly BetterList<Vector3> _verts = new BetterList<Vector3>();
    /// <summary>
    /// These buffers are kept as fields and cleared on each rebuild, so the same lists serve every
    /// frame of the ending animation.
    /// </summary>
    readonly BetterList<int> _tris = new BetterList<int>();
    readonly BetterList<Color> _colours = new BetterList<Color>();

    public override void Init()
    {
        // An empty mesh is created only if the filter has none; RebuildTargetingMesh replaces its
        // contents on each call.
        _MeshFilter = this.GetComponent<MeshFilter>();
        if (_MeshFilter.mesh == null)
            _MeshFilter.mesh = new Mesh();
    }

    void Start()
    {
        // The Game state enter and exit hooks are wired once here; the per-stage hooks are added
        // in OnGameEnter.
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventEnter += this.OnGameEnter;
        MonoSingleton<GSM>.Instance[GSM.GameState.Game].EventExit += this.OnGameExit;

        MonoSingleton<TargetManager>.Instance.EventGridUpdated += this.OnGridUpdated;
    }
	
    void OnGameEnter()
    {
        // These are subscribed on each entry into the Game state; the InitLevel and
        // InitRewardTryte stages both reset the mesh and the animation weight in the same way.
        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitLevel).EventEnter +=
                this.OnInitLevelEnter;

        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.InitRewardTryte).EventEnter +=
                this.OnInitLevelEnter;

        MonoSingleton<StateGame>.Instance.GetState(StateGame.GameStage.EndingLevel).EventEnter +=
                this.OnEndingLevelEnter;
    }

    void OnGameExit()
    {
        if (_MeshFilter.mesh != null)
            _MeshFilter.mesh.Clear();
    }

    void OnInitLevelEnter()
    {
        // Clear the mesh
        if (_MeshFilter.mesh != null)
            _MeshFilter.mesh.Clear();

        // Resetting the weight here keeps the previous level's ending blend out of the next
        // level's strips.
        _ending_anim_weight = 0.0f;
    }

    void OnEndingLevelEnter()
    {
        // Start the ending animation
        _ending_anim_weight = 0.0f;
        // The tween moves the weight from 0 to 1 over 0.5 seconds with a quadratic ease-out. Each
        // step calls OnEndingAnimUpdate, which rebuilds the whole mesh, so the colour change shows
        // frame by frame.
        TweenParms tp = new TweenParms();
        tp.NewProp("_ending_anim_weight", 1.0f);
        tp.Ease(EaseType.EaseOutQuad);
        tp.OnUpdate(this.OnEndingAnimUpdate);

        HOTween.To(this, 0.5f, tp);
    }

    void OnEndingAnimUpdate()
    {
        this.RebuildTargetingMesh();
    }

    /// <summary>
    /// This is hooked to TargetManager's grid update, so the mesh follows every change to the
    /// paths.
    /// </summary>
    void OnGridUpdated()
    {
        // Recalculate the mesh
        RebuildTargetingMesh();
    }

    /// <summary>
    /// Builds the three paths TargetManager returns for indices 0, 1 and 2 with the TYPE1, TYPE2
    /// and TYPE3 colours. Each segment adds 4 vertices and 6 indices, and 8 and 12 when its path is
    /// complete. A complete path of 3 points thus adds 2 × 8 = 16 vertices and 24 indices.
    /// </summary>
    void RebuildTargetingMesh()
    {
        // If the filter holds no mesh, a new one is made here and assigned to the filter at the
        // end.
        Mesh targetMesh = _MeshFilter.mesh;
        if (targetMesh == null)
            targetMesh = new Mesh();

        BetterList<IntVector2> type1Path = MonoSingleton<TargetManager>.Instance.GetPath(0);
        BetterList<IntVector2> type2Path = MonoSingleton<TargetManager>.Instance.GetPath(1);
        BetterList<IntVector2> type3Path = MonoSingleton<TargetManager>.Instance.GetPath(2);

        // Clear old mesh data
        targetMesh.Clear();
        _verts.Clear();
        _tris.Clear();
        _colours.Clear();

        // if the paths are of insufficient length, then clear the mesh and exit
        if (type1Path.size < 2 && type2Path.size < 2 && type3Path.size < 2)
        {
            // A single point cannot form a segment, so when every path has fewer than 2 points,
            // empty arrays leave the mesh with nothing to draw.
            targetMesh.vertices = _verts.ToArray();
            targetMesh.triangles = _tris.ToArray();
            _MeshFilter.mesh = targetMesh;
            return;
        }

        // This is the half-width of the underline: each quad extends 0.05 to either side of the
        // segment, so the strip is 0.1 wide.
        float width = 0.05f;
        Vector3 offset = new Vector3(0.0f, 0.0f, TargetView.MeshZPos);

        // Completed curve if path is at least size 0 && grid is DONE
        Vector3 completed_offset = new Vector3(0.0f, 0.0f, -TargetView.MeshZPos + 0.85f);
        float completed_width = 0.0135f;
        bool type1_is_complete = MonoSingleton<TargetManager>.Instance.IsPathComplete(type1Path);

        // Create type1 mesh
        for (int i = 0; i < type1Path.size - 1; ++i)
        {
            Vector3 v0 = MonoSingleton<Grid>.Instance.GridToWorld(type1Path[i]);
            Vector3 v1 = MonoSingleton<Grid>.Instance.GridToWorld(type1Path[i + 1]);

            // The cross product with +z gives the in-plane perpendicular. For a segment from
            // (0,0,0) to (1,0,0) it is (0,-1,0). If both points map to the same position, the
            // vector is zero and Normalize leaves it zero, which collapses the quad.
            Vector3 normal = Vector3.Cross(v1 - v0, new Vector3(0.0f, 0.0f, 1.0f));
            normal.Normalize();

            // Continuing the example with width 0.05, this gives d = (0,-0.05,1), c = (0,0.05,1),
            // a = (1,0.05,1) and b = (1,-0.05,1), and the two triangles below are (d,c,a) and
            // (a,b,d).
            Vector3 d = v0 + normal * width + offset;
            Vector3 c = v0 - normal * width + offset;
            Vector3 a = v1 - normal * width + offset;
            Vector3 b = v1 + normal * width + offset;

            // s is the index of this quad's first vertex, so the six indices address only the four
            // vertices just added.
            int s = _verts.size;
            _verts.Add(d);
            _verts.Add(c);
            _verts.Add(a);
            _verts.Add(b);

            _tris.Add(s);
            _tris.Add(s + 1);
            _tris.Add(s + 2);

            _tris.Add(s + 2);
            _tris.Add(s + 3);
            _tris.Add(s);

            BoardCell.CellType cell_type = BoardCell.CellType.TYPE1;

            // underlined meshes
            for (int j = 0; j < 4; ++j)
            {
                // Exactly four colours per quad keep the colour list the same length as the vertex
                // list, which Unity requires when mesh colours are assigned.
                if (type1_is_complete)
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
                else
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetCellAltColour(cell_type));
            }

            // --- Special stuff for when the target is completed
            if (type1_is_complete)
            {
                // Add the completed meshes
                d = v0 + normal * completed_width + completed_offset;
                c = v0 - normal * completed_width + completed_offset;
                a = v1 - normal * completed_width + completed_offset;
                b = v1 + normal * completed_width + completed_offset;

                s = _verts.size;
                _verts.Add(d);
                _verts.Add(c);
                _verts.Add(a);
                _verts.Add(b);

                _tris.Add(s);
                _tris.Add(s + 1);
                _tris.Add(s + 2);

                _tris.Add(s + 2);
                _tris.Add(s + 3);
                _tris.Add(s);

                Color colour = MonoSingleton<GameView>.Instance.currentPalette.GetCellColour(cell_type);
                // At weight 0.5 the colour lies halfway between the cell colour and the positive
                // colour; at weight 0 the blend is skipped.
                if (_ending_anim_weight > 0.0f)
                {
                    colour = Color.Lerp(colour, MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour(),
                                        _ending_anim_weight);
                }

                for (int j = 0; j < 4; ++j)
                    _colours.Add(colour);
            }
        }

        // The type2 and type3 passes repeat the type1 steps with only the path and cell type
        // changed, so the three passes must stay in step to draw alike.
        bool type2_is_complete = MonoSingleton<TargetManager>.Instance.IsPathComplete(type2Path);

        // Create type2 mesh
        for (int i = 0; i < type2Path.size - 1; ++i)
        {
            Vector3 v0 = MonoSingleton<Grid>.Instance.GridToWorld(type2Path[i]);
            Vector3 v1 = MonoSingleton<Grid>.Instance.GridToWorld(type2Path[i + 1]);

            Vector3 normal = Vector3.Cross(v1 - v0, new Vector3(0.0f, 0.0f, 1.0f));
            normal.Normalize();

            Vector3 d = v0 + normal * width + offset;
            Vector3 c = v0 - normal * width + offset;
            Vector3 a = v1 - normal * width + offset;
            Vector3 b = v1 + normal * width + offset;

            int s = _verts.size;
            _verts.Add(d);
            _verts.Add(c);
            _verts.Add(a);
            _verts.Add(b);

            _tris.Add(s);
            _tris.Add(s + 1);
            _tris.Add(s + 2);

            _tris.Add(s + 2);
            _tris.Add(s + 3);
            _tris.Add(s);

            BoardCell.CellType cell_type = BoardCell.CellType.TYPE2;

            // underlined meshes
            for (int j = 0; j < 4; ++j)
            {
                if (type2_is_complete)
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
                else
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetCellAltColour(cell_type));
            }

            // Finish off the underlies
            if (type2_is_complete)
            {
                // Add the completed meshes
                d = v0 + normal * completed_width + completed_offset;
                c = v0 - normal * completed_width + completed_offset;
                a = v1 - normal * completed_width + completed_offset;
                b = v1 + normal * completed_width + completed_offset;

                s = _verts.size;
                _verts.Add(d);
                _verts.Add(c);
                _verts.Add(a);
                _verts.Add(b);

                _tris.Add(s);
                _tris.Add(s + 1);
                _tris.Add(s + 2);

                _tris.Add(s + 2);
                _tris.Add(s + 3);
                _tris.Add(s);

                Color colour = MonoSingleton<GameView>.Instance.currentPalette.GetCellColour(cell_type);
                if (_ending_anim_weight > 0.0f)
                {
                    colour = Color.Lerp(colour, MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour(),
                                        _ending_anim_weight);
                }

                for (int j = 0; j < 4; ++j)
                    _colours.Add(colour);
            }
        }

        bool type3_is_complete = MonoSingleton<TargetManager>.Instance.IsPathComplete(type3Path);

        // Create type3 mesh
        for (int i = 0; i < type3Path.size - 1; ++i)
        {
            Vector3 v0 = MonoSingleton<Grid>.Instance.GridToWorld(type3Path[i]);
            Vector3 v1 = MonoSingleton<Grid>.Instance.GridToWorld(type3Path[i + 1]);

            Vector3 normal = Vector3.Cross(v1 - v0, new Vector3(0.0f, 0.0f, 1.0f));
            normal.Normalize();

            Vector3 d = v0 + normal * width + offset;
            Vector3 c = v0 - normal * width + offset;
            Vector3 a = v1 - normal * width + offset;
            Vector3 b = v1 + normal * width + offset;

            int s = _verts.size;
            _verts.Add(d);
            _verts.Add(c);
            _verts.Add(a);
            _verts.Add(b);

            _tris.Add(s);
            _tris.Add(s + 1);
            _tris.Add(s + 2);

            _tris.Add(s + 2);
            _tris.Add(s + 3);
            _tris.Add(s);

            // TYPE3 selects the third palette slots, both for the underline's alternate colour and
            // for the completed colour.
            BoardCell.CellType cell_type = BoardCell.CellType.TYPE3;

            // underlined meshes
            for (int j = 0; j < 4; ++j)
            {
                if (type3_is_complete)
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour());
                else
                    _colours.Add(MonoSingleton<GameView>.Instance.currentPalette.GetCellAltColour(cell_type));

            }

            // Add these after we've done the standard underlines!
            if (type3_is_complete)
            {
                // Add the completed meshes
                d = v0 + normal * completed_width + completed_offset;
                c = v0 - normal * completed_width + completed_offset;
                a = v1 - normal * completed_width + completed_offset;
                b = v1 + normal * completed_width + completed_offset;

                s = _verts.size;
                _verts.Add(d);
                _verts.Add(c);
                _verts.Add(a);
                _verts.Add(b);

                _tris.Add(s);
                _tris.Add(s + 1);
                _tris.Add(s + 2);

                _tris.Add(s + 2);
                _tris.Add(s + 3);
                _tris.Add(s);

                // All four vertices share one colour, so the completed strip has no gradient along
                // its length.
                Color colour = MonoSingleton<GameView>.Instance.currentPalette.GetCellColour(cell_type);
                if (_ending_anim_weight > 0.0f)
                {
                    colour = Color.Lerp(colour, MonoSingleton<GameView>.Instance.currentPalette.GetPositiveColour(),
                                        _ending_anim_weight);
                }

                for (int j = 0; j < 4; ++j)
                    _colours.Add(colour);
            }
        }

        // Set the mesh
        targetMesh.vertices = _verts.ToArray();
        // Vertices are set before triangles, so the indices never point past the vertex array
        // after the earlier Clear; colours follow once the counts match.
        targetMesh.triangles = _tris.ToArray();
        targetMesh.colors = _colours.ToArray();

        // This is needed when a new mesh was created above; otherwise it reassigns the filter's
        // own mesh.
        _MeshFilter.mesh = targetMesh;
    }

}
