/*
 * Switches a bet label between disabled and enabled bet colours.
 */
namespace MelriRia
{
    public interface ILabelFontChanger
    {
        void ChangeColorToDisabledBet();
        void RevertColorToEnabledBet();
    }
}
