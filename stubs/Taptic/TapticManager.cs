// Stand-in for the Taptic plugin: haptic impacts, which this machine has no device to play.
namespace TapticPlugin
{
	public enum ImpactFeedback { Heavy }

	public static class TapticManager
	{
		public static void Impact(ImpactFeedback feedback)
		{
		}
	}
}
