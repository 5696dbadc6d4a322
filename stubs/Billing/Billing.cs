// Stand-in for the store's billing service, which is not rebuilt: every product answers unpaid
// until a test's own call to SetPaid says otherwise.
using System.Collections.Generic;

public static class Billing
{
    private static readonly HashSet<string> paid = new HashSet<string>();

    public static bool IsPaid(string product)
    {
        return paid.Contains(product);
    }

    public static void SetPaid(string product, bool isPaid)
    {
        if (isPaid)
        {
            paid.Add(product);
        }
        else
        {
            paid.Remove(product);
        }
    }
}
