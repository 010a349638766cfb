/*
 * Packet for server command 101. LitJson fills Msg from the reply, and DispatchEvent forwards that
 * string through the shared dispatcher as IocMediator_Event.OnBindUserInfo.
 */
using LitJson;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;

public class BindUserResponsePacket : BaseServerPacket
{
    private const int Cmd = 101;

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
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnBindUserInfo, Msg);
    }

    // 创建数据包
    public static BaseServerPacket CreateMe(JsonData json)
    {
        // PacketFactory passes the raw reply text, so ToString hands it to LitJson for mapping.
        return JsonMapper.ToObject<BindUserResponsePacket>(json.ToString());
    }
}
