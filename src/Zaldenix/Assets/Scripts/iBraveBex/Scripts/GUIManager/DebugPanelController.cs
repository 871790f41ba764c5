/*
 * Holds the debug panel's buttons as pages of label and action pairs and tracks which page is
 * shown. Init builds the first page with the built-in actions and must run before any other call.
 * AddDebugAction then appends more, opening a new page each time the last one holds
 * DebugPanel.NUMBER_OF_BUTTONS entries. DebugPanel maps its slot buttons to PressButton and
 * ButtonText indexes on CurrentPage and calls ChangePage for its arrows. The action methods start
 * minigame panels, add money, cause disasters and load house parts into the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugPanelController:IDisposable
{
    /// <summary>
    /// Throws if read before Init or after Dispose, since _pages is then null.
    /// </summary>
    public DebugPanelController.PageOfButtons CurrentPage
    {
        get { return this._pages[this._currentPageIndex]; }
    }

    /**
     * a class to associate a text with a method that it will call when 
     * pressing the associated operation button in debug panel
     */
    public class ButtonAction
    {
        public string text;
        public BraveBexUtils.Action action;

        public ButtonAction(string i_text, BraveBexUtils.Action i_action)
        {
            this.text = i_text;
            this.action = i_action;
        }
    }

    public class PageOfButtons
    {
        /// <summary>
        /// Entries keep insertion order, which fixes the slot button that shows each action.
        /// </summary>
        public List<ButtonAction> buttonActions = new List<ButtonAction>();
    }

    /// <summary>
    /// a list of PageOfButtons
    /// </summary>
    private List<PageOfButtons> _pages;
    /// <summary>
    /// Kept within 0 to _pages.Count - 1 because ChangePage wraps at both ends; Init starts it at
    /// 0.
    /// </summary>
    private int _currentPageIndex;
	/// <summary>
	/// Null when no "House Architecture" object exists; the methods that use it check first and
	/// skip the house-builder steps.
	/// </summary>
	private HouseBuilder houseBuilder;
    private GlobalDataModel globalDataModel;

    public void Init(GlobalDataModel i_gdm)
    {
        this.globalDataModel = i_gdm;
		GameObject houseGO = GameObject.Find("House Architecture");
		if( houseGO != null)
		{
			houseBuilder = houseGO.GetComponent<HouseBuilder>();
		}
		if(houseBuilder == null)
		{
			Debug.Log("Could not find housebuilder for DebugPanelController.  Buttons that use it won't work.");
		}
        // Twelve actions go on the first page here, leaving two of the fourteen slots for
        // AddDebugAction before a second page opens.
        this._pages = new List<PageOfButtons>();
        PageOfButtons first = new DebugPanelController.PageOfButtons();
        first.buttonActions.Add(new ButtonAction("Art Minigame", this.StartArtMinigame));
        first.buttonActions.Add(new ButtonAction("Finance Minigame", this.StartFinanceMinigame));
        first.buttonActions.Add(new ButtonAction("Computing Game", this.StartComputingMinigame));
        first.buttonActions.Add(new ButtonAction("Writing Minigame", this.StartWritingMinigame));
        first.buttonActions.Add(new ButtonAction("Jewelry Minigame", this.StartJewelryMinigame));
        first.buttonActions.Add(new ButtonAction("Fashion Minigame", this.StartFashionMinigame));
        first.buttonActions.Add(new ButtonAction("+10000 $", this.GiveMoney));
        first.buttonActions.Add(new ButtonAction("Open Gifts", this.OpenSendGift));
        first.buttonActions.Add(new ButtonAction("Open Inbox", this.OpenInbox));
        first.buttonActions.Add(new ButtonAction("Fire", this.CauseFire));
        first.buttonActions.Add(new ButtonAction("Burst Pipe", this.CauseBurstPipe));
        first.buttonActions.Add(new ButtonAction("Fast Actions", this.ToggleShortenedActionTimer));

        this._pages.Add(first);

        this._currentPageIndex = 0;
    }

    /// <summary>
    /// Clears every page and drops the list; Init has to run again before the controller is used.
    /// </summary>
    public void Dispose()
    {
        if (this._pages != null)
        {
            foreach (PageOfButtons page in this._pages)
            {
                page.buttonActions.Clear();
            }
            this._pages.Clear();
        }
        this._pages = null;
    }

    /// <summary>
    /// adds a Debug Action with the specified string and action attached
    /// </summary>
    /// <param name="i_buttonName"></param>
    /// <param name="i_action"></param>
    public void AddDebugAction(string i_buttonName,BraveBexUtils.Action i_action)
    {
        
        // Only the last page is filled. With 14 slots per page and the first page at 14 entries,
        // the next action opens page two and lands in its slot 0.
        PageOfButtons top = this._pages[this._pages.Count - 1];
        //if the top page is full, create a new page
        if (top.buttonActions.Count >= DebugPanel.NUMBER_OF_BUTTONS)
        {
            top = new PageOfButtons();
            this._pages.Add(top);
        }
        top.buttonActions.Add(new ButtonAction(i_buttonName, i_action));
    }
    /// <summary>
    /// handles pressing the right or left button on the debug panel
    /// </summary>
    /// <param name="direction"></param>
    public void ChangePage(int direction)
    {
        // Wraps around: with 3 pages, +1 from index 2 goes to 0 and -1 from index 0 goes to 2.
        // Only the sign matters, so +5 moves one page, like +1.
        if (direction > 0)
        {
            if (this._currentPageIndex == this._pages.Count - 1)
            {
                this._currentPageIndex = 0;
            }
            else
            {
                this._currentPageIndex++;
            }
        }
        else if (direction < 0)
        {
            if (this._currentPageIndex == 0)
            {
                this._currentPageIndex = this._pages.Count - 1;
            }
            else
            {
                this._currentPageIndex--;
            }
        }
        else
        {
            Debug.Log("Error: Call ChangePage with a non-zero number");
        }
    }
    /// <summary>
    /// calls the action of the op button at "index" on the current page
    /// </summary>
    /// <param name="index">the index of the button on the page, not the overall list</param>
    public void PressButton(int index)
    {
        // Indexes past the page's entries, such as slots 12 and 13 on a page of 12, do nothing.
        if (index >= 0 && index < this.CurrentPage.buttonActions.Count)
        {
            this.CurrentPage.buttonActions[index].action();
        }
    }
    /// <summary>
    /// return the text of the op button at index on the current page
    /// </summary>
    /// <param name="index"></param>
    public string ButtonText(int index)
    {
        if (index >= 0 && index < this.CurrentPage.buttonActions.Count)
        {
            return this.CurrentPage.buttonActions[index].text;
        }
        // Shown on slots that have no action on this page.
        return "empty";
    }


    #region ### DEBUG CONTROLLER METHODS ###

    public void DoNothing()
    {
    }

    public void CauseFire()
    {
        CauseDisaster(DisasterType.FIRE);
    }

    public void CauseBurstPipe()
    {
        CauseDisaster(DisasterType.BURST_PIPE);
    }


    /// <summary>
    /// Both disaster buttons come through here to DisasterManager's debug trigger with the chosen
    /// type.
    /// </summary>
    public void CauseDisaster(DisasterType type)
    {
        DisasterManager.instance.DebugCauseDisaster( type );
    }

    public void ToggleShortenedActionTimer()
    {
        // Flips the static flag, so each press switches the override on or off.
        ActionData.bOverrideTime = !ActionData.bOverrideTime;
    }
    public void GiveMoney()
    {
        // Adds 10000 to the household's bank balance on each press.
        this.globalDataModel.houseHold.AddToBankBalance(10000);
    }
    public void OpenSendGift()
    {
        UIPanelManager.instance.BringIn("TestGifts");
    }

    /**
     * open the inbox
     */
    public void OpenInbox()
    {
        UIPanelManager.instance.BringIn("InboxPanel");
    }

    public void LoadMainCharacter()
    {
        Debug.Log("LoadMainCharacter ButtonPressed");
        globalDataModel.Player.AddToScene();
    }

    public void LoadChildrenCharacter()
    {
        Debug.Log("LoadChildrenCharacter ButtonPressed");

        for (int i = 0; i < globalDataModel.houseHold.NumKids; i++)
            globalDataModel.houseHold.Kids[i].AddToScene();
    }

    public void LoadHouseObjects()
    {
        Debug.Log("LoadHouseObjects ButtonPressed");
        if( houseBuilder != null)
        {
			houseBuilder.LoadHouseObjs();
		}
    }

    public void LoadSpouseCharacter()
    {
        Debug.Log("LoadSpouseCharacter ButtonPressed");
        if (globalDataModel.houseHold.Spouse != null)
            globalDataModel.houseHold.Spouse.AddToScene();
    }

    public void LoadWalls()
    {
        Debug.Log("LoadWallsButtonPressed");
		if(houseBuilder != null)
		{
        	houseBuilder.LoadWalls();
		}
    }

    ///test the popup panel
    public void StartTestPanel()
    {
        Debug.Log("OperationFButtonPressed");
        // Loads the prefab from Resources and makes a copy. The copy is named so BringIn can find
        // it by name, and is added under UIPanelManager before being brought in.
        GameObject testPanel = (GameObject)Resources.Load("TestPanel", typeof(GameObject));
        testPanel = (GameObject)GameObject.Instantiate(testPanel);
        testPanel.name = "TestPanel";
        testPanel.transform.parent = UIPanelManager.instance.transform;
        testPanel.transform.position = new Vector3(0, 0, 1);
        UIPanelManager.instance.AddChild(testPanel);
        UIPanelManager.instance.BringIn("TestPanel");
    }

    ///test the minigame panel
    public void StartFinanceMinigame()
    {
        Debug.Log("OperationGButtonPressed");
        UIPanelManager.instance.BringIn("MinigameFinance");
    }

    /// <summary>
    /// Calls PostUserData with null every 0.15 seconds; the loop has no exit, so it stops only when
    /// the coroutine running it is stopped.
    /// </summary>
    public IEnumerator ServiceFlood()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.15f);
            this.globalDataModel.PostUserData(null);
        }

    }

    ///test the minigame panel
    public void StartWritingMinigame()
    {
        Debug.Log("OperationjButtonPressed");
        UIPanelManager.instance.BringIn("MinigameWriting");
    }

    public void StartArtMinigame()
    {
        Debug.Log("OperationjButtonPressed");
        UIPanelManager.instance.BringIn("MinigameArt");
    }

    public void StartJewelryMinigame()
    {
        UIPanelManager.instance.BringIn("MinigameJewelry");
    }


    public void StartFashionMinigame()
    {
        UIPanelManager.instance.BringIn("MinigameFashion");
    }

    public void StartComputingMinigame()
    {
        UIPanelManager.instance.BringIn("MinigameComputing");
    }
    public void StartNewspaperPanel()
    {
        Debug.Log("StartNewspaperPanel");
        UIPanelManager.instance.BringIn("NewspaperPanel");
    }

    /// <summary>
    /// loads everything
    /// </summary>
    public void LoadEverything()
    {
        // Loads walls and house objects when a builder was found, then the player, the spouse if
        // any and every kid, and finally dismisses the current panel.
        Debug.Log("LoadEverything ButtonPressed");
		if(houseBuilder != null)
		{
        	houseBuilder.LoadWalls();
        	houseBuilder.LoadHouseObjs();
		}
        
        globalDataModel.Player.AddToScene();

        if (globalDataModel.houseHold.Spouse != null)
            globalDataModel.houseHold.Spouse.AddToScene();
        for (int i = 0; i < globalDataModel.houseHold.NumKids; i++)
            globalDataModel.houseHold.Kids[i].AddToScene();
        UIPanelManager.instance.Dismiss();
    }

    #endregion

}
