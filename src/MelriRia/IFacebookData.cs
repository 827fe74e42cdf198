/*
 * Stores a Facebook id and a connected-to-Facebook flag.
 */
namespace MelriRia
{
    public interface IFacebookData
    {
        void setFacebookID(string fbid);
        string getFacebookID();
        void setDidConnectToFB(bool didConnectToFB);
    }
}
