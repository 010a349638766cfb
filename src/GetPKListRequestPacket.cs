/// <summary>
/// Request packet carrying command number 23 and a Msg string.
/// </summary>
public class GetPKListRequestPacket : BaseRequestPacket
{
    public const int Cmd = 23;

    public string Msg = "";
}
