using System;

namespace MelriRia
{
public interface IStage
{
    void open(Action onCompletion);
    void close(Action onCompletion);
    void setStageTransitionButtonsEnabledStatus(bool isEnabled);
    void setPlayer(Player player);
    string getStageName();
    void setOpenTriggerType(StageOpenTriggerType openTriggerType);
}
}
