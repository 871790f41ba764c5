// Stands in for the family game service's message row: a message or gift (ItemId -1 for a plain message) between
// facebook users, with its routing status (1 = new; 0 = taken out of the inbox).
class FamilyMessage
{
    public long MessageID { get; set; }
    public long FBUserIdSender { get; set; }
    public long FBUserIdRecipient { get; set; }
    public int Status { get; set; }
    public string Message { get; set; }
    public long ItemId { get; set; }
}
