/*
 * Represents one inbox message row. Init parses the gift message into a title, an optional
 * description and the data tokens that precede the title. The row colour is recomputed whenever
 * selection or parity changes, so the two stay in sync.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InboxListItem : UIListItem
{
	private long _messageID;
	private string _messageTitle;
	private string _messageDescription;
	private BrinoVia.WebServices.ReturnObjects.Structs.GiftData _giftData;
    private bool _even;

    private string[] _dataTokens;

    public override bool selected
    {
        get
        {
            return base.selected;
        }
        set
        {
            base.selected = value;
            UpdateMessageColor();
        }
    }

    /// <summary>
    /// Must run before GetDataToken, because _dataTokens stays null until Init fills it.
    /// </summary>
    public void Init(long i_msgId, BrinoVia.WebServices.ReturnObjects.Structs.GiftData i_giftData, bool i_even)
	{
        _messageID = i_msgId;
		_giftData = i_giftData;
        _even = i_even;

		//remove tokenized message and save for when it is needed
		string[] messageParts = _giftData.Message.Split(new char[] { Convert.ToChar(167) }, 2);
		_messageTitle = messageParts[0];
        // With no separator in the message, the split gives one part and the description stays
        // null.
        if (messageParts.Length > 1)
			_messageDescription = messageParts[1];
		
		//Can't have ":" due to split in Application.cs - Probably some super hardcore Message Box Handling needs to be worked out later :/
		_dataTokens = _messageTitle.Split(new string[] {"::"}, System.StringSplitOptions.None);

        //THE LAST TOKEN IS THE MESSAGE TITLE
        _messageTitle = _dataTokens[_dataTokens.Length-1];

        //Copy All but the last token
        List<string> tokenList = new List<string>();
        // For a title part of "A::B::Hello", the split gives ["A","B","Hello"]; the title becomes
        // "Hello" and the tokens become ["A","B"].
        foreach (string token in _dataTokens)
            tokenList.Add(token);

        // Split always returns at least one element, so this removal is valid and leaves an empty
        // token array when the text has no "::".
        tokenList.RemoveAt(tokenList.Count-1);
        _dataTokens = tokenList.ToArray();

		Text = _messageTitle;

        UpdateMessageItem();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateMessageItem();
    }

    public void UpdateMessageItem()
    {
        UpdateMessageColor();
    }

	protected void UpdateMessageColor()
	{
        // Even rows are fully transparent and odd rows are white; selection then overrides either
        // with green.
        if (_even)
            Color = new Color(1, 1, 1, 0);
        else
            Color = Color.white;

        if (selected)
            Color = Color.green;
	}

    #region Properties
    public long MessageID
    {
        get { return _messageID; }
    }

    public string MessageTitle
    {
        get { return _messageTitle; }
    }

    public string MessageDescription
    {
        get { return _messageDescription; }
    }

	public int Status
	{
		get { return _giftData.Routing.Status; }
		set { _giftData.Routing.Status = value; }
	}

	public BrinoVia.WebServices.ReturnObjects.Structs.GiftData GiftData
	{
		get { return _giftData; }
	}
	
	public long ItemID
	{
		get { return _giftData.ItemId; }
	}

    public bool Even
    {
        get { return _even; }
        set
        {
            _even = value;
            UpdateMessageColor();
        }
    }
    #endregion
	
	public string GetDataToken(int index)
	{
		// An index at or past the token count returns null instead of throwing.
		if (index < _dataTokens.Length)
			return _dataTokens[index];
		
		return null;
	}
}
