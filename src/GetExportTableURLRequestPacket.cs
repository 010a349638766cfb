/*
 * Request packet with command number 22 and one Msg string, empty by default.
 */
using System;
using LitJson;

/// <summary>
/// 服务器 请求数据包信息 注意:0代表 MSG数据字段
/// </summary>
public class GetExportTableURLRequestPacket : BaseRequestPacket
{
    public const int Cmd = 22;

    //0    
    public String Msg = "";
}
