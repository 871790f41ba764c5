/*
 * Builds the house scene from two XML text assets fetched through the asset loader: a layout with
 * walls, floors, objects, decals and baseboards, and a household item list. Awake resolves the
 * house type and the loader, and Init requests both assets. Each load callback and Start sets its
 * own readiness flag, and whichever of the three runs last calls BuildHouse, so building waits for
 * both parses and for Unity's Start. BuildHouse clears the grid and creates floors before walls,
 * because wall face choice reads floor types back from the grid. Layout coordinates are swapped on
 * the way in: XML x becomes world z and XML y becomes world x.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseBuilder : MonoBehaviour
{
    /// <summary>
    /// Indices into the six-entry material array of a wall cube, one per face. The value both (-1)
    /// marks a face that has not been chosen yet.
    /// </summary>
    public class WallCubeFaces
    {
        public const int both = -1;
        public const int posZ = 0;
        public const int posY = 1;
        public const int negZ = 2;
        public const int negY = 3;
        public const int negX = 4;
        public const int posX = 5;

        /// <summary>
        /// Returns the opposite face on the same axis, e.g. posZ (0) gives negZ (2). Any other
        /// value, including both, returns both.
        /// </summary>
        public static int Flip( int inVal ) {
            switch (inVal) {
            case posZ: return negZ;
            case negZ: return posZ;
            case posX: return negX;
            case negX: return posX;
            case posY: return negY;
            case negY: return posY;
            }
            return both;
        }
    }

    /// <summary>
    /// When the data model is found, Awake overwrites this from the household. It selects which XML
    /// asset ids Init requests.
    /// </summary>
    [SerializeField]
    public HouseType.eHouseType m_HouseType = HouseType.eHouseType.Suburban;

    /// <summary>
    /// Filled by InitFromHouseXml and iterated by the Build and Place methods, so BuildHouse cannot
    /// run usefully before the house XML is parsed.
    /// </summary>
    private XMLNodeList m_wallNodes = null;
    private XMLNodeList m_floorNodes = null;
    private XMLNodeList m_objectNodes = null;
    private XMLNodeList m_decalNodes = null;
    private XMLNodeList m_baseboardNodes = null;

    private Grid m_grid = null;
    private GlobalDataModel globalDataModel;

    private BraveBexLoader _loader;
    /// <summary>
    /// One flag per asset. Each callback sets its own flag, then checks the other flag and _started
    /// before building.
    /// </summary>
    private bool _houseDataReady = false;
    private bool _householdDataReady = false;

    private bool _loadWalls = true;
    private bool _loadHouseObjs = true;

    /// <summary>
    /// Set only in Start. This keeps a load that completes during Awake from building the house
    /// before Start has run.
    /// </summary>
    private bool _started = false;

    /// <summary>
    /// Loaded at the start of BuildWalls and instantiated by CreateWall for every wall.
    /// </summary>
    private GameObject _wallCubeTemplate;
    /// <summary>
    /// Recreated on each BuildHouse call and used by PlaceBaseboard and PlaceDecals.
    /// </summary>
    private PlaneMaker _planeMaker;

    /// <summary>
    /// Replaced at the end of each completed BuildWalls with the walls created in that pass. Scene
    /// boundary and transparent walls are not included.
    /// </summary>
    public GameObject[] walls;
    /// <summary>
    /// Limits manager startup and event manager creation to the first BuildHouse. It is cleared
    /// near the end of that method.
    /// </summary>
    private bool firstLoad = true;

    public HouseBuilder ()
    { }

    public void Awake ()
    {
        _started = false;
        // The household's house type overrides the serialized default here, before Init picks
        // asset ids from it.
        globalDataModel = BraveBexUtils.GetItSafely<GlobalDataModel>("Data Model/GlobalDataModel");
        if (globalDataModel != null)
        {
            m_HouseType = (HouseType.eHouseType)globalDataModel.houseHold.HouseType;
        }
        else
        {
            Debug.LogError("GlobalDataModel not found.");
        }

        m_grid = GetComponent<Grid>();

        GameObject go = GameObject.Find("AssetLoader");
        if (go != null)
        {
            _loader = go.GetComponent<BraveBexLoader>();
        }

        // If the loader is already ready, the assets are requested immediately. Otherwise Init is
        // attached to the loader's Ready event.
        if (_loader != null)
        {
            if (_loader.IsReady)
            {
                Init ();
            }
            else
            {
                _loader.Ready += Init;
            }
        }
        else
        {
            Debug.LogError("Could Not Find AssetLoader Object.  This is a big problem for loading things.");
        }
    }

    private void Init ()
    {
        // Load House XMl
        _houseDataReady = false;
        // The household asset id is the house asset id with "holdItems" appended. For a house id
        // H, the request is for "HholdItems".
        _loader.RequestTextAsset (HouseType.GetHouseXmlAssetId (m_HouseType), InitFromHouseXml);

        // Load Household XML
        _householdDataReady = false;
        _loader.RequestTextAsset (
            HouseType.GetHouseXmlAssetId (m_HouseType) + "holdItems",
            InitFromHouseholdXML);
    }

    /// <summary>
    /// Parses the layout and keeps one node list per element name, then builds only if the
    /// household data and Start are already done.
    /// </summary>
    private void InitFromHouseXml (string houseText)
    {
        XMLReader xmlReader = new XMLReader ();
        XMLNode rootNode = xmlReader.read (houseText);
        XPath xBase = new XPath ();
        m_wallNodes = xBase.parse (rootNode, "wall");
        m_floorNodes = xBase.parse (rootNode, "floor");
        m_objectNodes = xBase.parse (rootNode, "object");
        m_decalNodes = xBase.parse (rootNode, "decal");
        m_baseboardNodes = xBase.parse(rootNode, "baseboard");

        _houseDataReady = true;
        if (_householdDataReady && _started) {
            BuildHouse();
        }
    }
    
    /// <summary>
    /// Hands the parsed household root to HouseholdItemManager, then builds only if the house data
    /// and Start are already done.
    /// </summary>
    private void InitFromHouseholdXML( string houseHoldText )
    {
        XMLReader xmlReader = new XMLReader ();
        XMLNode rootNode = xmlReader.read (houseHoldText);
        HouseholdItemManager.init( rootNode );
        _householdDataReady = true;
        if (_houseDataReady && _started) {
            BuildHouse ();
        }
    }

    public void Start ()
    {
        _started = true;
        if (_houseDataReady && _householdDataReady)
        {
            BuildHouse ();
        }
    }

    public void BuildHouse ()
    {
        // Both flags are set to true right here, so the wall and object branches below run on
        // every call.
        _loadWalls = _loadHouseObjs = true;

        _planeMaker = new PlaneMaker ();

        // If this method is called a second time, make sure there are no leftover walls or floors.
         m_grid.Clear ();

        // Floors must come first. CreateFloor registers each floor with the grid, and BuildWalls
        // queries the grid's floor types to decide which wall faces are outdoor.
        BuildFloors ();

        if (_loadWalls) {
            BuildWalls ();
            // Uses the PlaneMaker created at the top of this method.
            PlaceBaseboard();
        }

        if (_loadHouseObjs) {
            PlaceGameObjects ();
            PlaceDecals ();
        }


        // Runs after PlaceGameObjects, which assigns gameObject on each StaticItem it placed. Each
        // match then has its saved state reapplied to its scene object.
        List<StaticItem> beds = XMLData.GetAllObjectsWithIdString( "4900" ); // get the beds.
        for ( int i = 0, count = beds.Count; i < count; ++i )
        {
            StaticItem obj = beds[i];
            ItemStateManager.instance.SetItemToExistingState ( obj.ID, obj.gameObject );
        }

        // Runs only at home on the first build. It starts timed actions, starts the garden plots
        // if objects were loaded, and creates each event manager, calling init immediately after
        // construction.
        if ( globalDataModel.AtHome && firstLoad )
        {
            TimedActionManager.instance.startUpdating();
            if (_loadHouseObjs)
            {
                GardenPlotManager.Instance.StartUpdating();
            }

                globalDataModel.disasterManager = new DisasterManager(globalDataModel.houseHold);
                globalDataModel.disasterManager.init();

            globalDataModel.houseHold.positiveEventManager = new PositiveEventManager ( globalDataModel.houseHold);
            globalDataModel.houseHold.positiveEventManager.init();
            
                globalDataModel.houseHold.randomEventManager = new RandomEventManager ();
                globalDataModel.houseHold.randomEventManager.init();
        }
        
        // hack for fixport nav bug
        globalDataModel.Player.objPlayer.transform.parent.position = XMLData.GetAllObjectsWithIdString("CharacterStartReference")[0].Coordinates;
        
        // Each start-reference lookup takes the first match, [0].
        if(globalDataModel.houseHold.Spouse != null)
            globalDataModel.houseHold.Spouse.objPlayer.transform.parent.position = XMLData.GetAllObjectsWithIdString("SpouseStartReference")[0].Coordinates;

        // Children are numbered from 1, so the first kid goes to ChildStartReference1 and the
        // second to ChildStartReference2.
        int childNumber = 1;
        foreach(Character kid in globalDataModel.houseHold.Kids)
        {
            kid.objPlayer.transform.parent.position = XMLData.GetAllObjectsWithIdString("ChildStartReference" + (childNumber++))[0].Coordinates;
        }
        
        PetController.instance.PlaceFish();
        
        // fish tank must be placed before grid calls its start so that
        // building the grid will work correctly
        firstLoad = false;

        // Frees Resources-loaded assets that nothing references after the build.
        Resources.UnloadUnusedAssets();
    }

    protected void Update ()
    {
    }

    /// <summary>
    /// Rebuilds walls only, without baseboards, and adds another "Walls" parent object on each
    /// call.
    /// </summary>
    public void LoadWalls ()
    {
        BuildWalls ();
    }
    /// <summary>
    /// Places items only. Decals are not placed and bed states are not restored.
    /// </summary>
    public void LoadHouseObjs ()
    {
        PlaceGameObjects ();
    }
    /// <summary>
    /// Each floor node becomes a plane primitive. Width and height describe the XML extent along x
    /// and y, and z is the world height.
    /// </summary>
    protected void BuildFloors ()
    {
        string ID = string.Empty;
        float posX = 0;
        float posY = 0;
        float posZ = 0;
        float width = 0;
        float height = 0;
        string src = string.Empty;

        Vector3 position = new Vector3();
        Vector3 scale = new Vector3();

        // A new "Floors" parent is created on every call, so floors from the previous build are
        // not reused.
        GameObject parent = new GameObject("Floors");
        parent.transform.parent = transform;

        foreach (XMLNode floorObj in m_floorNodes)
        {
            // Values are reset for each node, so a missing attribute falls back to 0 or empty
            // instead of carrying over from the previous floor.
            ID = string.Empty;
            posX = posY = posZ = width = height = 0;
            src = string.Empty;

            //get Attributes in the floor blueprint
            foreach (KeyValuePair<string, string> floorAttState in floorObj.attributes)
            {
                switch (floorAttState.Key)
                {
                    case "id":
                        ID = floorAttState.Value;
                        break;

                    case "x":
                        // x, y, width and height go through integer conversion, so they must be
                        // whole numbers. Only z is read as a double.
                        posX = System.Convert.ToInt32(floorAttState.Value);
                        break;
                    case "y":
                        posY = System.Convert.ToInt32(floorAttState.Value);
                        break;
                    case "z":
                        posZ = (float)System.Convert.ToDouble(floorAttState.Value);
                        break;
                    case "width":
                        width = System.Convert.ToInt32(floorAttState.Value);
                        break;
                    case "height":
                        height = System.Convert.ToInt32(floorAttState.Value);
                        break;
                    case "src":
                        src = floorAttState.Value;
                        break;
                }
            }

            // The plane's centre sits at half its extent. For x=100 and width=200, world z is 200;
            // for y=0 and height=300, world x is 150.
            position.y = posZ;
            position.x = posY + (height / 2);
            position.z = posX + (width / 2);

            // Unity's plane primitive is 10×10 units, so each extent is divided by 10. A height of
            // 300 gives scale.x 30.
            scale.x = height / 10;
            scale.z = width / 10;
            scale.y = 1;

            CreateFloor (ID, position, scale, src).transform.parent = parent.transform;
        }
    }
    protected GameObject CreateFloor (string name, Vector3 position, Vector3 scale, string src)
    {
        GameObject floor = GameObject.CreatePrimitive (PrimitiveType.Plane);

        floor.name = name;
        floor.transform.position = position;
        floor.transform.localScale = scale;

        // Uses the legacy renderer property and casts it to a MeshRenderer.
        MeshRenderer meshRenderer = floor.renderer as MeshRenderer;

        // Pick appropriate grass texture
        if (src == "AFMaterials_Grass_Small")
        {
            // Only the small grass source is swapped, to snow or wet grass, and only once the
            // weather manager has initialized.
            if (globalDataModel.weatherManager.hasInitialized && globalDataModel.weatherManager.basicWeather == "snow")
                src = "AFMaterials_Snow";
            else if (globalDataModel.weatherManager.hasInitialized && globalDataModel.weatherManager.basicWeather == "rain")
                src = "AFMaterials_Grass_Wet";
        }

        // If no material with this name exists, the floor keeps the primitive's default material
        // but is still registered with the grid.
        Material material = Resources.Load("Materials/" + src, typeof(Material)) as Material;

        if (material)
        {
            // Copying keeps per-floor tiling from changing the shared material asset.
            Material copy = new Material (material);
            Texture texture = copy.GetTexture ("_MainTex");
            Vector2 textureScale = copy.GetTextureScale ("_MainTex");
            // Tiling is world size over texture pixels. With scale.x 30 (300 units) and a
            // 256-pixel texture height, the texture repeats about 1.17 times.
            textureScale.x = (scale.x * 10) / texture.height;
            textureScale.y = (scale.z * 10) / texture.width;
            copy.SetTextureScale("_MainTex", textureScale);
            meshRenderer.material = copy;
        }

        if (m_grid)
        {
            // The dirt type is keyed by the final src, after any weather substitution, so the
            // substitute names need their own entries.
            int floorDirtType = XMLData.floorAndDirtTypes[src];
            m_grid.AddFloor(floor, floorDirtType);
        }

        return floor;
    }
    /// <summary>
    /// Each wall node becomes an instance of the WallCube prefab. The grid's floor types on either
    /// side decide which face is siding and which is interior.
    /// </summary>
    protected void BuildWalls ()
    {
        string ID = string.Empty;
        float posX = 0, posY = 0;
        string direction = string.Empty;
        float size = 0, height = 0;
        string src = string.Empty;

        Vector3 position = new Vector3();
        Vector3 scale = new Vector3();
        GameObject parent = new GameObject("Walls");
        parent.transform.parent = transform;
        List<GameObject> wallObjects = new List<GameObject>();

        // Some walls will be connected to other walls. In those cases we
        // want to only have a texture on the face that shows.

        _wallCubeTemplate = Resources.Load("WallCube", typeof(GameObject)) as GameObject;
        // When the template is missing, no walls are made and the walls array keeps its previous
        // contents.
        if (_wallCubeTemplate == null)
        {
            Debug.LogError("Could Not Find WallCube, exiting wall building.");
            return;
        }

        foreach (XMLNode wallObj in m_wallNodes)
        {
            ID = string.Empty;
            posX = posY = height = 0;
            size = 0;
            direction = string.Empty;
            src = string.Empty;

            //get Attributes in the wall blueprint
            foreach (KeyValuePair<string, string> wallAttState in wallObj.attributes)
            {
                switch (wallAttState.Key)
                {
                    case "id":
                        ID = wallAttState.Value;
                        break;
                    case "x":
                        posX = System.Convert.ToInt32(wallAttState.Value);
                        break;
                    case "y":
                        posY = System.Convert.ToInt32(wallAttState.Value);
                        break;
                    case "direction":
                        direction = wallAttState.Value;
                        break;
                    case "size":
                        size = System.Convert.ToInt32(wallAttState.Value);
                        break;
                    case "height":
                        height = System.Convert.ToInt32(wallAttState.Value);
                        break;
                    case "src":
                        src = wallAttState.Value;
                        break;
                }
            }

            // The wall is centred at half its height, and scale.y is the full height.
            position.y = height / 2;

            // A vertical wall runs along world x, with its length in scale.x and a thickness of
            // 15. For x=200, y=100 and size=300, the centre is (250, h/2, 200) and the scale is
            // (300, h, 15).
            if (direction == "vertical")
            {
                position.x = posY + (size / 2);
                position.z = posX;
                scale.x = size;
                scale.z = 15f;
            }
            else
            {
                position.x = posY;
                position.z = posX + (size / 2);
                scale.x = 15f;
                scale.z = size;
            }

            scale.y = height;

            // Walls whose id contains "SceneBoundry", or whose src is the transparent swatch, get
            // no object, no grid entry and no place in walls.
            if (ID.IndexOf("SceneBoundry") == -1 && src != "Materials_Transparent_Swatch" )
            {
                GameObject thisWall;
                // Each side is probed 85 units from the wall's centre. An outdoor cell makes that
                // side the outside face; otherwise it becomes the inside face.
                int outFace = WallCubeFaces.both, inFace = WallCubeFaces.both;
                if (direction == "vertical")
                {
                    // these walls are positioned front to back,
                    // so a vertical wall at xPos = 0 will appear to be
                    // outside the camera if it points in the +z direction.
                    // for this reason, we invert the values of the front / back walls.
                    if (m_grid.TranslateToCell(position.x, position.z - 85).floorType == Cell.FloorType.OUTDOOR)
                        outFace = WallCubeFaces.negZ;
                    else
                        inFace = WallCubeFaces.negZ;
                    // When both probes land outdoors, outFace ends as posZ and inFace stays both.
                    // When both land indoors, inFace is posZ and outFace stays both. CreateWall
                    // resolves the face left at both.
                    if (m_grid.TranslateToCell(position.x, position.z + 85).floorType == Cell.FloorType.OUTDOOR)
                        outFace = WallCubeFaces.posZ;
                    else
                        inFace = WallCubeFaces.posZ;
                }
                else
                {
                    // these walls are positioned left to right from the exterior pov.
                    if (m_grid.TranslateToCell(position.x - 85, position.z).floorType == Cell.FloorType.OUTDOOR)
                        outFace = WallCubeFaces.negX;
                    else
                        inFace = WallCubeFaces.negX;
                    // Same rule along world x for walls running along z. The second probe
                    // overwrites the face set by the first when both sides match.
                    if (m_grid.TranslateToCell(position.x + 85, position.z).floorType == Cell.FloorType.OUTDOOR)
                        outFace = WallCubeFaces.posX;
                    else
                        inFace = WallCubeFaces.posX;
                }
                thisWall = CreateWall(ID, position, scale, src, outFace, inFace);
                thisWall.transform.parent = parent.transform;
                wallObjects.Add(thisWall);
            }
        }

        walls = wallObjects.ToArray ();
    }
    /// <summary>
    /// Instantiates the template, paints the chosen outside face with siding and the inside face
    /// with src, paints the other four faces with beige stucco, then registers the wall.
    /// </summary>
    protected GameObject CreateWall (string name, Vector3 position, Vector3 scale, string src,
                                     int outsideFaceIndex, int insideFaceIndex)
    {
        
        GameObject wall = Instantiate(_wallCubeTemplate) as GameObject;
        wall.name = name;
        wall.transform.position = position;
        wall.transform.localScale = scale;

        MeshRenderer meshRenderer = wall.renderer as MeshRenderer;
        Material[] mats = meshRenderer.materials;
        // A template with fewer than six materials is returned unpainted. It also gets no
        // FootprintComponent and no grid registration.
        if (mats.Length < 6)
        {
            return wall;
        }

        string insideSrc = src;
        string outsideSrc = "AFMaterials_House_Siding";
        string whiteWall = "AFMaterials_Wall_Tile_Stucco_Beige";

        // Both sides outdoor: the inside face becomes the flip of the outside face, and it also
        // gets siding.
        if (insideFaceIndex == WallCubeFaces.both )
        {
            insideFaceIndex = WallCubeFaces.Flip( outsideFaceIndex );
            insideSrc = outsideSrc;
        }

        // Both sides indoor: the outside face becomes the flip of the inside face, using the
        // interior src. For example, inside posZ gives outside negZ, both interior.
        if (outsideFaceIndex == WallCubeFaces.both )
        {
            outsideFaceIndex = WallCubeFaces.Flip (insideFaceIndex);
            outsideSrc = insideSrc;
        }

        // ApplyMatTexToWallMat returns null when a material is missing, leaving that slot null.
        mats [insideFaceIndex] = ApplyMatTexToWallMat (scale, insideSrc);
        mats [outsideFaceIndex] = ApplyMatTexToWallMat (scale, outsideSrc);
        // The four faces that are neither inside nor outside get the stucco material.
        for (int faceIndex = 0; faceIndex < 6; ++faceIndex)
        {
            if ((faceIndex == outsideFaceIndex) || (faceIndex == insideFaceIndex))
            {
                continue; // skip this face
            }
            mats [faceIndex] = ApplyMatTexToWallMat (scale, whiteWall);
        }

        // Renderer.materials returns a copy of the array, so the edited array has to be assigned
        // back.
        meshRenderer.materials = mats;

        // The footprint component is added before the grid registers the wall.
        wall.AddComponent(typeof(FootprintComponent));
        if (m_grid)
        {
            m_grid.AddWall(wall);
        }

        return wall;
    }

    /// <summary>
    /// Loads a material by name, copies it, and sets its main-texture tiling from the wall's scale
    /// at 8 world units per texture pixel.
    /// </summary>
    private Material ApplyMatTexToWallMat (Vector3 scale, string src)
    {
        Material material = Resources.Load("Materials/" + src, typeof(Material)) as Material;
        if (material == null)
        {
            Debug.LogError("Could Not Find Material/" + src + "  while applying a wall texture.  Skipping.");
            return null;
        }

        Material copy = new Material (material);
        Texture texture = copy.GetTexture ("_MainTex");
        Vector2 textureScale = copy.GetTextureScale ("_MainTex");

        // Tiling follows the longer horizontal axis, which is the wall's length. A 300-long wall
        // with a 512-pixel-wide texture gives about 4.69 repeats.
        if (scale.z > scale.x)
        {
            textureScale.x = (scale.z * 8) / texture.width;
        }
        else
        {
            textureScale.x = (scale.x * 8) / texture.width;
        }

        // For vertical tiling, a wall 100 high on a 256-pixel texture gives 3.125 repeats.
        textureScale.y = (scale.y * 8) / texture.height;

        copy.SetTextureScale ("_MainTex", textureScale);
        return copy;
    }
    
    /// <summary>
    /// Each baseboard node becomes a horizontal PlaneMaker plane, one unit up. It is size long and
    /// 64 deep, rotated about y by its orientation.
    /// </summary>
    protected void PlaceBaseboard ()
    {
        string ID = string.Empty;
        float posX = 0;
        float posY = 0;
        string direction = string.Empty;
        float size =0;

        float orientation = 0;
        string src = string.Empty;
        
        Vector3 position = new Vector3();
        Vector3 scale = new Vector3();
        Vector3 outsideRotation = new Vector3();
        GameObject newPlane = null;
        MeshRenderer meshRenderer = null;
        Material material = null;

        GameObject parent = new GameObject("Baseboard");
        parent.transform.parent = transform;
        
        foreach (XMLNode baseboardObj in m_baseboardNodes) {
            ID = string.Empty;
            posX = posY = 0;
            direction = string.Empty;
            size = 0;
            orientation = 0;
            src = string.Empty;
            
            //get Attributes in the baseboard blueprint
            foreach (KeyValuePair<string,string> baseboardAttState in baseboardObj.attributes) {
                switch (baseboardAttState.Key) {
                    case "id":
                        ID = baseboardAttState.Value;
                        break;
                        
                    case "x":
                        posX = System.Convert.ToInt32(baseboardAttState.Value);
                        break;
                        
                    case "y":
                        posY = System.Convert.ToInt32(baseboardAttState.Value);
                        break;
                    case "direction":
                        direction = baseboardAttState.Value;
                        break;
                    case "size":
                        size = System.Convert.ToInt32(baseboardAttState.Value);
                        break;
                    case "orientation":
                        orientation = System.Convert.ToInt32(baseboardAttState.Value);
                        break;
                    case "src":
                        src = baseboardAttState.Value;
                        break;
                }
            }
            
            // Every baseboard sits at y=1, whatever the floor heights are.
            position.y = 1;
            
            // Centring follows the same rule as walls: half the size is added along the run
            // direction.
            if (direction == "vertical") {
                position.x = posY + (size/2);
                position.z = posX;
            }
            else {
                position.x = posY;
                position.z = posX + (size/2);
            }
            
            scale.x = size;
            scale.z = 64f;
            
            outsideRotation.x = 0;
            // Transform.Rotate takes degrees, so orientation is read in degrees about y.
            outsideRotation.y = orientation;
            outsideRotation.z = 0;

            newPlane = _planeMaker.CreatePlane(position, scale.x, scale.z, PlaneMaker.Orientation.Horizontal, PlaneMaker.AnchorPoint.Center, 1, 1, ID, false );
            if (newPlane != null)
            {
                newPlane.transform.parent = parent.transform;
                // Rotation is applied after parenting, in the plane's local space.
                newPlane.transform.Rotate (outsideRotation);
                
                meshRenderer = newPlane.renderer as MeshRenderer;
                
                if (meshRenderer != null)
                {
                    material = Resources.Load("Materials/" + src, typeof(Material)) as Material;
                    if (material != null)
                    {
                        Material copy = new Material (material);
                        Texture texture = copy.GetTexture ("_MainTex");
                        Vector2 textureScale = copy.GetTextureScale ("_MainTex");

                        // Horizontal tiling is length × 1.5 over the texture height. Vertical
                        // tiling is fixed at 0.7, with an offset of 0.05.
                        textureScale.x = (scale.x * 1.5f) / texture.height;
                        textureScale.y = .7f;
                        
                        copy.SetTextureScale ("_MainTex", textureScale);
                        
                        Vector2 textureOffset = copy.GetTextureOffset("_MainTex");
                        textureOffset.y = 0.05f;
                        copy.SetTextureOffset("_MainTex",textureOffset);
                        
                        meshRenderer.material = copy;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the static item list from the object nodes and spawns a prefab for each visible
    /// one. A hidden item, or one whose prefab is missing, is still listed but has no gameObject.
    /// </summary>
    private void PlaceGameObjects ()
    {
        XMLData.staticItems = new List<StaticItem> ();
        // The equipped-item manager is reset and re-equipped before the object nodes are read.
        // Default items are set up only on the first log.
        EquipedHouseholdItemManager.instance.reset();

        if (globalDataModel.FirstLog == true)
            EquipedHouseholdItemManager.instance.setDefaultItems();

        GameObject gameItem;
        // If there is no "Items" child, parent is null and the spawned items end up at the scene
        // root.
        Transform parent = this.transform.Find ("Items");

        EquipedHouseholdItemManager.instance.equipActiveItems();
        EquipedHouseholdItemManager.instance.equipPlacedItems();

        foreach (XMLNode gameItemObj in m_objectNodes)
        {
            // The definition, id, x, y and z attributes are read by indexer, so every object node
            // needs them.
            string def = gameItemObj.attributes["definition"];
            string id = gameItemObj.attributes["id"];

            // The axes are swapped: XML y becomes world x, XML z becomes world y, and XML x
            // becomes world z.
            int x = System.Convert.ToInt32(gameItemObj.attributes["y"]);
            int y = System.Convert.ToInt32(gameItemObj.attributes["z"]);
            int z = System.Convert.ToInt32(gameItemObj.attributes["x"]);

            // The presence of a hidden attribute alone hides the item, whatever its value.
            bool hidden = (gameItemObj.attributes.ContainsKey ("hidden") );

            int orientation = 0;
            if (gameItemObj.attributes.ContainsKey ("orientation"))
            {
                orientation = System.Convert.ToInt32 (gameItemObj.attributes ["orientation"]);
            }

            StaticItem staticItem = new StaticItem (def, id, x, y, z);
            // Orientation is stored only on the StaticItem. The spawned object keeps the prefab's
            // rotation.
            staticItem.Orientation = orientation;

            if (!hidden)
            {
                if (def == "AFItem_Stairs_Attic")
                {
                    print ("** This house has attic stairs! Great! Also, xpos = " + x);
                }

                // Prefabs are looked up under GameItems by their definition name.
                gameItem = Resources.Load ("GameItems/" + def, typeof(GameObject)) as GameObject;

                if (gameItem)
                {
                    GameObject itemObject = Instantiate (gameItem, new Vector3 (x, y, z), gameItem.transform.rotation) as GameObject;
                    // Setting the name to the prefab name drops Unity's "(Clone)" suffix, and the
                    // household item lookup below uses that name as its key.
                    itemObject.name = gameItem.name;
                    itemObject.transform.parent = parent;

                    // Only objects with a BoxCollider get a footprint, and they join the grid only
                    // at home.
                    if (itemObject.GetComponent<BoxCollider>() != null)
                    {
                        itemObject.AddComponent(typeof(FootprintComponent));

                        if (m_grid && globalDataModel.AtHome )
                        {
                            m_grid.AddObject(itemObject);
                        }
                    }

                    XMLData.houseHoldItems [gameItem.name].item = itemObject;
                    staticItem.gameObject = itemObject;

                    // In any initialized weather other than sun, objects whose names contain Path
                    // or Garden get weather textures.
                    if (globalDataModel.weatherManager.hasInitialized && globalDataModel.weatherManager.basicWeather != "sun")
                        if (itemObject.name.IndexOf("Path") > -1 || itemObject.name.IndexOf("Garden") > -1)
                            WeatherItem (itemObject, globalDataModel.weatherManager.basicWeather);
                }
            }

            XMLData.staticItems.Add (staticItem);
        }
    }
    /// <summary>
    /// For each main texture on the item's renderers, looks for a variant named after the texture
    /// plus "_" and the weather. Texture "Stone" in "snow" looks up "Textures/Stone_snow". The
    /// current texture is kept when no variant exists.
    /// </summary>
    public static void WeatherItem (GameObject item, string weather) {

        MeshRenderer[] renderers = item.GetComponentsInChildren<MeshRenderer> ();
        foreach (MeshRenderer r in renderers) {
            // Reading r.materials gives the renderer its own material instances, so swapping
            // mainTexture does not alter shared assets.
            foreach (Material mat in r.materials) {
                if (mat.mainTexture != null) {
                    Texture2D tex = Resources.Load ("Textures/" + mat.mainTexture.name + "_" + weather, typeof(Texture2D)) as Texture2D;
                    if (tex) {
                        mat.mainTexture = tex;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each decal node becomes a horizontal PlaneMaker plane, one unit up. It is centred on its x/y
    /// point, sized 64 × scale, and rotated about y.
    /// </summary>
    protected void PlaceDecals ()
    {
        string ID = string.Empty;

        float posX = 0;
        float posY = 0;
        float scaleFactor = 0;

        float orientation = 0;
        string src = string.Empty;

        Vector3 position = new Vector3();
        Vector3 scale = new Vector3();
        Vector3 outsideRotation = new Vector3();
        GameObject newPlane = null;
        MeshRenderer meshRenderer = null;
        Material material = null;

        GameObject parent = new GameObject("Decals");
        parent.transform.parent = transform;

        foreach (XMLNode decalObj in m_decalNodes)
        {
            ID = string.Empty;
            posX = posY = scaleFactor = 0;
            orientation = 0;
            src = string.Empty;

            //get Attributes in the decal blueprint
            foreach (KeyValuePair<string, string> decalAttState in decalObj.attributes)
            {
                switch (decalAttState.Key)
                {
                    case "id":
                        ID = decalAttState.Value;
                        break;

                    case "x":
                        posX = System.Convert.ToInt32(decalAttState.Value);
                        break;

                    case "y":
                        posY = System.Convert.ToInt32(decalAttState.Value);
                        break;
                    case "scale":
                        scaleFactor = System.Convert.ToInt32(decalAttState.Value);
                        break;
                    case "orientation":
                        orientation = System.Convert.ToInt32(decalAttState.Value);
                        break;
                    case "src":
                        src = decalAttState.Value;
                        break;
                }
            }

            // Scale is parsed as an integer, so scale 2 gives 128 units. A missing scale gives 0.
            scale.x = scale.y = scale.z = 64 * scaleFactor;

            outsideRotation.x = 0;
            outsideRotation.y = orientation;
            outsideRotation.z = 0;

            position.y = 1;
            // Unlike walls and baseboards, no half-size offset is applied; the XML point is the
            // plane centre.
            position.x = posY;
            position.z = posX;

            newPlane = _planeMaker.CreatePlane(position, scale.x, scale.z, PlaneMaker.Orientation.Horizontal, PlaneMaker.AnchorPoint.Center, 1, 1, ID, false);
            if (newPlane != null)
            {
                newPlane.transform.parent = parent.transform;
                newPlane.transform.Rotate(outsideRotation);

                meshRenderer = newPlane.renderer as MeshRenderer;

                if (meshRenderer != null)
                {
                    material = Resources.Load("Materials/" + src, typeof(Material)) as Material;
                    if (material != null)
                    {
                        // The material is copied without changing its tiling.
                        Material copy = new Material(material);

                        meshRenderer.material = copy;
                    }
                }
            }
        }
    }
}
