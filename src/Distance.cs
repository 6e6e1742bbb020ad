/// <summary>
/// Height tiers of the point the pet flies to when it enters.
/// </summary>
public enum Distance
{
    None,
    Distance151to200,
    Distance201to250,
    Distance251to300,
    Distance301to350,
    Distance351to400,
    Distance401to450
}
