/// <summary>
/// Request packet carrying command number 12 and a Msg string.
/// </summary>
public class GetPKRuleRequestPacket : BaseRequestPacket
{
    public const int Cmd = 12;

    public string Msg = "";
}
