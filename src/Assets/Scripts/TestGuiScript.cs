/*
 * Unity test panel that draws two columns of immediate-mode buttons, each calling one
 * BraveBexWebService operation either directly or through its Async method with a logging or
 * storing Completed handler. Start resolves the SoapObject and web service components from the
 * scene; OnGUI then redraws the buttons and a results area on every GUI event. The login buttons
 * store the returned session in sessionID and the GetUserData buttons store their UserDataReturn
 * in the userData field. Many other buttons refuse to call the service until one or both are set,
 * so a login and a GetUserData call have to come first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrinoVia.WebServices;
using BrinoVia.WebServices.ReturnObjects;
using BrinoVia.WebServices.ReturnObjects.Structs;
using BrinoVia.WebServices.InputObjects;

public class TestGuiScript : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector or, when left empty, found in Start by the object name "SoapPackage";
    /// only its SoapObject component is used.
    /// </summary>
    public GameObject soapobject;
    /// <summary>
    /// Fetched once in Start; OnGUI reads its SoapUrl on every draw.
    /// </summary>
    private SoapObject soap;

    /// <summary>
    /// Same pattern as soapobject, with the lookup name "BraveBexWebService".
    /// </summary>
    public GameObject BravebexWebServiceObject;
    /// <summary>
    /// Every button calls either a sync method or an Async method on this component; async results
    /// arrive in the Completed events it raises.
    /// </summary>
    private BraveBexWebService webservice;

    //fields to hold data caches
    private UserDataReturn userData;
    /// <summary>
    /// Null until a friend-data button builds it; it is rebuilt from scratch on each click.
    /// </summary>
    private List<long> fbFriendIds;

    /// <summary>
    /// Starts as a new tree, so the null checks in OnGUI pass unless it is replaced; OnGUI prints
    /// its text and walks it with EnumParmTree on every draw.
    /// </summary>
    public SimpleTree<DictionaryEntry> results = new SimpleTree<DictionaryEntry>();

    //test input data
    private string userName = "test123";
    /// <summary>
    /// Test credentials: userName and password feed both LoginUser and CreateUser, and userName
    /// also keys GetUserData and the item calls.
    /// </summary>
    private string password = "test123";
    private string email = "test123@mail.example";
    /// <summary>
    /// Fixed Facebook ID used by the Facebook login, GetUserDataByFB and CreateFacebookUser
    /// buttons.
    /// </summary>
    private long fbID = 723028308;
    /// <summary>
    /// Stays empty until a login returns a session; buttons that need a session test for
    /// string.Empty and log a warning instead of calling the service.
    /// </summary>
    private string sessionID = string.Empty;

    public void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // An inspector assignment wins; only an empty field triggers a scene search by name.
        if (soapobject == null)
        {
            soapobject = GameObject.Find("SoapPackage");

        }
        else
        {
            Debug.Log("Designtime Soap Object!");
        }
        // Looks up the component by type and casts it; when the object has no SoapObject the
        // result is null and the else branch logs that.
        soap = (SoapObject)soapobject.GetComponent(typeof(SoapObject));

        if (soap != null)
        {
            Debug.Log("Found Soap Script in Soap Object!");
            // Blanks the four SoapObject string settings before any request is made.
            soap.SoapUrl = string.Empty;
            soap.Details = string.Empty;
            soap.Service = string.Empty;
            soap.ServiceNS = string.Empty;
        }
        else
        {
            Debug.Log("Failed to locate Soap Script!");
        }


        // Same lookup as above, this time for the web service object.
        if (BravebexWebServiceObject == null)
        {
            BravebexWebServiceObject = GameObject.Find("BraveBexWebService");
        }
        else
        {
            Debug.Log("Designtime BraveBexWebService!");
        }
        webservice = (BraveBexWebService)BravebexWebServiceObject.GetComponent(typeof(BraveBexWebService));
        if (webservice != null)
        {
            Debug.Log("Found BraveBexWebService Script in BraveBexWebService Object!");
        }
        else
        {
            Debug.Log("Failed to locate Soap Script!");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Appends one line per tree node to msg in depth-first order, indenting each line by the
    /// node's depth, and recurses into the children; passing msg by ref lets every level add to the
    /// same string.
    /// </summary>
    private void EnumParmTree(SimpleTreeNode<DictionaryEntry> results, ref string msg)
    {
        string indent = string.Empty;

        // Four spaces per level: a node at Depth 2 gets eight spaces before its key.
        for (int i = 0; i < results.Depth; i++)
            indent += "    ";


        // Nodes whose key is null or whose key text is empty print nothing.
        if (results.Value.Key != null)
        {
            if (results.Value.Key.ToString() != string.Empty)
                msg += indent + results.Value.Key + " = " + results.Value.Value + "\r\n";
        }

        // The same test gates recursion, so a node with a null or empty key hides its whole
        // subtree; when the root itself has no key, the output stays empty.
        if (results.Value.Key != null)
        {
            if (results.Value.Key.ToString() != string.Empty)
            {
                foreach (SimpleTreeNode<DictionaryEntry> node in results.Children)
                {
                    EnumParmTree(node, ref msg);
                }
            }
        }

    }

    /// <summary>
    /// Replaces the list instead of appending to it, so repeated clicks send the same seven IDs
    /// each time.
    /// </summary>
    protected void BuildFacebookFriendIdsInput()
    {
        fbFriendIds = new List<long>();
        fbFriendIds.Add(9103712);
        fbFriendIds.Add(9104296);
        fbFriendIds.Add(9105984);
        fbFriendIds.Add(9111812);
        fbFriendIds.Add(9115356);
        fbFriendIds.Add(9117840);
        fbFriendIds.Add(9127985);
    }

    /// <summary>
    /// Needs userData from a GetUserData call. Assigns its user and household to a new input, then
    /// sets the input household's Money so the posted value differs from the one read: 50000
    /// becomes 100000, while 100000 or 250000 becomes 75000.
    /// </summary>
    protected UserDataInput BuildTestUserDataInput()
    {
        UserDataInput input = new UserDataInput();
        input.BraveBexUser = userData.BraveBexUser;
        input.HouseholdData = userData.HouseholdData;
        if (userData.HouseholdData.Money < 100000)
            input.HouseholdData.Money = 100000;
        else
            input.HouseholdData.Money = 75000;
        return input;
    }

    /// <summary>
    /// Takes the first character of the cached household, so the household needs at least one
    /// character or the indexing throws. Energy flips between two values, so 12 becomes 5 and 4
    /// becomes 15, and each update sends a change.
    /// </summary>
    protected CharacterInput BuildTestCharacterInput()
    {
        CharacterInput input = userData.HouseholdData.Characters[0];
        if (input.Energy >= 10)
            input.Energy = 5;
        else
            input.Energy = 15;

        return input;
    }

    /// <summary>
    /// Unity calls this for every GUI event, so all buttons are redrawn and tested each time. The
    /// left column at x 10 holds each 220-wide sync button with its 50-wide async twin at x 230;
    /// the right column repeats this at x 330 and 550.
    /// </summary>
    public void OnGUI()
    {
        int itop = 10;
        // Each row advances itop by buttonHeight + 5, so rows sit 35 apart: 10, 45, 80 and so on.
        int buttonHeight = 30;

        // Purchase and sell need only a session; their two numeric arguments are fixed test
        // values.
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "BraveBex Purchase Item Request"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                //test purchase item
                ReturnObject retObj = webservice.PurchaseItem(userName, sessionID, 12345678, 5);
            }
        }
        // Subscribes a logging handler to PurchaseItemCompleted, then starts the call; the log
        // line appears when the service completes.
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                //test purchase item
                webservice.PurchaseItemCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Purchase Item Async");
                };
                webservice.PurchaseItemAsync(userName, sessionID, 12345678, 5);
            }
        }

        itop += buttonHeight + 5;
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "BraveBex Sell Item Request"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                //test sell item
                ReturnObject retObj = webservice.SellItem(userName, sessionID, 12345678, 5);
            }
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                //test sell item
                webservice.SellItemCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Sell Item Async");
                };
                webservice.SellItemAsync(userName, sessionID, 12345678, 5);
            }
        }

        itop += buttonHeight + 5;
        // Update character needs both a session and userData because its input is built from the
        // cached household's first character.
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "BraveBex Update Character Request"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                ReturnObject retObj = webservice.UpdateCharacter(input, sessionID);
            }
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                //test update character
                webservice.UpdateCharacterCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Update Character Async");
                };
                webservice.UpdateCharacterAsync(input, sessionID);
            }
        }

        itop += buttonHeight + 5;
        // Posts the cached user and household with the Money change made by
        // BuildTestUserDataInput.
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "BraveBex Post User Data Request"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                UserDataInput input = BuildTestUserDataInput();
                ReturnObject retObj = webservice.PostUserData(input, sessionID);
            }
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                UserDataInput input = BuildTestUserDataInput();
                //test put user data
                webservice.PostUserDataCompleted += (sender, e) =>
                {
                    Debug.Log("Back From PostUserData Async");
                };
                webservice.PostUserDataAsync(input, sessionID);
            }
        }


        itop += buttonHeight + 5; 
        // The synchronous login stores the returned session at once, which unblocks the
        // session-gated buttons.
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "** BraveBex Login Request **"))
        {
            LogonReturn retObj = webservice.LoginUser(userName, password);
            sessionID = retObj.Session;
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            // The session is stored only when the completion handler runs, so the gated buttons
            // keep warning until then.
            webservice.LoginUserCompleted += delegate(object sender, LoginUserCompletedEventArgs e)
            {
                sessionID = e.Result.Session;
            };
            webservice.LoginUserAsync(userName, password);
        }

        itop += buttonHeight + 5;
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "BraveBex FB Login Request"))
        {
            // Facebook login fills sessionID the same way, using fbID instead of the name and
            // password.
            LogonReturn retObj = webservice.LoginFacebookUser(fbID);
            sessionID = retObj.Session;
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            webservice.LoginFacebookUserCompleted += delegate(object sender, LoginFacebookUserCompletedEventArgs e)
            {
                sessionID = e.Result.Session;
            };
            webservice.LoginFacebookUserAsync(fbID);
        }

        itop += buttonHeight + 5;
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "** GetUserData Request **"))
        {
            // Fetches by userName without a session; the result becomes the userData cache that
            // the character and post buttons read.
            userData = webservice.GetUserData(userName);
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            webservice.GetUserDataCompleted += delegate(object sender, GetUserDataCompletedEventArgs e)
            {
                userData = e.Result;
            };
            webservice.GetUserDataAsync(userName);
        }

        itop += buttonHeight + 5;
        if (GUI.Button(new Rect(10, itop, 220, buttonHeight), "GetUserData By FB Request"))
        {
            // Fills the same cache through the Facebook ID lookup.
            userData = webservice.GetUserDataByFB(fbID);
        }
        if (GUI.Button(new Rect(230, itop, 50, buttonHeight), "async"))
        {
            webservice.GetUserDataByFBCompleted += delegate(object sender, GetUserDataByFBCompletedEventArgs e)
            {
                userData = e.Result;
            };
            webservice.GetUserDataByFBAsync(fbID);
        }

        // Below the last left row come the SOAP URL label, then the tree's text, then the tree
        // walked by EnumParmTree in a 200-high label.
        itop += buttonHeight + 5; 
        Rect r;
        r = new Rect();
        r.x = 10;
        r.y = itop;
        r.width = 400;
        r.height = 20;
        itop += 25;
        GUI.Label(r, soap.SoapUrl);

        r.x = 10;
        r.y = itop;
        r.width = 400;
        r.height = 20;
        itop += 25;
        if (results != null) GUI.Label(r, results.ToString());


        r.x = 10;
        r.y = itop;
        r.width = 400;
        r.height = 200;
        itop += 55;
        if (results != null) {
            string treeText = string.Empty;
            // Rebuilt from the tree on each draw, so changes to results show on the next GUI
            // event.
            EnumParmTree(results, ref treeText);
            GUI.Label(r, treeText);
        }

        // Resets itop to the top so the right-hand column starts at x 330.
        itop = 10;
        // Passes 12345678 as the third and -1 as the fourth argument; the R buttons swap the two.
        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "BraveBex Upd Actv Itms Request"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                BrinoVia.WebServices.ReturnObjects.ReturnObject retObj = webservice.UpdateActiveItems(userName, sessionID, 12345678, -1);
            }
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                webservice.UpdateActiveItemsCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Update Active Items Async");
                };
                webservice.UpdateActiveItemsAsync(userName, sessionID, 12345678, -1);
            }
        }
        // R and R-async sit after the async button at x 600 and 625 and call UpdateActiveItems
        // with the two numbers reversed.
        if (GUI.Button(new Rect(600, itop, 25, buttonHeight), "R"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                BrinoVia.WebServices.ReturnObjects.ReturnObject retObj = webservice.UpdateActiveItems(userName, sessionID, -1, 12345678);
            }
        }
        if (GUI.Button(new Rect(625, itop, 60, buttonHeight), "R-async"))
        {
            if (sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login First");
            }
            else
            {
                webservice.UpdateActiveItemsCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Update Active Items Async");
                };
                webservice.UpdateActiveItemsAsync(userName, sessionID, -1, 12345678);
            }
        }

        itop += buttonHeight + 5;

        // The account creation buttons need no session or cached data; they use the fixed fbID or
        // the test name, password and email.
        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "Create Facebook User"))
        {
            BrinoVia.WebServices.ReturnObjects.ReturnObject retObj = webservice.CreateFacebookUser(fbID);
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            webservice.CreateFacebookUserCompleted += (sender, e) =>
            {
                Debug.Log("Back From Create Facebook User Async");
            };
            webservice.CreateFacebookUserAsync(fbID);
        }

        itop += buttonHeight + 5;

        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "Create User"))
        {
            BrinoVia.WebServices.ReturnObjects.ReturnObject retObj = webservice.CreateUser(userName, password, email);
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            webservice.CreateUserCompleted += (sender, e) =>
            {
                Debug.Log("Back From Create User Async");
            };
            webservice.CreateUserAsync(userName, password, email);
        }

        itop += buttonHeight + 5;

        // Needs a session and userData, since the input is built from the cached first character
        // with its Energy changed.
        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "Create Character"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                BrinoVia.WebServices.ReturnObjects.ReturnObject retObj = webservice.CreateCharacter(input, sessionID);
            }
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
                CharacterInput input = BuildTestCharacterInput();
                //test create character
                webservice.CreateCharacterCompleted += (sender, e) =>
                {
                    Debug.Log("Back From Create Character Async");
                };

                webservice.CreateCharacterAsync(input, sessionID);
            }
        }

        itop += buttonHeight + 5;

        // Rebuilds the seven friend IDs, then sends them; no session is required.
        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "Get FB Friend Data"))
        {
            BuildFacebookFriendIdsInput();
            FacebookFriendsReturn retVal = webservice.GetFacebookFriendsData(fbFriendIds);
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            BuildFacebookFriendIdsInput();
            webservice.GetFacebookFriendsDataCompleted += (sender, e) =>
            {
                Debug.Log("Back From Get Facebook Friends Data Async");
            };
            webservice.GetFacebookFriendsDataAsync(fbFriendIds);
        }

        itop += buttonHeight + 5;

        // Last right-hand row, at y 185; both of its buttons check for a session and cached user
        // data.
        if (GUI.Button(new Rect(330, itop, 220, buttonHeight), "Post Timed Action Data"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
            }
        }
        if (GUI.Button(new Rect(550, itop, 50, buttonHeight), "async"))
        {
            if (userData == null || sessionID == string.Empty)
            {
                Debug.LogWarning("Please use Login and GetUserData First");
            }
            else
            {
            }
        }
    }
}
