using Xunit;

public class CatalogueTests
{
    static XMLNode Read(string xml)
    {
        return new XMLReader().read(xml);
    }

    [Fact]
    public void HouseTypesAreIndexedByTheirId()
    {
        HouseType.Init(Read("<houses><house id=\"2\" name=\"Modern\" url=\"m.png\" description=\"glass\"/><house id=\"0\" name=\"Cape\"/></houses>"));

        Assert.Equal("Modern", HouseType.allTypes[2].name);
        Assert.Equal("glass", HouseType.allTypes[2].description);
        Assert.Equal("Cape", HouseType.allTypes[0].name);
        Assert.Equal("VictorianHouse", HouseType.GetHouseXmlAssetId(HouseType.eHouseType.VICTORIAN));
    }

    [Fact]
    public void ActionBonusesTakeTheirStatisticAndValueFromXml()
    {
        XMLNodeList bonuses = new XPath().parse(Read("<bonuses><bonus name=\"gardening\" statistic=\"happiness\" value=\"7\"/></bonuses>"), "bonus");

        ActionBonusType.initFromXML(bonuses);

        Assert.Same(ActionBonusType.GARDEN, ActionBonusType.getBonusByName("garden"));
        Assert.Equal(7, ActionBonusType.GARDEN.value);
        Assert.Equal("happiness", ActionBonusType.GARDEN.statistic);
        Assert.Same(ActionBonusType.TALK_TO_FAMILY, ActionBonusType.getBonusByType("talk"));
        Assert.Null(ActionBonusType.getBonusByName("flying"));
    }
}
