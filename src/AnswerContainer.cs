using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Answer buttons of one question. The first answer of the data is the right one; the buttons get
/// the answers in shuffled order and a click reports whether its answer was the right one.
/// </summary>
public class AnswerContainer : MonoBehaviour
{
    public event UnityAction<bool> OnAnswerClickDelegate;

    [SerializeField] Button[] answerButtons;
    [SerializeField] TMP_Text[] answerTexts;
    [SerializeField] Image[] answerImages;
    [SerializeField] VerticalLayoutGroup layoutGroup;
    [SerializeField] float smallAnswersScale = 0.8f;
    [SerializeField] Vector3 positionWithoutPicture = new Vector3(0f, -100f, 0f);
    [SerializeField] Vector3 positionWithPicture = new Vector3(0f, -300f, 0f);

    int _correctButton;

    void Awake()
    {
        for (int i = 0; i < answerButtons.Length; i++)
        {
            int index = i;
            answerButtons[i].onClick.AddListener(() => OnAnswerClickDelegate?.Invoke(index == _correctButton));
        }
    }

    public void ShowTextAnswers(string[] answers, bool smallAnswers, TextAnchor alignOption)
    {
        int[] order = ShowButtons(answers.Length);
        for (int i = 0; i < order.Length; i++)
        {
            answerTexts[i].SetText(answers[order[i]]);
        }

        layoutGroup.childAlignment = alignOption;
        transform.localScale = Vector3.one * (smallAnswers ? smallAnswersScale : 1f);
    }

    public void ShowGraphicsAnswers(Sprite[] sprites)
    {
        int[] order = ShowButtons(sprites.Length);
        for (int i = 0; i < order.Length; i++)
        {
            answerImages[i].sprite = sprites[order[i]];
        }
    }

    /// <summary>
    /// Shows one button per answer and hides the rest; returns, for each shown button, the index
    /// of the answer it gets.
    /// </summary>
    int[] ShowButtons(int answerCount)
    {
        int shown = answerCount < answerButtons.Length ? answerCount : answerButtons.Length;
        int[] order = new int[shown];
        for (int i = 0; i < shown; i++)
        {
            order[i] = i;
        }

        for (int i = shown - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (order[i], order[j]) = (order[j], order[i]);
        }

        for (int i = 0; i < answerButtons.Length; i++)
        {
            answerButtons[i].gameObject.SetActive(i < shown);
        }

        _correctButton = System.Array.IndexOf(order, 0);
        return order;
    }

    public void EnableEvents()
    {
        SetInteractable(true);
    }

    public void DisableEvents()
    {
        SetInteractable(false);
    }

    void SetInteractable(bool interactable)
    {
        foreach (Button button in answerButtons)
        {
            button.interactable = interactable;
        }
    }

    /// <summary>
    /// Screens with a question picture put the answers lower, under the picture.
    /// </summary>
    public void FixPosition(bool noQuestionPicture)
    {
        transform.position = noQuestionPicture ? positionWithoutPicture : positionWithPicture;
    }
}
