/// <summary>
/// Selects between the default machine definition and the 3_2_1 sack one.
/// </summary>
public enum eMachineDefinition
{
    DEFAULT,
    DEFINITION_3_2_1_SACK
}
