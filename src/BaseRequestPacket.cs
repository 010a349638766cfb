/// <summary>
/// 发送数据包对象。
/// 其他所有数据包都必须继承该对象
/// </summary>
public abstract class BaseRequestPacket {

}
