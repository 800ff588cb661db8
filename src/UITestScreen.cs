/*
 * Shows one question of the current test and reports each answer. ConfigureData must run before
 * Show. Show renders the question at _questionIndex (taken from InterfaceDataHelper in Awake),
 * picks the sprite or text answer container and subscribes to its answer event. The answers appear
 * once the question container calls back. OnAnswerClick scores, unsubscribes and advances the
 * index, and the owner calls Show again for the next question.
 */
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Interface.Navigation;
using UnityEngine.Events;
using TMPro;


public class UITestScreen : UIAbstractScreen
{
    public event UnityAction<bool, bool> OnAnswerClicked;
    public event UnityAction OnExit;

    public int SetIndex { get; set; }

    [Header("Canvas references")]
    public QuestionContainer questionContainer;
    public AnswerContainer[] answerContainers;
    public TMP_Text questionInfoText;
    public TMP_Text setInfoText;
    public Button closeButton;

    [Header("Scriptable objects")]
    [SerializeField] TestsScriptableObject tests_data;
    [SerializeField] TestsSpritesLoadHelper sprites_data;
    [SerializeField] TextsLoadHelper textsLoadHelper;

    [SerializeField, ReadOnly] private VisualTestDefinition _currentTest;
    [SerializeField, ReadOnly] private SpritesDefinition _currentSpriteDefinition;
    private AnswerContainer _answersContainer;

    private bool _canClick;

    /// <summary>
    /// Number of questions in the current test, read once in ConfigureData and compared with
    /// _questionIndex to flag the last answer.
    /// </summary>
    private int _questionCount;
    private int _questionIndex;

    private bool _isConfigured;

    public void ConfigureData(TestsScriptableObject testsData, TestsSpritesLoadHelper spritesData, TextsLoadHelper textsData)
    {
        if (testsData == null)
        {
            throw new System.ArgumentNullException(nameof(testsData));
        }

        if (spritesData == null)
        {
            throw new System.ArgumentNullException(nameof(spritesData));
        }

        tests_data = testsData;
        sprites_data = spritesData;
        textsLoadHelper = textsData;

        // Reads the static test ID, so InterfaceDataHelper.testID must already be set when this
        // runs.
        _questionCount = tests_data.CurrentCapTestsCount(InterfaceDataHelper.testID);
        _isConfigured = true;
    }

    void Awake()
    {
        _questionIndex = InterfaceDataHelper.questionIndex;
        closeButton.onClick.AddListener(Close);
    }

    private void Close()
    {
        OnExit?.Invoke();
    }

    public void RenderTest()
    {
        if (!_isConfigured || tests_data == null || sprites_data == null)
        {
            Debug.LogError("Cannot render test '" + InterfaceDataHelper.testID + "': UITestScreen data was not configured.", this);
            return;
        }

        ResetContainers();
        _currentTest = tests_data.GetTest(InterfaceDataHelper.testID, _questionIndex);

        if (_currentTest == null)
            return;

        // Sprite definitions are numbered from 1 while questions use the 0-based _questionIndex,
        // so question index 0 reads sprite definition 1.
        _currentSpriteDefinition = sprites_data.GetSpriteDefinition(InterfaceDataHelper.testID, _questionIndex + 1);

        // Container 1 shows image answers and is used only when the definition has answer sprites;
        // otherwise container 0 shows text.
        if (_currentSpriteDefinition != null)
            if (_currentSpriteDefinition.answerSprites.Length > 0)
                _answersContainer = answerContainers[1];
            else
                _answersContainer = answerContainers[0];
        else
            _answersContainer = answerContainers[0];

        // Subscribes each time it renders; the handler is removed after each answer.
        _answersContainer.OnAnswerClickDelegate += OnAnswerClick;
        // ShowAnswers runs only when the question container invokes this callback, so the answers
        // stay hidden and unclickable until then.
        questionContainer.SetQuestionText(_currentTest.question, () =>
        {
            ShowAnswers();
        });

        if(_currentSpriteDefinition != null)
            if (_currentSpriteDefinition.questionSprite != null)
                questionContainer.SetQuestionSprite(_currentSpriteDefinition.questionSprite);

        // Shown 1-based: index 2 with 5 questions gives întrebarea 3 din 5.
        questionInfoText.SetText(string.Format("întrebarea {0} din {1}", (_questionIndex + 1), _questionCount));
        setInfoText.SetText(string.Format("Setul {0}", InterfaceDataHelper.setIndex));
    }

    private void ShowAnswers()
    {
        _answersContainer.gameObject.SetActive(true);

        if (_currentSpriteDefinition != null)
        {
            if (_currentSpriteDefinition.answerSprites.Length > 0)
            {
                _answersContainer.ShowGraphicsAnswers(_currentSpriteDefinition.answerSprites);
            }
            else
            {
                // The question sprite's height in world units tunes the text answers: 2 or more
                // makes them small, and 3 or more also aligns them lower centre. A height of 2.5
                // gives small centred answers, and 3.5 gives small bottom-aligned ones.
                bool smallAnswers = false;
                float minVerticalSize = 2f;
                float minVerticalSizeAlign = 3f;
                TextAnchor alignOption = TextAnchor.MiddleCenter;
                if (_currentSpriteDefinition.questionSprite != null)
                {
                    float spriteSize = _currentSpriteDefinition.questionSprite.bounds.size.y;
                    smallAnswers = spriteSize >= minVerticalSize;
                    if (spriteSize >= minVerticalSizeAlign)
                    {
                        alignOption = TextAnchor.LowerCenter;
                    }
                }

                // Tests with at most two questions never use small answers, whatever the sprite
                // size.
                if (tests_data.CurrentCapTestsCount(InterfaceDataHelper.testID) <= 2)
                {
                    smallAnswers = false;
                }

                _answersContainer.ShowTextAnswers(_currentTest.answers, smallAnswers, alignOption);
            }
        }
        else
        {
            _answersContainer.ShowTextAnswers(_currentTest.answers, false, TextAnchor.MiddleCenter);
        }

        _canClick = true;
        _answersContainer.EnableEvents();
        // FixPosition gets true when there is no question sprite, including when there is no
        // sprite definition at all.
        if (_currentSpriteDefinition != null)
            _answersContainer.FixPosition(_currentSpriteDefinition.questionSprite == null);
        else
            _answersContainer.FixPosition(true);
    }

    void OnAnswerClick(bool correct)
    {
        // _canClick blocks repeat clicks until the next ShowAnswers. Removing the handler pairs
        // the subscription made in RenderTest, so rendering again does not stack handlers.
        if (!_canClick)
            return;

        _canClick = false;
        _answersContainer.OnAnswerClickDelegate -= OnAnswerClick;

        if (correct)
        {
            Debug.Log("GOOD ANSWER!");
            ScoreKeeper.Instance.Score++;
        }
        else
        {
            Debug.Log("BAD!");
        }

        _questionIndex++;

        _answersContainer.DisableEvents();
        // The second argument is true after the last question: with 5 questions, answering index 4
        // moves the index to 5 and sends true.
        OnAnswerClicked?.Invoke(correct, _questionIndex >= _questionCount);
    }

    private void ResetContainers()
    {
        if(_answersContainer != null)
            _answersContainer.gameObject.SetActive(false);

        questionContainer.ResetContainer();
    }

    public override void Show()
    {
        base.Show();
        RenderTest();
    }
    public override void Hide()
    {
        base.Hide();
    }
}
