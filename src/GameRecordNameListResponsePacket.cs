/*
 * Packet for server command 19. LitJson fills Msg from the reply, and DispatchEvent forwards that
 * string through the shared dispatcher as IocMediator_Event.OnGameRecordNameListResponse.
 */
using LitJson;
using UnityEngine.UI;

public class GameRecordNameListResponsePacket : BaseServerPacket
{
    private const int Cmd = 19;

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
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnGameRecordNameListResponse, Msg);
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<GameRecordNameListResponsePacket>(json.ToString());
    }
}
