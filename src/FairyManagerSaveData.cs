using System;

/// <summary>
/// FairyManager's saved data: when the last offer fairy came and when the last event fairy's pop-up showed.
/// </summary>
public class FairyManagerSaveData
{
    public DateTime OfferFairy;
    public DateTime EventFairy;
}
