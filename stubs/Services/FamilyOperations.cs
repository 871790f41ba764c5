// Stands in for the family game service's operations: each answers one SOAP request from what it carries and what
// the service keeps (FamilyData, saved to the data file after every request). The reply elements come in exactly the
// order BraveBexWebService.ParseResults reads them; the fields it reads by position are always present.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

class FamilyOperations
{
    // A session not used for this long has expired; a newer login replaces it (then it is invalid).
    static readonly TimeSpan SessionLifetime = TimeSpan.FromMinutes(60);

    // DataChangeType values (BrinoVia.WebServices.Enums.DataChangeType: dsDataNew = 1).
    const int DataNew = 1;
    const int DataUpdated = 2;

    readonly string m_file;
    readonly FamilyData m_data;
    XNamespace m_ns;
    string m_operation;

    public FamilyOperations(string dataFile)
    {
        m_file = dataFile;
        m_data = File.Exists(dataFile) ? JsonSerializer.Deserialize<FamilyData>(File.ReadAllText(dataFile)) : new FamilyData();
    }

    // The <operation>Result element for the request, or null for an operation the service does not have.
    public XElement Answer(string operation, XElement request)
    {
        m_ns = request.Name.Namespace;
        m_operation = operation;
        XElement result;
        switch (operation)
        {
            case "loginUser": result = LoginUser(Text(request, "userName"), Text(request, "password")); break;
            case "loginFacebookUser": result = LoginFacebookUser(Long(request, "facebookID")); break;
            case "getUserData": result = GetUserData(Text(request, "userName")); break;
            case "getUserDataByFB": result = GetUserDataByFB(Long(request, "fbUserId")); break;
            case "postUserData": result = PostUserData(Child(request, "userData"), Text(request, "sessionID")); break;
            case "createCharacter": result = CreateCharacter(Child(request, "charIn"), Text(request, "sessionID")); break;
            case "createFacebookUser": result = CreateFacebookUser(Long(request, "facebookID")); break;
            case "createUser": result = CreateUser(Text(request, "userName"), Text(request, "password"), Text(request, "email")); break;
            case "updateCharacter": result = UpdateCharacter(Child(request, "charIn"), Text(request, "sessionID")); break;
            case "updatePlacedItem": result = UpdatePlacedItem(Text(request, "userName"), Text(request, "sessionID"), Child(request, "piData"), Int(request, "price")); break;
            case "removePlacedItem": result = RemovePlacedItem(Text(request, "userName"), Text(request, "sessionID"), Long(request, "dataID"), Int(request, "price")); break;
            case "updateGardenPlots": result = UpdateGardenPlots(Text(request, "userName"), Text(request, "sessionID"), Child(request, "plotsData")); break;
            case "removeGardenPlotsByGardenID": result = RemoveGardenPlotsByGardenID(Text(request, "userName"), Text(request, "sessionID"), Long(request, "dataID")); break;
            case "purchaseItem": result = PurchaseItem(Text(request, "userName"), Text(request, "sessionID"), Long(request, "itemID"), Int(request, "price")); break;
            case "sellItem": result = SellItem(Text(request, "userName"), Text(request, "sessionID"), Long(request, "itemID"), Int(request, "price")); break;
            case "updateActiveItems": result = UpdateActiveItems(Text(request, "userName"), Text(request, "sessionID"), Long(request, "idToAdd"), Long(request, "idToRemove")); break;
            case "updateItemState": result = UpdateItemState(Text(request, "userName"), Text(request, "sessionID"), Long(request, "itemID"), Int(request, "state")); break;
            case "getFacebookFriendsData": result = GetFacebookFriendsData(Child(request, "facebookUserIDs")); break;
            case "connectUserToFacebook": result = ConnectUserToFacebook(Text(request, "userName"), Long(request, "facebookID"), Text(request, "sessionID")); break;
            case "sendGift": result = SendGift(Child(request, "giftIn"), Text(request, "sessionID")); break;
            case "redeemItemCode": result = RedeemItemCode(Text(request, "userName"), Text(request, "itemCode"), Text(request, "sessionID")); break;
            case "sendMessage": result = SendMessage(Child(request, "messageIn"), Text(request, "sessionID")); break;
            case "getMessages": result = GetMessages(Long(request, "fbUserId"), Text(request, "sessionID")); break;
            case "updateMessages": result = UpdateMessages(Long(request, "fbUserId"), Text(request, "sessionID"), Child(request, "messageUpdates")); break;
            case "childGoesToCollege": result = MoveChild(Text(request, "userName"), Text(request, "characterName"), Text(request, "sessionID"), 3); break;
            case "childGoesToWork": result = MoveChild(Text(request, "userName"), Text(request, "characterName"), Text(request, "sessionID"), 4); break;
            case "childGetsMarried": result = ChildGetsMarried(Child(request, "marriageIn"), Text(request, "sessionIDB")); break;
            case "postTimedActionData": result = PostTimedActionData(Text(request, "userName"), Child(request, "timedActions"), Text(request, "sessionID")); break;
            default: return null;
        }
        Save();
        return result;
    }

