/*
 * Card that shows one child profile. It picks head and hair sprites from sex, body type and hair
 * style. It sets the name and a message saying whether the child went to college, went to work, or
 * married a friend's child. Init stores the first non-null profile it receives and redraws from
 * it. OnEnable calls Init(null), so the card is redrawn from that stored profile each time it is
 * enabled.
 */
using UnityEngine;

public class ChildItem : MonoBehaviour {
	#region Inspector
    [SerializeField]
	private GameObject femaleHead1;
	[SerializeField]
	private GameObject femaleHead2;
	[SerializeField]
	private GameObject maleHead1;
	[SerializeField]
	private GameObject maleHead2;
	
	[SerializeField]
	private GameObject femaleHair1;
	[SerializeField]
	private GameObject femaleHair2;
	[SerializeField]
	private GameObject maleHair1;
	[SerializeField]
	private GameObject maleHair2;

	[SerializeField]
	private GameObject collegeIcon;
	[SerializeField]
	private GameObject workIcon;
	
	[SerializeField]
	private SpriteText nameText;
	[SerializeField]
	private SpriteText messageText;
	
	private GlobalDataModel globalDataModel;
	
	/// <summary>
	/// Set only once; later Init calls with a different profile keep this one.
	/// </summary>
	private TeenProfile child;
	#endregion
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnEnable()
	{
		Init(null);
	}
	public void Init(TeenProfile achild)
	{
        if( child == null )
        {
            child = achild;   
        }
        
        // Nothing can be drawn until a profile has been given.
        if( child == null )
        {
            return;   
        }
        
        // Every variant is turned off first, so after a redraw only the ones chosen below stay
        // visible.
        femaleHead1.SetActive(false);
		femaleHead2.SetActive(false);
		maleHead1.SetActive(false);
		maleHead2.SetActive(false);
		
		femaleHair1.SetActive(false);
		femaleHair2.SetActive(false);
		maleHair1.SetActive(false);
		maleHair2.SetActive(false);
		
		collegeIcon.SetActive(false);
		workIcon.SetActive(false);

		nameText.Text = child.Name;

		// Any Sex value other than Male is drawn as female.
		if ( child.Sex == (int)GlobalConstants.Characters.Male ) //male
        {
		  
            // BodyType 1 picks the first head and any other value the second. HairStyle works the
            // same way below.
            if ( child.BodyType == 1 )
            {
                maleHead1.SetActive(true);
            }
            else
            {
                maleHead2.SetActive(true);
            }
        
            if ( child.HairStyle == 1 )
            {
                maleHair1.SetActive(true);	
            }
            else
            {
                maleHair2.SetActive(true);	
            }
            
        }
        else //female
        {
	        if ( child.BodyType == 1 )
            {
                femaleHead1.SetActive(true);
            }
            else
            {
                femaleHead2.SetActive(true);
            }
        
            if ( child.HairStyle == 1 )
            {
                femaleHair1.SetActive(true);	
            }
            else
            {
                femaleHair2.SetActive(true);	
            }
	        
        }

		// Other character types show no icon and leave messageText as it was.
		if ( child.characterType == TeenProfile.CharacterType.College )
		{
			collegeIcon.SetActive(true);
			messageText.Text = child.Name + " went to college!";
		}
		else if ( child.characterType == TeenProfile.CharacterType.Job )
		{
			workIcon.SetActive(true);
			messageText.Text = child.Name + " went off to work!";
		}
		else if ( child.characterType == TeenProfile.CharacterType.Spouse )
		{
			// Looked up lazily, only when a spouse message needs a friend's name.
			if(globalDataModel == null)
			{
				globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
			}
			
			BraveBexFacebookUser user = globalDataModel.GetFacebookFriendByFacebookID(child.FriendID);
			
			// Stays empty when the friend is not found, giving "... married your friend 's
			// child!".
			string firstname = string.Empty;
			if(user != null)
			{
				firstname = user.first_name;
			}
			
			messageText.Text = child.Name + " married your friend " + firstname + "'s child!";
		}
	}
}
