/*
 * An info screen filled with symbol sprites and the pay table's values.
 */
namespace MelriRia
{
    public interface IInfoScreen
    {
        void setSymbolSprites(tk2dSpriteCollectionData collection);
        void setPayValues(IPayTable paytable);
    }
}
