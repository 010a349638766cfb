/// <summary>
/// 请求等待标记（GameConnection发出等待回应的Socket请求时置为true）
/// </summary>
public class TickController
{
    public static bool isWait = false;
}
