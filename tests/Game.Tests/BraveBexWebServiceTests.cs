using System;
using System.Collections.Generic;
using System.IO;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.InputObjects;
using BrinoVia.WebServices.ReturnObjects;
using BrinoVia.WebServices.ReturnObjects.Structs;
using UnityEngine;
using Xunit;

// The family service stand-in on a free port with a fresh data file, the game's URL pointed at it.
public sealed class FamilyServiceFixture : IDisposable
{
    readonly string _dataFile = Path.Combine(Path.GetTempPath(), "family-service-" + Guid.NewGuid().ToString("N") + ".json");

    public FamilyServiceFixture()
    {
        string baseUrl = FamilyService.Start(0, _dataFile);
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", FamilyService.UrlMap(baseUrl));
    }

    public void Dispose()
    {
        FamilyService.Stop();
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", null);
        File.Delete(_dataFile);
    }
}

public class BraveBexWebServiceTests : IClassFixture<FamilyServiceFixture>
{
    readonly BraveBexWebService _service;
    readonly List<string> _versionReports = new List<string>();

    public BraveBexWebServiceTests(FamilyServiceFixture service)
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Test");
        new GameObject("SoapPackage").AddComponent<SoapObject>();
        _service = new GameObject("BraveBexWebService").AddComponent<BraveBexWebService>();
        _service.versionStatusUpdate += (available, updateRequired, instructions) =>
            _versionReports.Add(available + " " + updateRequired + " '" + instructions + "'");
        EngineLoop.Step(); // Start: the SOAP address and the version check
    }

    LogonReturn NewUser(string name)
    {
        LogonReturn created = _service.CreateUser(name, "secret", name + "@mail.example");
        Assert.Equal(0, created.ErrorVal);
        return created;
    }

    static UserDataInput Household(string userName, int money)
    {
        CharacterData player = new CharacterData();
        player.UserName = userName;
        player.Name = "Pat";
        player.CharacterType = 0;
        player.Gender = 1;
        player.Energy = 80;
        player.Positives = 5;
        player.CurrentCareer = new CareerData { CareerType = 2, NumWorked = 3 };
        player.Birthday = new DateTime(2012, 5, 1, 0, 0, 0, DateTimeKind.Utc);
        player.Careers = new List<CareerData> { new CareerData { CareerType = 2, NumWorked = 3 } };

        UserDataInput input = new UserDataInput();
        input.BraveBexUser = new BraveBexUser { UserName = userName, StatusFlags = 32 };
        input.HouseholdData = new HouseholdData(userName, 1, money, 10, 10, 10, 9, 2, 0, 0, 0.0);
        input.HouseholdData.Characters = new[] { player };
        return input;
    }

    [Fact]
    public void CreatedUserLogsInWithANewSession()
    {
        LogonReturn created = NewUser("ann");

        LogonReturn login = _service.LoginUser("ann", "secret");

        Assert.Equal(0, login.ErrorVal);
        Assert.Equal("ann", login.Username);
        Assert.False(string.IsNullOrEmpty(login.Session));
        Assert.NotEqual(created.Session, login.Session);
    }

    [Fact]
    public void WrongPasswordUnknownUserAndTakenNameAreRefusedWithTheirErrorCodes()
    {
        NewUser("bob");

        LogonReturn wrongPassword = _service.LoginUser("bob", "guess");
        Assert.Equal((int)eBraveBexError.eBraveBexErrorWrongPassword, wrongPassword.ErrorVal);
        Assert.True(string.IsNullOrEmpty(wrongPassword.Session));
        Assert.Equal((int)eBraveBexError.eBraveBexErrorUnknownUser, _service.LoginUser("nobody", "secret").ErrorVal);
        Assert.Equal((int)eBraveBexError.eBraveBexErrorUserNameTaken, _service.CreateUser("bob", "other", "b@mail.example").ErrorVal);
    }

    [Fact]
    public void PostedUserDataIsReadBack()
    {
        string session = NewUser("cat").Session;

        Assert.Equal(0, _service.PostUserData(Household("cat", 1500), session).ErrorVal);
        UserDataReturn data = _service.GetUserData("cat");

        Assert.Equal(0, data.ErrorVal);
        Assert.Equal(32, data.BraveBexUser.StatusFlags);
        Assert.Equal(1500, data.HouseholdData.Money);
        Assert.Equal(9, data.HouseholdData.Cleanliness);
        CharacterData pat = Assert.Single(data.HouseholdData.Characters);
        Assert.Equal("Pat", pat.Name);
        Assert.Equal(80, pat.Energy);
        Assert.Equal(2, pat.CurrentCareer.CareerType);
        Assert.Equal(new DateTime(2012, 5, 1), pat.Birthday.ToUniversalTime().Date);
        Assert.Equal(3, Assert.Single(pat.Careers).NumWorked);
    }

    [Fact]
    public void BoughtItemIsOwnedAndSellingItPaysBack()
    {
        string session = NewUser("dan").Session;
        _service.PostUserData(Household("dan", 1000), session);

        Assert.Equal(0, _service.PurchaseItem("dan", session, 410051, 300).ErrorVal);
        UserDataReturn bought = _service.GetUserData("dan");
        Assert.Equal(700, bought.HouseholdData.Money);
        Assert.Contains(410051L, bought.OwnedItems);

        Assert.Equal(0, _service.SellItem("dan", session, 410051, 150).ErrorVal);
        UserDataReturn sold = _service.GetUserData("dan");
        Assert.Equal(850, sold.HouseholdData.Money);
        Assert.DoesNotContain(410051L, sold.OwnedItems ?? new List<long>());
    }

    [Fact]
    public void TradesAreRefusedWithoutASessionOrForAnItemNotOwned()
    {
        string session = NewUser("eve").Session;
        _service.PostUserData(Household("eve", 1000), session);

        Assert.Equal((int)eBraveBexError.eBraveBexErrorSessionInvalid, _service.PurchaseItem("eve", "no-such-session", 410051, 300).ErrorVal);
        Assert.Equal((int)eBraveBexError.eBraveBexErrorItemNotFound, _service.SellItem("eve", session, 410052, 100).ErrorVal);
        Assert.Equal(1000, _service.GetUserData("eve").HouseholdData.Money);
    }

    [Fact]
    public void VersionCheckReportsTheServiceAvailable()
    {
        for (int frame = 0; frame < 30 && _versionReports.Count == 0; frame++)
            EngineLoop.Step();

        Assert.Equal(new[] { "True False ''" }, _versionReports);
        Assert.True(_service.versionStatusReady);
    }

    [Fact]
    public void AsyncLoginAnswersInTheFrameLoop()
    {
        NewUser("fay");
        List<LogonReturn> answers = new List<LogonReturn>();
        _service.LoginUserCompleted += (sender, e) => answers.Add(e.Result);

        _service.LoginUserAsync("fay", "secret");
        Assert.Empty(answers);
        for (int frame = 0; frame < 30 && answers.Count == 0; frame++)
            EngineLoop.Step();

        LogonReturn login = Assert.Single(answers);
        Assert.Equal(0, login.ErrorVal);
        Assert.Equal("fay", login.Username);
    }
}
