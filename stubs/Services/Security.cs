// Stand-in for the jailbreak check: the device settings say whether this device is jailbroken.
public static class Security
{
	public static bool IsJailBroken => GameSettings.Get("DeviceJailBroken") == "true";
}
