namespace ObroVik
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The scene's single message window, reached through static calls. The component sits on an
    /// always-active object and registers itself in Awake; Panel is the window it opens and closes.
    /// </summary>
    public class MessagePanel : MonoBehaviour
    {
        public GameObject Panel;
        public Text MessageText;
        public GameObject CloseButton;

        static MessagePanel _instance;

        public static bool IsOpen { get { return _instance != null && _instance.Panel.activeSelf; } }
        public static bool CanUserDismiss { get; private set; }

        void Awake()
        {
            _instance = this;
        }

        public static void Show(string text, bool userCanDismiss)
        {
            UpdateText(text, userCanDismiss);
            _instance.Panel.SetActive(true);
        }

        /// <summary>
        /// The close button is shown only when the user may dismiss the message.
        /// </summary>
        public static void UpdateText(string text, bool userCanDismiss)
        {
            Debug.Log("Message Panel::" + text);
            CanUserDismiss = userCanDismiss;
            _instance.MessageText.text = text;
            _instance.CloseButton.SetActive(userCanDismiss);
        }

        public static void DismissExternal()
        {
            _instance.Panel.SetActive(false);
        }

        public void CloseButtonClicked()
        {
            if (CanUserDismiss)
            {
                DismissExternal();
            }
        }
    }
}
