using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The store's packs, from the Settings panel of Home (a saved hero), through IAPMgr.
/// </summary>
public class RuleStoreTests : GameTest
{
    // Each pack gives half its points (120, 960, 3600, 9800); the backup holds the points plus those
    // spent on techs.
    [Fact]
    public void PacksPayHalf()
    {
        ES2.Save(1, SaveMgr.JOBID);
        Boot();
        Tap("SettingTab");
        Host.Tick(0.1f);
        var gm = GameMgr.Instance;
        gm.tech.Add(DB.Instance.FindTech(2)); // 10 points
        var points = new List<int>();
        UnityPurchasing.approvePurchases = true;
        try { Host.Active<PurchaseBtn>().ForEach(b => { int p = gm.point; b.Tap(); points.Add(gm.point - p); }); }
        finally { UnityPurchasing.approvePurchases = false; }
        Assert.Equal(new[] { 60, 480, 1800, 4900 }, points);
        Assert.Equal(gm.point + 10, ES2.Load<int>(SaveMgr.POINT2));
        Assert.Empty(Host.Errors);
    }
}
