/*
 * Offers the choices for a grown child leaving the household: college, a job, or marriage to a
 * friend's child. Init must be given the child first. The tap handler applies the choice's cost,
 * quest action and happiness, and records college and work exits as a former-kid profile. It then
 * removes and destroys the child and returns to the stats panel unless the friends panel has taken
 * over.
 */
using UnityEngine;

public class LeaveNestPanel : AFUIPanel
{
    [SerializeField]
    protected SpriteText _mainLabel;

    /// <summary>
    /// Holds the child's name, or "Your Child" when the label is missing; this is the name passed
    /// to the data model and the popups.
    /// </summary>
    private string _childName = string.Empty;
    private ChildCharacter _child;

    public void Init(ChildCharacter i_child)
    {
        // A null child leaves both fields as they were, and a later removal with no child set
        // reaches the error branch below.
        if(i_child == null)
        {
            Debug.LogError("LeaveNestPanel Initialized with a null ChildCharacter.  Stopping Init.");
            return;
        }

        _child = i_child;
        _childName = _child.Profile.Name;

        if (_mainLabel == null)
        {
            Debug.Log("_mainLabel reference set to null");
            _childName = "Your Child";
        }
        else
            _mainLabel.Text = _childName + " is ready to move on and leave the nest.  What would you like " + _childName + " to do?";
    }

    private void ReturnToStatsPanel()
    {
        UIPanelManager.instance.BringIn("StatsPanel");
    }

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton button = ptr.targetObj as UIButton;
        if(!button || !button.enabled)
            return;

        bool childIsRemoved = false;
        // Zero means no former-kid record is made; 3 marks college and 4 marks work, and the value
        // is copied into the record's characterType.
        int childType = 0;
        bool didTransition = false;

        switch(button.name.ToLower())
        {
        case "cancel":
			// Cancel also reaches ReturnToStatsPanel after the switch, because didTransition stays
			// false.
			UIPanelManager.instance.Dismiss();
            break;
        case "collegebutton":
            // College needs at least 2000 coins; a balance of exactly 2000 passes and ends at zero
            // after the deduction.
            if (globalDataModel.YourHousehold.BankBalance >= 2000)
            {
                globalDataModel.ChildGoesToCollege(_childName, null);
                EZGUIController.AddPopup("Off to College!", "\n\n\nYou have spent 2000 coins to send\n" + _childName + " to college.", ReturnToStatsPanel);
                globalDataModel.YourHousehold.AddToBankBalance(-2000);
                OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_COIN_SPENT }, "", "", TrackingEvent.OCP_COIN_SPENT_VALUE, 2000);
                IncreaseHappiness(5);
                childIsRemoved = true;
                childType = 3;
                QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.childToCollege);
            }
            else
            {
                EZGUIController.AddPopup("Not Enough Money", "\n\n\nSorry, you need at least 2000 coins to send " + _childName + " to college.", ReturnToStatsPanel);
                // Returning here skips the removal and the direct stats-panel call; the popup's
                // callback brings in the stats panel instead.
                return;
            }
            break;
        case "workbutton":
            globalDataModel.ChildGoesToWork(_childName, null);
            EZGUIController.AddPopup("Off to Work They Go!", "\n\n\n" + _childName + " has gotten a job\nand moved out of the house.", ReturnToStatsPanel);
            childIsRemoved = true;
            childType = 4;
            QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.childToJob);
            break;
        case "marriagebutton":
            if (globalDataModel.FBConnected)
            {
                // FriendsPanel is the current panel right after BringIn, and its marriage setup
                // coroutine runs on that panel; setting didTransition keeps the stats panel from
                // replacing it.
                UIPanelManager.instance.BringIn("FriendsPanel");
                FriendsPanel friendsPanel = UIPanelManager.instance.CurrentPanel as FriendsPanel;
                if(friendsPanel != null)
                {
                    friendsPanel.StartCoroutine(friendsPanel.SetupForMarriage(_childName));
                }
                didTransition = true;
                IncreaseHappiness(5);
            }
            else
            {
                EZGUIController.AddPopup("Oops", "\n\n\nPlease first connect with facebook\nto marry off your children\nto your friends children.", ReturnToStatsPanel);
            }
            break;
        default:
            break;
        }

		if(childIsRemoved)
		{
            if (_child != null)
            {
                if (childType > 0)
                {
                    // The profile is copied before RemoveChildFromHousehold destroys the child,
                    // because that call also clears _child.
                    CharacterProfile profile = _child.Profile;
                    TeenProfile teenProfile = new TeenProfile();
                    teenProfile.Name = profile.Name;
                    teenProfile.Sex = profile.Sex;
                    teenProfile.BodyType = profile.BodyType;
                    teenProfile.HairStyle = profile.HairStyle;
                    teenProfile.Outfit = 1;
                    teenProfile.characterType = childType;
                    globalDataModel.houseHold.FormerKids.Add(teenProfile);
                }
                RemoveChildFromHousehold();
            }
            else
            {
                Debug.LogError("Child was null in LeaveNestPanel when trying to remove it.  Make sure you initialize this panel with a ChildCharacter.");
            }
        }

        if(!didTransition)
        {
            ReturnToStatsPanel();
        }

    }

    private void RemoveChildFromHousehold()
    {
        // Order matters: the household entry and the character cleanup run while _child is still
        // set, then the object is destroyed and the reference cleared.
        globalDataModel.YourHousehold.RemoveChildFromHousehold(_child);
        _child.RemoveChildCharacter();
        Destroy(_child.gameObject);
        _child = null;
    }

    private void IncreaseHappiness(int amount)
    {
        // The same amount goes to the player and, if there is one, to the spouse.
        globalDataModel.Player.AddPositives(amount);
        SpouseCharacter s = globalDataModel.YourHousehold.Spouse;
        if(s != null)
        {
            s.AddPositives(amount);
        }
    }
}
