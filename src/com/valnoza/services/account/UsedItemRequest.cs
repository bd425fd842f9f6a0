/*
 * Reports one used inbox item, and whether it was accepted, to used_items_request as message type
 * 17. Reads back which item keys succeeded from the type 18 reply.
 */
using System.Collections.Generic;

using com.zalratix.core.daemon;
using com.zalratix.core.services;
using com.zalratix.core.utilz.debug;
using com.zalratix.core.utilz.strings;
using SimpleJSON;

namespace com.valnoza.services.account {
	public class UsedItemRequest : ServiceRequestSync{
		public const int messageType = 17;

        private InboxMessage _Message;
        private string _UserId = string.Empty;
        /// <summary>
        /// Sent as the string "1" or "0"; it stays "0" unless the constructor gets true.
        /// </summary>
        private string _IsAccepted = "0";

        public UsedItemRequest(string uId, InboxMessage message, bool isAccepted) : base(){
            _UserId = uId;
            _Message = message;
            if (isAccepted)
            {
                _IsAccepted = "1";
            }
        }

		public override int MessageType{
			get{ return messageType;}
		}


		public override string getRestfulURL() {
			return getRestfulURLBase() + "used_items_request";
		}

		public override void WriteTo(JSONClass x){
            x["uid"] = _UserId;
            // Only index 0 of used_items is filled, so one request always reports exactly one
            // message. Its messageType is turned into a string by appending string.Empty.
            x["used_items"][0]["msg_id"] = _Message.messageId;
            x["used_items"][0]["item_type"] = _Message.messageType + string.Empty;
            x["used_items"][0]["sender_fb_id"] = _Message.senderId;
            x["used_items"][0]["is_accepted"] = _IsAccepted;       
        }
	}

	public class UsedItemReponse : ServiceResponse{
		public const int messageType = 18;
		private List<string> _SucceededObjects;

		public UsedItemReponse( JSONNode node) : base(){
			// When the node or its items entry is missing, the list is never created, and
			// succeededObjects returns null rather than an empty list.
			if ( node != null && node["items"] != null){
				_SucceededObjects = new List<string>();
				foreach ( JSONNode singleItem in node["items"].AsArray){
					foreach ( string key in singleItem.Keys){
						// A key counts when its value parses to an int from 200 to 299: {"a":200}
						// adds "a", but {"b":404} does not. A key seen in several items is added
						// each time.
						if ( singleItem[key].AsInt >= 200 && singleItem[key].AsInt<300){
							_SucceededObjects.Add( key);
						}								
					}					
				}
			}
		}

		public override int MessageType{
			get{ return messageType;}
		}
		 
		public override void WriteTo(JSONClass x){ }

		public List<string> succeededObjects{
			get{ return _SucceededObjects;}
		}
		
		public static UsedItemReponse ParseJson(JSONNode node){
			return new UsedItemReponse( node);
		}
	}
}
