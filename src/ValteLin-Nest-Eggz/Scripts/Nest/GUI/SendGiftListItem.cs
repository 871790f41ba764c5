/*
 * A list row that shows one GiftItem and holds its picture. Init must run first, because every
 * Gift getter and GetStoreItem read _gift and throw while it is null. The list that owns the row
 * supplies the send button's handler.
 */
using UnityEngine;

// One gift in the send gift list: its name, price, picture and send button (a direct child).
public class SendGiftListItem : UIListItemContainer
{
	[SerializeField] protected SpriteText _giftNameText;
	[SerializeField] protected SpriteText _giftPriceText;
	[SerializeField] protected UIButton _sendGiftButton;
	[SerializeField] protected Transform _picturePlaceHolder;

	private GiftItem _gift;
	private GameObject _picture;

	public void Init(GiftItem i_gift)
	{
		_gift = i_gift;
		_giftNameText.Text = _gift.name;
		// The price gets a " coins" suffix, so a price of 50 shows as "50 coins".
		_giftPriceText.Text = _gift.price + " coins";
	}

	public void SetSendGiftButtonDelegate(EZInputDelegate del)
	{
		_sendGiftButton.SetInputDelegate(del);
	}

	public void AttachGiftPicture(GameObject i_picture)
	{
		// A second call destroys the previous picture, so only one sits under the placeholder.
		if (_picture != null)
		{
			Destroy(_picture);
		}
		_picture = i_picture;
		_picture.transform.parent = _picturePlaceHolder;
		// A zero local position centres the picture on the placeholder it was just parented to.
		_picture.transform.localPosition = Vector3.zero;
		AddChild(_picture);
	}

	public string GiftIconName
	{
		get { return _gift.iconName; }
	}

	public string GiftName
	{
		get { return _gift.name; }
	}

	public string GiftDescription
	{
		get { return _gift.description; }
	}

	public int GiftPrice
	{
		get { return _gift.price; }
	}

	public string GiftItemFBID
	{
		get { return _gift.fbid; }
	}

	public GiftItem GetGiftForServer()
	{
		return _gift;
	}

	public StoreItem GetStoreItem()
	{
		return _gift.storeItem;
	}
}
