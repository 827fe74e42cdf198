/*
 * Maps a machine tag to a machine definition by scanning each tag group and returning the value of
 * the first group containing the tag, or DEFAULT if none does. The keys are lists compared by
 * reference, so lookup must scan rather than index the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using System.Linq;
using MelriRia;
using System;

public static class MachineDefiner
{
    public static List<string> threeTwoOneMachines = new List<string>() 
    {
        Constants.GHOST 
    };

    public static Dictionary<List<string>, eMachineDefinition> machineGroupToMachineDefinitionDictionary = new Dictionary<List<string>, eMachineDefinition>()
    {
        { threeTwoOneMachines, eMachineDefinition.DEFINITION_3_2_1_SACK },
    };

    public static eMachineDefinition getMachineDefinition(string machineTag)
    {
        foreach (KeyValuePair<List<string>, eMachineDefinition> keyValuePair in MachineDefiner.machineGroupToMachineDefinitionDictionary)
        {
            if (keyValuePair.Key.Contains(machineTag))
            {
                return keyValuePair.Value;
            }
        }

        return eMachineDefinition.DEFAULT;
    }
}
