/// <summary>
/// Request packet carrying command number 24 and a Msg string.
/// </summary>
public class GetPKSecondListRequestPacket : BaseRequestPacket
{
    public const int Cmd = 24;

    public string Msg = "";
}
