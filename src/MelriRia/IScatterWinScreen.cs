/*
 * A scatter win screen built from machine settings and a win, calling onComplete with a win.
 */
using System;

namespace MelriRia
{
    public interface IScatterWinScreen
    {
        void Construct(MachineSettings machineSettings, IWin win, Action<IWin> onComplete);
    }
}
