/*
 * A gift button that turns into a player item. A click spawns the item, destroys the gift and
 * triggers auto-merge when it is enabled. It also counts purchases in
 * SC_EVTB_Global.FortBuyNumbers and requests an ad when the count reaches 10. If nobody clicks
 * within 8 seconds, ShowGift spawns the same item without counting it or requesting an ad. The
 * dispatcher and SDKManager are supplied by strange IoC injection.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
public class SC_EVTB_SmallGiftController : View
{
    private Button smallGiftButton;
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public SDKManager sdkManager { get; set; }
    protected override void Awake()
    {
        smallGiftButton = GetComponent<Button>();
        smallGiftButton.onClick.AddListener(() =>
        {
            GameObject itemPrefab;
            if (SC_EVTB_Global.fortHomeBuyLevel > 3)
            {
                // Levels above 3 load the prefab two numbers lower, so level 5 and level 3 both
                // load "player3".
                itemPrefab = Instantiate(Resources.Load("Perfabs/player" + (SC_EVTB_Global.fortHomeBuyLevel - 2))) as GameObject;
            }
            else
            {
                itemPrefab = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.fortHomeBuyLevel)) as GameObject;
            }
            itemPrefab.transform.SetParent(this.gameObject.transform.parent, false);

            // Destroy takes effect at the end of the frame, so the rest of this listener still
            // runs; the pending ShowGift invoke is dropped along with the component.
            Destroy(this.gameObject);

            if (SC_EVTB_Global.autoComposite == 1)
            {
                Debug.Log("合成");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAutoComposite);
            }

            SC_EVTB_Global.FortBuyNumbers += 1;

            if (SC_EVTB_Global.FortBuyNumbers == 10)
            {
                SC_EVTB_Global.FortBuyNumbers = 0;
                if (sdkManager.channel != "OTHER")
                {
                    sdkManager.AdShowRequest_Unity(3, 10000);
                }
            }
        });

        Invoke("ShowGift", 8);
    }
    private void ShowGift()
    {
        GameObject itemPrefab = Instantiate(Resources.Load("Perfabs/player" + (SC_EVTB_Global.fortHomeBuyLevel > 3 ? SC_EVTB_Global.fortHomeBuyLevel - 2 : SC_EVTB_Global.fortHomeBuyLevel))) as GameObject;
        itemPrefab.transform.SetParent(this.gameObject.transform.parent, false);

        if (SC_EVTB_Global.autoComposite == 1)
        {
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAutoComposite);
        }

        Destroy(this.gameObject);
    }
}
