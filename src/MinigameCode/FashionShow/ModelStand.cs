using UnityEngine;
using System.Collections.Generic;

/**
 * The model of the fashion show: wears one garment per slot and sends the outfit to the judges on submit.
 * */
public class ModelStand : MonoBehaviour
{
    [SerializeField]
    private GameObject _modelItemAsset;     // ModelItem with the same garment states as the RackItem
    [SerializeField]
    private Transform _modelSpot;
    [SerializeField]
    private UIButton _submitBtn;
    [SerializeField]
    private SpriteText _styleTxt;           // the style the judges want

    private FashionMinigame _game;
    private List<ModelItem> _clothes = new List<ModelItem>();

    private string _style;

    public string style
    {
        get { return _style; }
        set { _style = value; _styleTxt.Text = value; }
    }

    public List<ModelItem> clothes
    {
        get { return _clothes; }
    }

    public void init(FashionMinigame game)
    {
        _game = game;
        _clothes = new List<ModelItem>();
        _submitBtn.gameObject.SetActive(true);
        _submitBtn.SetValueChangedDelegate(handleSubmit);
    }

    public void showItem(RackItem rackItem)
    {
        ModelItem item = (Instantiate(_modelItemAsset) as GameObject).GetComponent<ModelItem>();
        // the tap has already moved the rack item on to its next state: the garment is the one its data names
        item.SetToggleState(System.Array.IndexOf(item.states, rackItem.xmlData.attributes["id"]));
        item.init(rackItem);
        item.model = this;

        // a whole outfit replaces top and bottom, and either of those replaces an outfit
        foreach (ModelItem worn in _clothes)
        {
            worn.removalFlag = worn.type == item.type ||
                (item.type == ClothingTypes.OUTFIT && (worn.type == ClothingTypes.SHIRT || worn.type == ClothingTypes.PANTS)) ||
                (worn.type == ClothingTypes.OUTFIT && (item.type == ClothingTypes.SHIRT || item.type == ClothingTypes.PANTS));
            if (worn.removalFlag)
            {
                worn.rackItem.placed = false;
                Destroy(worn.gameObject);
            }
        }
        _clothes.RemoveAll(delegate(ModelItem worn) { return worn.removalFlag; });

        item.transform.parent = _modelSpot;
        item.transform.localPosition = new Vector3(0.0f, item.typeY, -_clothes.Count);
        _clothes.Add(item);
    }

    public void removeClothes()
    {
        foreach (ModelItem item in _clothes)
        {
            Destroy(item.gameObject);
        }
        _clothes = new List<ModelItem>();
    }

    public void dispose()
    {
        removeClothes();
        _submitBtn.gameObject.SetActive(false);
        _game = null;
    }

    // Judged only once the model wears shoes and either an outfit or a top and a bottom.
    private void handleSubmit(IUIObject obj)
    {
        bool top = false, bottom = false, shoes = false, outfit = false;
        foreach (ModelItem item in _clothes)
        {
            top |= item.type == ClothingTypes.SHIRT;
            bottom |= item.type == ClothingTypes.PANTS;
            shoes |= item.type == ClothingTypes.SHOES;
            outfit |= item.type == ClothingTypes.OUTFIT;
        }

        if (shoes && (outfit || (top && bottom)))
        {
            _game.onOutfitSubmitted();
        }
    }
}
