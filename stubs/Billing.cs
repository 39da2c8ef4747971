// Stand-in for the app store's billing service: it takes no money. Every purchase answers unpaid;
// only a test's own call to AnswerPaid makes it answer paid. A restore returns what was bought
// while it answered paid.
using System;
using System.Collections.Generic;

public static class Billing
{
    private static bool paid;
    private static readonly List<string> bought = new List<string>();

    public static void AnswerPaid(bool value)
    {
        paid = value;
    }

    public static bool Purchase(string productId)
    {
        Console.WriteLine("billing: " + productId + (paid ? " paid" : " not paid"));
        if (paid) bought.Add(productId);
        return paid;
    }

    public static List<string> Restore()
    {
        Console.WriteLine("billing: restore returns " + bought.Count + " product(s)");
        return new List<string>(bought);
    }
}
