/// <summary>
/// Request packet carrying command number 57 and a Msg string.
/// </summary>
public class GetNationalRankRequestPacket : BaseRequestPacket
{
    public const int Cmd = 57;

    public string Msg = "";
}
