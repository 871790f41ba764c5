// Stands in for the family game service's timed action row (TimedActionData): when an action was last used.
using System;

class FamilyTimedAction
{
    public int ActionType { get; set; }
    public DateTime LastUsed { get; set; }
    public string ObjectID { get; set; }
}
