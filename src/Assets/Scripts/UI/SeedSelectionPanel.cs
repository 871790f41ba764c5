/*
 * Seed shop panel. Init shrinks the panel on narrower screens and fills each SeedInfo's price text
 * from the PlantSeedType found by its name. A tap on a button named "<plant>PurchaseButton" looks
 * that plant up. If the household can afford it, the plant is kept in _lastClickedSeedType and a
 * NO/YES popup opens. Its YES handler dismisses the popup, plants the seed through
 * PlantAndHarvestController and then deducts the price. Otherwise a SORRY popup appears.
 */
using UnityEngine;
using System;

public class SeedSelectionPanel : AFUIPanel
{
    //***************************************
    // SEEDS
    //***************************************
    [SerializeField] private SeedInfo[] _seedInfo;

    /// <summary>
    /// Inspector-set description of one seed slot. Its name must equal a PlantSeedType name for the
    /// price text to be filled in.
    /// </summary>
    [Serializable]
    public class SeedInfo
    {
        public string name;
        public PackedSprite tray;
        public PackedSprite seed_icon;
        public PackedSprite coins_icon;
        public SpriteText nameText;
        public SpriteText priceText;
        public UIButton purchaseButton;

        public SeedInfo()
        {
            name = string.Empty;
            tray = null;
            seed_icon = null;
            coins_icon = null;
            nameText = null;
            priceText = null;
            purchaseButton = null;
        }
    }

    /// <summary>
    /// Set when a purchase is offered and read by ConfirmHandler; reset to null each time the panel
    /// is brought in.
    /// </summary>
    private PlantSeedType _lastClickedSeedType;

    public override void Init()
    {
        base.Init();
        // Aspects under 1.4, e.g. 4:3 at about 1.33, scale the panel to 80%. The scale is
        // multiplied rather than set, so each further Init scales it down again.
        if (Camera.main.aspect < 1.4f)
        {
            transform.localScale *= 0.8f;
		}

        SeedInfo data = null;
        PlantSeedType plantType = null;

        for (int i = 0; i < _seedInfo.Length; i++)
        {
            data = _seedInfo[i];
            plantType = PlantSeedType.getPlantByName(data.name);

            // Entries whose name matches no plant are skipped. Matched entries need priceText
            // assigned.
            if (plantType != null)
            {
                data.priceText.Text = BraveBexUtils.PrettyPrintInt(plantType.price);
            }
        }
    }

    public override void OnBringIn()
    {
        base.OnBringIn ();

        _lastClickedSeedType = null;
    }

  	public override void OnDismiss()
	{
        base.OnDismiss();
    }


    //***************************************
    // INPUT
    //***************************************
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton btn = ptr.targetObj as UIButton;
        if (btn == null || btn.enabled == false)
        {
            return;
        }

        // The plant name comes from the button name, e.g. "CarrotPurchaseButton" gives "Carrot".
        string plantTypeName = btn.name.Replace("PurchaseButton", string.Empty);

        PlantSeedType plantType = PlantSeedType.getPlantByName(plantTypeName);

        // A button whose name yields no plant does nothing.
        if (plantType != null)
        {
            if (globalDataModel.YourHousehold.CanAffordToSpend(plantType.price))
            {
                string popTitle = "ARE YOU SURE?";
                string popMessage = "\n\n\nSpend " + plantType.price + " to plant a\n\n" + plantType.name + " seed?";
                // The empty middle label keeps the popup's centre button hidden, so only NO (left)
                // and YES (right) show; the handler array lines up with the labels by position.
                string[] popLabels = new string[]
                {
                    "NO",
                    string.Empty,
                    "YES"
                };

                // Stored here because the confirm handler receives only the pointer info and must
                // know which seed was offered.
                _lastClickedSeedType = plantType;

                EZGUIController.AddPopup(popTitle,
                                         popMessage,
                                         popLabels,
                                         new EZInputDelegate[]
                                         {
                                             CancelHandler,
                                             null,
                                             ConfirmHandler
                                         });

            }
            else
            {
                string popTitle = "SORRY";
                string popMessage = "\n\n\nYou can't afford to plant this right now.";
                EZGUIController.AddPopup(popTitle, popMessage);
            }
        }
    }

    /// <summary>
    /// Runs in order: dismiss the popup, plant, then spend. Both steps after the dismissal use
    /// _lastClickedSeedType, which ButtonPressed set just before opening the popup. Affordability
    /// is not checked again here.
    /// </summary>
    protected void ConfirmHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton btn = ptr.targetObj as UIButton;
        if (btn == null || btn.enabled == false)
        {
            return;
        }

        //dismiss popup
		popupPanel.Dismiss();

        //plant the selected seed
        PlantAndHarvestController.instance.HandlePlantSeedInPlot(_lastClickedSeedType);

        //deduct price from user bank account
        globalDataModel.YourHousehold.SpendMoney(_lastClickedSeedType.price);
    }

}
