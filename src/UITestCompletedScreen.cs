using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Shown after every answer but the last: tells whether it was right and waits for continue.
    /// </summary>
    public class UITestCompletedScreen : UIAbstractScreen
    {
        public event UnityAction OnContinueClick;

        public TMP_Text resultText;
        public Button continueButton;

        void Start()
        {
            continueButton.onClick.AddListener(Continue);
        }

        private void Continue()
        {
            Hide();
            OnContinueClick?.Invoke();
        }

        public override void Show()
        {
            resultText.text = ScoreKeeper.Instance.IsCorrect
                ? "Corect! Bravo!"
                : "Greșit! Mergi mai departe la următoarea întrebare.";
            base.Show();
        }
    }
}
