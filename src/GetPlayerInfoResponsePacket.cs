/*
 * Maps a server JSON reply into the opcode 50 packet through LitJson; dispatch hands the Msg
 * string, unparsed, as the data of OnPlayerInfoResponse to the dispatcher held by
 * Aries_Tools._instance.
 */
using LitJson;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;

public class GetPlayerInfoResponsePacket : BaseServerPacket
{
    private const int Cmd = 50;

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
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnPlayerInfoResponse, Msg);
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<GetPlayerInfoResponsePacket>(json.ToString());
    }
}
