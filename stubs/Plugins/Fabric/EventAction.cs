// Stands in for Fabric's (Tazman-Audio) EventAction: what a posted audio event asks for.
namespace Fabric
{
	public enum EventAction
	{
		PlaySound,
		StopSound
	}
}
