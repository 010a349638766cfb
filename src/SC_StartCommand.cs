/*
 * Runs at context start: logs the app version, initialises the shared AudioManager, then
 * dispatches CreateEnemy, so audio is ready before enemies are created.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class SC_StartCommand : Command
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject]
    public AudioManager audioManager { get; set; }

    public override void Execute()
    {
        Debug.Log("this is StartCommand APP version:::" + Application.version);
        //初始化Audio
        audioManager.Init();

        dispatcher.Dispatch(IOCMediator_ETVB_EVENT.CreateEnemy);
    }
}
