/*
 * Handles taps on a gift or UFO button. Every tap adds to the shared ad counter, and on the fifth
 * tap the counter resets and an ad and banner are requested unless the channel is "OTHER". Next,
 * the object's name decides which event is dispatched, OpenGiftUI or OpenUFOUI, and the button
 * destroys itself. UFO buttons also keep gliding to random local positions until they are tapped.
 */
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;

public class SC_EVTB_GiftController : strange.extensions.mediation.impl.View
{
   Button giftButton;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public SDKManager sdkManager { get; set; }
    protected override void Awake()
    {
        giftButton = this.GetComponent<Button>();
        giftButton.onClick.AddListener(() => {
            SC_EVTB_Global.AdsNumbers++;
            // The counter is static and shared by every gift and UFO button, so taps on different
            // buttons add up. A count of 4 becomes 5 on the next tap and resets to 0.
            if (SC_EVTB_Global.AdsNumbers == 5)
            {
                SC_EVTB_Global.AdsNumbers = 0;
                if (sdkManager.channel != "OTHER")
                {
                    sdkManager.AdShowRequest_Unity(3, 10000);
                    sdkManager.ShowBanner();
                }
            }
            if (this.gameObject.name.Contains("Gift"))
            {
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OpenGiftUI);
                // Once its event is dispatched, the button destroys itself, so each one opens its
                // screen only once.
                Destroy(this.gameObject);
            }
            else if (this.gameObject.name.Contains("UFO"))
            {
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OpenUFOUI);
                Destroy(this.gameObject);
            }
        });
    }
    protected override void Start()
    {
        // Calling base.Start keeps the StrangeIoC View's own startup.
        base.Start();
        if (this.gameObject.name.Contains("UFO"))
        {
            UFOTweener();
        }
    }

    private void UFOTweener()
    {
        if (this.gameObject.name.Contains("UFO"))
        {
            float targetX = Random.Range(0f, 950f);
            // The arguments are given high to low, but the result still falls between -700 and
            // 400.
            float targetY = Random.Range(400f, -700f);
            // Each three-second linear move picks a new target when it finishes, so the UFO
            // wanders without end.
            this.gameObject.transform.DOLocalMove(new Vector3(targetX, targetY, 0), 3).SetEase(Ease.Linear).OnComplete(() => {
                UFOTweener();
            });
        }
    }
}
