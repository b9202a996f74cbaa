/*
 * Holds a hex grid of terrain types, heights and per-hex armor in static arrays indexed x +
 * y*sizeX by the first two cube coordinates, and answers movement, sight and pathfinding queries
 * over it. Start runs as a coroutine on the single instance. It sizes the grid from the texture
 * when one is set, classifies every hex from its pixel color and samples its height by raycast. On
 * later frames it signals the terrain and the forest builder. Other objects then overwrite hexes
 * through Set, SetArmor and the terrain messages. HexesToMove floods action points outward from a
 * unit, while GetPath runs FillLabels backward from the goal and then walks down the labels from
 * the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Map : MonoBehaviour
{
    /// <summary>
    /// Optional layout image; when set, its width and height become the grid size and each pixel's
    /// color decides that hex's type in Start.
    /// </summary>
    public  Texture2D tex;

    public  GameObject forestBuilder;
    public  GameObject terrain;
    public  bool water = true;
    public  Color moveHexColor = new Color(0.47058824f, 0.47058824f, 0.47058824f, 0.5f);

    [System.NonSerialized]
    public static int maxL = 300000;
    /// <summary>
    /// soundOffset, spreadMul, addArrowH, blockCharge, canAttack and armor each hold one entry per
    /// map object value and are indexed by (int)eMapObject of a hex.
    /// </summary>
    [System.NonSerialized]
    public static int[] soundOffset = {0, 1, 1, 0, 1, 1, 0, 1, 1, 1, 1};
    [System.NonSerialized]
    public static float[] spreadMul = {   1,   1,   1, 1, 1,   1, 0.6f, 0.6f,   1, 0.6f, 0.6f    }; 
    [System.NonSerialized]
    public static int[] addArrowH = {0, 5, 0, 0, 8, 0, 0, 0, 8, 0, 0};
    [System.NonSerialized]
    public static int[] blockCharge = {0, 1, 0, 0, 1, 0, 1, 1, 1, 0, 1};
    [System.NonSerialized]
    public static int[] canAttack = {1, 1, 1, 1, 0, 0, 1, 1, 0, 1, 1};
    [System.NonSerialized]
    public static int[] armor = {0,       30,  0,  0,   0, 0, 50,  0, 0,  0, 10    };
    /// <summary>
    /// Cost of entering a hex, indexed first by (int)eUnitType and then by (int)eMapObject of the
    /// target hex; maxL marks a hex that unit type cannot enter.
    /// </summary>
    [System.NonSerialized]
    public static int[][] cost = {    // map objects
                               new int[]{ 3,4, 2, maxL,maxL,maxL,   3,   3, maxL, 2, 2   }, // human
                               new int[]{ 3, maxL, 2,   4, maxL, maxL,maxL,maxL,maxL, 3, maxL }, // elf
                               new int[]{ 3, maxL,1, maxL, maxL, maxL, maxL,  maxL, maxL, 1, 1 }, // orc
                               new int[]{ 3,4, 2, maxL,maxL,maxL,   3,   3, maxL, 2, 2   }, // archer
                               new int[]{ 3, 3, 3, maxL,maxL,maxL,   3,   3, maxL,   3, 3 }, // knigth
                               new int[]{ 3,maxL,3, maxL,maxL, maxL,   3,   3, maxL,   3, 3 }, // swan
                               new int[]{ 3,4, 2, maxL,maxL,maxL,   3,   3, maxL, 2, 2   }, // mage
                               new int[]{ 3,2,2, maxL, maxL,maxL,   3,   3, maxL, 2, 2   }, // wizard
                               new int[]{ maxL, maxL, maxL, 3, maxL, maxL,maxL,maxL,maxL,maxL, maxL }, // boat
                               };   

    [System.NonSerialized]public static int typeArmy = 3;
    /// <summary>
    /// With cellSize = 5*sqrt(3)/3, cellSize*sqrt(3) equals cellSizeX = 5, so hexes in a row sit 5
    /// world units apart and rows sit cellSizeY, about 4.33, apart.
    /// </summary>
    [System.NonSerialized]public static float cellSize = 5 * Mathf.Sqrt(3)/3;  
    [System.NonSerialized]public static float cellSizeX  = 5.0f;
    [System.NonSerialized]public static float cellSizeY  = cellSizeX * Mathf.Sqrt(3)/2;  
    [System.NonSerialized]public static int sizeX  = 25;
    [System.NonSerialized]public static int sizeY  = 25;
    /// <summary>
    /// Largest height step between adjacent hexes that movement, paths and adjacent sight accept.
    /// </summary>
    [System.NonSerialized]public static float maxHDiff = 2.5f;
  

    /// <summary>
    /// Hex type per cell stored as int; null until Start runs.
    /// </summary>
    [System.NonSerialized]protected static int[] map = null;
    static private int[] mapArmor = null;
    /// <summary>
    /// Ground height per hex, sampled once in Start and read by MoveHeigthDiff and GetHCube.
    /// </summary>
    static private float[] mapH = null;
    /// <summary>
    /// Cost-to-target labels written by FillLabels and FillLabelsNoUnits and read by GetPath.
    /// </summary>
    [System.NonSerialized]protected static uint[] labels = null;

    /// <summary>
    /// Remaining action points per hex for HexesToMove; -100 marks a hex not yet reached.
    /// </summary>
    static private int[] aps = null;
    [System.NonSerialized]
    protected static Map instance;


    public static Color GetMoveHexColor() {
        return instance.moveHexColor;
    }

    /// <summary>
    /// Cube offsets of the six neighbours, each summing to zero; Direction and Neighbours index
    /// them 0 to 5.
    /// </summary>
    static private Vector3[] cube_directions = new []{
    new Vector3(1f, -1f, 0f),
    new Vector3(1f, 0f, -1f),
    new Vector3(0f, 1f, -1f),
    new Vector3(-1f, 1f, 0f),
    new Vector3(-1f, 0f, 1f),
    new Vector3(0f, -1f, 1f)
    };
    [System.NonSerialized]
    public static int layerMask = 0;
    [System.NonSerialized]
    public static int layerMaskWall = 0;
    IEnumerator Start() {
        // Stored first, so static calls made during the later yields already find this map.
        instance = this;
        if(tex) {
            // The terrain takes the same texture as its height map and initializes before heights
            // are sampled by raycast below.
            terrain.SendMessage("SetHMap", tex);
            terrain.SendMessage("Init");
            sizeX = tex.width;
            sizeY = tex.height;
        }

        if(terrain.GetComponent(typeof(ChangeTerrainTexture)) == null) {
            terrain.AddComponent(typeof(ChangeTerrainTexture));
        }

        // All per-hex arrays are sized here, after sizeX and sizeY are final.
        map = new int[sizeX*sizeY];
        mapH = new float[sizeX*sizeY];
        mapArmor = new int[sizeX*sizeY];
        labels = new uint[sizeX*sizeY];
        aps = new int[sizeX*sizeY];
        
        for(int x = 0; x < sizeX; x++){
            for(int y = 0; y < sizeY; y++){
                // Height is the raycast ground height under the hex centre; -x-y keeps the cube
                // coordinate summing to zero.
                mapH[x + y*sizeX] = GetH(Cube2World(new Vector3(x,y,-x-y)));
                mapArmor[x + y*sizeX] = 0;
                // Border hexes are noMove whatever the texture says.
                if(x==0 || y == 0 || x == (sizeX-1) || y == (sizeY-1)) {
                    Set(x,y,eMapObject.noMove);
                } else if(!tex) {
                    Set(x,y,eMapObject.empty);
                } else {
                    // Green above 0.8 clears blue, and any leftover mix of blue and green clears
                    // green, so a pixel reads as either a blue obstacle or green road or forest.
                    // Example: (0.5, 0.9, 0.6) loses its blue and becomes road.
                    Color color = tex.GetPixel(x,y);
                    if(color.g> 0.8f) color.b= 0;
                    if(color.b > 0 && color.g > 0) color.g = 0;
                    // Tests run in order: low red is water when water is enabled, then blue gives
                    // obstacles, then green gives road or forest, else empty.
                    if(water && color.r < 0.1f) {
                        Set(x,y,eMapObject.water);
                    }   else if(color.b > 0.8f) {
                        Set(x,y,eMapObject.noMoveNoShoot);
                    } else if(color.b > 0.3f) {
                        Set(x,y,eMapObject.noMove);
                    }  else if(color.g > 0.8f) {
                        Set(x,y,eMapObject.road);
                    } else if(color.g > 0.3f) {
                        Set(x,y,eMapObject.forest);
                    } else {
                        Set(x,y,eMapObject.empty);
                    }
                }
            }
        }
        // Each yield waits one frame, so slope rocks and then the forest are generated after the
        // grid is filled.
        yield return null;
        terrain.SendMessage("GenerateRockOnSlopes");
        yield return null;
        if(forestBuilder)
            forestBuilder.SendMessage("Init");
    }

    static public int GetMoveCost(Vector3 pos, eUnitType type){
        // Off-map positions read as noMoveNoShoot through Get(Vector3).
        return cost[(int)type][(int)Get(pos)];
    }
    
    static public void Set(Vector3 pos,eMapObject t) {
        // Truncates to ints and goes through the virtual Set, so a subclass overriding Set also
        // sees these writes.
        instance.Set((int)pos.x, (int)pos.y, t);
    }
    static public void SetShadow(Vector3 pos, float v) {
        instance.terrain.SendMessage("SetShadow", new Vector3(pos.x, pos.y, v));
    }
    virtual public void SetGroundRock(Vector2 pos) {
        // Ignored until Start has allocated the grid.
        if(map != null) Set((int)pos.x, (int)pos.y, eMapObject.noMove);
    }
    static public void SetRock(Vector3 pos) {
        instance.terrain.SendMessage("SetRock",  new Vector2(pos.x, pos.y));
    }
    static public void SetRoad(Vector3 pos) {
        instance.terrain.SendMessage("SetRoad", new Vector2(pos.x, pos.y));
    }
    virtual public void Set(int x, int y,eMapObject t) {
        map[x+ y*sizeX] = (int)t;
    }
    static public int GetSoundType(Vector3 pos){
        // Uses the unchecked Get(int,int), so the position has to lie on the map.
        return soundOffset[(int)Get((int)pos.x, (int)pos.y)];
    }
    static public eMapObject Get(int x, int y) {
        return (eMapObject)(map[x+ y*sizeX]);
    }
    static public eMapObject Get(Vector3 p) {
        // Off-map positions behave as a hex that blocks both moving and shooting.
        if(!IsValid(p)) return eMapObject.noMoveNoShoot;
        return (eMapObject)(map[(int)(p.x+ p.y*sizeX)]);
    }
    static public void SetArmor(Vector3 p, int a) {
        mapArmor[(int)(p.x+ p.y*sizeX)] = a;
    }
    static public int GetArmor(Vector3 p) {
        // Returns 0 before Start or off the map; otherwise the larger of both armors, e.g. per-hex
        // 20 on a type with base 50 gives 50.
        if(!instance) return 0;
        if(p.x < 0 || p.x >= sizeX || p.y < 0 || p.y >= sizeY) return 0;
        var a = mapArmor[(int)(p.x+ p.y*sizeX)];

        return Mathf.Max(a, armor[(int)Get(p)]);
    }
    static public float GetH(Vector3 pos) {
           // Casts straight down from height 50 for up to 70 units against ground, wall and house
           // colliders; a miss returns 0.
           if(layerMask == 0) layerMask = LayerMask.GetMask(new string[]{"ground"})+  LayerMask.GetMask(new string[]{"wall"}) + LayerMask.GetMask(new string[]{"house"});

        pos.y=50;
        RaycastHit hit = new RaycastHit();
        if(!Physics.Raycast(pos, -Vector3.up, out hit, 70, layerMask)) {
            return 0;
        }
        return hit.point.y;
    }
    static public float GetHMax(Vector3 pos, float radius) {
        if(layerMask == 0) layerMask = LayerMask.GetMask(new string[]{"ground"})+  LayerMask.GetMask(new string[]{"wall"}) + LayerMask.GetMask(new string[]{"house"});

        pos.y=50;
        RaycastHit hit = new RaycastHit();
        
        // Like GetH but sweeps a sphere of the given radius for up to 55 units, so the first
        // surface the sphere touches sets the height.
        if (!Physics.SphereCast (pos, radius, -Vector3.up, out hit, 55, layerMask)) {
            return 0.0f;
        }
        
        return hit.point.y;
    }
    static public float Spread(Vector3 pos) {
        // The world position is rounded to its hex before the spread multiplier is looked up.
        return spreadMul[(int)Get(World2Cube(pos))]; 
    }
    static public int R(int a) {
        return UnityEngine.Random.Range(0, a);
    }
    static public Vector3 Ax2Cube(Vector2 ax) {
        return new Vector3(ax.x, ax.y, - ax.x - ax.y);
    }
    static public Vector2 Cube2Ax(Vector3 cube) {
        return new Vector2(cube.x, cube.y);
    }
    static public Vector3 Cube2World(Vector3 hex) {
        // Axial to world: hex (1,0) lands at x = 5, z = 0 and hex (0,1) at x = 2.5, z about 4.33;
        // y is the ground height there.
        var x = cellSize* Mathf.Sqrt(3) * (hex.x + hex.y/2);
        var z = cellSize*3/2 * hex.y;
        return new Vector3(x, GetH(new Vector3(x, 0, z)), z);
    }
    static public Vector3 World2Cube(Vector3 wPos) {
        // Inverse of Cube2World before rounding; world (5, y, 0) gives (1, 0, -1).
        var x = (wPos.x * Mathf.Sqrt(3)/3 - wPos.z/3)/cellSize;
        var z = (wPos.z * 2/3)/cellSize;
        return CubeRound(new Vector3(x, z, - x - z));
    }
    static public Vector3 CubeLerp(Vector3 a, Vector3 b, float t) {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
    static public Vector3[] CubeLine(Vector3 a, Vector3 b){
        // Samples n+1 evenly spaced points and rounds each to a hex; distances 0 and 1 return the
        // endpoints directly, so no sample divides by n = 0.
        var n = Distance(a,b);
        if(n<1) return new Vector3[]{a}; else 
        if(n<2) return new Vector3[]{a,b};
        var res = new Vector3[n+1];
        for(int i = 0; i<=n; i++) {
            res[i] = CubeRound(CubeLerp(a,b,i*1.0f/n));
        }
        return res;
    }
    static public bool IsVisible(Vector3 a, Vector3 b){
        var line =  CubeLine(a, b);
        if(line.Length < 2) return true;
        // Both ends are raised 2.5 units as an eye height above the stored ground height.
        var aH = GetHCube(a) + 2.5f;
        var bH = GetHCube(b) + 2.5f;
        
        // Adjacent hexes have nothing between them, so only the height step decides.
        if(line.Length == 2) {
            if(Mathf.Abs(aH - bH) > maxHDiff) return false;
            return true;
        }
        
        // Each intermediate hex, raised by its addArrowH, must stay at or below the straight line
        // between the eye heights. Example: eye heights 2.5 and 6.5 on a 5-hex line limit the
        // middle hex (i = 2) to 4.5.
        var step = 1.0f/(line.Length-1);
        for(int i = 1; i < line.Length-1; i++) {
            int ha = addArrowH[(int)Get(line[i])];
            if(GetHCube(line[i]) + ha > Mathf.Lerp(aH, bH, i*step)) return false;
        }
        return true;
    }
    /// <summary>
    /// Rounds each coordinate, then recomputes the one with the largest rounding error so the sum
    /// stays zero. Example: (0.4, 0.4, -0.8) rounds to (0, 0, -1) with errors 0.4, 0.4, 0.2, so y
    /// is recomputed, giving (0, 1, -1).
    /// </summary>
    static public Vector3 CubeRound(Vector3 h) {
        var rx = Mathf.Round(h.x);
        var ry = Mathf.Round(h.y);
        var rz = Mathf.Round(h.z);
 
        var x_diff = Mathf.Abs(rx - h.x);
        var y_diff = Mathf.Abs(ry - h.y);
        var z_diff = Mathf.Abs(rz - h.z);
     
        if (x_diff > y_diff && x_diff > z_diff)
            rx = -ry - rz;
        else if (y_diff > z_diff)
            ry = -rx - rz;
        else
            rz = -rx - ry;
 
        return new Vector3(rx, ry, rz);
    }

    static public Vector3 Direction(int dir) {
        return cube_directions[dir];
    }

    static public int Distance(Vector3 a, Vector3 b) {
        // Half the sum of absolute differences; (0,0,0) to (2,-1,-1) gives (2+1+1)/2 = 2.
        return (int)((Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) + Mathf.Abs(a.z - b.z))/2);
    }

    static public Vector3[] HexesEmpty(Vector3 pos, object range) {
        // Range arrives as an object and is converted by Convert.ToInt32. Keeps only empty, road
        // or wall hexes with no unit, compacted into a new array, and returns null rather than an
        // empty array when none qualify.
        var highlightsNeighbor = HexesInRange(pos, System.Convert.ToInt32(range));
        Vector3[] result = new Vector3[highlightsNeighbor.Length];
        int addIndex = 0;
        for(int i = 0; i < highlightsNeighbor.Length; i++){
            if(IsEmptyPlace(highlightsNeighbor[i])) {
                result[addIndex] = highlightsNeighbor[i];
                addIndex ++;
            }
        }
        if(addIndex == 0) return null;
        highlightsNeighbor = new Vector3[addIndex];
        for(int i = 0; i < addIndex; i++){
            highlightsNeighbor[i] = result[i];
        }
        return highlightsNeighbor;
    }
    static private bool IsEmptyPlace(Vector3 pos) {
        switch(Get(pos)) {
        case eMapObject.empty:
        case eMapObject.road:
        case eMapObject.wall:
            return NoUnitHere(pos);
        default: return false;
        }
    }
    static public int Area(int range) {
        // Hex count within a range, 1 + 6 + 12 + ...; Area(2) = 12 + 6 + 1 = 19, and ranges below
        // 1 give 1.
        return range < 1 ? 1 : range*6  + Area(range-1);
    }
    
    static public Vector3[] HexesInRange(Vector3 hex, int range) {
        var res = new Vector3[Area(range)];
        int n = 0;
        // Visits every (q, r, s) with q+r+s = 0, exactly Area(range) offsets, so res is filled
        // completely; results are not clipped to the map.
        for (int q = -range; q <= range; q++)
        {
            for (var r = -range; r <= range; r++)
            {
                for (var s = -range; s <= range; s++) {
                    if (q + r + s == 0) {
                        res[n++] = new Vector3(q,r,-q-r) + hex;
                    }
                }
            }
        }
        return res;
    }
    static public Vector3[] HexesInRanges(Vector3 hex, int rangeMin, int range) {
        var res = new Vector3[Area(range)];
        int n = 0;
        for (int q = -range; q <= range; q++)
        {
            for (var r = -range; r <= range; r++)
            {
                for (var s = -range; s <= range; s++) {
                    // Keeps only hexes at distance rangeMin or more, then copies the first n into
                    // a right-sized array.
                    if (q + r + s == 0 && Distance(hex + new Vector3(q,r,s), hex) >= rangeMin) {
                        res[n++] = new Vector3(q,r,-q-r) + hex;
                    }
                }
            }
        }
        var rRes = res;
        res = new Vector3[n];
        for(var i = 0; i < n; i++) {
            res[i] = rRes[i];
        }
        return res;
    }
    static public float MoveHeigthDiff(Vector3 a, Vector3 b) {
        // Off-map ends return 50, far above maxHDiff, so such a step is refused.
        if(!IsValid(a) || !IsValid(b)) return 50.0f;
        var aM = Get(a);
        var bM = Get(b);
        // Stairs or a lift at either end, or walls at both ends, ignore the height difference.
        if(aM == eMapObject.stairs || bM == eMapObject.stairs) return 0;
        if(aM == eMapObject.lift || bM == eMapObject.lift) return 0;
        if(aM == eMapObject.wall && bM == eMapObject.wall) return 0;
        return Mathf.Abs(mapH[(int)((a.x + a.y*sizeX))]-mapH[(int)((b.x + b.y*sizeX))]);
    }
    static public float GetHCube(Vector3 a) {
        // Off-map positions read as height 50.
        return IsValid(a) ? mapH[(int)((a.x + a.y*sizeX))] : 50.0f;
    }
    static public void ClearAPs() {
        for(int i = 0, up = aps.Length; i < up; i++) {
            aps[i] = -100;
        }
    }
    static public void SetAP(Vector3 pos,int v) {
        if(pos.x < 0 || pos.x >= sizeX || pos.y < 0 || pos.y >= sizeY) return;
        aps[(int)(pos.x+ pos.y*sizeX)] = v;
    }
    static public int GetAP(Vector3 pos) {
        if(pos.x < 0 || pos.x >= sizeX || pos.y <0 || pos.y >= sizeY) return -1;
        return (aps[(int)(pos.x+ pos.y*sizeX)]);
    }
    static public Vector3[] HexesToMove(Vector3 hex, eUnitType type, int actionPoints, eParty party) {
        // Breadth-first flood of remaining action points; the result lists each reached hex once,
        // in the order first reached, without the start hex.
        var r = new UnityScript.Lang.Array();
        ClearAPs();
        Vector3 buf = hex;
        SetAP(hex, actionPoints);
        List<Vector3> open = new List<Vector3>();
        open.Add(buf);
        
        while(true) {
            int ap = GetAP(buf);
            if(ap > 0) {
                var nch = Neighbours(buf);
                for(int i = 0; i < nch.Length; i++) {
                    // Entering costs the target hex's value for this unit type. Example: 6 points
                    // and cost 3 leave 3; a further cost-3 hex leaves 0, which is still listed but
                    // spreads no further, since only hexes above 0 expand.
                    int apRemain = ap - cost[(int)(type)][(int)Get(nch[i])];

                    // A hex next to an armed enemy can still be entered, but the move ends there
                    // with 0 points left.
                    if(apRemain > 0 && UnitManager.IsEnemyArmedUnitAround(nch[i], party)) {
                        apRemain = 0;
                    }
                    // A hex is updated only when this route leaves more points than any earlier
                    // one, it is unoccupied and the height step is allowed; a better route
                    // re-queues it so its neighbours are rechecked.
                    if(apRemain >= 0 && apRemain > GetAP(nch[i]) && NoUnitHere(nch[i]) && MoveHeigthDiff(buf, nch[i]) <= maxHDiff) {

                        // Only a hex's first arrival adds it to the result.
                        if(GetAP(nch[i]) == -100) {
                            r.Add(nch[i]);
                        }
                        SetAP(nch[i], apRemain);
                        open.Add(nch[i]);
                    }
                }
            }
            if(open.Count < 1) break;
            buf = open[0];
            open.RemoveAt(0);
        }   
        // Returns null, not an empty array, when nothing is reachable.
        if(r.length <1)return null;
        Vector3[] res = new Vector3[r.length];
        for(int i =0; i < r.length; i++) {
            res[i]= (Vector3)r[i];
        }
        return res;
    }
    static public Vector3[] Neighbours(Vector3 hex) {
        var res = new Vector3[6];
        for(int i = 0; i < 6; i++) {
            res[i] = hex + Direction(i);
        }

        return res;
       
    }
    static public Vector3[] GetPath(Vector3 start, Vector3 end, eUnitType type, eParty party) {
        if(!IsValid(start) || !IsValid(end)) return null;
        FillLabels(start, end, type, party);
        // A reached start holds 29000, while an unreached one keeps maxL+1, which is above 30000
        // and means no route.
        if(GetLabel(start) > 30000) return null;
        
        // Sized by the start label as an upper bound; the array is trimmed to n steps at the end.
        Vector3[] r = new Vector3[GetLabel(start)];
        int n = 0;
        Vector3 ac = start;
        // Walks down the labels: from each hex it moves to the neighbour with the lowest label
        // below its own, checking the height step from the hex it stands on. The path excludes
        // start and ends with end, whose label is 0.
        while(ac != end) {
            var nch = Neighbours(ac);
            int lr = GetLabel(ac);
            var nac =ac;
            for(int i = 0; i < nch.Length; i++) {
                if(GetLabel(nch[i]) >= maxL) continue;
                if(MoveHeigthDiff(nac, nch[i]) > maxHDiff) continue;
                var l =  GetLabel(nch[i]);
                if(l<lr) {
                    lr = l;
                    r[n] = nch[i];
                    ac = nch[i];
                }
            }
            n++;
        }
        if(n < r.Length) {
            Vector3[] r2 = r;
            r = new Vector3[n];
            for(int i = 0; i < n; i++) {
                r[i] = r2[i];
            }
        }
        return r;
    }
    static public void ClearLabels() {
        for(int i = 0, up = labels.Length; i < up; i++) {
            // maxL+1 marks a hex as not yet labelled.
            labels[i] = ((uint)maxL +1);
        }
    }
    static public void SetLabel(Vector3 pos, int v) {
        if(pos.x < 0 || pos.x >= sizeX || pos.y < 0 || pos.y >= sizeY) return;
        labels[(int)(pos.x+ pos.y*sizeX)] = (uint)v;
    }
    static public int GetLabel(Vector3 pos) {
        // Off-map reads as maxL+2, above every real or unvisited label.
        if(pos.x < 0 || pos.x >= sizeX || pos.y <0 || pos.y >= sizeY) return maxL+2;
        return (int)(labels[(int)(pos.x+ pos.y*sizeX)]);
    }
    static public bool IsValid(Vector3 pos) {
        return (pos.x >= 0 && pos.x < sizeX && pos.y >= 0 && pos.y < sizeY);
    }
    static public bool NoUnitHere(Vector3 pos) {
        return UnitManager.GetUnitAt(pos) == null;
    }
    static public void FillLabels(Vector3 start, Vector3 end, eUnitType type, eParty party) {
        // Labels hexes with accumulated cost toward end, expanding outward from end and each time
        // taking the open hex with the smallest label next, in the manner of Dijkstra's algorithm.
        ClearLabels();
        
        Vector3 ac = end;
        SetLabel(end, 0);
        var open = new List<Vector3>();
        open.Add(ac);
        bool finish = false;
        while(true) {
            int label = GetLabel(ac);
            var ngh = Neighbours(ac);
            for(int i = 0; i < ngh.Length; i++) {
                // Cost of stepping onto the neighbour, plus 9 when an armed enemy is next to it,
                // which makes routes past enemies cost more.
                var cs = label  + cost[(int)(type)][(int)Get(ngh[i])];
                if(UnitManager.IsEnemyArmedUnitAround(ngh[i], party)) cs += 9;
                float mh = MoveHeigthDiff(ac, ngh[i]);
                // The start is tested before the occupancy check because the moving unit stands on
                // it; reaching it stops the search at once with label 29000.
                if(ngh[i] == start) {
                    if(mh > maxHDiff) continue;
                    SetLabel(ngh[i], 29000);
                    finish = true;
                    break;
                }
                if(cs >= maxL) continue;
                // A neighbour is labelled when unvisited or when this route is cheaper; it can
                // enter the open list more than once, and later scans read its current label.
                if(GetLabel(ngh[i]) == maxL+1 || GetLabel(ngh[i]) > cs) {
                    if(!NoUnitHere(ngh[i])) continue;
                    if(mh > maxHDiff) continue;
                    SetLabel(ngh[i], cs);
                    open.Add(ngh[i]);

                }
            }
            if(finish) break;
            if(open.Count < 1) break;
            int ind = 0;
            int minL = maxL;
            // Linear scan for the smallest label, which is swapped to index 0 and popped; minL
            // starts at maxL, so index 0 is taken when no entry is below it.
            for(int i = 0; i < open.Count; i ++) {
                int newL = GetLabel(open[i]);
                
                if(newL < minL) {
                    minL = newL;
                    ind = i;
                }
            } 
            if(ind > 0) {
                ac = open[0];
                open[0] = open[ind];
                open[ind] = ac;
            }
            ac = open[0];
            open.RemoveAt(0);
            
        }
    }
    /// <summary>
    /// Labels each reachable hex with accumulated cost from start, ignoring units and enemies.
    /// Unlike FillLabels, it charges the cost of the hex being left and uses a plain first-in
    /// first-out list, re-queuing a hex whenever a cheaper label arrives.
    /// </summary>
    static public void FillLabelsNoUnits(Vector3 start, eUnitType type) {
        ClearLabels();
        Vector3 ac = start;
        SetLabel(start, 0);
        var open = new List<Vector3>();
        open.Add(ac);
        while(true) {
            int acLabel = GetLabel(ac);
            int label = acLabel + cost[(int)(type)][(int)Get(ac)];
            // A hex whose exit cost pushes the label past maxL is not expanded.
            if(label < maxL+1){
                var ngh = Neighbours(ac);
                for(int i = 0; i < ngh.Length; i++) {
                    if(GetLabel(ngh[i]) == maxL+1 || GetLabel(ngh[i]) > label) {
                        if(MoveHeigthDiff(ac, ngh[i]) > maxHDiff) continue;
                        SetLabel(ngh[i], label);
                        open.Add(ngh[i]);
                        
                    }
                }
            }
            if(open.Count < 1) break;
            ac = open[0];
            open.RemoveAt(0);
            
        }
    }

}
