/*
 * Shows a question's image and text. Text narrower than MAX_TEXT_WIDTH, as measured with
 * skinForManagementStyle, is typed out one character at a time, and wider text appears at once. In
 * both cases the given action runs once the full text is showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;


public class QuestionContainer : MonoBehaviour {

    [Header("Reference fields")]
    public GUIStyle skinForManagementStyle;
    public VerticalLayoutGroup verticalLayoutGroup;
    public TMP_Text questionText;
    public Image questionImage;
    
    const float MAX_TEXT_WIDTH = 1000f;
    
    public event UnityAction<System.Action> OnQuestionWriteComplete;
    public event UnityAction OnQuestionReadComplete;

    public void SetQuestionSprite(Sprite sprite) {
        questionImage.gameObject.SetActive(true);
        questionImage.sprite = sprite;
        questionImage.SetNativeSize();
    }

    public void SetQuestionText(string text, UnityAction action) {
        bool isShortText = true;

        questionText.gameObject.SetActive(true);

        // CalcSize measures a single line in that GUIStyle, so the width depends on the style's
        // font and not on the TMP_Text settings.
        if (skinForManagementStyle.CalcSize(new GUIContent(text)).x > MAX_TEXT_WIDTH) {
            isShortText = false;
        }

        if (isShortText) {
            StartCoroutine(ShowQuestionAnimated(text, action));
        } else {
            questionText.SetText(text);
            action?.Invoke();
        }
    }

    IEnumerator ShowQuestionAnimated(string text, UnityAction action) {
        char[] characters = text.ToCharArray();
        string tempText = "";
        // At 0.025 s per character, a 40-character question takes about one second; WaitForSeconds
        // uses scaled time, so typing pauses when Time.timeScale is zero.
        float delay = 0.025f;

        foreach (char c in characters) {
            tempText += c;
            questionText.SetText(tempText);
            yield return new WaitForSeconds(delay);
        }
        action?.Invoke();
    }

    public void ResetContainer() {
        questionImage.gameObject.SetActive(false);
        questionText.gameObject.SetActive(false);
    }
}
