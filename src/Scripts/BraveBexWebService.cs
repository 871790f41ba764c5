/*
 * Acts as the game's client for a remote SOAP web service and for a separate version-status check.
 * Awake fixes the base URL and a service version number. Start then configures one shared
 * SoapObject component with the endpoint and launches a coroutine that downloads an XML list of
 * client updates to decide whether this build may use the service. Every remote operation follows
 * one pattern: a Build…InputParameters method turns the arguments into a SimpleTree of named
 * DictionaryEntry values. The sync form sets soap.Service and blocks on RequestSync; the async
 * form passes a cached SendOrPostCallback to RequestAsync, whose handler parses the reply and
 * raises a matching event. Replies are decoded by ParseResults overloads, picked by result type,
 * which find the node whose key ends in Result and read its children by position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using BrinoVia.WebServices.Enums;

/// <summary>
/// Signature of versionStatusUpdate. serviceAvailable is false when the check failed or a newer
/// required update exists, and updateRequired is true only in that second case. instructions is
/// whatever versionStatusInstructions holds when the event fires: the required entry's text if one
/// was found, otherwise its earlier value, which starts empty.
/// </summary>
public delegate void VersionStatusCallback(bool serviceAvailable, bool updateRequired, string instructions);

/// <summary>
/// One MonoBehaviour owns the version check and also exposes, for each remote operation, a blocking
/// method, a non-blocking method and a completion event. All operations share the single SoapObject
/// found in Start. Until Start has run, soap is unset, so no request method can be used before
/// then.
/// </summary>
public class BraveBexWebService : MonoBehaviour
{
    /// <summary>
    /// Scene object that carries the SoapObject component. A value assigned in the Inspector is
    /// used as is; when this is left null, Start looks the object up by the name SoapPackage.
    /// </summary>
    public GameObject soapobject = null;
    /// <summary>
    /// Component taken from soapobject in Start. Its Service property is overwritten before every
    /// request, so at any moment it holds whichever operation name was set last.
    /// </summary>
    private SoapObject soap;
    
    /// <summary>
    /// Each of these holds one cached callback for an async operation, created on the first async
    /// call of that operation and reused afterwards. Each points at the matching
    /// On…OperationCompleted handler, which turns the response tree into a typed result.
    /// </summary>
    private SendOrPostCallback LoginUserOperationCompleted;
    private SendOrPostCallback LoginFacebookUserOperationCompleted;
    private SendOrPostCallback GetUserDataOperationCompleted;
    private SendOrPostCallback GetUserDataByFBOperationCompleted;
    private SendOrPostCallback PostUserDataOperationCompleted;
    private SendOrPostCallback CreateCharacterOperationCompleted;
    private SendOrPostCallback CreateFacebookUserOperationCompleted;
    private SendOrPostCallback CreateUserOperationCompleted;
    private SendOrPostCallback UpdateCharacterOperationCompleted;
    private SendOrPostCallback UpdatePlacedItemOperationCompleted;
    private SendOrPostCallback RemovePlacedItemOperationCompleted;
    private SendOrPostCallback UpdateGardenPlotsOperationCompleted;
    private SendOrPostCallback RemoveGardenPlotsByGardenIDOperationCompleted;
    private SendOrPostCallback PurchaseItemOperationCompleted;
    private SendOrPostCallback SellItemOperationCompleted;
    private SendOrPostCallback UpdateActiveItemsOperationCompleted;
    private SendOrPostCallback UpdateItemStateOperationCompleted;
    private SendOrPostCallback GetFacebookFriendsDataOperationCompleted;
    private SendOrPostCallback ConnectUserToFacebookOperationCompleted;
    private SendOrPostCallback SendGiftOperationCompleted;
    private SendOrPostCallback RedeemItemCodeOperationCompleted;
    private SendOrPostCallback SendMessageOperationCompleted;
    private SendOrPostCallback GetMessagesOperationCompleted;
    private SendOrPostCallback UpdateMessagesOperationCompleted;
    private SendOrPostCallback ChildGoesToCollegeOperationCompleted;
    private SendOrPostCallback ChildGoesToWorkOperationCompleted;
    private SendOrPostCallback ChildGetsMarriedOperationCompleted;
    private SendOrPostCallback PostTimedActionDataOperationCompleted;
    private SendOrPostCallback GetUserIPAddressOperationCompleted;

    /// <summary>
    /// Timeout value handed to every RequestSync and RequestAsync call in this class. Because the
    /// field is static, changing it affects all instances and all operations at once.
    /// </summary>
    private static float WAIT_BEFORE_TIMEOUT = 10f;

    /// <summary>
    /// Joined with serviceBaseUrl in Start to form the SOAP endpoint path. Changing this number in
    /// Awake points every SOAP call at a different versioned folder under the same base URL, while
    /// the version-status XML stays at the base URL itself.
    /// </summary>
    protected long serviceVersion;
    /// <summary>
    /// Root for both the SOAP endpoint and the mobileversionstatus.xml file. Awake must assign it
    /// before Start reads it; Unity runs Awake before Start on the same component, so the order
    /// holds.
    /// </summary>
    protected string serviceBaseUrl;
    /// <summary>
    /// Becomes true once CheckVersionStatus has finished its download, whether or not that download
    /// succeeded. Code that polls these public fields instead of using the event should wait for
    /// this flag before trusting the other three.
    /// </summary>
    public bool versionStatusReady = false;
    /// <summary>
    /// Reset to false in Start. Only a successful version check turns it true, and only when no
    /// newer required update is found.
    /// </summary>
    public bool serviceAvailable = false;
    /// <summary>
    /// Set to true only when the version list holds a required entry newer than this build.
    /// </summary>
    public bool updateRequired = false;
    /// <summary>
    /// Holds the instructions of the newest entry that forces an update. It is left untouched when
    /// no such entry exists, so it keeps its starting empty string in that case.
    /// </summary>
    public string versionStatusInstructions = string.Empty;

    /// <summary>
    /// One parsed update element from the version-status XML. A field keeps its default when its
    /// attribute is missing, so an entry without a version attribute counts as version 0 and sorts
    /// last.
    /// </summary>
    private class UpdateVersionEntry
    {
        public long version = 0L;
        public bool required = false;
        public string instructions = string.Empty;
    }

    /// <summary>
    /// Raised once at the end of each CheckVersionStatus run with the final values of the three
    /// status fields. It also fires after a failed download, with serviceAvailable still false.
    /// </summary>
    public event VersionStatusCallback versionStatusUpdate;
    /// <summary>
    /// Each completion event below is raised by its On…OperationCompleted handler, with the parsed
    /// result wrapped as the only element of an object array. If nobody has subscribed when the
    /// response arrives, the parsed result is discarded.
    /// </summary>
    public event LoginUserCompletedEventHandler LoginUserCompleted;
    public event LoginFacebookUserCompletedEventHandler LoginFacebookUserCompleted;
    public event GetUserDataCompletedEventHandler GetUserDataCompleted;
    public event GetUserDataByFBCompletedEventHandler GetUserDataByFBCompleted;
    public event PostUserDataCompletedEventHandler PostUserDataCompleted;
    public event CreateCharacterCompletedEventHandler CreateCharacterCompleted;
    public event CreateFacebookUserCompletedEventHandler CreateFacebookUserCompleted;
    public event CreateUserCompletedEventHandler CreateUserCompleted;
    public event UpdateCharacterCompletedEventHandler UpdateCharacterCompleted;
    public event UpdatePlacedItemCompletedEventHandler UpdatePlacedItemCompleted;
    public event RemovePlacedItemCompletedEventHandler RemovePlacedItemCompleted;
    public event UpdateGardenPlotsCompletedEventHandler UpdateGardenPlotsCompleted;
    public event RemoveGardenPlotsByGardenIDCompletedEventHandler RemoveGardenPlotsByGardenIDCompleted;
    public event PurchaseItemCompletedEventHandler PurchaseItemCompleted;
    public event SellItemCompletedEventHandler SellItemCompleted;
    public event UpdateActiveItemsCompletedEventHandler UpdateActiveItemsCompleted;
    public event UpdateItemStateCompletedEventHandler UpdateItemStateCompleted;
    public event GetFacebookFriendsDataCompletedEventHandler GetFacebookFriendsDataCompleted;
    public event ConnectUserToFacebookCompletedEventHandler ConnectUserToFacebookCompleted;
    public event SendGiftCompletedEventHandler SendGiftCompleted;
    public event RedeemItemCodeCompletedEventHandler RedeemItemCodeCompleted;
    public event SendMessageCompletedEventHandler SendMessageCompleted;
    public event GetMessagesCompletedEventHandler GetMessagesCompleted;
    public event UpdateMessagesCompletedEventHandler UpdateMessagesCompleted;
    public event ChildGoesToCollegeCompletedEventHandler ChildGoesToCollegeCompleted;
    public event ChildGoesToWorkCompletedEventHandler ChildGoesToWorkCompleted;
    public event ChildGetsMarriedCompletedEventHandler ChildGetsMarriedCompleted;
    public event PostTimedActionDataCompletedEventHandler PostTimedActionDataCompleted;

    /// <summary>
    /// Unity calls Awake before Start, so both values below are in place when Start builds the SOAP
    /// URL and the coroutine builds the version-check URL from them.
    /// </summary>
    public void Awake()
    {
        serviceBaseUrl = "https://prod.gameservice.example/familyservice/";

        serviceVersion = 15235L;
    }

    /// <summary>
    /// Wires up the SOAP component and begins the version check. The check runs as a coroutine, so
    /// Start returns before the status is known; serviceAvailable stays false until the coroutine
    /// settles it.
    /// </summary>
    private void Start()
    {
        // A reference assigned in the Inspector takes priority. The lookup by name runs only when
        // none was given, and it finds an active scene object called SoapPackage.
        if (soapobject == null) soapobject = GameObject.Find("SoapPackage");
        // GetComponent returns null when the object has no SoapObject component; the branch below
        // checks for that case.
        soap = (SoapObject)soapobject.GetComponent(typeof(SoapObject));
        if (soap != null)
        {
            // With the values from Awake, this yields the base URL followed by the version number
            // and /service.asmx. Service is cleared here because each operation method assigns its
            // own operation name right before sending.
            soap.SoapUrl = serviceBaseUrl + serviceVersion.ToString() + "/service.asmx";
            soap.Details = String.Empty;
            soap.Service = String.Empty;
            soap.ServiceNS = "http://tempuri.org/";
        }
        else
        {
            // Without the component the SOAP endpoint is never configured. The version check below
            // still starts, because it downloads its XML through WWW and does not use soap.
            BraveBexUtils.DebugLogWarning("Failed to locate Soap Script!");
        }

        // Makes the service count as unavailable until CheckVersionStatus proves otherwise, even
        // if an earlier run had set it to true.
        serviceAvailable = false;
        StartCoroutine(CheckVersionStatus());
    }

    /// <summary>
    /// Downloads the update list from the base URL. It then settles serviceAvailable,
    /// updateRequired and versionStatusInstructions by comparing GlobalDataModel.BUILD_VERSION
    /// against the entries, newest first, and finally raises versionStatusUpdate.
    /// </summary>
    private IEnumerator CheckVersionStatus()
    {
        string requestURL = serviceBaseUrl + "mobileversionstatus.xml";
        // The using block disposes the WWW request when parsing ends, before the event at the
        // bottom is raised. The event therefore only sees the copied field values, never the
        // request itself.
        using (WWW webRequest = new WWW(requestURL))
        {
            // Yields one frame at a time until the download finishes. This loop has no timeout of
            // its own, unlike the SOAP calls, which use WAIT_BEFORE_TIMEOUT.
            while (!webRequest.isDone)
            {
                yield return 0;
            }
            
            if (webRequest.isDone)
            {
                // A non-empty error leaves serviceAvailable false from Start and updateRequired at
                // its current value. versionStatusReady still becomes true below, so a failed
                // check reads as ready but unavailable.
                if (!String.IsNullOrEmpty(webRequest.error))
                {
                    BraveBexUtils.DebugLogError("Version Status Web Request Failed.   URL:" + requestURL + "   ERROR:" + webRequest.error);
                }
                else
                {
                    // XMLReader turns the raw response text into a node tree, and XPath then
                    // selects the update elements under its root.
                    XMLReader reader = new XMLReader();

                    XMLNode rootNode = reader.read(webRequest.text);

                    XPath xpath = new XPath();
                    // Only elements named update are considered, and each one adds one entry
                    // whatever attributes it carries. An empty list leaves the service available
                    // with no update required.
                    XMLNodeList updateNodes = xpath.parse(rootNode, "update");

                    BraveBexUtils.DebugLog("There are " + updateNodes.Count + " updateNodes", 268435456L);
                    List<UpdateVersionEntry> updateVersionEntries = new List<UpdateVersionEntry>();
                    foreach (XMLNode updateNode in updateNodes)
                    {
                        UpdateVersionEntry uve = new UpdateVersionEntry();

                        // Attributes are matched by exact name, and unknown ones are ignored.
                        // Convert.ToInt64 throws on a non-numeric version; that ends the coroutine
                        // before versionStatusReady is set or the event fires.
                        foreach (KeyValuePair<string, string> currentAttribute in updateNode.attributes)
                        {
                            switch (currentAttribute.Key)
                            {
                                case "version":
                                    uve.version = Convert.ToInt64(currentAttribute.Value);
                                    break;
                                case "required":
                                    // Only the exact lowercase string true marks an entry as
                                    // required. Values such as True, 1 or yes all count as
                                    // optional.
                                    if (currentAttribute.Value == "true")
                                    {
                                        uve.required = true;
                                    }
                                    else
                                    {
                                        uve.required = false;
                                    }
                                    break;
                                case "instructions":
                                    uve.instructions = currentAttribute.Value;
                                    break;
                                default:
                                    break;
                            }
                        }
                        updateVersionEntries.Add(uve);
                    }
                    // These are the results of a successful download. They stand unless some entry
                    // is newer than this build and required.
                    this.updateRequired = false;
                    this.serviceAvailable = true;
                    // sort by version descending
                    updateVersionEntries.Sort(delegate(UpdateVersionEntry a, UpdateVersionEntry b)
                    {
                        // The arguments are swapped compared with the usual a.CompareTo(b), which
                        // puts the newest version first. List.Sort is not stable, so entries with
                        // equal versions may come out in either order.
                        return b.version.CompareTo(a.version);
                    });
                    // Example: with BUILD_VERSION 5 and entries 7 optional, 6 required and 4
                    // required, the walk passes 7, stops at 6 and requires an update. With
                    // BUILD_VERSION 6 it passes 7, then stops at 6 because 6 is not newer, and the
                    // service stays available.
                    foreach (UpdateVersionEntry uve in updateVersionEntries)
                    {
                        BraveBexUtils.DebugLog("Found -- version: " + uve.version + "   required = " + uve.required + "   instructions = " + uve.instructions, 268435456L);
                        // The first entry at or below the current build ends the walk. Older
                        // required entries therefore never force an update, even when they appear
                        // in the list.
                        if (GlobalDataModel.BUILD_VERSION < uve.version)
                        {
                            // A newer required entry decides the result at once. Its instructions
                            // are copied, and the older entries after it are not examined.
                            if (uve.required)
                            {
                                this.updateRequired = true;
                                this.serviceAvailable = false;
                                versionStatusInstructions = uve.instructions;
                                break;
                            }
                            else
                            {
                                // A newer optional entry keeps the available state and moves on to
                                // the next one, since an older entry that is still newer than the
                                // build may yet be required.
                                this.updateRequired = false;
                                this.serviceAvailable = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // Reached on both the error path and the success path, after the status fields
                // have their final values.
                this.versionStatusReady = true;
            }
        }

        // Invoked only when a handler is attached. A subscriber added after the coroutine has
        // ended gets no call and must read the public fields instead.
        if (versionStatusUpdate != null)
            versionStatusUpdate(serviceAvailable, updateRequired, versionStatusInstructions);
    }

    /// <summary>
    /// Finds the node that holds an operation's return value. It follows the first child at each
    /// level, starting from the tree root, until it meets a key ending in Result. It returns null
    /// when the tree is null, has no children, or that path ends without such a key.
    /// </summary>
    protected SimpleTreeNode<DictionaryEntry> FindResultNode(SimpleTree<DictionaryEntry> tree)
    {
        if (tree == null)
        {
            BraveBexUtils.DebugLog("FindResultNode got a null parameter, this is unusual.");
            return null;
        }
        // A tree with no top-level children carries no response at all. Every ParseResults
        // overload turns the resulting null into eBraveBexErrorNoResult.
        if (tree.Children.Count == 0)
            return null;

        SimpleTreeNode<DictionaryEntry> currentNode = tree.Root;
        // Only Children[0] is followed, so the Result node must sit on the leftmost path; a Result
        // element under any later sibling is never found. Each key on that path is cast to string,
        // so those keys must be strings.
        while (!((string)currentNode.Value.Key).EndsWith("Result"))
        {
            if (currentNode.Children.Count == 0)
            {
                return null;
            }
            currentNode = currentNode.Children[0];
        }

        if (((string)currentNode.Value.Key).EndsWith("Result"))
            return currentNode;
        else
            return null;
    }

    /// <summary>
    /// Builds the loginUser request: an unnamed root with userName and password as its direct
    /// children, in that order.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildLoginUserInputParameters(string userName, string password)
    {
        // The root entry, with an empty key and a null value, carries no data itself; only its
        // children are the operation's parameters. Every Build method in this class starts from
        // this same root shape.
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("password", password));
        return tree;
    }

    /// <summary>
    /// Blocking login. It sends the request, waits up to WAIT_BEFORE_TIMEOUT for the response tree
    /// and decodes the tree into a LogonReturn. Failure shows up in ErrorVal rather than as an
    /// exception from this method.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.LogonReturn LoginUser(string userName, string password)
    {
        // soap.Service picks the remote operation. It is shared by every method in this class, so
        // it has to be set immediately before the tree is sent.
        soap.Service = "loginUser";
        SimpleTree<DictionaryEntry> inputTree = BuildLoginUserInputParameters(userName, password);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);
        
        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        // The int that ParseResults returns is ignored. A missing Result node shows up only as
        // ErrorVal being set to eBraveBexErrorNoResult.
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// Non-blocking login. The result arrives later through OnLoginUserOperationCompleted and the
    /// LoginUserCompleted event, not as a return value.
    /// </summary>
    public void LoginUserAsync(string userName, string password)
    {
        // The delegate is created only once and kept in the field, so repeated logins reuse the
        // same callback object.
        if (LoginUserOperationCompleted == null)
        {
            LoginUserOperationCompleted = new SendOrPostCallback(OnLoginUserOperationCompleted);
        }
        soap.Service = "loginUser";
        SimpleTree<DictionaryEntry> inputTree = BuildLoginUserInputParameters(userName, password);
        // The handler casts its argument to a SimpleTree, so RequestAsync is expected to pass the
        // response tree back through this callback.
        soap.RequestAsync(inputTree, LoginUserOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    /// <summary>
    /// Decodes the tree exactly as the blocking path does, then raises LoginUserCompleted. The
    /// constructor's last three arguments are always null, false and null.
    /// </summary>
    private void OnLoginUserOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.LoginUserCompleted != null))
        {
            this.LoginUserCompleted(this, new LoginUserCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Reads a LogonReturn by position: children 0 to 5 of the Result node are ErrorVal, Username,
    /// FacebookID, StatusFlags, Session and LastAccess, so their order in the reply must not
    /// change. Returns -1 when no Result node exists and 0 otherwise.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.LogonReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        if (currentNode == null)
        {
            // This local code marks a reply with no Result node, which keeps it apart from the
            // error codes the server itself sends in child 0.
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        // Convert turns a null value into 0 for the numeric fields, an empty string for the text
        // fields and DateTime.MinValue for LastAccess. Text that is not a valid number or date
        // throws FormatException.
        result.ErrorVal = Convert.ToInt32(currentNode.Children[0].Value.Value);
        result.Username = Convert.ToString(currentNode.Children[1].Value.Value);
        result.FacebookID = Convert.ToInt64(currentNode.Children[2].Value.Value);
        result.StatusFlags = Convert.ToInt64(currentNode.Children[3].Value.Value);
        result.Session = Convert.ToString(currentNode.Children[4].Value.Value);
        result.LastAccess = Convert.ToDateTime(currentNode.Children[5].Value.Value);

        return 0;
    }



    /// <summary>
    /// The loginFacebookUser request carries a single facebookID child, which holds the value as a
    /// long rather than as a string.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildLoginFacebookUserInputParameters(long facebookID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("facebookID", facebookID));
        return tree;
    }

    /// <summary>
    /// Follows the same flow and LogonReturn decoding as LoginUser, so a Facebook login fills the
    /// same six fields.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.LogonReturn LoginFacebookUser(long facebookID)
    {
        soap.Service = "loginFacebookUser";
        SimpleTree<DictionaryEntry> inputTree = BuildLoginFacebookUserInputParameters(facebookID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// Async Facebook login; its result reaches LoginFacebookUserCompleted through the shared
    /// LogonReturn parser.
    /// </summary>
    public void LoginFacebookUserAsync(long facebookID)
    {
        if (LoginFacebookUserOperationCompleted == null)
        {
            LoginFacebookUserOperationCompleted = new SendOrPostCallback(OnLoginFacebookUserOperationCompleted);
        }
        soap.Service = "loginFacebookUser";
        SimpleTree<DictionaryEntry> inputTree = BuildLoginFacebookUserInputParameters(facebookID);
        soap.RequestAsync(inputTree, LoginFacebookUserOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    /// <summary>
    /// Shares its decoding with the username login handler; only the event raised differs.
    /// </summary>
    private void OnLoginFacebookUserOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.LoginFacebookUserCompleted != null))
        {
            this.LoginFacebookUserCompleted(this, new LoginFacebookUserCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }


    /// <summary>
    /// getUserData looks a player up by user name alone; no session ID is sent for this read.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildGetUserDataInputParameters(string userName)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        return tree;
    }

    /// <summary>
    /// Returns the richest result type in this class. The UserDataReturn overload of ParseResults
    /// decides which sections are filled and which stay unset.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.UserDataReturn GetUserData(string userName)
    {
        soap.Service = "getUserData";
        SimpleTree<DictionaryEntry> inputTree = BuildGetUserDataInputParameters(userName);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.UserDataReturn result = new BrinoVia.WebServices.ReturnObjects.UserDataReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// Async form; the decoded UserDataReturn is delivered through GetUserDataCompleted.
    /// </summary>
    public void GetUserDataAsync(string userName)
    {
        if (GetUserDataOperationCompleted == null)
        {
            GetUserDataOperationCompleted = new SendOrPostCallback(OnGetUserDataOperationCompleted);
        }
        soap.Service = "getUserData";
        SimpleTree<DictionaryEntry> inputTree = BuildGetUserDataInputParameters(userName);
        soap.RequestAsync(inputTree, GetUserDataOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    /// <summary>
    /// Uses the same multi-section parser as the blocking GetUserData.
    /// </summary>
    private void OnGetUserDataOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.UserDataReturn result = new BrinoVia.WebServices.ReturnObjects.UserDataReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.GetUserDataCompleted != null))
        {
            this.GetUserDataCompleted(this, new GetUserDataCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Decodes a UserDataReturn whose Result node holds ErrorVal, then the user block, then
    /// optional sections in this fixed order: HouseholdData, OwnedItems, ActiveItems, PlacedItems,
    /// ItemStates, FamilyTree, TimedActions and GardenPlots. optionalNodeMarker is the index of the
    /// next unread child. It moves on only when a section's key matches, so an absent section lets
    /// the next one be tested at the same index. A section that arrives ahead of an earlier one
    /// causes that earlier one, if it follows later, to be passed over.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.UserDataReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        // optionalNode walks down into each section and must be back on that section node when the
        // block ends. That way the shared climb to Parent after each block lands on the Result
        // node again.
        SimpleTreeNode<DictionaryEntry> optionalNode = currentNode;
        int optionalNodeMarker = 0;
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        // Child 0 is always the error code. When it is the only child, the method stops here and
        // every other field is left unassigned.
        result.ErrorVal = Convert.ToInt32(optionalNode.Children[optionalNodeMarker].Value.Value);
        optionalNodeMarker++;
        // Returning 0 here is the normal case: a reply with only an error code is complete.
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        // Child 1 is read as the user block without checking its key, taking UserName, FacebookID
        // and StatusFlags from its first three children.
        optionalNode = optionalNode.Children[optionalNodeMarker];
        result.BraveBexUser = new BrinoVia.WebServices.ReturnObjects.Structs.BraveBexUser();
        result.BraveBexUser.UserName = Convert.ToString(optionalNode.Children[0].Value.Value);
        result.BraveBexUser.FacebookID = Convert.ToInt64(optionalNode.Children[1].Value.Value);
        result.BraveBexUser.StatusFlags = Convert.ToInt64(optionalNode.Children[2].Value.Value);
        // Climbs back to the Result node before the first optional section is looked up.
        optionalNode = optionalNode.Parent;
        optionalNodeMarker++;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        // Example: children ErrorVal, user, OwnedItems and ActiveItems put OwnedItems at index 2.
        // The HouseholdData test fails and the marker stays at 2, OwnedItems then matches at 2 and
        // ActiveItems at 3, and the PlacedItems step finds a count of 4 and returns.
        optionalNode = optionalNode.Children[optionalNodeMarker];
        if (optionalNode.Value.Key as string == "HouseholdData")
        {
            result.HouseholdData = new BrinoVia.WebServices.ReturnObjects.Structs.HouseholdData();
            // Household fields 0 to 10 are read by position. NeighborhoodHappiness is read as a
            // double and the rest as ints, so a decimal money value in the reply would throw.
            result.HouseholdData.UserName = Convert.ToString(optionalNode.Children[0].Value.Value);
            result.HouseholdData.HomeType = Convert.ToInt32(optionalNode.Children[1].Value.Value);
            result.HouseholdData.Money = Convert.ToInt32(optionalNode.Children[2].Value.Value);
            result.HouseholdData.Food = Convert.ToInt32(optionalNode.Children[3].Value.Value);
            result.HouseholdData.Vitamins = Convert.ToInt32(optionalNode.Children[4].Value.Value);
            result.HouseholdData.PetFood = Convert.ToInt32(optionalNode.Children[5].Value.Value);
            result.HouseholdData.Cleanliness = Convert.ToInt32(optionalNode.Children[6].Value.Value);
            result.HouseholdData.AgentID = Convert.ToInt32(optionalNode.Children[7].Value.Value);
            result.HouseholdData.Lemons = Convert.ToInt32(optionalNode.Children[8].Value.Value);
            result.HouseholdData.NetWorth = Convert.ToInt32(optionalNode.Children[9].Value.Value);
            result.HouseholdData.NeighborhoodHappiness = Convert.ToDouble(optionalNode.Children[10].Value.Value);

            // Child 11 holds one node per character. BuildPostUserDataInputParameters writes the
            // same layout, where Characters is also the twelfth household child, so a change to
            // either side must be mirrored on the other.
            optionalNode = optionalNode.Children[11]; //characters
            List<BrinoVia.WebServices.ReturnObjects.Structs.CharacterData> charList = new List<BrinoVia.WebServices.ReturnObjects.Structs.CharacterData>();
            BrinoVia.WebServices.ReturnObjects.Structs.CharacterData charData = null;
            // Each character node holds its scalar fields at 0 to 9, CurrentCareer at 10, Birthday
            // at 11 and the career history at 12.
            foreach (SimpleTreeNode<DictionaryEntry> charDataNode in optionalNode.Children)
            {
                optionalNode = charDataNode;
                charData = new BrinoVia.WebServices.ReturnObjects.Structs.CharacterData();
                charData.UserName = Convert.ToString(optionalNode.Children[0].Value.Value);
                charData.CharacterType = Convert.ToInt32(optionalNode.Children[1].Value.Value);
                charData.Name = Convert.ToString(optionalNode.Children[2].Value.Value);
                charData.Gender = Convert.ToInt32(optionalNode.Children[3].Value.Value);
                charData.BodyType = Convert.ToInt32(optionalNode.Children[4].Value.Value);
                charData.HairStyle = Convert.ToInt32(optionalNode.Children[5].Value.Value);
                charData.Outfit = Convert.ToInt32(optionalNode.Children[6].Value.Value);
                charData.Accessory = Convert.ToInt32(optionalNode.Children[7].Value.Value);
                charData.Energy = Convert.ToInt32(optionalNode.Children[8].Value.Value);
                charData.Positives = Convert.ToInt32(optionalNode.Children[9].Value.Value);

                // Steps into CurrentCareer for its two fields and then back out, so that Birthday
                // is read from the character node and not from the career node.
                optionalNode = optionalNode.Children[10];
                charData.CurrentCareer = new BrinoVia.WebServices.ReturnObjects.Structs.CareerData();
                charData.CurrentCareer.CareerType = Convert.ToInt32(optionalNode.Children[0].Value.Value);
                charData.CurrentCareer.NumWorked = Convert.ToInt32(optionalNode.Children[1].Value.Value);
                optionalNode = optionalNode.Parent;

                charData.Birthday = Convert.ToDateTime(optionalNode.Children[11].Value.Value);

                // optionalNode is reassigned inside nested loops. Each loop pass ends with a climb
                // to Parent, so it stays on the list node for any list length, including an empty
                // list.
                optionalNode = optionalNode.Children[12]; //careers
                List<BrinoVia.WebServices.ReturnObjects.Structs.CareerData> careerList = new List<BrinoVia.WebServices.ReturnObjects.Structs.CareerData>();
                BrinoVia.WebServices.ReturnObjects.Structs.CareerData career = null;
                foreach (SimpleTreeNode<DictionaryEntry> careerNode in optionalNode.Children)
                {
                    optionalNode = careerNode;
                    career = new BrinoVia.WebServices.ReturnObjects.Structs.CareerData();
                    career.CareerType = Convert.ToInt32(optionalNode.Children[0].Value.Value);
                    career.NumWorked = Convert.ToInt32(optionalNode.Children[1].Value.Value);
                    careerList.Add(career);
                    optionalNode = optionalNode.Parent;
                }
                charData.Careers = careerList;
                // This climb and the one two steps below take optionalNode from the careers list,
                // through the character node, up to the Characters list node. The outer loop's
                // position depends on that.
                optionalNode = optionalNode.Parent;

                charList.Add(charData);
                optionalNode = optionalNode.Parent; //character node
            }
            // Characters is stored as an array, while OwnedItems, ActiveItems, PlacedItems and
            // GardenPlots further down are kept as lists.
            result.HouseholdData.Characters = charList.ToArray();
            // Moves from the Characters list back to the HouseholdData node. The marker advances
            // only when a household was actually present.
            optionalNode = optionalNode.Parent; //household node
            optionalNodeMarker++;

        }
        // In the matched case optionalNode sits on the section node; in the unmatched case it sits
        // on the child that failed the test. Either way, its Parent is the Result node.
        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Owned item IDs are taken straight from the values of the list's children, each converted
        // to a long. An empty list node produces an empty list rather than leaving the field
        // unset.
        if (optionalNode.Value.Key as string == "OwnedItems")
        {
            result.OwnedItems = new List<Int64>();
            foreach (SimpleTreeNode<DictionaryEntry> itemNode in optionalNode.Children)
            {
                result.OwnedItems.Add(Convert.ToInt64(itemNode.Value.Value));
            }
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Same layout as OwnedItems. A reply that carries ActiveItems but no OwnedItems still
        // reaches this test, because the marker did not move.
        if (optionalNode.Value.Key as string == "ActiveItems")
        {
            result.ActiveItems = new List<Int64>();
            foreach (SimpleTreeNode<DictionaryEntry> itemNode in optionalNode.Children)
            {
                result.ActiveItems.Add(Convert.ToInt64(itemNode.Value.Value));
            }
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Each placed item reads six fields by position, DataID through StatusFlags, in the same
        // order that BuildUpdatePlacedItemInputParameters sends them.
        if (optionalNode.Value.Key as string == "PlacedItems")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData> placedItemList = new List<BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData>();
            BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData placedItem = null;
            foreach (SimpleTreeNode<DictionaryEntry> placedItemChild in optionalNode.Children)
            {
                optionalNode = placedItemChild;
                placedItem = new BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData();
                placedItem.DataID = Convert.ToInt64(optionalNode.Children[0].Value.Value);
                placedItem.ItemId = Convert.ToInt64(optionalNode.Children[1].Value.Value);
                placedItem.PosX = Convert.ToInt32(optionalNode.Children[2].Value.Value);
                placedItem.PosY = Convert.ToInt32(optionalNode.Children[3].Value.Value);
                placedItem.Orientation = Convert.ToInt32(optionalNode.Children[4].Value.Value);
                placedItem.StatusFlags = Convert.ToInt64(optionalNode.Children[5].Value.Value);
                placedItemList.Add(placedItem);
                optionalNode = optionalNode.Parent;
            }
            result.PlacedItems = placedItemList;
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Each item-state entry has two children: an item ID read as a long and a state read as an
        // int.
        if (optionalNode.Value.Key as string == "ItemStates")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.ItemStateData> itemStateList = new List<BrinoVia.WebServices.ReturnObjects.Structs.ItemStateData>();
            BrinoVia.WebServices.ReturnObjects.Structs.ItemStateData itemState = null;
            foreach (SimpleTreeNode<DictionaryEntry> itemStateChild in optionalNode.Children)
            {
                optionalNode = itemStateChild;
                itemState = new BrinoVia.WebServices.ReturnObjects.Structs.ItemStateData();
                itemState.ItemId = Convert.ToInt64(optionalNode.Children[0].Value.Value);
                itemState.ItemState = Convert.ToInt32(optionalNode.Children[1].Value.Value);
                itemStateList.Add(itemState);
                optionalNode = optionalNode.Parent;
            }
            result.ItemStates = itemStateList.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Each family tree entry holds both character names and the other player's Facebook ID.
        if (optionalNode.Value.Key as string == "FamilyTree")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.PartnerData> partnerList = new List<BrinoVia.WebServices.ReturnObjects.Structs.PartnerData>();
            BrinoVia.WebServices.ReturnObjects.Structs.PartnerData partner = null;
            foreach (SimpleTreeNode<DictionaryEntry> partnerNode in optionalNode.Children)
            {
                optionalNode = partnerNode;
                partner = new BrinoVia.WebServices.ReturnObjects.Structs.PartnerData();
                partner.YourCharactersName = Convert.ToString(optionalNode.Children[0].Value.Value);
                partner.TheirCharactersName = Convert.ToString(optionalNode.Children[1].Value.Value);
                partner.TheirUserFacebookID = Convert.ToInt64(optionalNode.Children[2].Value.Value);
                partnerList.Add(partner);

                optionalNode = optionalNode.Parent;
            }
            result.FamilyTree = partnerList.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Timed actions read ActionType, LastUsed and ObjectID, the same three fields that
        // BuildPostTimedActionDataInputParameters writes.
        if (optionalNode.Value.Key as string == "TimedActions")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData> timedActions = new List<BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData>();
            BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData timedAction = null;
            foreach (SimpleTreeNode<DictionaryEntry> timedActionNode in optionalNode.Children)
            {
                optionalNode = timedActionNode;
                timedAction = new BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData();
                timedAction.ActionType = Convert.ToInt32(optionalNode.Children[0].Value.Value);
                timedAction.LastUsed = Convert.ToDateTime(optionalNode.Children[1].Value.Value);
                timedAction.ObjectID = Convert.ToString(optionalNode.Children[2].Value.Value);
                timedActions.Add(timedAction);

                optionalNode = optionalNode.Parent;
            }
            result.TimedActions = timedActions.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        // Garden plots are the last section checked; any children after them are ignored. Plot
        // fields follow the order that BuildUpdateGardenPlotsInputParameters sends.
        if (optionalNode.Value.Key as string == "GardenPlots")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData> gardenPlots = new List<BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData>();
            BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData gardenPlot = null;
            foreach (SimpleTreeNode<DictionaryEntry> plotNode in optionalNode.Children)
            {
                optionalNode = plotNode;
                gardenPlot = new BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData();
                gardenPlot.PlotID = Convert.ToInt64(optionalNode.Children[0].Value.Value);
                gardenPlot.PlacedItemID = Convert.ToInt64(optionalNode.Children[1].Value.Value);
                gardenPlot.Position = Convert.ToInt32(optionalNode.Children[2].Value.Value);
                gardenPlot.PlotType = Convert.ToInt32(optionalNode.Children[3].Value.Value);
                gardenPlot.Planted = Convert.ToDateTime(optionalNode.Children[4].Value.Value);
                gardenPlot.Price = Convert.ToInt32(optionalNode.Children[5].Value.Value);
                gardenPlots.Add(gardenPlot);

                optionalNode = optionalNode.Parent;
            }
            result.GardenPlots = gardenPlots;
            optionalNode = optionalNode.Parent;
            optionalNodeMarker++;
        }
        return 0;
    }

    /// <summary>
    /// This operation's parameter is keyed fbUserId, unlike the facebookID key used by the login
    /// and create calls. Each Build method uses the exact parameter name of its own operation.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildGetUserDataByFBInputParameters(long fbUserId)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("fbUserId", fbUserId));
        return tree;
    }

    /// <summary>
    /// Looks a player up by Facebook ID and decodes the same UserDataReturn layout as GetUserData.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.UserDataReturn GetUserDataByFB(long fbUserId)
    {
        soap.Service = "getUserDataByFB";
        SimpleTree<DictionaryEntry> inputTree = BuildGetUserDataByFBInputParameters(fbUserId);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.UserDataReturn result = new BrinoVia.WebServices.ReturnObjects.UserDataReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// Async lookup by Facebook ID; the result is raised through GetUserDataByFBCompleted.
    /// </summary>
    public void GetUserDataByFBAsync(long fbUserId)
    {
        if (GetUserDataByFBOperationCompleted == null)
        {
            GetUserDataByFBOperationCompleted = new SendOrPostCallback(OnGetUserDataByFBOperationCompleted);
        }
        soap.Service = "getUserDataByFB";
        SimpleTree<DictionaryEntry> inputTree = BuildGetUserDataByFBInputParameters(fbUserId);
        soap.RequestAsync(inputTree, GetUserDataByFBOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    /// <summary>
    /// Delegates to the UserDataReturn parser, so its sections obey the same order rules as the
    /// name lookup.
    /// </summary>
    private void OnGetUserDataByFBOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.UserDataReturn result = new BrinoVia.WebServices.ReturnObjects.UserDataReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.GetUserDataByFBCompleted != null))
        {
            this.GetUserDataByFBCompleted(this, new GetUserDataByFBCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }



    /// <summary>
    /// Serializes a UserDataInput into a nested tree. userData holds BraveBexUser and
    /// HouseholdData, HouseholdData holds Characters, and each character holds CurrentCareer and
    /// Careers. sessionID follows as a second top-level parameter.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildPostUserDataInputParameters(BrinoVia.WebServices.InputObjects.UserDataInput userData, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));

        // Children.Add returns the new node, which lets each nested structure be filled in place
        // without keeping an index.
        SimpleTreeNode<DictionaryEntry> userDataRoot = tree.Children.Add(new DictionaryEntry("userData", null));
        SimpleTreeNode<DictionaryEntry> braveBexUser = userDataRoot.Children.Add(new DictionaryEntry("BraveBexUser", null));
        braveBexUser.Children.Add(new DictionaryEntry("UserName", userData.BraveBexUser.UserName));
        braveBexUser.Children.Add(new DictionaryEntry("FacebookID", userData.BraveBexUser.FacebookID));
        braveBexUser.Children.Add(new DictionaryEntry("StatusFlags", userData.BraveBexUser.StatusFlags));
        SimpleTreeNode<DictionaryEntry> houseHold = userDataRoot.Children.Add(new DictionaryEntry("HouseholdData", null));
        houseHold.Children.Add(new DictionaryEntry("UserName", userData.HouseholdData.UserName));
        houseHold.Children.Add(new DictionaryEntry("HomeType", userData.HouseholdData.HomeType));
        houseHold.Children.Add(new DictionaryEntry("Money", userData.HouseholdData.Money));
        houseHold.Children.Add(new DictionaryEntry("Food", userData.HouseholdData.Food));
        houseHold.Children.Add(new DictionaryEntry("Vitamins", userData.HouseholdData.Vitamins));
        houseHold.Children.Add(new DictionaryEntry("PetFood", userData.HouseholdData.PetFood));
        houseHold.Children.Add(new DictionaryEntry("Cleanliness", userData.HouseholdData.Cleanliness));
        houseHold.Children.Add(new DictionaryEntry("AgentID", userData.HouseholdData.AgentID));
        houseHold.Children.Add(new DictionaryEntry("Lemons", userData.HouseholdData.Lemons));
        houseHold.Children.Add(new DictionaryEntry("NetWorth", userData.HouseholdData.NetWorth));
        // The order of these household children matches the positions the UserDataReturn parser
        // reads back, with Characters as child 11.
        houseHold.Children.Add(new DictionaryEntry("NeighborhoodHappiness", userData.HouseholdData.NeighborhoodHappiness));

        SimpleTreeNode<DictionaryEntry> charactersRoot = houseHold.Children.Add(new DictionaryEntry("Characters", null));
        // HouseholdData.Characters and each character's Careers are enumerated directly, so
        // neither may be null, since enumerating null throws. Empty collections produce empty list
        // nodes.
        foreach (BrinoVia.WebServices.ReturnObjects.Structs.CharacterData charData in userData.HouseholdData.Characters)
        {
            SimpleTreeNode<DictionaryEntry> character = charactersRoot.Children.Add(new DictionaryEntry("CharacterData", null));
            character.Children.Add(new DictionaryEntry("UserName", charData.UserName));
            character.Children.Add(new DictionaryEntry("CharacterType", charData.CharacterType));
            character.Children.Add(new DictionaryEntry("Name", charData.Name));
            character.Children.Add(new DictionaryEntry("Gender", charData.Gender));
            character.Children.Add(new DictionaryEntry("BodyType", charData.BodyType));
            character.Children.Add(new DictionaryEntry("HairStyle", charData.HairStyle));
            character.Children.Add(new DictionaryEntry("Outfit", charData.Outfit));
            character.Children.Add(new DictionaryEntry("Accessory", charData.Accessory));
            character.Children.Add(new DictionaryEntry("Energy", charData.Energy));
            character.Children.Add(new DictionaryEntry("Positives", charData.Positives));

            // CurrentCareer is its own node with two children. It sits between Positives and
            // Birthday, matching the index-10 position the parser expects.
            SimpleTreeNode<DictionaryEntry> currentCareer = character.Children.Add(new DictionaryEntry("CurrentCareer", null));
            currentCareer.Children.Add(new DictionaryEntry("CareerType", charData.CurrentCareer.CareerType));
            currentCareer.Children.Add(new DictionaryEntry("NumWorked", charData.CurrentCareer.NumWorked));
            // Dates are sent as round-trip o strings, which keep the full fractional seconds and
            // the Kind or offset of the DateTime.
            character.Children.Add(new DictionaryEntry("Birthday", charData.Birthday.ToString("o")));

            SimpleTreeNode<DictionaryEntry> careersRoot = character.Children.Add(new DictionaryEntry("Careers", null));
            foreach (BrinoVia.WebServices.ReturnObjects.Structs.CareerData careerData in charData.Careers)
            {
                SimpleTreeNode<DictionaryEntry> career = careersRoot.Children.Add(new DictionaryEntry("CareerData", null));
                career.Children.Add(new DictionaryEntry("CareerType", careerData.CareerType));
                career.Children.Add(new DictionaryEntry("NumWorked", careerData.NumWorked));
            }
        }
        // Added after the whole userData subtree, which makes sessionID the second top-level
        // parameter.
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Uploads the player state and reads only an error code from the reply.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject PostUserData(BrinoVia.WebServices.InputObjects.UserDataInput userData, string sessionID)
    {
        soap.Service = "postUserData";
        SimpleTree<DictionaryEntry> inputTree = BuildPostUserDataInputParameters(userData, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// Async upload; the error-only result arrives through PostUserDataCompleted.
    /// </summary>
    public void PostUserDataAsync(BrinoVia.WebServices.InputObjects.UserDataInput userData, string sessionID)
    {
        if (PostUserDataOperationCompleted == null)
        {
            PostUserDataOperationCompleted = new SendOrPostCallback(OnPostUserDataOperationCompleted);
        }
        soap.Service = "postUserData";
        SimpleTree<DictionaryEntry> inputTree = BuildPostUserDataInputParameters(userData, sessionID);
        soap.RequestAsync(inputTree, PostUserDataOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnPostUserDataOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.PostUserDataCompleted != null))
        {
            this.PostUserDataCompleted(this, new PostUserDataCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Generic parser for calls whose reply carries only an error code in child 0. Any further
    /// children are ignored.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.ReturnObject result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(currentNode.Children[0].Value.Value);

        return 0;
    }

    /// <summary>
    /// createCharacter sends exactly the updateCharacter payload; only the operation name set on
    /// soap.Service tells the two apart.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildCreateCharacterInputParameters(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        return BuildUpdateCharacterInputParameters(charIn, sessionID);
    }

    /// <summary>
    /// Creates a character and returns only the server's error code.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject CreateCharacter(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        soap.Service = "createCharacter";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateCharacterInputParameters(charIn, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);
        
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void CreateCharacterAsync(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        if (CreateCharacterOperationCompleted == null)
        {
            CreateCharacterOperationCompleted = new SendOrPostCallback(OnCreateCharacterOperationCompleted);
        }
        soap.Service = "createCharacter";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateCharacterInputParameters(charIn, sessionID);
        soap.RequestAsync(inputTree, CreateCharacterOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnCreateCharacterOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.CreateCharacterCompleted != null))
        {
            this.CreateCharacterCompleted(this, new CreateCharacterCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Same single-parameter shape as the Facebook login request.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildCreateFacebookUserInputParameters(long facebookID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("facebookID", facebookID));
        return tree;
    }

    /// <summary>
    /// Replies are decoded by the six-field LogonReturn parser, the same one used by both login
    /// calls.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.LogonReturn CreateFacebookUser(long facebookID)
    {
        soap.Service = "createFacebookUser";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateFacebookUserInputParameters(facebookID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void CreateFacebookUserAsync(long facebookID)
    {
        if (CreateFacebookUserOperationCompleted == null)
        {
            CreateFacebookUserOperationCompleted = new SendOrPostCallback(OnCreateFacebookUserOperationCompleted);
        }
        soap.Service = "createFacebookUser";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateFacebookUserInputParameters(facebookID);
        soap.RequestAsync(inputTree, CreateFacebookUserOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnCreateFacebookUserOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.CreateFacebookUserCompleted != null))
        {
            this.CreateFacebookUserCompleted(this, new CreateFacebookUserCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Sends three parameters in this order: userName, password and email. The key is email, even
    /// though the argument is named eMail.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildCreateUserInputParameters(string userName, string password, string eMail)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("password", password));
        tree.Children.Add(new DictionaryEntry("email", eMail));
        return tree;
    }

    /// <summary>
    /// Account creation also replies with a LogonReturn, which is parsed just like a login.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.LogonReturn CreateUser(string userName, string password, string eMail)
    {
        soap.Service = "createUser";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateUserInputParameters(userName, password, eMail);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void CreateUserAsync(string userName, string password, string eMail)
    {
        if (CreateUserOperationCompleted == null)
        {
            CreateUserOperationCompleted = new SendOrPostCallback(OnCreateUserOperationCompleted);
        }
        soap.Service = "createUser";
        SimpleTree<DictionaryEntry> inputTree = BuildCreateUserInputParameters(userName, password, eMail);
        soap.RequestAsync(inputTree, CreateUserOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnCreateUserOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.LogonReturn result = new BrinoVia.WebServices.ReturnObjects.LogonReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.CreateUserCompleted != null))
        {
            this.CreateUserCompleted(this, new CreateUserCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Character payload: a charIn node with ten scalar fields and a nested CurrentCareer, followed
    /// by sessionID. Unlike the characters inside BuildPostUserDataInputParameters, it has no
    /// Birthday or Careers children.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdateCharacterInputParameters(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));

        SimpleTreeNode<DictionaryEntry> characterData = tree.Children.Add(new DictionaryEntry("charIn", null));
        characterData.Children.Add(new DictionaryEntry("UserName", charIn.UserName));
        characterData.Children.Add(new DictionaryEntry("CharacterType", charIn.CharacterType));
        characterData.Children.Add(new DictionaryEntry("Name", charIn.Name));
        characterData.Children.Add(new DictionaryEntry("Gender", charIn.Gender));
        characterData.Children.Add(new DictionaryEntry("BodyType", charIn.BodyType));
        characterData.Children.Add(new DictionaryEntry("HairStyle", charIn.HairStyle));
        characterData.Children.Add(new DictionaryEntry("Outfit", charIn.Outfit));
        characterData.Children.Add(new DictionaryEntry("Accessory", charIn.Accessory));
        characterData.Children.Add(new DictionaryEntry("Energy", charIn.Energy));
        characterData.Children.Add(new DictionaryEntry("Positives", charIn.Positives));
        // charIn.CurrentCareer is dereferenced here, so it must be set on the input.
        SimpleTreeNode<DictionaryEntry> currentCareer = characterData.Children.Add(new DictionaryEntry("CurrentCareer", null));
        currentCareer.Children.Add(new DictionaryEntry("CareerType", charIn.CurrentCareer.CareerType));
        currentCareer.Children.Add(new DictionaryEntry("NumWorked", charIn.CurrentCareer.NumWorked));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Returns only an error code; the updated character is not echoed back into the result.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject UpdateCharacter(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        soap.Service = "updateCharacter";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateCharacterInputParameters(charIn, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdateCharacterAsync(BrinoVia.WebServices.InputObjects.CharacterInput charIn, string sessionID)
    {
        if (UpdateCharacterOperationCompleted == null)
        {
            UpdateCharacterOperationCompleted = new SendOrPostCallback(OnUpdateCharacterOperationCompleted);
        }
        soap.Service = "updateCharacter";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateCharacterInputParameters(charIn, sessionID);
        soap.RequestAsync(inputTree, UpdateCharacterOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdateCharacterOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdateCharacterCompleted != null))
        {
            this.UpdateCharacterCompleted(this, new UpdateCharacterCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// userName and sessionID come before the piData node, and price follows it as a fourth
    /// top-level parameter.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdatePlacedItemInputParameters(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData piData, int price)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        SimpleTreeNode<DictionaryEntry> placedItemData = tree.Children.Add(new DictionaryEntry("piData", null));
        placedItemData.Children.Add(new DictionaryEntry("DataID", piData.DataID));
        placedItemData.Children.Add(new DictionaryEntry("ItemId", piData.ItemId));
        placedItemData.Children.Add(new DictionaryEntry("PosX", piData.PosX));
        placedItemData.Children.Add(new DictionaryEntry("PosY", piData.PosY));
        placedItemData.Children.Add(new DictionaryEntry("Orientation", piData.Orientation));
        placedItemData.Children.Add(new DictionaryEntry("StatusFlags", piData.StatusFlags));
        tree.Children.Add(new DictionaryEntry("price", price));
        return tree;
    }

    /// <summary>
    /// Replies with an UpdateReturn whose Id and DataChangeType may be absent.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.UpdateReturn UpdatePlacedItem(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData piData, int price)
    {
        soap.Service = "updatePlacedItem";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdatePlacedItemInputParameters(userName, sessionID, piData, price);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.UpdateReturn result = new BrinoVia.WebServices.ReturnObjects.UpdateReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdatePlacedItemAsync(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.PlacedItemData piData, int price)
    {
        if (UpdatePlacedItemOperationCompleted == null)
        {
            UpdatePlacedItemOperationCompleted = new SendOrPostCallback(OnUpdatePlacedItemOperationCompleted);
        }
        soap.Service = "updatePlacedItem";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdatePlacedItemInputParameters(userName, sessionID, piData, price);
        soap.RequestAsync(inputTree, UpdatePlacedItemOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdatePlacedItemOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.UpdateReturn result = new BrinoVia.WebServices.ReturnObjects.UpdateReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdatePlacedItemCompleted != null))
        {
            this.UpdatePlacedItemCompleted(this, new UpdatePlacedItemCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Decodes ErrorVal, then Id and DataChangeType in that order, each only if present. A reply
    /// with two children sets Id and leaves DataChangeType unset. Returns 0 whether or not the
    /// optional fields appeared.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.UpdateReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        SimpleTreeNode<DictionaryEntry> optionalNode = currentNode;
        int optionalNodeMarker = 0;
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(optionalNode.Children[optionalNodeMarker].Value.Value);
        optionalNodeMarker++;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        result.Id = Convert.ToInt64(optionalNode.Children[optionalNodeMarker].Value.Value);
        optionalNodeMarker++;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        result.DataChangeType = Convert.ToInt32(optionalNode.Children[optionalNodeMarker].Value.Value);

        return 0;
    }

    /// <summary>
    /// Identifies the placed item by dataID alone, with price sent alongside it as the last
    /// parameter.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildRemovePlacedItemInputParameters(string userName, string sessionID, long dataID, int price)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        tree.Children.Add(new DictionaryEntry("dataID", dataID));
        tree.Children.Add(new DictionaryEntry("price", price));
        return tree;
    }

    /// <summary>
    /// Returns only an error code. The removed item's ID is not echoed back, so the caller keeps
    /// its own record of which dataID it removed.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject RemovePlacedItem(string userName, string sessionID, long dataID, int price)
    {
        soap.Service = "removePlacedItem";
        SimpleTree<DictionaryEntry> inputTree = BuildRemovePlacedItemInputParameters(userName, sessionID, dataID, price);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void RemovePlacedItemAsync(string userName, string sessionID, long dataID, int price)
    {
        if (RemovePlacedItemOperationCompleted == null)
        {
            RemovePlacedItemOperationCompleted = new SendOrPostCallback(OnRemovePlacedItemOperationCompleted);
        }
        soap.Service = "removePlacedItem";
        SimpleTree<DictionaryEntry> inputTree = BuildRemovePlacedItemInputParameters(userName, sessionID, dataID, price);
        soap.RequestAsync(inputTree, RemovePlacedItemOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnRemovePlacedItemOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.RemovePlacedItemCompleted != null))
        {
            this.RemovePlacedItemCompleted(this, new RemovePlacedItemCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Each GardenPlotData becomes its own child under plotsData, and an empty array sends an empty
    /// plotsData node. Here sessionID is the second parameter rather than the last.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdateGardenPlotsInputParameters(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData[] plotUpdates)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));

        SimpleTreeNode<DictionaryEntry> plotDataRoot = tree.Children.Add(new DictionaryEntry("plotsData", null));
        foreach (BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData plotData in plotUpdates)
        {
            SimpleTreeNode<DictionaryEntry> gardenPlotData = plotDataRoot.Children.Add(new DictionaryEntry("GardenPlotData", null));
            gardenPlotData.Children.Add(new DictionaryEntry("PlotID", plotData.PlotID));
            gardenPlotData.Children.Add(new DictionaryEntry("PlacedItemID", plotData.PlacedItemID));
            gardenPlotData.Children.Add(new DictionaryEntry("Position", plotData.Position));
            gardenPlotData.Children.Add(new DictionaryEntry("PlotType", plotData.PlotType));
            // Planted is sent in round-trip format, like every other DateTime this class sends.
            gardenPlotData.Children.Add(new DictionaryEntry("Planted", plotData.Planted.ToString("o")));
            gardenPlotData.Children.Add(new DictionaryEntry("Price", plotData.Price));
        }
        return tree;
    }

    /// <summary>
    /// Returns an UpdateListReturn, whose IdList and ChangeTypeList arrays come from the reply.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.UpdateListReturn UpdateGardenPlots(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData[] plotUpdates)
    {
        soap.Service = "updateGardenPlots";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateGardenPlotsInputParameters(userName, sessionID, plotUpdates);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.UpdateListReturn result = new BrinoVia.WebServices.ReturnObjects.UpdateListReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdateGardenPlotsAsync(string userName, string sessionID, BrinoVia.WebServices.ReturnObjects.Structs.GardenPlotData[] plotUpdates)
    {
        if (UpdateGardenPlotsOperationCompleted == null)
        {
            UpdateGardenPlotsOperationCompleted = new SendOrPostCallback(OnUpdateGardenPlotsOperationCompleted);
        }
        soap.Service = "updateGardenPlots";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateGardenPlotsInputParameters(userName, sessionID, plotUpdates);
        soap.RequestAsync(inputTree, UpdateGardenPlotsOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdateGardenPlotsOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.UpdateListReturn result = new BrinoVia.WebServices.ReturnObjects.UpdateListReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdateGardenPlotsCompleted != null))
        {
            this.UpdateGardenPlotsCompleted(this, new UpdateGardenPlotsCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Decodes ErrorVal, then the optional IdList and ChangeTypeList sections in that order, using
    /// the same marker scheme as the UserDataReturn parser. Each list is built from child values
    /// converted to long or int.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.UpdateListReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        SimpleTreeNode<DictionaryEntry> optionalNode = currentNode;
        int optionalNodeMarker = 0;
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(optionalNode.Children[optionalNodeMarker].Value.Value);
        optionalNodeMarker++;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        if (optionalNode.Value.Key as string == "IdList")
        {
            List<Int64> idList = new List<Int64>();
            foreach (SimpleTreeNode<DictionaryEntry> idNode in optionalNode.Children)
            {
                idList.Add(Convert.ToInt64(idNode.Value.Value));
            }
            result.IdList = idList.ToArray();
            optionalNodeMarker++;
        }

        // Climbs back to the Result node whether or not IdList matched, so ChangeTypeList is
        // tested at the current marker.
        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        if (optionalNode.Value.Key as string == "ChangeTypeList")
        {
            List<int> changeTypeList = new List<int>();
            foreach (SimpleTreeNode<DictionaryEntry> changeTypeNode in optionalNode.Children)
            {
                changeTypeList.Add(Convert.ToInt32(changeTypeNode.Value.Value));
            }
            result.ChangeTypeList = changeTypeList.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        
        return 0;
    }

    /// <summary>
    /// Sends userName, sessionID and dataID; unlike RemovePlacedItem, it sends no price.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildRemoveGardenPlotsByGardenIDInputParameters(string userName, string sessionID, long dataID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        tree.Children.Add(new DictionaryEntry("dataID", dataID));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject RemoveGardenPlotsByGardenID(string userName, string sessionID, long dataID)
    {
        soap.Service = "removeGardenPlotsByGardenID";
        SimpleTree<DictionaryEntry> inputTree = BuildRemoveGardenPlotsByGardenIDInputParameters(userName, sessionID, dataID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void RemoveGardenPlotsByGardenIDAsync(string userName, string sessionID, long dataID)
    {
        if (RemoveGardenPlotsByGardenIDOperationCompleted == null)
        {
            RemoveGardenPlotsByGardenIDOperationCompleted = new SendOrPostCallback(OnRemoveGardenPlotsByGardenIDOperationCompleted);
        }
        soap.Service = "removeGardenPlotsByGardenID";
        SimpleTree<DictionaryEntry> inputTree = BuildRemoveGardenPlotsByGardenIDInputParameters(userName, sessionID, dataID);
        soap.RequestAsync(inputTree, RemoveGardenPlotsByGardenIDOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnRemoveGardenPlotsByGardenIDOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.RemoveGardenPlotsByGardenIDCompleted != null))
        {
            this.RemoveGardenPlotsByGardenIDCompleted(this, new RemoveGardenPlotsByGardenIDCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Shared by PurchaseItem and SellItem; the two differ only in the operation name set before
    /// the request.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildSellPurchaseItemInputParameters(string userName, string sessionID, long itemID, int price)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        tree.Children.Add(new DictionaryEntry("itemID", itemID));
        tree.Children.Add(new DictionaryEntry("price", price));
        return tree;
    }

    /// <summary>
    /// Buys an item; only the error code of the reply is decoded.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject PurchaseItem(string userName, string sessionID, long itemID, int price)
    {
        soap.Service = "purchaseItem";
        SimpleTree<DictionaryEntry> inputTree = BuildSellPurchaseItemInputParameters(userName, sessionID, itemID, price);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void PurchaseItemAsync(string userName, string sessionID, long itemID, int price)
    {
        if (PurchaseItemOperationCompleted == null)
        {
            PurchaseItemOperationCompleted = new SendOrPostCallback(OnPurchaseItemOperationCompleted);
        }
        soap.Service = "purchaseItem";
        SimpleTree<DictionaryEntry> inputTree = BuildSellPurchaseItemInputParameters(userName, sessionID, itemID, price);
        soap.RequestAsync(inputTree, PurchaseItemOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnPurchaseItemOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.PurchaseItemCompleted != null))
        {
            this.PurchaseItemCompleted(this, new PurchaseItemCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Uses the purchase request layout with the sellItem operation name, and passes the price
    /// through unchanged.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject SellItem(string userName, string sessionID, long itemID, int price)
    {
        soap.Service = "sellItem";
        SimpleTree<DictionaryEntry> inputTree = BuildSellPurchaseItemInputParameters(userName, sessionID, itemID, price);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void SellItemAsync(string userName, string sessionID, long itemID, int price)
    {
        if (SellItemOperationCompleted == null)
        {
            SellItemOperationCompleted = new SendOrPostCallback(OnSellItemOperationCompleted);
        }
        soap.Service = "sellItem";
        SimpleTree<DictionaryEntry> inputTree = BuildSellPurchaseItemInputParameters(userName, sessionID, itemID, price);
        soap.RequestAsync(inputTree, SellItemOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnSellItemOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.SellItemCompleted != null))
        {
            this.SellItemCompleted(this, new SellItemCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Changes active items in a single call. idToAdd and idToRemove are both always sent, so a
    /// caller that needs only one side must still pass a value for the other.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdateActiveItemsInputParameters(string userName, string sessionID, long idToAdd, long idToRemove)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        tree.Children.Add(new DictionaryEntry("idToAdd", idToAdd));
        tree.Children.Add(new DictionaryEntry("idToRemove", idToRemove));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject UpdateActiveItems(string userName, string sessionID, long idToAdd, long idToRemove)
    {
        soap.Service = "updateActiveItems";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateActiveItemsInputParameters(userName, sessionID, idToAdd, idToRemove);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdateActiveItemsAsync(string userName, string sessionID, long idToAdd, long idToRemove)
    {
        if (UpdateActiveItemsOperationCompleted == null)
        {
            UpdateActiveItemsOperationCompleted = new SendOrPostCallback(OnUpdateActiveItemsOperationCompleted);
        }
        soap.Service = "updateActiveItems";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateActiveItemsInputParameters(userName, sessionID, idToAdd, idToRemove);
        soap.RequestAsync(inputTree, UpdateActiveItemsOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdateActiveItemsOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdateActiveItemsCompleted != null))
        {
            this.UpdateActiveItemsCompleted(this, new UpdateActiveItemsCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Sets one item's state; itemID and state follow the user and session parameters.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdateItemStateInputParameters(string userName, string sessionID, long itemID, int state)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        tree.Children.Add(new DictionaryEntry("itemID", itemID));
        tree.Children.Add(new DictionaryEntry("state", state));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject UpdateItemState(string userName, string sessionID, long itemID, int state)
    {
        soap.Service = "updateItemState";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateItemStateInputParameters(userName, sessionID, itemID, state);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdateItemStateAsync(string userName, string sessionID, long itemID, int state)
    {
        if (UpdateItemStateOperationCompleted == null)
        {
            UpdateItemStateOperationCompleted = new SendOrPostCallback(OnUpdateItemStateOperationCompleted);
        }
        soap.Service = "updateItemState";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateItemStateInputParameters(userName, sessionID, itemID, state);
        soap.RequestAsync(inputTree, UpdateItemStateOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdateItemStateOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdateItemStateCompleted != null))
        {
            this.UpdateItemStateCompleted(this, new UpdateItemStateCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Each friend ID becomes a child keyed long under facebookUserIDs, in list order. A null list
    /// throws when enumerated, and an empty list sends an empty node.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildGetFacebookFriendsDataInputParameters(List<long> friendIds)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        SimpleTreeNode<DictionaryEntry> thisNode = tree.Children.Add(new DictionaryEntry("facebookUserIDs", null));
        foreach (long friendId in friendIds)
        {
            thisNode.Children.Add(new DictionaryEntry("long", friendId));
        }
        return tree;
    }

    /// <summary>
    /// Sends no session ID. The reply is decoded into one FriendsData slot for each returned friend
    /// node.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn GetFacebookFriendsData(List<long> friendIds)
    {
        soap.Service = "getFacebookFriendsData";
        SimpleTree<DictionaryEntry> inputTree = BuildGetFacebookFriendsDataInputParameters(friendIds);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn result = new BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void GetFacebookFriendsDataAsync(List<long> friendIds)
    {
        if (GetFacebookFriendsDataOperationCompleted == null)
        {
            GetFacebookFriendsDataOperationCompleted = new SendOrPostCallback(OnGetFacebookFriendsDataOperationCompleted);
        }
        soap.Service = "getFacebookFriendsData";
        SimpleTree<DictionaryEntry> inputTree = BuildGetFacebookFriendsDataInputParameters(friendIds);
        soap.RequestAsync(inputTree, GetFacebookFriendsDataOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnGetFacebookFriendsDataOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn result = new BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.GetFacebookFriendsDataCompleted != null))
        {
            this.GetFacebookFriendsDataCompleted(this, new GetFacebookFriendsDataCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Reads ErrorVal from child 0 and the friend list from child 1, which is read without a count
    /// check. A friend node with exactly four children yields Happiness,
    /// HasAvailableChildrenForMarriage, NetWorth and NeighborhoodHappiness. Any other count adds
    /// null, so FriendsData keeps one slot per returned node and the positions stay aligned.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(currentNode.Children[0].Value.Value);

        SimpleTreeNode<DictionaryEntry> friendsDataRoot = currentNode.Children[1];
        List<BrinoVia.WebServices.ReturnObjects.Structs.BraveBexFacebookFriendData> friendsDataList = new List<BrinoVia.WebServices.ReturnObjects.Structs.BraveBexFacebookFriendData>();
        BrinoVia.WebServices.ReturnObjects.Structs.BraveBexFacebookFriendData friendData = null;
        foreach (SimpleTreeNode<DictionaryEntry> friendNode in friendsDataRoot.Children)
        {
            if (friendNode.Children.Count == 4)
            {
                friendData = new BrinoVia.WebServices.ReturnObjects.Structs.BraveBexFacebookFriendData();
                friendData.Happiness = Convert.ToDouble(friendNode.Children[0].Value.Value);
                // Convert.ToBoolean accepts true or false in any case. Any other text throws
                // FormatException.
                friendData.HasAvailableChildrenForMarriage = Convert.ToBoolean(friendNode.Children[1].Value.Value);
                friendData.NetWorth = Convert.ToInt32(friendNode.Children[2].Value.Value);
                friendData.NeighborhoodHappiness = Convert.ToDouble(friendNode.Children[3].Value.Value);
            }
            else
            {
                friendData = null;
            }
            friendsDataList.Add(friendData);
        }
        result.FriendsData = friendsDataList.ToArray();
        return 0;
    }

    /// <summary>
    /// Links an existing account to a Facebook ID. The parameters go in the order userName,
    /// facebookID, sessionID.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildConnectUserToFacebookInputParameters(string userName, long facebookID, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("facebookID", facebookID));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject ConnectUserToFacebook(string userName, long facebookID, string sessionID)
    {
        soap.Service = "connectUserToFacebook";
        SimpleTree<DictionaryEntry> inputTree = BuildConnectUserToFacebookInputParameters(userName, facebookID, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void ConnectUserToFacebookAsync(string userName, long facebookID, string sessionID)
    {
        if (ConnectUserToFacebookOperationCompleted == null)
        {
            ConnectUserToFacebookOperationCompleted = new SendOrPostCallback(OnConnectUserToFacebookOperationCompleted);
        }
        soap.Service = "connectUserToFacebook";
        SimpleTree<DictionaryEntry> inputTree = BuildConnectUserToFacebookInputParameters(userName, facebookID, sessionID);
        soap.RequestAsync(inputTree, ConnectUserToFacebookOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnConnectUserToFacebookOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.ConnectUserToFacebookCompleted != null))
        {
            this.ConnectUserToFacebookCompleted(this, new ConnectUserToFacebookCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Nests Routing inside Gift inside giftIn. Price sits beside Gift at the giftIn level, and
    /// sessionID follows as a top-level parameter.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildSendGiftInputParameters(BrinoVia.WebServices.InputObjects.SendGiftInput giftIn, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));

        SimpleTreeNode<DictionaryEntry> giftInData = tree.Children.Add(new DictionaryEntry("giftIn", null));
        SimpleTreeNode<DictionaryEntry> thisGift = giftInData.Children.Add(new DictionaryEntry("Gift", null));
        SimpleTreeNode<DictionaryEntry> routing = thisGift.Children.Add(new DictionaryEntry("Routing", null));
        routing.Children.Add(new DictionaryEntry("FBUserIdSender", giftIn.Gift.Routing.FBUserIdSender));
        routing.Children.Add(new DictionaryEntry("FBUserIdRecipient", giftIn.Gift.Routing.FBUserIdRecipient));
        routing.Children.Add(new DictionaryEntry("Status", giftIn.Gift.Routing.Status));
        thisGift.Children.Add(new DictionaryEntry("Message", giftIn.Gift.Message));
        thisGift.Children.Add(new DictionaryEntry("ItemId", giftIn.Gift.ItemId));
        giftInData.Children.Add(new DictionaryEntry("Price", giftIn.Price));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Decoded by the error-code-only parser, so any further data in the reply is not read.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject SendGift(BrinoVia.WebServices.InputObjects.SendGiftInput giftIn, string sessionID)
    {
        soap.Service = "sendGift";
        SimpleTree<DictionaryEntry> inputTree = BuildSendGiftInputParameters(giftIn, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void SendGiftAsync(BrinoVia.WebServices.InputObjects.SendGiftInput giftIn, string sessionID)
    {
        if (SendGiftOperationCompleted == null)
        {
            SendGiftOperationCompleted = new SendOrPostCallback(OnSendGiftOperationCompleted);
        }
        soap.Service = "sendGift";
        SimpleTree<DictionaryEntry> inputTree = BuildSendGiftInputParameters(giftIn, sessionID);
        soap.RequestAsync(inputTree, SendGiftOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnSendGiftOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.SendGiftCompleted != null))
        {
            this.SendGiftCompleted(this, new SendGiftCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    protected SimpleTree<DictionaryEntry> BuildRedeemItemCodeInputParameters(string userName, string itemCode, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("itemCode", itemCode));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Redeems a code and returns the reply's Id inside an IdReturn.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.IdReturn RedeemItemCode(string userName, string itemCode, string sessionID)
    {
        soap.Service = "redeemItemCode";
        SimpleTree<DictionaryEntry> inputTree = BuildRedeemItemCodeInputParameters(userName, itemCode, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.IdReturn result = new BrinoVia.WebServices.ReturnObjects.IdReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void RedeemItemCodeAsync(string userName, string itemCode, string sessionID)
    {
        if (RedeemItemCodeOperationCompleted == null)
        {
            RedeemItemCodeOperationCompleted = new SendOrPostCallback(OnRedeemItemCodeOperationCompleted);
        }
        soap.Service = "redeemItemCode";
        SimpleTree<DictionaryEntry> inputTree = BuildRedeemItemCodeInputParameters(userName, itemCode, sessionID);
        soap.RequestAsync(inputTree, RedeemItemCodeOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnRedeemItemCodeOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.IdReturn result = new BrinoVia.WebServices.ReturnObjects.IdReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.RedeemItemCodeCompleted != null))
        {
            this.RedeemItemCodeCompleted(this, new RedeemItemCodeCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Reads ErrorVal from child 0 and Id from child 1. Unlike in UpdateReturn, Id is not treated
    /// as optional here.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.IdReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(currentNode.Children[0].Value.Value);
        result.Id = Convert.ToInt64(currentNode.Children[1].Value.Value);

        return 0;
    }

    /// <summary>
    /// Uses the same routing layout as gifts, but the Message node holds only Routing and the text,
    /// with no ItemId and no price.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildSendMessageInputParameters(BrinoVia.WebServices.InputObjects.SendMessageInput messageIn, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));

        SimpleTreeNode<DictionaryEntry> messageInData = tree.Children.Add(new DictionaryEntry("messageIn", null));
        SimpleTreeNode<DictionaryEntry> thisMessage = messageInData.Children.Add(new DictionaryEntry("Message", null));
        SimpleTreeNode<DictionaryEntry> routing = thisMessage.Children.Add(new DictionaryEntry("Routing", null));
        routing.Children.Add(new DictionaryEntry("FBUserIdSender", messageIn.Message.Routing.FBUserIdSender));
        routing.Children.Add(new DictionaryEntry("FBUserIdRecipient", messageIn.Message.Routing.FBUserIdRecipient));
        routing.Children.Add(new DictionaryEntry("Status", messageIn.Message.Routing.Status));
        thisMessage.Children.Add(new DictionaryEntry("Message", messageIn.Message.Message));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject SendMessage(BrinoVia.WebServices.InputObjects.SendMessageInput messageIn, string sessionID)
    {
        soap.Service = "sendMessage";
        SimpleTree<DictionaryEntry> inputTree = BuildSendMessageInputParameters(messageIn, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void SendMessageAsync(BrinoVia.WebServices.InputObjects.SendMessageInput messageIn, string sessionID)
    {
        if (SendMessageOperationCompleted == null)
        {
            SendMessageOperationCompleted = new SendOrPostCallback(OnSendMessageOperationCompleted);
        }
        soap.Service = "sendMessage";
        SimpleTree<DictionaryEntry> inputTree = BuildSendMessageInputParameters(messageIn, sessionID);
        soap.RequestAsync(inputTree, SendMessageOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnSendMessageOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.SendMessageCompleted != null))
        {
            this.SendMessageCompleted(this, new SendMessageCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    protected SimpleTree<DictionaryEntry> BuildGetMessagesInputParameters(long fbUserId, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("fbUserId", fbUserId));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Declared to return ReturnObject, but it builds a MessagesReturn so that the MessagesReturn
    /// overload of ParseResults is chosen. Callers must cast the result to reach MessageIDs and
    /// Messages.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject GetMessages(long fbUserId, string sessionID)
    {
        soap.Service = "getMessages";
        SimpleTree<DictionaryEntry> inputTree = BuildGetMessagesInputParameters(fbUserId, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        // A ref parameter needs an exact type match, so the declared type of this local is what
        // selects the parser.
        BrinoVia.WebServices.ReturnObjects.MessagesReturn result = new BrinoVia.WebServices.ReturnObjects.MessagesReturn();
        ParseResults(responseTree, ref result);

        return result;
    }

    /// <summary>
    /// The async path delivers a MessagesReturn through GetMessagesCompleted.
    /// </summary>
    public void GetMessagesAsync(long fbUserId, string sessionID)
    {
        if (GetMessagesOperationCompleted == null)
        {
            GetMessagesOperationCompleted = new SendOrPostCallback(OnGetMessagesOperationCompleted);
        }
        soap.Service = "getMessages";
        SimpleTree<DictionaryEntry> inputTree = BuildGetMessagesInputParameters(fbUserId, sessionID);
        soap.RequestAsync(inputTree, GetMessagesOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnGetMessagesOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.MessagesReturn result = new BrinoVia.WebServices.ReturnObjects.MessagesReturn();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.GetMessagesCompleted != null))
        {
            this.GetMessagesCompleted(this, new GetMessagesCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Decodes ErrorVal, then the optional MessageIDs and Messages sections in that order. Each
    /// message node holds Routing at child 0 (sender, recipient, status), then the text, then an
    /// ItemId. Each one is stored as GiftData, so plain messages and gifts share one type.
    /// </summary>
    protected int ParseResults(SimpleTree<DictionaryEntry> tree, ref BrinoVia.WebServices.ReturnObjects.MessagesReturn result)
    {
        SimpleTreeNode<DictionaryEntry> currentNode = FindResultNode(tree);
        SimpleTreeNode<DictionaryEntry> optionalNode = currentNode;
        int optionalNodeMarker = 0;
        if (currentNode == null)
        {
            result.ErrorVal = (int)eBraveBexError.eBraveBexErrorNoResult;
            return -1;
        }

        result.ErrorVal = Convert.ToInt32(optionalNode.Children[optionalNodeMarker].Value.Value);
        optionalNodeMarker++;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        if (optionalNode.Value.Key as string == "MessageIDs")
        {
            List<Int64> messageIdList = new List<Int64>();
            foreach (SimpleTreeNode<DictionaryEntry> messageIdNode in optionalNode.Children)
            {
                messageIdList.Add(Convert.ToInt64(messageIdNode.Value.Value));
            }
            result.MessageIDs = messageIdList.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        if (optionalNode.Children.Count <= optionalNodeMarker)
            return 0;

        optionalNode = optionalNode.Children[optionalNodeMarker];
        if (optionalNode.Value.Key as string == "Messages")
        {
            List<BrinoVia.WebServices.ReturnObjects.Structs.GiftData> messageList = new List<BrinoVia.WebServices.ReturnObjects.Structs.GiftData>();
            BrinoVia.WebServices.ReturnObjects.Structs.GiftData newMessage;
            foreach (SimpleTreeNode<DictionaryEntry> messageNode in optionalNode.Children)
            {
                optionalNode = messageNode;
                newMessage = new BrinoVia.WebServices.ReturnObjects.Structs.GiftData();

                // Descends into Routing and climbs back out before reading the text and ItemId
                // from the message node.
                optionalNode = optionalNode.Children[0];
                newMessage.Routing = new BrinoVia.WebServices.ReturnObjects.Structs.MessageRouting();
                newMessage.Routing.FBUserIdSender = Convert.ToInt64(optionalNode.Children[0].Value.Value);
                newMessage.Routing.FBUserIdRecipient = Convert.ToInt64(optionalNode.Children[1].Value.Value);
                newMessage.Routing.Status = Convert.ToInt32(optionalNode.Children[2].Value.Value);
                optionalNode = optionalNode.Parent;

                newMessage.Message = Convert.ToString(optionalNode.Children[1].Value.Value);
                newMessage.ItemId = Convert.ToInt64(optionalNode.Children[2].Value.Value);

                messageList.Add(newMessage);
                optionalNode = optionalNode.Parent;
            }
            result.Messages = messageList.ToArray();
            optionalNodeMarker++;
        }

        optionalNode = optionalNode.Parent;
        return 0;
    }

    /// <summary>
    /// Each MessageUpdateInput becomes a node with MessageID first, then a Routing node with
    /// sender, recipient and status. fbUserId and sessionID come before the list.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildUpdateMessagesInputParameters(long fbUserId, string sessionID, BrinoVia.WebServices.InputObjects.MessageUpdateInput[] messageUpdates)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("fbUserId", fbUserId));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));

        SimpleTreeNode<DictionaryEntry> updatesDataRoot = tree.Children.Add(new DictionaryEntry("messageUpdates", null));
        foreach (BrinoVia.WebServices.InputObjects.MessageUpdateInput updateData in messageUpdates)
        {
            SimpleTreeNode<DictionaryEntry> updatesData = updatesDataRoot.Children.Add(new DictionaryEntry("MessageUpdateInput", null));
            updatesData.Children.Add(new DictionaryEntry("MessageID", updateData.MessageID));
            SimpleTreeNode<DictionaryEntry> routingData = updatesData.Children.Add(new DictionaryEntry("Routing", null));
            routingData.Children.Add(new DictionaryEntry("FBUserIdSender", updateData.Routing.FBUserIdSender));
            routingData.Children.Add(new DictionaryEntry("FBUserIdRecipient", updateData.Routing.FBUserIdRecipient));
            routingData.Children.Add(new DictionaryEntry("Status", updateData.Routing.Status));
        }
        return tree;
    }

    /// <summary>
    /// Applies the routing updates and reads back only an error code.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject UpdateMessages(long fbUserId, string sessionID, BrinoVia.WebServices.InputObjects.MessageUpdateInput[] messageUpdates)
    {
        soap.Service = "updateMessages";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateMessagesInputParameters(fbUserId, sessionID, messageUpdates);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void UpdateMessagesAsync(long fbUserId, string sessionID, BrinoVia.WebServices.InputObjects.MessageUpdateInput[] messageUpdates)
    {
        if (UpdateMessagesOperationCompleted == null)
        {
            UpdateMessagesOperationCompleted = new SendOrPostCallback(OnUpdateMessagesOperationCompleted);
        }
        soap.Service = "updateMessages";
        SimpleTree<DictionaryEntry> inputTree = BuildUpdateMessagesInputParameters(fbUserId, sessionID, messageUpdates);
        soap.RequestAsync(inputTree, UpdateMessagesOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnUpdateMessagesOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.UpdateMessagesCompleted != null))
        {
            this.UpdateMessagesCompleted(this, new UpdateMessagesCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Identifies the character by userName plus characterName, with sessionID last.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildChildGoesToCollegeInputParameters(string userName, string characterName, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("characterName", characterName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject ChildGoesToCollege(string userName, string characterName, string sessionID)
    {
        soap.Service = "childGoesToCollege";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGoesToCollegeInputParameters(userName, characterName, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void ChildGoesToCollegeAsync(string userName, string characterName, string sessionID)
    {
        if (ChildGoesToCollegeOperationCompleted == null)
        {
            ChildGoesToCollegeOperationCompleted = new SendOrPostCallback(OnChildGoesToCollegeOperationCompleted);
        }
        soap.Service = "childGoesToCollege";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGoesToCollegeInputParameters(userName, characterName, sessionID);
        soap.RequestAsync(inputTree, ChildGoesToCollegeOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnChildGoesToCollegeOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.ChildGoesToCollegeCompleted != null))
        {
            this.ChildGoesToCollegeCompleted(this, new ChildGoesToCollegeCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Same layout as the college request; only the operation name differs.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildChildGoesToWorkInputParameters(string userName, string characterName, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));
        tree.Children.Add(new DictionaryEntry("characterName", characterName));
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Returns only the error code of the childGoesToWork reply.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject ChildGoesToWork(string userName, string characterName, string sessionID)
    {
        soap.Service = "childGoesToWork";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGoesToWorkInputParameters(userName, characterName, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void ChildGoesToWorkAsync(string userName, string characterName, string sessionID)
    {
        if (ChildGoesToWorkOperationCompleted == null)
        {
            ChildGoesToWorkOperationCompleted = new SendOrPostCallback(OnChildGoesToWorkOperationCompleted);
        }
        soap.Service = "childGoesToWork";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGoesToWorkInputParameters(userName, characterName, sessionID);
        soap.RequestAsync(inputTree, ChildGoesToWorkOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnChildGoesToWorkOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.ChildGoesToWorkCompleted != null))
        {
            this.ChildGoesToWorkCompleted(this, new ChildGoesToWorkCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Writes the B fields before the A fields inside marriageIn, and the session parameter is
    /// keyed sessionIDB.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildChildGetsMarriedInputParameters(BrinoVia.WebServices.InputObjects.MarriageInput marriageIn, string sessionIDB)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        SimpleTreeNode<DictionaryEntry> marriageData = tree.Children.Add(new DictionaryEntry("marriageIn", null));
        marriageData.Children.Add(new DictionaryEntry("FacebookUserIDB", marriageIn.FacebookUserIDB));
        marriageData.Children.Add(new DictionaryEntry("CharacterNameB", marriageIn.CharacterNameB));
        marriageData.Children.Add(new DictionaryEntry("FacebookUserIDA", marriageIn.FacebookUserIDA));
        marriageData.Children.Add(new DictionaryEntry("CharacterNameA", marriageIn.CharacterNameA));
        tree.Children.Add(new DictionaryEntry("sessionIDB", sessionIDB));
        return tree;
    }

    /// <summary>
    /// Sends the marriage request with the given session and reads back only an error code.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject ChildGetsMarried(BrinoVia.WebServices.InputObjects.MarriageInput marriageIn, string sessionIDB)
    {
        soap.Service = "childGetsMarried";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGetsMarriedInputParameters(marriageIn, sessionIDB);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void ChildGetsMarriedAsync(BrinoVia.WebServices.InputObjects.MarriageInput marriageIn, string sessionIDB)
    {
        if (ChildGetsMarriedOperationCompleted == null)
        {
            ChildGetsMarriedOperationCompleted = new SendOrPostCallback(OnChildGetsMarriedOperationCompleted);
        }
        soap.Service = "childGetsMarried";
        SimpleTree<DictionaryEntry> inputTree = BuildChildGetsMarriedInputParameters(marriageIn, sessionIDB);
        soap.RequestAsync(inputTree, ChildGetsMarriedOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    private void OnChildGetsMarriedOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.ChildGetsMarriedCompleted != null))
        {
            this.ChildGetsMarriedCompleted(this, new ChildGetsMarriedCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }

    /// <summary>
    /// Sends userName first, then one TimedActionData node per action, then sessionID. LastUsed
    /// goes out in round-trip format, and a null array throws when enumerated.
    /// </summary>
    protected SimpleTree<DictionaryEntry> BuildPostTimedActionDataInputParameters(string userName, BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData[] timedActions, string sessionID)
    {
        SimpleTree<DictionaryEntry> tree = new SimpleTree<DictionaryEntry>(new DictionaryEntry(string.Empty, null));
        tree.Children.Add(new DictionaryEntry("userName", userName));

        SimpleTreeNode<DictionaryEntry> timedActionRoot = tree.Children.Add(new DictionaryEntry("timedActions", null));
        foreach (BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData timedAction in timedActions)
        {
            SimpleTreeNode<DictionaryEntry> oneTimedAction = timedActionRoot.Children.Add(new DictionaryEntry("TimedActionData", null));
            oneTimedAction.Children.Add(new DictionaryEntry("ActionType", timedAction.ActionType));
            oneTimedAction.Children.Add(new DictionaryEntry("LastUsed", timedAction.LastUsed.ToString("o")));
            oneTimedAction.Children.Add(new DictionaryEntry("ObjectID", timedAction.ObjectID));
        }
        tree.Children.Add(new DictionaryEntry("sessionID", sessionID));
        return tree;
    }

    /// <summary>
    /// Uploads timed-action records; the reply is read only for its error code.
    /// </summary>
    public BrinoVia.WebServices.ReturnObjects.ReturnObject PostTimedActionData(string userName, BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData[] timedActions, string sessionID)
    {
        soap.Service = "postTimedActionData";
        SimpleTree<DictionaryEntry> inputTree = BuildPostTimedActionDataInputParameters(userName, timedActions, sessionID);
        SimpleTree<DictionaryEntry> responseTree = soap.RequestSync(inputTree, WAIT_BEFORE_TIMEOUT);

        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults(responseTree, ref result);

        return result;
    }

    public void PostTimedActionDataAsync(string userName, BrinoVia.WebServices.ReturnObjects.Structs.TimedActionData[] timedActions, string sessionID)
    {
        if (PostTimedActionDataOperationCompleted == null)
        {
            PostTimedActionDataOperationCompleted = new SendOrPostCallback(OnPostTimedActionDataOperationCompleted);
        }
        soap.Service = "postTimedActionData";
        SimpleTree<DictionaryEntry> inputTree = BuildPostTimedActionDataInputParameters(userName, timedActions, sessionID);
        soap.RequestAsync(inputTree, PostTimedActionDataOperationCompleted, WAIT_BEFORE_TIMEOUT);
    }

    /// <summary>
    /// Like every other completion handler, it raises its event only when a subscriber exists.
    /// </summary>
    private void OnPostTimedActionDataOperationCompleted(object arg)
    {
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = new BrinoVia.WebServices.ReturnObjects.ReturnObject();
        ParseResults((SimpleTree<DictionaryEntry>)arg, ref result);
        if ((this.PostTimedActionDataCompleted != null))
        {
            this.PostTimedActionDataCompleted(this, new PostTimedActionDataCompletedEventArgs(new object[] {result}, null, false, null));
        }
    }
}
