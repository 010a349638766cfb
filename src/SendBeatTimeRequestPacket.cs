/// <summary>
/// Request for command 55, shared with GetBestTimePlayerRankResponsePacket.
/// </summary>
public class SendBeatTimeRequestPacket : BaseRequestPacket
{
    public const int Cmd = 55;

    public string Msg = "";
}
