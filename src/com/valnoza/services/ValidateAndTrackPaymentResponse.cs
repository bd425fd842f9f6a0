/*
 * Wraps the server's reply to a payment validation and tracking call as message type 24. The
 * constructor reads nothing from the node, so the response carries no data and writes an empty
 * body.
 */
using com.zalratix.core.daemon;
using com.zalratix.core.services;
using com.zalratix.core.utilz.debug;
using com.zalratix.core.utilz.strings;
using SimpleJSON;

namespace com.valnoza.services {
    public class ValidateAndTrackPaymentResponse : ServiceResponse {
        public const int messageType = 24;

        public ValidateAndTrackPaymentResponse(JSONNode node) : base() {
            
        }

        public override int MessageType {
            get { return messageType; }
        }

        public override void WriteTo(JSONClass x) { }

        public static ValidateAndTrackPaymentResponse ParseJson(JSONNode node) {
            return new ValidateAndTrackPaymentResponse(node);
        }
    }
}
