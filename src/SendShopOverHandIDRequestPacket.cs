/// <summary>
/// Request packet carrying command number 53 and a Msg string.
/// </summary>
public class SendShopOverHandIDRequestPacket : BaseRequestPacket
{
    public const int Cmd = 53;

    public string Msg = "";
}
