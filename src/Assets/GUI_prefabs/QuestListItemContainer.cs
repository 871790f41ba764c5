/*
 * Scroll-list row for one quest. Init stores the QuestListItem, writes its name into the goal text
 * and sets the checkbox, and the Description, EventValue and Id properties read straight from that
 * stored item, so they need Init to have run first. Setting selected, enabling the object, or
 * calling UpdateQuestItem repaints the background and recomputes the checkbox state. A tap hands
 * the row to its scroll list's DidSelect.
 */
using UnityEngine;

public class QuestListItemContainer : UIListItemContainer, System.IDisposable
{
    [SerializeField]    protected UIRadioBtn        _background;
    [SerializeField]    protected AFUIStateToggleBtn _checkbox;
    [SerializeField]    protected SpriteText    _goalText;
    
    protected QuestListItem _data;
    
    public override bool selected
    {
        get
        {
            return base.selected;
        }
        set
        {
            base.selected = value;
            UpdateContainerColor();
        }
    }
    
    public void Init(QuestListItem i_quest)
    {
        _data = i_quest;
        _goalText.Text = i_quest.Name;
        _checkbox.SetState(i_quest.Completed ? 1 : 0);
        UpdateQuestItem();
    }
    public string Description
    {
        get
        {
            return this._data.Description;
        }
    }

    public string EventValue
    {
        get
        {
            return this._data.EventValue;
        }
    }

    public long Id
    {
        get
        {
            return this._data.Id;
        }
    }

    public override void OnInput( POINTER_INFO ptr)
    {
        base.OnInput(ptr);
        
        // Only taps reach the selection step; other pointer events get just the base handling.
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        
        UIScrollList list = GetScrollList();
        
        if( list != null )
        {
            list.DidSelect(this);
        }
    }

    public virtual void Dispose()
    {
    }
    
    //*****************************
    // MonoBehaviour Functions
    //*****************************	
    public override void OnEnable()
    {
        base.OnEnable();
        UpdateQuestItem();
    }
    
    public void UpdateQuestItem()
    {
        UpdateContainerColor();
        
        // OnEnable can run before Init, so _data may still be null; in that case only the
        // background colour is refreshed.
        if (_data != null)
        {
            // State 1 is shown when the quest is completed or its Id is 450039, whatever its
            // completion; every other quest shows 0.
            _checkbox.SetToggleState(_data.Completed || _data.Id == 450039 ? 1 : 0);                    
        }
    }
	
    protected void UpdateContainerColor()
    {
        if (selected)
        {
            _background.Color = Color.green;                  
        }
        else
        {
            // Alpha 0 makes an unselected row's background fully transparent rather than a visible
            // white.
            _background.Color = new Color(1,1,1,0);
        }
    }
}
