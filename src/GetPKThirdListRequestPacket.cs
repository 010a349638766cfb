/// <summary>
/// Request packet carrying command number 11 and a Msg string.
/// </summary>
public class GetPKThirdListRequestPacket : BaseRequestPacket
{
    public const int Cmd = 11;

    public string Msg = "";
}
