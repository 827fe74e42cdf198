/*
 * A flying sack screen taking a close callback, starting coins with total bet and a coin target
 * position; StartMoving starts the sack.
 */
using System;
using UnityEngine;

namespace MelriRia {
	public interface IFlyingSackScreen {
		void setOnClosedAction(Action<long, bool> action);
		void setInitialCoinAmount(long coinAmount, int totalBet);
		void informAboutCoinTargetPosition(Vector3 targetPosition);
		void StartMoving();
	}
}
