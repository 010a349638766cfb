/// <summary>
/// Request packet carrying command number 20 and a Msg string.
/// </summary>
public class SelectOnGameInfoRequestPacket : BaseRequestPacket
{
    public const int Cmd = 20;

    public string Msg = "";
}
