/*
 * Request packet with command number 18 and one Msg string, empty by default.
 */
using System;
using LitJson;

/// <summary>
/// 服务器 请求数据包信息 注意:0代表 MSG数据字段
/// </summary>
public class GameOverRequestPacket : BaseRequestPacket
{
    public const int Cmd = 18;

    //0    
    public String Msg = "";
}
