/*
 * Maps StrangeIoC bindings for the scene: the start event runs SC_StartCommand, views get
 * mediators, and two managers are shared singletons.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

public class SC_Context : MVCSContext
{

    public SC_Context(MonoBehaviour view) : base(view)
    {

    }

    protected override void mapBindings()
    {

		Debug.Log("this is mapBindings");

        // Once unbinds the command after its first run, so startup logic cannot repeat.
        commandBinder.Bind(ContextEvent.START).To<SC_StartCommand>().Once();

        mediationBinder.Bind<Home_View>().To<Home_Mediator>();
        mediationBinder.Bind<Shop_View>().To<Shop_Mediator>();
        mediationBinder.Bind<LoginPanel_View>().To<LoginPanel_Mediator>();
        mediationBinder.Bind<MainPanel_View>().To<MainPanel_Mediator>();
        mediationBinder.Bind<HomeBG_View>().To<HomeBG_Mediator>();
        mediationBinder.Bind<WaitPlayerBG_View>().To<WaitPlayerBG_Mediator>();
        mediationBinder.Bind<StartBg_View>().To<StartBg_Mediator>();
        mediationBinder.Bind<RankingBG_View>().To<RankingBG_Mediator>();

        injectionBinder.Bind<AudioManager>().To<AudioManager>().ToSingleton();
        injectionBinder.Bind<SDKManager>().To<SDKManager>().ToSingleton();
        injectionBinder.Bind<GameRuleModel>().To<GameRuleModel>().ToSingleton();
        injectionBinder.Bind<PlayerInfoDataModel>().To<PlayerInfoDataModel>();
        injectionBinder.Bind<UserUseTrackDataModel>().To<UserUseTrackDataModel>();


	}
}
