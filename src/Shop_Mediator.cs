/*
 * Connects shop-related context events to Shop_View: each listener calls one view method with no
 * arguments, and the mediator holds no state of its own. OnRegister adds six listeners and
 * OnRemove removes the same six. The two lists must be changed together, or a handler stays
 * attached to the dispatcher after the mediator is removed.
 */
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class Shop_Mediator : Mediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    /// <summary>
    /// The injected view that every handler forwards to.
    /// </summary>
    [Inject]
    public Shop_View shop_View { get; set; }

    public override void OnRegister()
    {
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OpenShopPanel, OpenShopPanel);//点击打开店铺界面
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.UpdateCoins, UpdateShopUICoins);//刷新店铺界面的币值

        // The free reward and the three gift events call the view's matching handlers directly,
        // gifts numbered 1 to 3 in the same order.
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnFreeFortReward, OnFreeFortReward);//免费1赛计时奖励
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnGift1AwardHandle, OnGift1AwardHandle);//1赛计奖励
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnGift2AwardHandle, OnGift2AwardHandle);//3赛计奖励
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnGift3AwardHandle, OnGift3AwardHandle);//6赛计奖励
    }
    public override void OnRemove()
    {
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OpenShopPanel, OpenShopPanel);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.UpdateCoins, UpdateShopUICoins);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnFreeFortReward, OnFreeFortReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnGift1AwardHandle, OnGift1AwardHandle);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnGift2AwardHandle, OnGift2AwardHandle);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnGift3AwardHandle, OnGift3AwardHandle);
    }

    /// <summary>
    /// 点击打开店铺界面
    /// </summary>
    public void OpenShopPanel()
    {
        shop_View.OpenShop();
    }

    /// <summary>
    /// 刷新店铺界面的币值
    /// </summary>
    public void UpdateShopUICoins()
    {
        shop_View.UpdateCoins();
    }

    public void OnFreeFortReward()
    {
        shop_View.OnFreeFort();
    }
    public void OnGift1AwardHandle()
    {
        shop_View.OnGift1ButtonClickHandle();
    }

    public void OnGift2AwardHandle()
    {
        shop_View.OnGift2ButtonClickHandle();
    }
    public void OnGift3AwardHandle()
    {
        shop_View.OnGift3ButtonClickHandle();
    }

}
