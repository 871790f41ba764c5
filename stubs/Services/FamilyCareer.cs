// Stands in for the family game service's career record (CareerData).
class FamilyCareer
{
    public int CareerType { get; set; }
    public int NumWorked { get; set; }
}
