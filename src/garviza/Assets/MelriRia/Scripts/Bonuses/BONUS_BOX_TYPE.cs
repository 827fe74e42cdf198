namespace MelriRia
{
    // The kind of box on the bonus selection screen; its name is part of the box's sprite names
    public enum BONUS_BOX_TYPE
    {
        REGULAR,
        PREMIUM
    }
}
