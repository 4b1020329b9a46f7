// Stand-in for the Facebook SDK: the result interfaces, the callback delegate and the access token.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public string TokenString { get; internal set; }
	}

	/// <summary>
	/// Only GET is defined here; the Facebook SDK's HttpMethod also has POST and DELETE.
	/// </summary>
	public enum HttpMethod { GET }

	public static class AppEventName
	{
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
	}

	sealed class Result : IGraphResult, IAppRequestResult, ILoginResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
	}
}
