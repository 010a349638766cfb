/*
 * Maps a server JSON reply into a packet for opcode 12 through LitJson, keeping only its Msg text;
 * dispatching just logs that text with Debug.LogError and raises no app event.
 */
using LitJson;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;

public class GetPKRuleResponsePacket : BaseServerPacket
{
    private const int Cmd = 12;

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
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<GetPKRuleResponsePacket>(json.ToString());
    }
}
