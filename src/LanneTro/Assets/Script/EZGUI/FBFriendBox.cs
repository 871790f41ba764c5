/*
 * Shows one Facebook friend as a list row: name, rank, happiness, net worth, a derived prosperity
 * score and a profile picture fetched over the web, plus select, gift, visit and marriage buttons.
 * The owner passes the friend in once through UpdateData, hooks the four events through the
 * Set...Event methods and sets the rank separately. Start wires the button input delegates and
 * finds the global data model, which the self-exclusion check needs. Button visibility comes from
 * three inputs applied in a fixed order: the marriage-hidden flag, the selection-mode flag, and
 * whether the friend is the current player.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class FBFriendBox : UIListItemContainer, IDisposable
{
    protected BraveBexFacebookUser _friendData;
    [SerializeField]
    protected UIButton _selectFriendButton;
    [SerializeField]
    protected UIButton _sendGiftButton;
    [SerializeField]
    protected UIButton _visitFriendButton;
    [SerializeField]
    protected UIButton _brideGroomButton;
    private bool _friendSelectionMode = false;

    [SerializeField]
    protected SpriteText _rankText;
    [SerializeField]
    protected SpriteText _nameText;
    [SerializeField]
    protected SpriteText _prosperityValue;
    [SerializeField]
    protected SpriteText _happinessValue;
    [SerializeField]
    protected SpriteText _netWorthValue;

    [SerializeField]
    protected SimpleSprite _picture;
    private Texture _friendTex;
    private PopupPanel _popupPanel;

    private GlobalDataModel globalDataModel;
    private bool _marriageButtonHidden = true;
    #region Events

    public event LaunchFriendBoxAction FriendSelected;
    public event LaunchFriendBoxAction OpenSendGiftPanel;
    public event LaunchFriendBoxAction StartVisitingFriend;
    public event LaunchFriendBoxAction MarriageSelected;

    /// <summary>
    /// Assigns rather than adds, so any handler set earlier is replaced.
    /// </summary>
    public void SetFriendSelectedEvent(LaunchFriendBoxAction i_delegate)
    {
        this.FriendSelected = i_delegate;
    }

    public void SetOpenSendGiftPanelEvent(LaunchFriendBoxAction i_delegate)
    {
        this.OpenSendGiftPanel = i_delegate;
    }

    public void SetStartVisitingFriendEvent(LaunchFriendBoxAction i_delegate)
    {
        this.StartVisitingFriend = i_delegate;
    }
    
    public void SetMarriageSelectedEvent(LaunchFriendBoxAction i_delegate)
    {
        this.MarriageSelected = i_delegate;
    }

    #endregion



    /// <summary>
    /// Looked up lazily on first read from the EZGUIController object, then cached; an error is
    /// logged and null returned if it still can't be found.
    /// </summary>
    public PopupPanel popupPanel
    {
        get
        {
            if (_popupPanel == null)
            {
                GameObject temp = GameObject.Find("EZGUIController");
                if (temp != null)
                {
                    EZGUIController controller = temp.GetComponent<EZGUIController>();
                    if (controller != null)
                    {
                        _popupPanel = controller.PopupPanel;
                    }
                }

                if (_popupPanel == null)
                {
                    Debug.LogError("Still Could Not Find PopupPanel");
                }
            }
            return _popupPanel;

        }
        set
        {
            _popupPanel = value;
        }
    }

    /// <summary>
    /// Sorts rows by the friend's happiness; a box with no friend data sorts as 0.
    /// </summary>
    public double SortingValue
    {
        get
        {
            if (_friendData != null)
            {
                return _friendData.happiness;
            }
            return 0;
        }
    }


    public override void Start()
    {
        base.Start();
        if (_selectFriendButton != null)
        {
            _selectFriendButton.SetInputDelegate(OnSelectButtonPressed);
        }
        if (_sendGiftButton != null)
        {
            _sendGiftButton.SetInputDelegate(OnSendGiftButtonPressed);
        }
        if (_visitFriendButton != null)
        {
            _visitFriendButton.SetInputDelegate(OnVisitFriendButtonPressed);
        }
        if(_brideGroomButton != null)
        {
            _brideGroomButton.SetInputDelegate(OnBrideGroomButtonPressed);
        }
        // The data model must be found before ExcludeYourself runs, since that method reads the
        // player's Facebook ID from it.
        globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();

        UpdateMarriageButton();
        UpdateMode();
        ExcludeYourself();
    }

    public override void OnDestroy()
    {
        Dispose();
        base.OnDestroy();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UpdateData();
        // UpdateData runs on every enable, but the button refreshes wait until Start has run,
        // because they depend on globalDataModel, which Start assigns.
        if (m_started)
        {
            UpdateMarriageButton();
            UpdateMode();
            ExcludeYourself();
        }
    }

    /// <summary>
    /// Mirrors the base hide over the child controls but leaves the marriage button alone, so only
    /// HideMarriageButton and UpdateMode decide its visibility.
    /// </summary>
    public override void Hide(bool tf)
    {
        for (int i = 0; i < uiObjs.Count; ++i)
        {
            //Don't hide marriage button with FB friend box
            if( uiObjs[i] != _brideGroomButton )
                uiObjs[i].Hide(tf);
        }
        
        for (int i = 0; i < textObjs.Count; ++i)
        {
            textObjs[i].Hide(tf);
        }
        if (spriteText != null)
        {
            spriteText.Hide(tf);
        }
    }

    /// <summary>
    /// Unhooks the button delegates and drops the button references, destroys the downloaded
    /// texture and clears the select, gift and visit subscribers.
    /// </summary>
    public virtual void Dispose()
    {

        if (_selectFriendButton != null)
        {
            _selectFriendButton.RemoveInputDelegate(OnSelectButtonPressed);
            _selectFriendButton = null;
        }
        if (_sendGiftButton != null)
        {
            _sendGiftButton.RemoveInputDelegate(OnSendGiftButtonPressed);
            _sendGiftButton = null;
        }
        if (_visitFriendButton != null)
        {
            _visitFriendButton.RemoveInputDelegate(OnVisitFriendButtonPressed);
            _visitFriendButton = null;
        }
        if(_brideGroomButton != null)
        {
            _brideGroomButton.RemoveInputDelegate(OnBrideGroomButtonPressed);
            _brideGroomButton = null;
        }
        if (_friendTex != null)
        {
            UnityEngine.Object.DestroyImmediate(_friendTex);
            _friendTex = null;
        }
        if( this.FriendSelected != null )
            this.FriendSelected = null;
        if( this.OpenSendGiftPanel != null )
            this.OpenSendGiftPanel = null;
        if( this.StartVisitingFriend != null )
            this.StartVisitingFriend = null;
    }

    //Hide MarriageButton, should only call this once
    public void HideMarriageButton( bool hide )
    {
        _marriageButtonHidden = hide;
        UpdateMarriageButton();
    }
    
    //Show or hide the marriage button based on the _marriageButtonHidden flag
    public void UpdateMarriageButton()
    {
        if( _brideGroomButton != null )
        {
            _brideGroomButton.Hide( _marriageButtonHidden );
        }
    }

    /// <summary>
    /// With selection mode on, only the select button is shown; with it off, the gift and visit
    /// buttons are shown instead.
    /// </summary>
    public void SetFriendSelectionMode(bool on)
    {
        _friendSelectionMode = on;
        UpdateMode();
    }

    public void UpdateMode()
    {
        if (_friendSelectionMode)
        {
            // Selection mode forces the marriage button hidden whatever _marriageButtonHidden
            // says; turning the mode off does not show it again until UpdateMarriageButton runs.
            _brideGroomButton.Hide(true);
        }
        _selectFriendButton.gameObject.SetActive(_friendSelectionMode);
        _sendGiftButton.gameObject.SetActive(!_friendSelectionMode);
        _visitFriendButton.gameObject.SetActive(!_friendSelectionMode);
        // Runs last so that a row showing the player themself ends with all three action buttons
        // off, overriding the mode settings above.
        ExcludeYourself();
    }

    /// <summary>
    /// Turns off the visit, gift and select buttons when this row's friend uid equals the current
    /// player's Facebook ID.
    /// </summary>
    private void ExcludeYourself()
    {
        if ((_friendData != null) && (_friendData.uid == globalDataModel.You.FacebookID))
        {
            _visitFriendButton.gameObject.SetActive(false);
            _sendGiftButton.gameObject.SetActive(false);
            _selectFriendButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called from OnEnable to redraw the labels and retry the picture from the reference already
    /// stored; it does nothing before a friend has been given.
    /// </summary>
    public void UpdateData()
    {
        UpdateData(null);
    }

    /// <summary>
    /// The friend reference can be set only once: a non-null argument is accepted while none is
    /// stored, a null argument redraws from the stored one, and a second non-null argument is
    /// logged as an error and ignored.
    /// </summary>
    public void UpdateData(BraveBexFacebookUser i_friendData)
    {
        bool updateImage = false; // Flag to load the image once

        if (_friendData == null && (i_friendData != null))
        {
            _friendData = i_friendData;
            updateImage = true;
        } else if (i_friendData == null)
        {
            if (_friendData != null)
            {
                updateImage = true;
            }
        } else
        {
            Debug.LogError("Invalid usage of UpdateData in FBFriendBox.  It can be used to set the reference just once.  " +
                           "All subsequent calls will refer to that reference, and a null parameter will be expected.");
        }

        //Call this if we just set the reference
        if ( updateImage )
        {
            _nameText.Text = _friendData.first_name + " " + _friendData.last_name;
            
            // ProsperityScore computation
            // attempt to get this person's proportion of net worth out of the total
            // add that to the normalized happiness to get prosperity score
            double estMaxNetWorth = (XMLStoreItemProvider.SumTotalOfPrices * 0.9) + 1000;
            // Weights happiness at 0.6 and net worth relative to 90% of all store prices plus 1000
            // at 0.4; e.g. a price total of 10000 gives an estimated maximum of 10000, so
            // happiness 0.5 and net worth 5000 give 0.3 + 0.2 = 0.5.
            double finalScore = _friendData.friendInfo.Happiness * 0.6 + (_friendData.friendInfo.NetWorth / estMaxNetWorth) * 0.4;
            
            _prosperityValue.Text = BraveBexUtils.PrettyPrintPercent(finalScore);
            _happinessValue.Text = BraveBexUtils.PrettyPrintPercent(_friendData.friendInfo.Happiness);
            _netWorthValue.Text = BraveBexUtils.PrettyPrintInt(_friendData.friendInfo.NetWorth);

            // The picture is fetched only while no texture exists, so repeated redraws don't
            // download it again.
            if ((_picture != null) && (_friendTex == null))
            {
                // Coroutines can't start on an inactive object; if the box is inactive now, the
                // next OnEnable calls UpdateData again and retries the download.
                if( enabled && gameObject.activeSelf )
                {
                    StartCoroutine( LoadFriendImage() );
                }
            }
        }
    }

    /// <summary>
    /// Polls the request once per frame until it finishes, then logs any error or fills a new
    /// texture with the downloaded image; the using block disposes the request either way.
    /// </summary>
    IEnumerator LoadFriendImage()
    {
        string requestURL = _friendData.pic;
        using (WWW webRequest = new WWW(requestURL) )
        {
            //Wait for the Download.....
            while( !webRequest.isDone )
            {
                yield return 0;
            }
            
            if( webRequest.isDone )
            {
                if( !string.IsNullOrEmpty(webRequest.error))
                {
                    Debug.LogError( "Friend image web request failed.   URL:" + requestURL + "   ERROR:" + webRequest.error );
                }
                else
                {
                    Debug.Log("Request for: " + requestURL + "   is ready to be loaded into the texture... here goes");
                    
                    // 50x50 is only a starting size; LoadImageIntoTexture replaces the contents
                    // and resizes the texture to the downloaded image.
                    _friendTex = new Texture2D(50, 50);
					
					//so the "Unity Renderer" recognizes the changes to the texture
					_picture.renderer.material.mainTexture = _friendTex;
					
                    webRequest.LoadImageIntoTexture(_friendTex as Texture2D);
                    // Called once the image has been copied into the texture; it does nothing.
                    FriendImageLoaded();
                }
            }
        }
    }

    private void FriendImageLoaded()
    {
    }

    /// <summary>
    /// The rank is set by the owner of the list, not derived from the friend data.
    /// </summary>
    public void UpdateRank(int i_rank)
    {
        _rankText.Text = i_rank.ToString();
    }

    /// <summary>
    /// Accepts only a completed tap on an enabled UIButton, so press, drag and release events from
    /// the same button are ignored.
    /// </summary>
    protected bool IsValidBtnPress(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return false;
        }
        UIButton tempButton = ptr.targetObj as UIButton;
        if (tempButton == null || !tempButton.enabled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A handler must have been set through SetFriendSelectedEvent before a tap reaches here,
    /// because the event is invoked without a check; the same holds for the three handlers below.
    /// </summary>
    public void OnSelectButtonPressed(ref POINTER_INFO ptr)
    {
        if (IsValidBtnPress(ref ptr))
        {
            FriendSelected(_friendData);
        }
    }

    public void OnSendGiftButtonPressed(ref POINTER_INFO ptr)
    {
        if (IsValidBtnPress(ref ptr))
        {
            OpenSendGiftPanel(_friendData);
        }
    }

    public void OnVisitFriendButtonPressed(ref POINTER_INFO ptr)
    {
        if (IsValidBtnPress(ref ptr))
        {
            StartVisitingFriend(_friendData);
        }
    }

    public void OnBrideGroomButtonPressed(ref POINTER_INFO ptr)
    {
        if (IsValidBtnPress(ref ptr))
        {
            // Passes the stored friend, which is null if UpdateData never received one.
            MarriageSelected(_friendData);
        }
    }
}
