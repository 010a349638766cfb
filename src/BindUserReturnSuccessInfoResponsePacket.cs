/*
 * Packet for server command 102. LitJson fills Msg from the reply, and DispatchEvent forwards that
 * string through the shared dispatcher as IocMediator_Event.OnBindUserReturnSuccessInfo.
 */
using LitJson;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;

public class BindUserReturnSuccessInfoResponsePacket : BaseServerPacket
{

    private const int Cmd = 102;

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
        //绑定成功
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnBindUserReturnSuccessInfo, Msg);

    }

    // 创建数据包
    public static BaseServerPacket CreateMe(JsonData json)
    {
        // PacketFactory passes the raw reply text, so ToString hands it back to LitJson.
        return JsonMapper.ToObject<BindUserReturnSuccessInfoResponsePacket>(json.ToString());
    }
}
