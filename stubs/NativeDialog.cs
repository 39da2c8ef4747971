// Stand-in for the device's native message dialog: it prints the message that it is asked to show.
using System;

public static class NativeDialog
{
    public static void Show(string message)
    {
        Console.WriteLine("dialog: " + message);
    }
}