    // --- accounts and sessions ---

    XElement LoginUser(string userName, string password)
    {
        FamilyUser user = FindUser(userName);
        if (user == null)
            return Logon(FamilyError.UnknownUser, null, DateTime.MinValue);
        if (user.Password != password)
            return Logon(FamilyError.WrongPassword, null, DateTime.MinValue);
        return Logon(FamilyError.Success, user, StartSession(user));
    }

    XElement LoginFacebookUser(long facebookID)
    {
        FamilyUser user = FindFacebookUser(facebookID);
        if (user == null)
            return Logon(FamilyError.FacebookUserNotFound, null, DateTime.MinValue);
        return Logon(FamilyError.Success, user, StartSession(user));
    }

    XElement CreateUser(string userName, string password, string email)
    {
        if (FindUser(userName) != null)
            return Logon(FamilyError.UserNameTaken, null, DateTime.MinValue);
        FamilyUser user = new FamilyUser { UserName = userName, Password = password, Email = email, LastAccess = DateTime.UtcNow };
        m_data.Users.Add(user);
        return Logon(FamilyError.Success, user, StartSession(user));
    }

    XElement CreateFacebookUser(long facebookID)
    {
        if (FindFacebookUser(facebookID) != null)
            return Logon(FamilyError.FacebookIDInUse, null, DateTime.MinValue);
        string userName = facebookID.ToString(CultureInfo.InvariantCulture);
        if (FindUser(userName) != null)
            return Logon(FamilyError.UserNameTaken, null, DateTime.MinValue);
        FamilyUser user = new FamilyUser { UserName = userName, Password = string.Empty, Email = string.Empty, FacebookID = facebookID, LastAccess = DateTime.UtcNow };
        m_data.Users.Add(user);
        return Logon(FamilyError.Success, user, StartSession(user));
    }

    XElement ConnectUserToFacebook(string userName, long facebookID, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        if (user.FacebookID > 0 && user.FacebookID != facebookID)
            return Result(FamilyError.FacebookAccountMismatch);
        FamilyUser other = FindFacebookUser(facebookID);
        if (other != null && other != user)
            return Result(FamilyError.FacebookIDInUse);
        user.FacebookID = facebookID;
        return Result(FamilyError.Success);
    }

    // LogonReturn: ErrorVal, Username, FacebookID, StatusFlags, Session, LastAccess (all six are always read).
    XElement Logon(FamilyError error, FamilyUser user, DateTime lastAccess)
    {
        return Result(error,
            E("Username", user != null ? user.UserName : string.Empty),
            E("FacebookID", user != null ? user.FacebookID : -1L),
            E("StatusFlags", user != null ? user.StatusFlags : 0L),
            E("Session", user != null ? user.Session : string.Empty),
            E("LastAccess", lastAccess));
    }

