/*
 * Picks the first screen after the splash: the update view when GlobalData.IsNeedUpdate is set,
 * otherwise the login view.
 */
using UnityEngine;

/// <summary>
/// 检查版本更新，启动画面结束后进入登录
/// </summary>
public class CheckUpdateVersion : FGUI
{
    /// <summary>
    /// 需要更新时打开更新页面，否则打开登录页面
    /// </summary>
    public void LoginInit()
    {
        Debug.Log("当前版本：" + GlobalData.Version);
        if (GlobalData.IsNeedUpdate)
        {
            GlobalData.Instance.gameObject.AddComponent<UpdateApkUI>();
            return;
        }
        GlobalData.Instance.gameObject.AddComponent<LoginView>();
    }
}
