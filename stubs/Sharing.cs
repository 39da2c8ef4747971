// Stand-in for the device's share sheet: it prints the text that it is asked to share.
using System;

public static class Sharing
{
    public static void Share(string text)
    {
        Console.WriteLine("share: " + text);
    }
}