    // A new session replaces the user's old one; returns the previous access time.
    DateTime StartSession(FamilyUser user)
    {
        DateTime previous = user.LastAccess;
        user.Session = Guid.NewGuid().ToString("N");
        user.SessionUsed = DateTime.UtcNow;
        user.LastAccess = DateTime.UtcNow;
        return previous;
    }

    FamilyError CheckSession(string sessionID, out FamilyUser user)
    {
        user = string.IsNullOrEmpty(sessionID) ? null : m_data.Users.Find(u => u.Session == sessionID);
        if (user == null)
            return FamilyError.SessionInvalid;
        if (DateTime.UtcNow - user.SessionUsed > SessionLifetime)
            return FamilyError.SessionExpired;
        user.SessionUsed = DateTime.UtcNow;
        return FamilyError.Success;
    }

    FamilyError CheckSession(string sessionID, string userName, out FamilyUser user)
    {
        FamilyError error = CheckSession(sessionID, out user);
        if (error == FamilyError.Success && !string.Equals(user.UserName, userName, StringComparison.OrdinalIgnoreCase))
            return FamilyError.SessionInvalid;
        return error;
    }

    FamilyUser FindUser(string userName)
    {
        return m_data.Users.Find(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
    }

    FamilyUser FindFacebookUser(long facebookID)
    {
        return facebookID > 0 ? m_data.Users.Find(u => u.FacebookID == facebookID) : null;
    }

    // --- user data ---

    XElement GetUserData(string userName)
    {
        FamilyUser user = FindUser(userName);
        if (user == null)
            return Result(FamilyError.UnknownUser);
        return UserData(user);
    }

    XElement GetUserDataByFB(long fbUserId)
    {
        FamilyUser user = FindFacebookUser(fbUserId);
        if (user == null)
            return Result(FamilyError.FacebookUserNotFound);
        return UserData(user);
    }

    // UserDataReturn: ErrorVal, BraveBexUser, HouseholdData, OwnedItems, ActiveItems, PlacedItems, ItemStates,
    // FamilyTree, TimedActions, GardenPlots. Without a household only the user comes back (UserNotFound).
    XElement UserData(FamilyUser user)
    {
        XElement braveBexUser = E("BraveBexUser", E("UserName", user.UserName), E("FacebookID", user.FacebookID), E("StatusFlags", user.StatusFlags));
        if (user.Household == null)
            return Result(FamilyError.UserNotFound, braveBexUser);

        FamilyHousehold household = user.Household;
        return Result(FamilyError.Success,
            braveBexUser,
            E("HouseholdData",
                E("UserName", user.UserName),
                E("HomeType", household.HomeType),
                E("Money", household.Money),
                E("Food", household.Food),
                E("Vitamins", household.Vitamins),
                E("PetFood", household.PetFood),
                E("Cleanliness", household.Cleanliness),
                E("AgentID", household.AgentID),
                E("Lemons", household.Lemons),
                E("NetWorth", NetWorth(user)),
                E("NeighborhoodHappiness", NeighborhoodHappiness(user)),
                E("Characters", household.Characters.Select(c => CharacterData(user, c)))),
            E("OwnedItems", user.OwnedItems.Select(id => E("long", id))),
            E("ActiveItems", user.ActiveItems.Select(id => E("long", id))),
            E("PlacedItems", user.PlacedItems.Select(p => E("PlacedItemData",
                E("DataID", p.DataID), E("ItemId", p.ItemId), E("PosX", p.PosX), E("PosY", p.PosY),
                E("Orientation", p.Orientation), E("StatusFlags", p.StatusFlags)))),
            E("ItemStates", user.ItemStates.Select(s => E("ItemStateData", E("ItemId", s.Key), E("ItemState", s.Value)))),
            E("FamilyTree", user.FamilyTree.Select(p => E("PartnerData",
                E("YourCharactersName", p.YourCharactersName), E("TheirCharactersName", p.TheirCharactersName),
                E("TheirUserFacebookID", p.TheirUserFacebookID)))),
            E("TimedActions", user.TimedActions.Select(t => E("TimedActionData",
                E("ActionType", t.ActionType), E("LastUsed", t.LastUsed), E("ObjectID", t.ObjectID)))),
            E("GardenPlots", user.GardenPlots.Select(g => E("GardenPlotData",
                E("PlotID", g.PlotID), E("PlacedItemID", g.PlacedItemID), E("Position", g.Position),
                E("PlotType", g.PlotType), E("Planted", g.Planted), E("Price", g.Price)))));
    }

    XElement CharacterData(FamilyUser user, FamilyCharacter character)
    {
        return E("CharacterData",
            E("UserName", user.UserName),
            E("CharacterType", character.CharacterType),
            E("Name", character.Name),
            E("Gender", character.Gender),
            E("BodyType", character.BodyType),
            E("HairStyle", character.HairStyle),
            E("Outfit", character.Outfit),
            E("Accessory", character.Accessory),
            E("Energy", character.Energy),
            E("Positives", character.Positives),
            E("CurrentCareer", E("CareerType", character.CurrentCareer.CareerType), E("NumWorked", character.CurrentCareer.NumWorked)),
            E("Birthday", character.Birthday),
            E("Careers", character.Careers.Select(c => E("CareerData", E("CareerType", c.CareerType), E("NumWorked", c.NumWorked)))));
    }

    // The household's scalars and characters (by name) as posted; net worth and neighborhood happiness are the
    // service's own. An empty character list leaves the characters as they are.
    XElement PostUserData(XElement userData, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);

        user.StatusFlags = Long(Child(userData, "BraveBexUser"), "StatusFlags");
        XElement householdData = Child(userData, "HouseholdData");
        if (user.Household == null)
            user.Household = new FamilyHousehold();
        FamilyHousehold household = user.Household;
        household.HomeType = Int(householdData, "HomeType");
        household.Money = Int(householdData, "Money");
        household.Food = Int(householdData, "Food");
        household.Vitamins = Int(householdData, "Vitamins");
        household.PetFood = Int(householdData, "PetFood");
        household.Cleanliness = Int(householdData, "Cleanliness");
        household.AgentID = Int(householdData, "AgentID");
        household.Lemons = Int(householdData, "Lemons");
        foreach (XElement characterData in Child(householdData, "Characters").Elements())
        {
            string name = Text(characterData, "Name");
            FamilyCharacter character = household.Characters.Find(c => c.Name == name);
            if (character == null)
            {
                character = new FamilyCharacter { Name = name, Birthday = Date(characterData, "Birthday") };
                household.Characters.Add(character);
            }
            SetCharacter(character, characterData);
            foreach (XElement career in Child(characterData, "Careers").Elements())
                RecordCareer(character, Int(career, "CareerType"), Int(career, "NumWorked"));
        }
        return Result(FamilyError.Success);
    }

