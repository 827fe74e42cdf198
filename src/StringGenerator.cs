// The project's generated-string helpers behind the obfuscated StringGenerator.sd_N() calls, rebuilt from their callers.
public static class StringGenerator
{
    // AnimatedHugeSymbol: sound played when a huge symbol lands
    public static string sd_345() { return "HugeSymbolAppear"; }

    // SymbolAnimator.AddStickyWildLightEffect: light effect prefab put on a sticky wild
    public static string sd_566() { return "StickyWildLight"; }

    // AnimatedSymbolWithSpriteAnimation: suffix after the symbol's sprite name (like "{0}StopEffect" in MachineStageSettings)
    public static string sd_653() { return "Animation"; }
}
