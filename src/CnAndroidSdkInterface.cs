/*
 * Maps the generic action slots 1 to 3 onto forum, player center and logout. Each slot reports
 * itself available only when its underlying feature is.
 */
using UnityEngine;

public class CnAndroidSdkInterface<T> : AndroidSdkInterfaceBase<T>
    where T : class, new()
{
    public CnAndroidSdkInterface()
    {
    }

    public override bool HasDoSomething1()
    {
        return HasForum();
    }

    public override void DoSomething1()
    {
        ShowForum();
    }

    public override bool HasDoSomething2()
    {
        return HasPlayerCenterView();
    }

    public override void DoSomething2()
    {
        ShowPlayerCenterView();
    }

    /// <summary>
    /// Slot 3 depends on the Data.HasLogout flag rather than on a Java query.
    /// </summary>
    public override bool HasDoSomething3()
    {
        return Data.HasLogout;
    }

    public override void DoSomething3()
    {
        Logout();
    }
}
