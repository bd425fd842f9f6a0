// Stand-in for the Facebook SDK's (Facebook.Unity) delegate and result types; the sign-in service is not reachable here.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>What every answer of the service carries: an error text (null on success) and the raw JSON.</summary>
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	/// <summary>The one result type the stand-in hands back for every kind of call.</summary>
	internal sealed class LocalResult : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult
	{
		public LocalResult(string rawResult, string error = null)
		{
			RawResult = rawResult;
			Error = error;
		}

		public string Error { get; private set; }
		public string RawResult { get; private set; }
	}
}
