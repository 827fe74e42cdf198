namespace MelriRia
{
    public static class KColors
    {
        // Colour property tweened on a sprite that starts transparent (the jackpot screen's dummy sprite fades in through it)
        public const string TransparentBlack = "color";
    }
}
