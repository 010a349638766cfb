/*
 * Hands the fort events to Home_View: each event calls the Home_View method made for it.
 */
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class Home_Mediator : Mediator
{
    /// <summary>
    /// Named binding for the context-wide dispatcher, so events dispatched anywhere in this
    /// StrangeIoC context reach the listeners below.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    /// <summary>
    /// The view this mediator sits beside, injected by StrangeIoC before OnRegister runs; every
    /// handler below forwards to it.
    /// </summary>
    [Inject]
    public Home_View home_View { get; set; }

    /// <summary>
    /// StrangeIoC calls this once the view and its mediator are injected; handlers declared with no
    /// parameter never see an event's payload, while SaveMoneyPig and HomeBuyFort take the IEvent
    /// to read its data.
    /// </summary>
    public override void OnRegister()
    {
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.CreateEnemy, CreateEnemy);//创建敌人
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OpenHomePanel, OpenHomePanel);//返回主界面
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin, UpgradeHomeUICoin);//刷新主界面的币值
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.UpgradeSugment, UpgradeSugment);//刷新段位进度
        // SaveFort passes no data, so whatever Home_View.OnSaveFort stores has to come from the
        // view's own state.
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.SaveFort, SaveFort);//存储炮台
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.SaveMoneyPig, SaveMoneyPig);//存钱罐
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnAutoComposite, OnAutoComposite);//自动合成
        // OnCostStarBuy and OnFreeFort share HomeBuyFort, so Home_View receives only the shop cell
        // and cannot tell a paid purchase from a free one through this call.
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnCostStarBuy, HomeBuyFort);//花费星星购买炮台
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnFreeFort, HomeBuyFort);//免费领取炮台
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OpenGiftUI, OpenGiftUI);//礼包
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OpenUFOUI, OpenUFOUI);//UFO

        // Each reward event below maps one-to-one onto a Home_View reward handler; the mediator
        // adds no checks, so what each reward grants is decided in the view.
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnAddStarReward, OnAddStarReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnSpeedDoubleReward, OnSpeedDoubleReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnOfflineDoubleReward, OnOfflineDoubleReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnDayDoubleReward, OnDayDoubleReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnSaveMoneyReward, OnSaveMoneyReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnGiftReward, OnGiftReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnUFOReward, OnUFOReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnNewFortUIStarReward, OnNewFortUIStarReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnUpgradeTopFortReward, OnUpgradeTopFortReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnLowSegmengReward, OnLowSegmengReward);
        dispatcher.AddListener(IOCMediator_ETVB_EVENT.OnAutoCompositeReward, OnAutoCompositeReward);
    }
    /// <summary>
    /// Runs when the view is removed; each line must match one added in OnRegister, event and
    /// handler alike, or the shared context dispatcher keeps calling this mediator after its view
    /// is gone.
    /// </summary>
    public override void OnRemove()
    {
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.CreateEnemy, CreateEnemy);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OpenHomePanel, OpenHomePanel);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin, UpgradeHomeUICoin);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.UpgradeSugment, UpgradeSugment);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.SaveFort, SaveFort);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.SaveMoneyPig, SaveMoneyPig);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnAutoComposite, OnAutoComposite);
        // Both shop events are removed one by one because each was added as its own listener, even
        // though they share one handler.
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnCostStarBuy, HomeBuyFort);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnFreeFort, HomeBuyFort);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OpenGiftUI, OpenGiftUI);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OpenUFOUI, OpenUFOUI);

        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnAddStarReward, OnAddStarReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnSpeedDoubleReward, OnSpeedDoubleReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnOfflineDoubleReward, OnOfflineDoubleReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnDayDoubleReward, OnDayDoubleReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnSaveMoneyReward, OnSaveMoneyReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnGiftReward, OnGiftReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnUFOReward, OnUFOReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnNewFortUIStarReward, OnNewFortUIStarReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnUpgradeTopFortReward, OnUpgradeTopFortReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnLowSegmengReward, OnLowSegmengReward);
        dispatcher.RemoveListener(IOCMediator_ETVB_EVENT.OnAutoCompositeReward, OnAutoCompositeReward);
    }

    public void CreateEnemy()
    {
        home_View.CreateEnemy();
    }

    public void OpenHomePanel()
    {
        home_View.OpenHome();
    }

    public void UpgradeHomeUICoin()
    {
        home_View.UpgradePlayerCoin();
    }

    public void UpgradeSugment()
    {
        home_View.UpgradeSugmentSlider();
    }

    public void SaveFort()
    {
        home_View.OnSaveFort();
    }

    /// <summary>
    /// 敌人到达底线时存入的金币数
    /// </summary>
    public void SaveMoneyPig(IEvent evt)
    {
        // The payload must be a boxed int: unboxing null, a long or any other boxed type throws
        // here, and Home_View is not called.
        home_View.OnSaveMoney((int)evt.data);
    }

    public void OnAutoComposite()
    {
        home_View.AutoComposite();
    }

    /// <summary>
    /// 商店的炮台cell
    /// </summary>
    public void HomeBuyFort(IEvent evt)
    {
        // A null payload reaches Home_View as a null GameObject, while a payload of any other type
        // throws InvalidCastException before the view is called.
        home_View.HomeBuyFort((GameObject)evt.data);
    }

    public void OpenGiftUI()
    {
        home_View.OpenGiftUI();
    }

    public void OpenUFOUI()
    {
        home_View.OpenUFOUI();
    }

    public void OnAddStarReward()
    {
        home_View.OnVideoAddStarRewardHandle();
    }

    public void OnSpeedDoubleReward()
    {
        home_View.OnVideoSpeedDoubleRewardHandle();
    }

    public void OnOfflineDoubleReward()
    {
        home_View.OnVideoDoubleOfflineRewardHandle();
    }

    public void OnDayDoubleReward()
    {
        home_View.OnVideoDoubleDayRewardHandle();
    }

    public void OnSaveMoneyReward()
    {
        home_View.OnVideoSaveMoneyPigRewardHandle();
    }

    public void OnGiftReward()
    {
        home_View.OnVideoGiftRewardHandle();
    }

    public void OnUFOReward()
    {
        home_View.OnVideoUFORewardHandle();
    }

    public void OnNewFortUIStarReward()
    {
        home_View.OnNewFortUIStarRewardHandle();
    }

    public void OnUpgradeTopFortReward()
    {
        home_View.OnUpgradeTopFortRewardHandle();
    }

    public void OnLowSegmengReward()
    {
        home_View.OnLowSegmentRewardHandle();
    }

    public void OnAutoCompositeReward()
    {
        home_View.OnAutoCompositeRewardHandle();
    }
}
