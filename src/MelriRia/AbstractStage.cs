/*
 * Gives stages a default IStage implementation. Open, close, the transition-button toggle and the
 * trigger-type setter do nothing, while setPlayer and getStageName throw NotSupportedException
 * unless a subclass overrides them.
 */
using System;
using UnityEngine;

namespace MelriRia
{
public abstract class AbstractStage : MonoBehaviour, IStage
{
	public virtual void open(Action onCompletion)
	{
	}

	public virtual void close(Action onCompletion)
	{
	}
	public virtual void setStageTransitionButtonsEnabledStatus(bool isEnabled)
	{
	}

    public virtual void setPlayer(Player player)
    {
        throw new NotSupportedException();
    }

    public virtual string getStageName()
    {
        throw new NotSupportedException();
    }

    public virtual void setOpenTriggerType(StageOpenTriggerType openTriggerType)
    {
			
    }
}
}
