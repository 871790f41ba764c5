/*
 * Shows the family tree: the player and spouse names, head portraits rendered from a character
 * camera into a render texture, and one list item per former child in the household. Init first
 * freezes the render texture's current contents onto the HUD character sprite. A coroutine then
 * poses each character, waits a frame, copies a 128 by 128 region into new textures and materials,
 * and finally restores the HUD sprite. Dispose destroys each texture and material that Init or the
 * coroutine created.
 */
using UnityEngine;
using System.Collections;

public class FamilyTreePanel : AFUIPanel
{
    [SerializeField]
    protected Material characterMaterial;
    [SerializeField]
    protected RenderTexture characterRender;
    [SerializeField]
    private UIScrollList list;
    [SerializeField]
    private SpriteText playerName;
    [SerializeField]
    private SpriteText spouseName;
    [SerializeField]
    private SimpleSprite playerImage;
    [SerializeField]
    private SimpleSprite spouseImage;

    private Texture2D playerTexture;
    private Texture2D spouseTexture;
    private Material playerMaterial;
    private Material spouseMaterial;

    private Texture2D initialTexture;
    private Material initialMaterial;
    private GameObject hudCharacter;

    /// <summary>
    /// Loaded once in Awake from Resources; the scroll list instantiates it once per former child.
    /// </summary>
    private GameObject childItemPrefab;

    protected override void Awake()
    {
        base.Awake();
        hudCharacter = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD/TopBarPanel/TopBarBack/Character");
        childItemPrefab = Resources.Load("Gui/ChildItem", typeof(GameObject)) as GameObject;
    }

    void Update()
    {
    }

    public override void Init()
    {
        base.Init();
        // ReadPixels copies from the active render texture, so it must point at the character
        // render before the snapshot is taken.
        RenderTexture.active = characterRender;
        // set up the initial images for the HUD instead of the system one, since it seemed to be not getting it all covered up.
        initialTexture = new Texture2D(512, 512, TextureFormat.ARGB32, false);
        // Copies the full 512 by 512 area while the render texture still shows the current
        // character.
        initialTexture.ReadPixels(new Rect(0,0,512,512), 0, 0);
        initialTexture.Apply();
        initialMaterial = new Material(Shader.Find("Mobile/Transparent/Flat"));
        initialMaterial.SetTexture("_MainTex", initialTexture);
        // The HUD character is shown at half brightness with the frozen snapshot while the
        // coroutine reuses the render texture for other characters; the end of SetupImages undoes
        // both changes.
        hudCharacter.GetComponent<SimpleSprite>().Color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        hudCharacter.renderer.material = initialMaterial;

        StartCoroutine(SetupImages());

        playerName.Text = globalDataModel.Player.Profile.Name;
        if (globalDataModel.houseHold.Spouse != null)
        {
            spouseName.Text = globalDataModel.houseHold.Spouse.Profile.Name;
        }
        else
        {
            spouseName.Text = string.Empty;
        }

        // FormerKids holds the TeenProfiles that LeaveNestPanel adds when a child leaves, and each
        // one gets one ChildItem row.
        foreach (TeenProfile child in globalDataModel.houseHold.FormerKids)
        {
            UIListItemContainer itemContainer = list.CreateItem(childItemPrefab) as UIListItemContainer;
            itemContainer.transform.GetComponent<ChildItem>().Init(child);
        }
    }

    /// <summary>
    /// Each created object is destroyed and its field set to null, so a repeated Dispose skips it;
    /// the serialized characterMaterial is left alone.
    /// </summary>
    public override void Dispose()
    {
        if(playerTexture != null)
        {
            DestroyImmediate(playerTexture);
            playerTexture = null;
        }
        if(playerMaterial != null)
        {
            DestroyImmediate(playerMaterial);
            playerMaterial = null;
        }
        if(spouseTexture != null)
        {
            DestroyImmediate(spouseTexture);
            spouseTexture = null;
        }
        if(spouseMaterial != null)
        {
            DestroyImmediate(spouseMaterial);
            spouseMaterial = null;
        }
        if(initialTexture != null)
        {
            DestroyImmediate(initialTexture);
            initialTexture = null;
        }
        if(initialMaterial != null)
        {
            DestroyImmediate(initialMaterial);
            initialMaterial = null;
        }
        base.Dispose();
    }

    private IEnumerator SetupImages()
    {
        // Only the character being photographed stays active, so the current character is hidden
        // first and the player is shown alone.
        globalDataModel.CurrentCharacter.storeCharacter.SetActive(false);
        globalDataModel.Player.storeCharacter.SetActive(true);
        EZGUIController.PointCameraAtHead(globalDataModel.Player);
        // Waiting one frame lets the camera render the posed player into the render texture before
        // its pixels are read.
        yield return 0;
        // Only the lower-left 128 by 128 pixels are read, and they become the whole portrait
        // sprite.
        Rect headImageRect = new Rect(0.0f, 0.0f, 128.0f, 128.0f);
        RenderTexture.active = characterRender;
        playerTexture = new Texture2D((int)headImageRect.width, (int)headImageRect.height, TextureFormat.ARGB32, false);
        playerTexture.ReadPixels(headImageRect, 0, 0);
        playerTexture.Apply();
        playerMaterial = new Material(Shader.Find("Mobile/Transparent/Flat"));
        playerMaterial.SetTexture("_MainTex", playerTexture);
        // display the image on a rectangle on the screen.
        playerImage.SetMaterial(playerMaterial);
        playerImage.SetLowerLeftPixel(new Vector2(0.0f,0.0f));
        playerImage.SetPixelDimensions(128,128);
        globalDataModel.Player.storeCharacter.SetActive(false);

        // With no spouse, the spouse capture is skipped; Init has already set the spouse name to
        // empty.
        if (globalDataModel.houseHold.Spouse != null)
        {
            globalDataModel.houseHold.Spouse.storeCharacter.SetActive(true);
            EZGUIController.PointCameraAtHead(globalDataModel.houseHold.Spouse);
            yield return 0;
            RenderTexture.active = characterRender;
            spouseTexture = new Texture2D((int)headImageRect.width, (int)headImageRect.height, TextureFormat.ARGB32, false);
            spouseTexture.ReadPixels(headImageRect, 0, 0);
            spouseTexture.Apply();
            spouseMaterial = new Material(Shader.Find("Mobile/Transparent/Flat"));
            spouseMaterial.SetTexture("_MainTex", spouseTexture);
            // display the image on a rectangle on the screen.
            spouseImage.SetMaterial(spouseMaterial);
            spouseImage.SetLowerLeftPixel(new Vector2(0.0f,0.0f));
            spouseImage.SetPixelDimensions(128,128);
            globalDataModel.houseHold.Spouse.storeCharacter.SetActive(false);
        }

        // restore the real hud image.
        globalDataModel.CurrentCharacter.storeCharacter.SetActive(true);
        // Runs after both captures and, together with the line above, puts back the full white
        // tint and the serialized HUD material.
        hudCharacter.GetComponent<SimpleSprite>().Color = Color.white;
        hudCharacter.renderer.material = characterMaterial;
    }

}
