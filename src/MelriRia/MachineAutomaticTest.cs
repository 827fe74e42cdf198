/*
 * An integration test that spawns an AIPlayer and passes after its third finished spin. It fails
 * as soon as an unhandled exception or an error-level log is seen. The failure flag is set by
 * event handlers and acted on in Update, which reports failure every frame once the flag is set,
 * since nothing resets it.
 */
using System;
using UnityEngine;
using UnityTest;

namespace MelriRia
{
    public class MachineAutomaticTest : MonoBehaviour
    {
        const int SpinNumToTest = 3;

        bool unhandledExceptionOccurred = false;
        AIPlayer aiPlayer;
        int numSpins;

        void Start()
        {
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;

            TestRunner testRunner = FindObjectOfType<TestRunner>();
            if (testRunner != null)
                testRunner.onLogCallbackCalled += LogCallbackHandler;

            GameObject aiPlayerObj = new GameObject("AIPlayer");
            aiPlayer = aiPlayerObj.AddComponent<AIPlayer>();
            aiPlayer.spinEnded += OnSpinEnded;
        }

        private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            if (args == null || !(args.ExceptionObject is Exception))
                return;

            unhandledExceptionOccurred = true;
        }

        private void LogCallbackHandler(string name, string stack, LogType logType)
        {
            // Any log type other than Log or Warning, such as Error, Assert or Exception, counts
            // as a failure.
            if (logType != LogType.Log && logType != LogType.Warning)
                unhandledExceptionOccurred = true;
        }

        void Update()
        {
            if (unhandledExceptionOccurred)
                ReportTestResult(false);            
        }

        void OnSpinEnded()
        {
            ++numSpins;

            // The check uses ==, so a pass is reported only once, on spin 3, and later spins
            // report nothing.
            if (numSpins == SpinNumToTest)
                ReportTestResult(true);
        }

        private void ReportTestResult(bool testSucceeded)
        {
            if (testSucceeded)
                IntegrationTest.Pass(gameObject);
            else
                IntegrationTest.Fail(gameObject);
        }
    }
}
