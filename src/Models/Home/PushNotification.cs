/*
 * Push notification reply and request. The reply holds Notification entries, a ClaimIDs list and
 * string code, total and message fields, and the request sends a token and a claim_id.
 * PushNotification itself is empty.
 */
using System.Collections.Generic;

namespace SelsaVel.Models.Home
{
    class PushNotification
    {
    }
    public class respPushNotification
    {
        public List<Notification> body { get; set; }
        public string code { get; set; }
        public string total { get; set; }
        public string message { get; set; }
        public List<string> ClaimIDs { get; set; }
    }
    
    public class reqPushNotification
    {
        public string token { get; set; }
        public string claim_id { get; set; }
    }
}
