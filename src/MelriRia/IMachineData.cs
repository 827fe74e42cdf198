/*
 * Machine data exposing only the machine's jackpot amount.
 */
namespace MelriRia
{
    public interface IMachineData
    {
        long Jackpot { get; }
    }
}
