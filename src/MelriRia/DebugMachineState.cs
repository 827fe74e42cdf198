/*
 * Declares a debug machine state enum that has no named values.
 */
namespace MelriRia
{
	public enum DebugMachineState
	{
	}
}
