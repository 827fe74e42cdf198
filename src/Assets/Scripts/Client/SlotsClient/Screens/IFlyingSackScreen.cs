using System;
using UnityEngine;

namespace MelriRia {
	// The flying sack screen a machine opens after a sack win: told the preset win and where the coins fly,
	// it runs its catch game and calls the closed action with the amount won and whether the sack was caught
	public interface IFlyingSackScreen {
		void setOnClosedAction(Action<long, bool> action);
		void setInitialCoinAmount(long coinAmount, int totalBet);
		void informAboutCoinTargetPosition(Vector3 targetPosition);
		void StartMoving();
	}
}
