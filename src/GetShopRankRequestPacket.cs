/// <summary>
/// Request packet carrying command number 56 and a Msg string.
/// </summary>
public class GetShopRankRequestPacket : BaseRequestPacket
{
    public const int Cmd = 56;

    public string Msg = "";
}
