/*
 * Pairs a request with an empty body, sent to test_takes_time_request as message type 101, with a
 * response of type 102. The response keeps the server's whole JSON reply without parsing it.
 */
using com.zalratix.core.daemon;
using com.zalratix.core.services;
using com.zalratix.core.utilz.debug;
using com.zalratix.core.utilz.strings;
using SimpleJSON;

namespace com.valnoza.services.account {
	public class TestTakesTimeRequest : ServiceRequestSync{
		public const int messageType = 101;

		public TestTakesTimeRequest() : base(){ }

		public override string getRestfulURL() {
			return getRestfulURLBase() + "test_takes_time_request";
		}
		public override int MessageType{
			get{ return messageType;}
		}

		public override void WriteTo(JSONClass x){ }

	}

	public class TestTakesTimeReponse : ServiceResponse{
		public const int messageType = 102;
		/// <summary>
		/// The field starts as a fresh node, but the constructor always replaces it with the
		/// argument, so data returns exactly what ParseJson was given, null included.
		/// </summary>
		private JSONNode _ResponseData = new JSONNode();

		public TestTakesTimeReponse( JSONNode response) : base(){
			_ResponseData = response;
		}

		public override int MessageType{
			get{ return messageType;}
		}

		public override void WriteTo(JSONClass x){ }


		public static TestTakesTimeReponse ParseJson(JSONNode node){
			return new TestTakesTimeReponse( node);
		}

		public JSONNode data{
			get{ return _ResponseData;}
		}
	}
}
