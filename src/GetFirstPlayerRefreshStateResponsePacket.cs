/*
 * Packet for server command 60, the same number as its request packet. LitJson fills Msg from the
 * reply, and DispatchEvent logs Msg and forwards it through the shared dispatcher as
 * IocMediator_Event.OnGetPlayerIsRefreshRankResponse.
 */
using LitJson;
using strange.extensions.dispatcher.api;
using UnityEngine.UI;

public class GetFirstPlayerRefreshStateResponsePacket : BaseServerPacket
{
    private const int Cmd = 60;

    public string Msg = "";
 
    // 获取编号
    public override int GetOpcode()
    {
        return Cmd;
    }
   

    public static int GetStaticID()
    {
        return Cmd;
    }

    public override void DispatchEvent()
    {
        UnityEngine.Debug.LogError("Server Recive ===> " + Msg);
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnGetPlayerIsRefreshRankResponse, Msg);
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<GetFirstPlayerRefreshStateResponsePacket>(json.ToString());
    }
}
