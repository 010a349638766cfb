/// <summary>
/// Request packet carrying command number 21 and a Msg string.
/// </summary>
public class SearchGameByNameRequestPacket : BaseRequestPacket
{
    public const int Cmd = 21;

    public string Msg = "";
}
