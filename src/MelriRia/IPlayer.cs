/*
 * A player's state: balance and score changed by a delta, level, device and Facebook ids, an event
 * counter, three settable tiered jackpots and a read-only jackpot.
 */
namespace MelriRia
{
    public interface IPlayer
    {
        long BronzeJackpot { get; set; }
        long SilverJackpot { get; set; }
        long GoldJackpot { get; set; }
        long Jackpot { get; }
        void addBalance(long change);
        void addScore(long change);
        long getBalance();
        int getLevel();
        long getScore();
        string getDeviceId();
        string getFacebookID();
        long getEventCounter();
    }
}
