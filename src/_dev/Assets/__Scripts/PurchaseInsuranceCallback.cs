/// <summary>
/// Handler receiving an int errorVal and the InsuranceType involved.
/// </summary>
public delegate void PurchaseInsuranceCallback(int errorVal, InsuranceType type);
