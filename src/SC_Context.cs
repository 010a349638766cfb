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

        injectionBinder.Bind<AudioManager>().To<AudioManager>().ToSingleton();
        injectionBinder.Bind<SDKManager>().To<SDKManager>().ToSingleton();


	}
}
