/*
 * Unity component holding one delay value, zero by default, to wait before a line win is
 * displayed.
 */
using UnityEngine;

namespace MelriRia
{
    public class LineWinGainAnimationData : MonoBehaviour
    {
        public float DelayBeforeDisplayingLineWin = 0f;
    }
}
