// Stand-in for the Facebook SDK behind the game's share calls: a share prints its text.
using System;

public static class FacebookAgent
{
    public static void Share(string text)
    {
        Console.WriteLine("Facebook share: " + text);
    }
}
