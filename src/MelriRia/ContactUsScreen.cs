/*
 * Collects a name, email and message for a support request and posts them to the server. The
 * settings screen opens it and calls setSupportFormData first, so the request can be built for
 * that player. onSupport validates the fields and then sends them with the app log. pressEnable
 * blocks repeat sends while a request is in flight. Update runs every frame: it lifts the form
 * while the message field is focused, clears error highlights and refreshes the character counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using TMPro;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class ContactUsScreen : MonoBehaviour
    {
        public tk2dUIItem supportButton;
        public tk2dUIItem closeButton;
        public tk2dTextMesh characterCounter;
        public tk2dUITextInput textinputName;
        public tk2dUITextInput textinputEmail;
        public tk2dUITextInput textinputContent;
        public GameObject nameInstructions;
        public GameObject emailInsturctions;
        public GameObject messageInstructions;
        public GameObject graphicsLayer;

        Screen screen;

        /// <summary>
        /// Position of the graphics layer captured once the slide-in ends. Update moves the layer
        /// relative to this base.
        /// </summary>
        Vector3 origiCol;

        /// <summary>
        /// Stays false until the slide-in finishes. Until then Update never moves the graphics
        /// layer, so the base position is not taken partway through the animation.
        /// </summary>
        bool isFirstFrameChecked = false;

        public string resourceTag;

        public delegate void onSupportDelegate(string Name, string Email, string Message);

        IPlayer player;

        /// <summary>
        /// Cleared when a request is sent and set again only on failure. A success closes the
        /// screen, so the form cannot be sent twice.
        /// </summary>
        bool pressEnable = true;

        void Start()
        {

            screen = GetComponent<Screen>();
            supportButton.OnClick += onSupport;
            closeButton.OnClick += onClose;
            screen.onFinishSlideIn += onFinishSlideInSetLocation;
        }

        public void setSupportFormData(IPlayer player) {
            this.player = player;
        }

        void onFinishSlideInSetLocation() {
            isFirstFrameChecked = true;
            origiCol = graphicsLayer.transform.position;
        }

        void onSupport()
        {
            // A press while a request is pending only logs a warning.
            if (pressEnable)
            {
                #region validation-of-input
                // The fields are checked in order: name, then email, then message. Each check
                // returns early, so a press highlights only the first failing field.
                if (string.Empty.Equals(textinputName.Text))
                {
                    textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
                    nameInstructions.SetActive(true);
                    return;
                }
                // The pattern is unanchored, so the text passes if any part of it matches: word
                // characters around an '@', then a dot and two or three word characters. A failing
                // address is also cleared from the field.
                if (string.Empty.Equals(textinputEmail.Text) || !Regex.Match(textinputEmail.Text, @"(\w[-._\w]*\w@\w[-._\w]*\w\.\w{2,3})", RegexOptions.IgnoreCase).Success)
                {
                    textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
                    emailInsturctions.SetActive(true);
                    textinputEmail.Text = string.Empty;
                    return;
                }
                if (string.Empty.Equals(textinputContent.Text))
                {
                    textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
                    messageInstructions.SetActive(true);
                    return;
                }
                #endregion
                pressEnable = false;
                onSupport(textinputName.Text, textinputEmail.Text, textinputContent.Text);
            } else
            {
                LogManager.sharedManager.LogWarnning("screen is already closing");
            }
        }
        /// <summary>
        /// Shows a loading indicator with a 20 second argument, then posts to "/help". The request
        /// carries the accumulated log text along with the form fields.
        /// </summary>
        void onSupport(string Name, string Email, string Message) {
            LoadingManager.sharedManager().startLoading(20.0f, "GET");

            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { "log", LogManager.sharedManager.getLogsAsString() },
                { "name", Name },
                { "email", Email },
                { "message", Message }
            };
            ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
            
            request.sendRequest("/help", (ServerResponse www) => {
                LogManager.sharedManager.Log("Help command - ");
                LoadingManager.sharedManager().stopLoading();
                screen.Close();
            }, (ServerResponse www) => {
                LoadingManager.sharedManager().stopLoading();
                pressEnable = true;
                LogManager.sharedManager.LogError("Could not send server request, error: " + www.error);
                DialogManager.sharedManager().displayAlert("CONNECTION_ERROR", "Could not connect, please check your connection and try again.", "MAIN_SCREEN_BUTTON1", resourceTag);
            });
        }

        void onClose()
        {
            screen.Close();
        }

        void Update()
        {
            if (textinputContent.IsFocus)
            {
                if (isFirstFrameChecked)
                {
                    // Integer division raises the layer 45 units for each full 30 characters. For
                    // example, 65 characters gives 65 / 30 = 2, so the layer moves 90 units up; 29
                    // characters gives no shift.
                    graphicsLayer.transform.position = origiCol + new Vector3(0.0f, textinputContent.Text.Length / 30 * 45, 0.0f);
                }
            }
            else {
                if (isFirstFrameChecked)
                {
                    graphicsLayer.transform.position = origiCol;
                }
            }

            // Focusing a field clears its red highlight and hides its instructions. Those were set
            // by a failed validation in onSupport.
            if (textinputName.IsFocus)
            {
                textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
                nameInstructions.SetActive(false);
            }
            if (textinputEmail.IsFocus)
            {
                textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
                emailInsturctions.SetActive(false);
            }
            if (textinputContent.IsFocus)
            {
                textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
                messageInstructions.SetActive(false);
            }
            
            characterCounter.text = textinputContent.Text.Length.ToString() + "/" + textinputContent.maxCharacterLength.ToString() + "\nCHARACTERS MAX.";
        }
    }
}
