// Stand-in for the PlayFab SDK: the client requests and results the game sends and reads.
namespace PlayFab.ClientModels
{
	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId, AndroidDevice, AndroidDeviceId, OS;
		public bool? CreateAccount;
	}

	public class LoginWithIOSDeviceIDRequest
	{
		public string TitleId, DeviceModel, DeviceId, OS;
		public bool? CreateAccount;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId, AccessToken;
		public bool? CreateAccount;
	}

	public class LinkAndroidDeviceIDRequest
	{
		public string AndroidDevice, AndroidDeviceId, OS;
		public bool? ForceLink;
	}

	public class LinkIOSDeviceIDRequest
	{
		public string DeviceModel, DeviceId, OS;
		public bool? ForceLink;
	}

	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	/// <summary>
	/// Only PlayFabId and NewlyCreated are kept here; the SDK's LoginResult also carries a session
	/// ticket and other login data.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class LinkAndroidDeviceIDResult
	{
	}

	public class LinkIOSDeviceIDResult
	{
	}

	public class UpdateUserTitleDisplayNameResult
	{
		public string DisplayName;
	}
}
