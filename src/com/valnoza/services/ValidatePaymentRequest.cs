/*
 * Builds the synchronous request that sends a purchase receipt and product id to the
 * validate_payment_request endpoint as message type 23.
 */
using com.zalratix.core.daemon;
using com.zalratix.core.services;
using com.zalratix.core.utilz.debug;
using com.zalratix.core.utilz.strings;
using SimpleJSON;

namespace com.valnoza.services {
    public class ValidatePaymentRequest : ServiceRequestSync {
        public const int messageType = 23;
        private string _PaymentPlatform = string.Empty;
        private string _Receipt = string.Empty;
        private string _ProductID = string.Empty;

        public ValidatePaymentRequest(string receipt, string productID) : base() {
            // The platform value is fixed here rather than passed in, so every instance sends the
            // same one.
            _PaymentPlatform = "2";
            this._Receipt = receipt;
            this._ProductID = productID;
        }

        public override string getRestfulURL() {
            return getRestfulURLBase() + "validate_payment_request";
        }
        public override int MessageType {
            get { return messageType; }
        }

        /// <summary>
        /// All three values go out as JSON strings under fixed keys, including the platform;
        /// receipt and product id are written unchanged.
        /// </summary>
        public override void WriteTo(JSONClass x) {
            x["payment_platform"] = _PaymentPlatform;
            x["receipt"] = _Receipt;
            x["product_id"] = _ProductID;    
        }
    }
}
