/// <summary>
/// Notification identifiers; the one member names the welcome package's imminent expiry.
/// </summary>
public enum ENotificationID
{
	WelcomePackageImminentExpiry
}
