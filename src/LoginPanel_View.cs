/*
 * Drives the login screen's UI. The view shows the update prompt and starts the APK download, and
 * it quits the app when the update is declined. It also shows the QR code sprite supplied by the
 * mediator, raises the scene-change event after a successful binding, and plays a pop-in and
 * pop-out animation on a failed binding.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class LoginPanel_View : View
{
    public GameObject updatePanel;
    /// <summary>
    /// Set by the mediator before UpdateView, and read when the update is confirmed.
    /// </summary>
    [HideInInspector]
    public string newApkUrl;
    public Image qrCode;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    public void OnTest()
    {
        // Starts the version check handled by the mediator's OnUpdataGame.
        dispatcher.Dispatch(IocMediator_Event.OnUpdateGame);
    }
    /// <summary>
    /// 更新信息确认view
    /// </summary>
    public void UpdateView()
    {
        updatePanel.SetActive(true);
    }
    /// <summary>
    /// 更新按钮点击
    /// </summary>
    public void SureButtonOnClick()
    {
        Debug.Log("用户更新");
        // Hides the first three children under the panel's first child and shows the next three,
        // switching the prompt to its download state before the download begins.
        updatePanel.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        updatePanel.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        updatePanel.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        updatePanel.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
        updatePanel.transform.GetChild(0).GetChild(4).gameObject.SetActive(true);
        updatePanel.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
        DownloadScript.Instance.downloadSlider.gameObject.SetActive(true);
        DownloadScript.Instance.DownLoadClick(newApkUrl);
    }
    /// <summary>
    /// 不更新按钮点击
    /// </summary>
    public void CancleButtonOnClick()
    {
        Debug.Log("用户不更新");
        updatePanel.SetActive(false);
        // Declining the update closes the application.
        Application.Quit();
    }
    /// <summary>
    /// 显示二维码
    /// </summary>
    /// <param name="qrcode"></param>
    public void ShowQRCode(Sprite qrcode)
    {
        qrCode.sprite = qrcode;
    }

    /// <summary>
    /// 展示主页
    /// </summary>
    public void ShowHomeBg()
    {
        dispatcher.Dispatch(IocMediator_Event.OnChangeSceneToMainPanel);
    }

    /// <summary>
    /// 展示绑定失败
    /// </summary>
    public void ShowBindFailBg()
    {
        // Scales child 2 up to full size over 0.5 seconds with an overshoot. When that finishes,
        // disBindTips shrinks it back to zero, so the failure tip shows once and then hides
        // itself.
        transform.GetChild(2).DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(disBindTips);
    }
    public void disBindTips()
    {
        transform.GetChild(2).DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }
}
