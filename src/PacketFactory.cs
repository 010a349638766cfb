/*
 * Maps command numbers to packet constructors and turns reply JSON into packets, returning status
 * codes that the connection compares with zero. The ArrayList overload reads an envelope holding
 * "error" or "data" and collects one packet per object by its opCode. The BaseServerPacket
 * overload reads a Cmd/Msg reply and builds the type registered for the id the caller passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
/// <summary>
/// 根据编号生成数据包
/// </summary>
public class PacketFactory : MonoBehaviour
{
    public delegate BaseServerPacket PacketCreateFunc(JsonData json);

    /// <summary>
    /// 记录编号与数据包之间的关系
    /// </summary>
    private Dictionary<int, PacketCreateFunc> packetHandle = null;

    public PacketFactory()
    {
        packetHandle = new Dictionary<int, PacketCreateFunc>();
    }

    public void AddPacketHandle(int opCode, PacketCreateFunc packet_func)
    {
        // Dictionary.Add throws on a repeated opCode, so each number can be registered only once.
        packetHandle.Add(opCode, packet_func);
    }
    /// <summary>
    /// 根据Json字符串创建数据包
    /// </summary>
    /// <param name="jstr">Json</param>
    /// <param name="result">数据包</param>
    /// <returns>0：成功，-1：错误包</returns>
    public int GetPacket(string jstr, out ArrayList result)
    {
        JsonData json = LitJson.JsonMapper.ToObject(jstr);

        // 服务器返回错误包
        if (json.ContainsKey("error") && json["error"] != null)
        {
            result = GetPacket(json["error"], null);
            return (-1);
        }
        // 服务器返回数据包
        if (json.ContainsKey("data") && json["data"] != null)
        {
            result = GetPacket(json["data"], null);
            return 0;
        }

        result = null;

        return -2;
    }

    public int GetPacket(String jStr, out BaseServerPacket result, int packetId)
    {
        JsonData json = LitJson.JsonMapper.ToObject(jStr);

        // Cmd 999 marks a failed reply. A missing or non-integer Cmd throws instead of returning a
        // code.
        if (int.Parse(json["Cmd"].ToString()) == 999)
        {
            result = null;
            return -1;
        }
        // 服务器返回数据包
        if (json.ContainsKey("Msg") && json["Msg"] != null)
        {
            PacketCreateFunc packetCreateFunc;

            JsonData msgJStr = json["Msg"];

            // Type=>JsonData
            if (msgJStr.IsArray && msgJStr.Count > 0)
            {
                msgJStr = msgJStr[0];
            }

            // Looks up packetId, not the reply's Cmd; an unregistered id gives -3.
            if (packetHandle.TryGetValue(packetId, out packetCreateFunc))
            {
                // The whole reply string is converted to a string-valued JsonData, so CreateMe
                // maps the top-level fields, Msg included, onto the packet.
                result = packetCreateFunc(jStr);
            }
            else
            {
                result = null;
                return -3;
            }

            return 0;
        }

        result = null;
        return -2;
    }

    /// <summary>
    /// Recursively flattens nested arrays into one list; for example, [[a,b],c] adds packets for a,
    /// b and c. Objects whose opCode has no handler are skipped, and null is returned when nothing
    /// was built.
    /// </summary>
    private ArrayList GetPacket(JsonData json, ArrayList resultArray)
    {
        ArrayList arrayObj = resultArray;

        if (arrayObj == null)
        {
            arrayObj = new ArrayList();
        }
        if (json.IsArray)
        {
            foreach (JsonData item in json)
            {
                GetPacket(item, arrayObj);
            }
        }
        else
        {
            int opCode = int.Parse(json["opCode"].ToString());
            PacketCreateFunc packetCreateFunc;
            if (packetHandle.TryGetValue(opCode, out packetCreateFunc))
            {
                arrayObj.Add(packetCreateFunc(json.ToJson()));
            }
        }

        if (arrayObj.Count > 0)
        {
            return arrayObj;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the error field as text, or "None Error" when that field is absent or null.
    /// </summary>
    public string GetErrorPacketID(string jStr)
    {
        JsonData json = LitJson.JsonMapper.ToObject(jStr);

        // 是否包含服务器错误
        if (!json.ContainsKey("error") || json["error"] == null)
        {
            return "None Error";
        }
        else
        {
            return json["error"].ToString();
        }
    }
}
