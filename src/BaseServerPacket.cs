/*
 * Abstract base for packets built from server JSON: subclasses report their command number through
 * GetOpcode and pass their payload on in DispatchEvent. The static helpers wrap LitJson's
 * JsonMapper for writing and reading JSON.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 包格式， 包格式， 命名规范       格式 ：Operation + Msg + ( Request | Response)
/// </summary>
public abstract class BaseServerPacket
{
    public abstract int GetOpcode();

    public static string ToJson<T>(T a_params)
    {
        return JsonMapper.ToJson(a_params);
    }

    public static T CreateObject<T>(string str )
    {
      return  JsonMapper.ToObject<T>(str);
    }


    /// <summary>
    /// Subclasses hide this with their own static GetStaticID that returns their Cmd.
    /// </summary>
    public static int GetStaticID()
    {
        return 0;
    }

    public virtual void DispatchEvent()
    {
        Debug.Log("派发数据 ===>");
    }

    public static BaseServerPacket CreateMe(JsonData json)
    {
        return JsonMapper.ToObject<BaseServerPacket>(json.ToJson());
    }
}
