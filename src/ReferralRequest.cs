/*
 * Carries the referring user's uid to the server as JSON tagged "_t": "ReferralRequest" and posted
 * to "integration/referral", and can rebuild itself from such JSON.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class ReferralRequest : AbstractRequest
{
    public string uid;

    public ReferralRequest()
    {
    }

    public ReferralRequest(string uid)
    {
        this.uid = uid;
    }

    public static ReferralRequest Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static ReferralRequest DeserializeJson(
        JsonObject source)
    {
        // A null parse result gives null instead of an empty request.
        if (source == null)
        {
            return null;
        }
        ReferralRequest obj = new ReferralRequest();

        obj.uid = source.GetString("uid");
        return obj;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        JsonObject source = new JsonObject();
    
        source.Add("_t", "ReferralRequest");
        
        // A null uid leaves the "uid" key out of the JSON entirely.
        if (uid != null)
        {
            source.Add("uid", uid);
        }
        return source;
    }

    public override string url
    {
        get {
            return "integration/referral";
        }
    }

    public static AbstractRequest ReportReferer(string uid)
    {
        ReferralRequest req = new ReferralRequest(uid);
        // The request goes to the server only in wrapped form, as ReportRefererRequest sends it.
        return Server.WrapRequest(req);
    }

    // Report referal to server
    public static void ReportRefererRequest(string referer)
    {
        // The callback is empty, so this code never examines the server's reply.
        Server.SendPostRequest(ReferralRequest.ReportReferer(referer), delegate(WWWRequest request)
        {
        });
    }
}
