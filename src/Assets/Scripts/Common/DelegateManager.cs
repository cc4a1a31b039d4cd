/*
 * Holds one static test event and raises it only when it has subscribers; the clear methods wipe
 * its whole invocation list.
 */
using UnityEngine;

/// <summary>
/// 委托管理
/// </summary>
public class DelegateManager
{
    public static event OnTestDelegate OnTestEvent;

    public static void TestEvent()
    {
        if (OnTestEvent != null)
        {
            OnTestEvent();
        }
    }
    public static void ClearEvent(DelegateType deleType)
    {
        switch (deleType)
        {
            case DelegateType.test:
                // Assigning AddNull replaces every subscriber, and removing it then leaves the
                // event null.
                OnTestEvent = AddNull;
                OnTestEvent -= AddNull;
                break;
        }
    }
    public static void ClaerAllEvent()
    {
        OnTestEvent = AddNull;
        OnTestEvent -= AddNull;
    }
    /// <summary>
    /// 避免报错
    /// </summary>
    static void AddNull()
    {
    }
}
