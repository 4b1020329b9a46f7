// Stand-in for the Taptic plugin: haptic impacts, counted.
namespace TapticPlugin
{
	public enum ImpactFeedback { Light, Medium, Heavy }

	public static class TapticManager
	{
		public static int ImpactCount { get; private set; }

		public static void Impact(ImpactFeedback feedback) => ImpactCount++;
	}
}
