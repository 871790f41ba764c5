/*
 * Treats a toggle button as one clothing item on the model. init takes the id from the button's
 * state name, the type from the text before the first underscore, and the styles from the
 * comma-separated "styles" attribute of the rack item's XML.
 */
using UnityEngine;

public class ModelItem : UIStateToggleBtn
{

    private RackItem _rackItem;
    private string _id;
    private string _type;
    private XMLNode _data;
    private string[] _styles;

    private ModelStand _model;

    private bool _removalFlag = false;

    public void init(RackItem rackItem)
    {
        this._rackItem = rackItem;
        this._id = StateName;
        // A state name such as "hat_2" gives the type "hat"; a name with no underscore gives the
        // whole name.
        this._type = StateName.Split(new char[]{'_'})[0];
        this._data = rackItem.xmlData;
        // The XML must have a "styles" attribute; the model's style is compared against these
        // values when scoring.
        this._styles = _data.attributes["styles"].Split(new char[]{','});
    }


    /// <summary>
    /// Only shirt, pants, shoes and outfit count as required; every other type is optional.
    /// </summary>
    public bool optional
    {get {return (type != ClothingTypes.SHIRT && type != ClothingTypes.PANTS && type != ClothingTypes.SHOES && type != ClothingTypes.OUTFIT);}}

    #region accessors

    public RackItem rackItem
    {get {return _rackItem;}}

    public XMLNode xmlData
    {get {return _data;}}

    public string id
    {get {return _id;}}

    public string type
    {get {return _type;}}

    public string[] styles
    {get {return _styles;}}

    public ModelStand model
    {
        get {return _model;}
        set {_model = value;}
    }

    public bool removalFlag
    {
        get {return _removalFlag;}
        set {_removalFlag = value;}
    }

    public float typeY
    {
        // The vertical position is looked up by the item's type.
        get {return ClothingTypes.getY(_type);}
    }

    #endregion
}
