/*
 * Request packet with command number 19 and one Msg string, empty by default.
 */
using System;
using LitJson;

/// <summary>
/// 服务器 请求数据包信息 注意:0代表 MSG数据字段
/// </summary>
public class GameRecordNameListRequestPacket : BaseRequestPacket
{
    public const int Cmd = 19;

    //0    
    public String Msg = "";
}
