/*
 * Marker interface for machine settings; it declares no members.
 */
namespace MelriRia
{
    public interface IMachineSettings
    {
    }
}
