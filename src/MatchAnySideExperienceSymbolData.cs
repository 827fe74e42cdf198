/*
 * Per-symbol record of one match-any transformation. The constructor keeps the symbol's original
 * item and symbol identifiers and the kind of wild that replaced it, and it sets
 * identifierWasChanged. The symbol and reel fields are filled in when the reel shows the result,
 * and type always reports MATCH_ANY_EXPERIENCE.
 */
using UnityEngine;
using MelriRia;

public class MatchAnySideExperienceSymbolData : ISideExperienceSymbolData {
    public string origItemIdentifier;
    public int origSymbolIdentifier;
    public Symbol symbol;
    public Reel reelObject;
    public matchExperienceType experienceType;

    public bool identifierWasChanged;

    public MatchAnySideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, matchExperienceType experienceType)
    {
        this.origItemIdentifier = origItemIdentifier;
        this.origSymbolIdentifier = origSymbolIdentifier;
        this.experienceType = experienceType;
        this.identifierWasChanged = true;
    }
    
    public SideExperienceDataType type {
        get { return SideExperienceDataType.MATCH_ANY_EXPERIENCE; }
    }

    /// <summary>
    /// Separates wilds placed by the regular-wild roll from wilds placed by the genie roll in
    /// MatchAnySideExperience.
    /// </summary>
    public enum matchExperienceType{
        REGULAR_WILD,
        SPECIAL_WILD
    }
}
