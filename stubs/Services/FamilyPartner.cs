// Stands in for the family game service's family tree row (PartnerData): whom a grown child married.
class FamilyPartner
{
    public string YourCharactersName { get; set; }
    public string TheirCharactersName { get; set; }
    public long TheirUserFacebookID { get; set; }
}
