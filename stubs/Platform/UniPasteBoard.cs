// Stand-in for the native clipboard plugin: the clipboard keeps the string copied, which is printed.
using System;

public static class UniPasteBoard
{
    private static string clipBoard = string.Empty;

    public static void SetClipBoardString(string text)
    {
        clipBoard = text;
        Console.WriteLine("Clipboard: " + clipBoard);
    }
}
