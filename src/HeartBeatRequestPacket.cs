/// <summary>
/// Request packet carrying command number 100 and a Msg string.
/// </summary>
public class HeartBeatRequestPacket : BaseRequestPacket
{
    public const int Cmd = 100;

    public string Msg = "";
}
