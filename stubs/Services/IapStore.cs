// Stands in for the app store behind UserData.Buy and RestorePurchase: everything is unpaid unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IapStore
{
    static List<string> paid = new List<string>();

    /// <summary>
    /// done(false) (unpaid) unless SetPaid(iapId) was called.
    /// </summary>
    public static void Purchase(string iapId, Action<bool> done)
    {
        bool ok = paid.Contains(iapId);
        Debug.Log("store: purchase " + iapId + (ok ? " paid" : " unpaid"));
        done?.Invoke(ok);
    }

    /// <summary>
    /// Gives the paid ids (none by default).
    /// </summary>
    public static void Restore(Action<List<string>> done)
    {
        Debug.Log("store: restore found " + paid.Count);
        done?.Invoke(new List<string>(paid));
    }

    /// <summary>
    /// For tests only: marks the product paid (or unpaid again).
    /// </summary>
    public static void SetPaid(string iapId, bool isPaid = true)
    {
        paid.Remove(iapId);
        if (isPaid) paid.Add(iapId);
    }
}