    XElement CreateCharacter(XElement charIn, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        if (user.Household == null)
            return Result(FamilyError.UserNotFound);
        string name = Text(charIn, "Name");
        if (user.Household.Characters.Exists(c => c.Name == name))
            return Result(FamilyError.CharacterNameTaken);

        FamilyCharacter character = new FamilyCharacter { Name = name, Birthday = DateTime.UtcNow };
        SetCharacter(character, charIn);
        user.Household.Characters.Add(character);
        return Result(FamilyError.Success);
    }

    XElement UpdateCharacter(XElement charIn, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        FamilyCharacter character = FindCharacter(user, Text(charIn, "Name"));
        if (character == null)
            return Result(FamilyError.CharacterNotFound);
        SetCharacter(character, charIn);
        return Result(FamilyError.Success);
    }

    void SetCharacter(FamilyCharacter character, XElement data)
    {
        character.CharacterType = Int(data, "CharacterType");
        character.Gender = Int(data, "Gender");
        character.BodyType = Int(data, "BodyType");
        character.HairStyle = Int(data, "HairStyle");
        character.Outfit = Int(data, "Outfit");
        character.Accessory = Int(data, "Accessory");
        character.Energy = Int(data, "Energy");
        character.Positives = Int(data, "Positives");
        XElement career = Child(data, "CurrentCareer");
        character.CurrentCareer = new FamilyCareer { CareerType = Int(career, "CareerType"), NumWorked = Int(career, "NumWorked") };
        RecordCareer(character, character.CurrentCareer.CareerType, character.CurrentCareer.NumWorked);
    }

