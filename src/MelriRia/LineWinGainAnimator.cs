/*
 * Spawns line-win gain animations. The constructor loads the prefab once to read its start delay
 * and keeps the win text position. ShowLineWinGain then instantiates a fresh copy for each
 * positive win, adds the win to a list, and passes that same list to every animation it starts. A
 * win of zero or less starts no animation and reports 0 to the callback at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class LineWinGainAnimator : ILineWinGainAnimation
    {

        private string resourceRequestTag = string.Empty;

        /// <summary>
        /// The same list object is handed to every animation, so each one sees wins added later;
        /// Reset zeroes the entries but keeps their count.
        /// </summary>
        private List<long> lineWinGainLeftToAnimate = new List<long>();
        Vector3 a_WinTextPosition;
        long a_FullWin;
        float startDelay;
        GameObject animationGO;
        System.Action onPlaySound;

        public LineWinGainAnimator(Vector3 winTextPosition, string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
            a_WinTextPosition = winTextPosition;
            animationGO = ResourceManager.sharedManager.LoadPrefab("DranebexAnimationSlotMachines/DefaultExe/Prefabs/LineWinGainAnimation", resourceRequestTag);
            LineWinGainAnimationData lwgad = animationGO.GetComponent<LineWinGainAnimationData>();
            if (lwgad != null)
            {
                // If the prefab lacks LineWinGainAnimationData, startDelay stays 0.
                startDelay = lwgad.DelayBeforeDisplayingLineWin;
            }
        }

        public void Reset()
        {
            for (int i = 0; i < lineWinGainLeftToAnimate.Count; ++i)
            {
                lineWinGainLeftToAnimate[i] = 0;
            }
        }

        public System.Action OnPlayLineWinSound
        {
            get { return onPlaySound; }
            set { onPlaySound = value; }
        }

        public void ShowLineWinGain(long win, Action<long> onWinGainEnd)
        {
            if (0 < win)
            {
                lineWinGainLeftToAnimate.Add(win);
                GameObject animationObject = ResourceManager.sharedManager.LoadPrefab("DranebexAnimationSlotMachines/DefaultExe/Prefabs/LineWinGainAnimation", resourceRequestTag);
                GameObject newAnimation = GameObject.Instantiate(animationObject);
                ILineWinScale lineWin = newAnimation.GetComponent<ILineWinScale>();

                // The sound callback is passed as it stands at this call, so later changes to
                // OnPlayLineWinSound do not reach animations already started.
                lineWin.StartAnimation(startDelay, win, OnPlayLineWinSound, a_WinTextPosition, lineWinGainLeftToAnimate, onWinGainEnd);

            }
            else
            {
                onWinGainEnd(0);
            }
        }
    }
}
