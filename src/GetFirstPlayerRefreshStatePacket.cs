/// <summary>
/// Request for command 60, the number its response packet also uses.
/// </summary>
public class GetFirstPlayerRefreshStatePacket : BaseRequestPacket
{
    public const int Cmd = 60;

    public string Msg = "";
}
