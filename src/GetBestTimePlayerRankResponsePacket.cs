/*
 * Packet for server command 55, the same number SendBeatTimeRequestPacket uses. DispatchEvent logs
 * Msg and forwards it through the shared dispatcher as
 * IocMediator_Event.OnGetPlayerTotalRankResponse.
 */
using LitJson;
using UnityEngine.UI;

public class GetBestTimePlayerRankResponsePacket : BaseServerPacket
{
    private const int Cmd = 55;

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

		Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnGetPlayerTotalRankResponse, Msg);
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<GetBestTimePlayerRankResponsePacket>(json.ToString());
    }
}
