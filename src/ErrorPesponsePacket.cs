/*
 * Packet for server command 99, registered in GamePacketsFactory. LitJson fills msg and the data
 * map from the reply.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 服务器错误信息
/// </summary>
public class ErrorPesponsePacket : BaseServerPacket
{
    private const int cmd = 99;

    public string msg = "";

    /// <summary>
    /// LitJson can map this only from a JSON object whose values are strings.
    /// </summary>
    public Dictionary<string, string> data = new Dictionary<string, string>();

    // 获取编号
    public override int GetOpcode()
    {
        return cmd;
    }
    

    public static int GetStaticID()
    {
        return cmd;
    }

    public override void DispatchEvent()
    {
        Dictionary<bool, string> resault = new Dictionary<bool, string>();
        resault.Add(true, msg);
    }

    // 创建包裹
    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<ErrorPesponsePacket>(json.ToString());
    }
}