    // Every career a character has had, with its latest count of work shifts (-1 = no career).
    static void RecordCareer(FamilyCharacter character, int careerType, int numWorked)
    {
        if (careerType < 0)
            return;
        FamilyCareer career = character.Careers.Find(c => c.CareerType == careerType);
        if (career == null)
            character.Careers.Add(new FamilyCareer { CareerType = careerType, NumWorked = numWorked });
        else
            career.NumWorked = numWorked;
    }

    static FamilyCharacter FindCharacter(FamilyUser user, string name)
    {
        return user.Household == null ? null : user.Household.Characters.Find(c => c.Name == name);
    }

    // --- children leaving home ---

    XElement MoveChild(string userName, string characterName, string sessionID, int newCharacterType)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        FamilyCharacter child = FindCharacter(user, characterName);
        if (child == null || child.CharacterType != 2)
            return Result(FamilyError.CharacterNotFound);
        child.CharacterType = newCharacterType;
        return Result(FamilyError.Success);
    }

    // B (the session's user) accepts A's proposal for a child who is at home or grown with one of B's grown children:
    // both become married and enter both family trees.
    XElement ChildGetsMarried(XElement marriageIn, string sessionIDB)
    {
        FamilyUser userB;
        FamilyError error = CheckSession(sessionIDB, out userB);
        if (error != FamilyError.Success)
            return Result(error);
        long facebookIDB = Long(marriageIn, "FacebookUserIDB");
        long facebookIDA = Long(marriageIn, "FacebookUserIDA");
        if (userB.FacebookID != facebookIDB)
            return Result(FamilyError.SessionInvalid);
        FamilyUser userA = FindFacebookUser(facebookIDA);
        if (userA == null)
            return Result(FamilyError.FacebookUserNotFound);
        FamilyCharacter childB = FindCharacter(userB, Text(marriageIn, "CharacterNameB"));
        FamilyCharacter childA = FindCharacter(userA, Text(marriageIn, "CharacterNameA"));
        bool proposerUnmarried = childA != null && childA.CharacterType >= 2 && childA.CharacterType <= 4;
        if (!proposerUnmarried || !IsMarriageable(childB))
            return Result(FamilyError.CharacterNotFound);

        childA.CharacterType = 5;
        childB.CharacterType = 5;
        userA.FamilyTree.Add(new FamilyPartner { YourCharactersName = childA.Name, TheirCharactersName = childB.Name, TheirUserFacebookID = facebookIDB });
        userB.FamilyTree.Add(new FamilyPartner { YourCharactersName = childB.Name, TheirCharactersName = childA.Name, TheirUserFacebookID = facebookIDA });
        return Result(FamilyError.Success);
    }

    // A grown child (at college or at work) who is not married yet.
    static bool IsMarriageable(FamilyCharacter character)
    {
        return character != null && (character.CharacterType == 3 || character.CharacterType == 4);
    }

    // --- items, money and the garden ---

    XElement PurchaseItem(string userName, string sessionID, long itemID, int price)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        AddMoney(user, -price);
        user.ItemsValue += price;
        if (!user.OwnedItems.Contains(itemID))
            user.OwnedItems.Add(itemID);
        return Result(FamilyError.Success);
    }

    XElement SellItem(string userName, string sessionID, long itemID, int price)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        if (!user.OwnedItems.Contains(itemID) && !user.ActiveItems.Contains(itemID) && !user.PlacedItems.Exists(p => p.ItemId == itemID))
            return Result(FamilyError.ItemNotFound);
        user.OwnedItems.Remove(itemID);
        user.ActiveItems.Remove(itemID);
        AddMoney(user, price);
        user.ItemsValue -= price;
        return Result(FamilyError.Success);
    }

    // -1 = nothing to add / remove.
    XElement UpdateActiveItems(string userName, string sessionID, long idToAdd, long idToRemove)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        if (idToRemove != -1)
            user.ActiveItems.Remove(idToRemove);
        if (idToAdd != -1 && !user.ActiveItems.Contains(idToAdd))
            user.ActiveItems.Add(idToAdd);
        return Result(FamilyError.Success);
    }

    XElement UpdateItemState(string userName, string sessionID, long itemID, int state)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        user.ItemStates[itemID] = state;
        return Result(FamilyError.Success);
    }

    // UpdateReturn: ErrorVal, Id (the placed item's DataID), DataChangeType. A DataID the user does not have places a
    // new item for the price.
    XElement UpdatePlacedItem(string userName, string sessionID, XElement piData, int price)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        long dataID = Long(piData, "DataID");
        FamilyPlacedItem item = user.PlacedItems.Find(p => p.DataID == dataID);
        int change = DataUpdated;
        if (item == null)
        {
            item = new FamilyPlacedItem { DataID = m_data.NextId++ };
            user.PlacedItems.Add(item);
            AddMoney(user, -price);
            user.ItemsValue += price;
            change = DataNew;
        }
        item.ItemId = Long(piData, "ItemId");
        item.PosX = Int(piData, "PosX");
        item.PosY = Int(piData, "PosY");
        item.Orientation = Int(piData, "Orientation");
        item.StatusFlags = Long(piData, "StatusFlags");
        return Result(FamilyError.Success, E("Id", item.DataID), E("DataChangeType", change));
    }

    // Taking an item back refunds its price.
    XElement RemovePlacedItem(string userName, string sessionID, long dataID, int price)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        FamilyPlacedItem item = user.PlacedItems.Find(p => p.DataID == dataID);
        if (item == null)
            return Result(FamilyError.ItemNotFound);
        user.PlacedItems.Remove(item);
        AddMoney(user, price);
        user.ItemsValue -= price;
        return Result(FamilyError.Success);
    }

    // UpdateListReturn: ErrorVal, IdList, ChangeTypeList, one entry per posted plot in order; a PlotID the user does
    // not have makes a new plot with a new id.
    XElement UpdateGardenPlots(string userName, string sessionID, XElement plotsData)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        List<long> ids = new List<long>();
        List<int> changes = new List<int>();
        foreach (XElement plotData in plotsData.Elements())
        {
            long plotID = Long(plotData, "PlotID");
            FamilyGardenPlot plot = user.GardenPlots.Find(g => g.PlotID == plotID);
            int change = DataUpdated;
            if (plot == null)
            {
                plot = new FamilyGardenPlot { PlotID = m_data.NextId++ };
                user.GardenPlots.Add(plot);
                change = DataNew;
            }
            plot.PlacedItemID = Long(plotData, "PlacedItemID");
            plot.Position = Int(plotData, "Position");
            plot.PlotType = Int(plotData, "PlotType");
            plot.Planted = Date(plotData, "Planted");
            plot.Price = Int(plotData, "Price");
            ids.Add(plot.PlotID);
            changes.Add(change);
        }
        return Result(FamilyError.Success,
            E("IdList", ids.Select(id => E("long", id))),
            E("ChangeTypeList", changes.Select(c => E("int", c))));
    }

    XElement RemoveGardenPlotsByGardenID(string userName, string sessionID, long dataID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        user.GardenPlots.RemoveAll(g => g.PlacedItemID == dataID);
        return Result(FamilyError.Success);
    }

    // IdReturn: ErrorVal, Id (the item the code gives; always present).
    XElement RedeemItemCode(string userName, string itemCode, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error, E("Id", -1L));
        string code = m_data.ItemCodes.Keys.FirstOrDefault(k => string.Equals(k, itemCode.Trim(), StringComparison.OrdinalIgnoreCase));
        if (code == null)
            return Result(FamilyError.InvalidCode, E("Id", -1L));
        long itemID = m_data.ItemCodes[code];
        if (user.RedeemedCodes.Contains(code) || user.OwnedItems.Contains(itemID))
            return Result(FamilyError.CodeAlreadyUsed, E("Id", itemID));
        user.RedeemedCodes.Add(code);
        user.OwnedItems.Add(itemID);
        return Result(FamilyError.Success, E("Id", itemID));
    }

    XElement PostTimedActionData(string userName, XElement timedActions, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, userName, out user);
        if (error != FamilyError.Success)
            return Result(error);
        foreach (XElement data in timedActions.Elements())
        {
            int actionType = Int(data, "ActionType");
            string objectID = Text(data, "ObjectID");
            FamilyTimedAction action = user.TimedActions.Find(t => t.ActionType == actionType && t.ObjectID == objectID);
            if (action == null)
            {
                action = new FamilyTimedAction { ActionType = actionType, ObjectID = objectID };
                user.TimedActions.Add(action);
            }
            action.LastUsed = Date(data, "LastUsed");
        }
        return Result(FamilyError.Success);
    }

    static void AddMoney(FamilyUser user, int amount)
    {
        if (user.Household != null)
            user.Household.Money += amount;
    }

    static int NetWorth(FamilyUser user)
    {
        return user.Household.Money + user.ItemsValue;
    }

    // --- facebook friends ---

    // FacebookFriendsReturn: ErrorVal, then one entry per asked id in order: Happiness, HasAvailableChildrenForMarriage,
    // NetWorth, NeighborhoodHappiness; an empty entry for an id without a household.
    XElement GetFacebookFriendsData(XElement facebookUserIDs)
    {
        List<XElement> friends = new List<XElement>();
        foreach (XElement id in facebookUserIDs.Elements())
        {
            FamilyUser user = FindFacebookUser(long.Parse(id.Value, CultureInfo.InvariantCulture));
            if (user == null || user.Household == null)
            {
                friends.Add(E("BraveBexFacebookFriendData"));
                continue;
            }
            friends.Add(E("BraveBexFacebookFriendData",
                E("Happiness", Happiness(user)),
                E("HasAvailableChildrenForMarriage", user.Household.Characters.Exists(IsMarriageable)),
                E("NetWorth", NetWorth(user)),
                E("NeighborhoodHappiness", NeighborhoodHappiness(user))));
        }
        return Result(FamilyError.Success, E("FriendsData", friends));
    }

    // 0..1: the mean of the positives (0-10 points, as the game keeps them) of the family living at home; NaN when
    // nobody does.
    static double Happiness(FamilyUser user)
    {
        List<FamilyCharacter> home = user.Household.Characters.FindAll(c => c.CharacterType <= 2);
        if (home.Count == 0)
            return double.NaN;
        return Math.Min(1.0, Math.Max(0.0, home.Average(c => c.Positives) / 10.0));
    }

    // The mean happiness of the other households the service keeps (0 when there are none).
    double NeighborhoodHappiness(FamilyUser user)
    {
        List<double> others = m_data.Users.Where(u => u != user && u.Household != null).Select(Happiness).Where(h => !double.IsNaN(h)).ToList();
        return others.Count == 0 ? 0.0 : others.Average();
    }

    // --- messages and gifts ---

    // The sender pays the gift's price; the gift waits in the recipient's inbox.
    XElement SendGift(XElement giftIn, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        XElement gift = Child(giftIn, "Gift");
        AddMessage(Child(gift, "Routing"), Text(gift, "Message"), Long(gift, "ItemId"));
        AddMoney(user, -Int(giftIn, "Price"));
        return Result(FamilyError.Success);
    }

    XElement SendMessage(XElement messageIn, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        XElement message = Child(messageIn, "Message");
        AddMessage(Child(message, "Routing"), Text(message, "Message"), -1L);
        return Result(FamilyError.Success);
    }

    void AddMessage(XElement routing, string text, long itemID)
    {
        m_data.Messages.Add(new FamilyMessage
        {
            MessageID = m_data.NextId++,
            FBUserIdSender = Long(routing, "FBUserIdSender"),
            FBUserIdRecipient = Long(routing, "FBUserIdRecipient"),
            Status = Int(routing, "Status"),
            Message = text,
            ItemId = itemID
        });
    }

    // MessagesReturn: ErrorVal, MessageIDs, Messages (GiftData: Routing, Message, ItemId) still in the inbox (status > 0).
    XElement GetMessages(long fbUserId, string sessionID)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        List<FamilyMessage> inbox = m_data.Messages.FindAll(m => m.FBUserIdRecipient == fbUserId && m.Status > 0);
        return Result(FamilyError.Success,
            E("MessageIDs", inbox.Select(m => E("long", m.MessageID))),
            E("Messages", inbox.Select(m => E("GiftData",
                E("Routing", E("FBUserIdSender", m.FBUserIdSender), E("FBUserIdRecipient", m.FBUserIdRecipient), E("Status", m.Status)),
                E("Message", m.Message),
                E("ItemId", m.ItemId)))));
    }

    // Each update names a message to or from fbUserId; routing values of -1 stay as they are.
    XElement UpdateMessages(long fbUserId, string sessionID, XElement messageUpdates)
    {
        FamilyUser user;
        FamilyError error = CheckSession(sessionID, out user);
        if (error != FamilyError.Success)
            return Result(error);
        foreach (XElement update in messageUpdates.Elements())
        {
            long messageID = Long(update, "MessageID");
            FamilyMessage message = m_data.Messages.Find(m => m.MessageID == messageID && (m.FBUserIdRecipient == fbUserId || m.FBUserIdSender == fbUserId));
            if (message == null)
                return Result(FamilyError.ItemNotFound);
            XElement routing = Child(update, "Routing");
            if (Long(routing, "FBUserIdSender") != -1)
                message.FBUserIdSender = Long(routing, "FBUserIdSender");
            if (Long(routing, "FBUserIdRecipient") != -1)
                message.FBUserIdRecipient = Long(routing, "FBUserIdRecipient");
            if (Int(routing, "Status") != -1)
                message.Status = Int(routing, "Status");
        }
        return Result(FamilyError.Success);
    }

    // --- reading requests, writing replies, saving ---

    static XElement Child(XElement parent, string name)
    {
        XElement child = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        if (child == null)
            throw new FormatException("missing <" + name + "> in <" + parent.Name.LocalName + ">");
        return child;
    }

    static string Text(XElement parent, string name)
    {
        return Child(parent, name).Value;
    }

    static int Int(XElement parent, string name)
    {
        return int.Parse(Text(parent, name), CultureInfo.InvariantCulture);
    }

    static long Long(XElement parent, string name)
    {
        return long.Parse(Text(parent, name), CultureInfo.InvariantCulture);
    }

    static DateTime Date(XElement parent, string name)
    {
        return DateTime.Parse(Text(parent, name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    XElement Result(FamilyError error, params object[] fields)
    {
        return new XElement(m_ns + (m_operation + "Result"), E("ErrorVal", (int)error), fields);
    }

    XElement E(string name, params object[] content)
    {
        XElement element = new XElement(m_ns + name);
        if (content == null)
            return element;
        foreach (object item in content)
        {
            if (item is XElement || item is IEnumerable<XElement>)
                element.Add(item);
            else if (item is bool)
                element.Value = XmlConvert.ToString((bool)item);
            else if (item is double)
                element.Value = XmlConvert.ToString((double)item);
            else if (item is DateTime)
                element.Value = ((DateTime)item).ToString("o");
            else if (item is IFormattable)
                element.Value = ((IFormattable)item).ToString(null, CultureInfo.InvariantCulture);
            else if (item != null)
                element.Value = item.ToString();
        }
        return element;
    }

    void Save()
    {
        string temp = m_file + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(m_data, new JsonSerializerOptions { WriteIndented = true }));
        File.Move(temp, m_file, true);
    }
}
