/*
 * Abstract transport contract: each request carries a numeric id and a packet or raw string, and
 * results return through the completion or error callbacks rather than a return value.
 */
using UnityEngine;

public abstract class BaseConnection : MonoBehaviour {

    public delegate void CompleteFunction(BaseServerPacket packet);   
    public delegate void ErrorFunction(string errormsg);

    public abstract void GetHttpRequest(int requestId, BaseRequestPacket a_params, CompleteFunction completFunc, ErrorFunction errorFunc);   
    public abstract void GetSocketRequest(int requestId, BaseRequestPacket a_params, bool iswait, CompleteFunction comletFunc, ErrorFunction errorFunc);
    public abstract void GetSocketRequest(int requestId, string a_paramstr, CompleteFunction comletFunc, ErrorFunction errorFunc);
}
