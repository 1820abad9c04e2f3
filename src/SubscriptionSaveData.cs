using System;

/// <summary>
/// A subscription's part of the saved game: the day it started and how many days were collected.
/// </summary>
public class SubscriptionSaveData
{
    public DateTime StartDate;
    public int Days;
}
