/*
 * Drives the test scene: Start registers the good and bad sound effects, wires the shared screens
 * and calls TestInit. TestInit takes the test type from its own debug fields when
 * GlobalController.IsDebug is set, and otherwise from InterfaceDataHelper. It then resolves that
 * type's configuration and data set, spawns its panel prefab and feeds the same data to the dots
 * and finish screens. Each answer colors a dot, plays feedback and, one real-time second later,
 * shows the finish screen or the continue screen. Exiting hides every UIAbstractScreen, waits
 * until all of them report hidden and then loads the Interface scene.
 */
using EduUtils.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EduUtils.Interface.Navigation;
using UI;
using System.Threading.Tasks;


public class Cls2_MainController : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public GUIStyle skinForManagementStyle;

    [Header("Reference fields")]
    public UnityEngine.UI.Button textReadButton;
    public UITextReadScreen textReadScreen;
    public UIDotsViewScreen dotsViewScreen;
    public UISetFinishedScreen finishScreen;
    public UI.UITestCompletedScreen testCompletedScreen;
    public UIConfirmExitScreen confirmExitScreen;
    public RectTransform spawnContainer;

    [Header("Test panels by TestType enum value")]
    public UITestScreen[] testsContainers;

    /// <summary>
    /// Data is looked up here by type first; testsContainers is only the fallback for data but
    /// takes priority when the panel prefab is chosen.
    /// </summary>
    [Header("Test type configuration")]
    [SerializeField] TestTypeConfiguration[] testTypeConfigurations;

    public GameObject fireworksPrefab;

    private TestType currentType;
    private UITestScreen currentTestContainer;
    private readonly string testPrefix = "Cap";
    private readonly string testSuffix = "Test";

    /// <summary>
    /// These fields take effect only when GlobalController.IsDebug is true.
    /// </summary>
    [Header("Testing settings")]
    [SerializeField] TestType type;
    [SerializeField] int capIndex = 0;
    [SerializeField] int testIndex;
    [SerializeField] string testID;
    [SerializeField] int questionIndex = 0;
    [SerializeField] bool isNewBook;

    // Sound
    SoundManager _soundManager;
    SoundClip _goodFXSoundClip;
    SoundClip _badFXSoundClip;

    [System.Obsolete("Obsolete")]
    void Start()
    {
        // Sound init
        SoundManager.reset();
        _soundManager = SoundManager.getInstance();
        _goodFXSoundClip = _soundManager.addSound(goodFXClip, "SFX");
        _badFXSoundClip = _soundManager.addSound(badFXClip, "SFX");

        // Adding delegates
        testCompletedScreen.OnContinueClick += Next;
        if (textReadScreen != null) {
            textReadScreen.OnClose += OnTextViewClose;
        }
        confirmExitScreen.OnExitConfirm += OnTestExit;

        TestInit();
    }

    private void OnTextViewClose(UIAbstractScreen screen) {
        dotsViewScreen.Show();
    }

    [System.Obsolete("Obsolete")]
    void TestInit() {
        if (GlobalController.Instance.IsDebug) {
            currentType = type;
            InterfaceDataHelper.type = type;
            InterfaceDataHelper.isNewBook = isNewBook;
            InterfaceDataHelper.capIndex = capIndex;
            // The chapter is also the set that the reading text and the set label show.
            InterfaceDataHelper.setIndex = capIndex;
            InterfaceDataHelper.questionIndex = questionIndex;
            // Test ID define
            int testNumber = type.GetTestNumber();
            // For example, capIndex 3 with a type whose enum value is 1 gives the ID Cap3Test2.
            string testID = testPrefix + capIndex.ToString() + testSuffix + testNumber.ToString();
            InterfaceDataHelper.testID = testID;
            Debug.Log(string.Format("LOADED: {0} \n Question: {1}", testID, (questionIndex + 1)));
        } else {
            // Outside debug mode the type comes from InterfaceDataHelper as it was set before the
            // scene loaded; isNewBook and capIndex are read from it further down.
            currentType = InterfaceDataHelper.type;
        }

        // If scene restart
        if (currentTestContainer != null) {
            // A panel left from an earlier run is destroyed, so only one stays under
            // spawnContainer.
            Destroy(currentTestContainer.gameObject);
        }

        TestTypeConfiguration configuration = GetConfiguration(currentType);
        TestDataSet dataSet = configuration.GetData(InterfaceDataHelper.isNewBook);
        // A missing or incomplete data set stops initialization with an exception before any panel
        // is spawned.
        if (dataSet == null || !dataSet.IsValid)
        {
            throw new System.InvalidOperationException(string.Format(
                "No {0} data is configured for {1}.",
                InterfaceDataHelper.isNewBook ? "2026" : "2025",
                currentType));
        }

        // The text screen is optional and is configured only when present; IsValid above already
        // ensures textsData is set.
        if (textReadScreen != null && dataSet.textsData != null) {
            textReadScreen.ConfigureData(dataSet.textsData);
        }

        // Instantiates prefab
        UITestScreen testPrefab = GetPanelPrefab(currentType, configuration);
        currentTestContainer = Instantiate(testPrefab, spawnContainer);
        currentTestContainer.ConfigureData(
            dataSet.testsData,
            dataSet.spritesData,
            dataSet.textsData);
        // As the first sibling, the panel is drawn behind its siblings in spawnContainer.
        currentTestContainer.transform.SetAsFirstSibling();
        currentTestContainer.SetIndex = InterfaceDataHelper.capIndex;
        currentTestContainer.Show();

        // Handlers are attached to each new instance, so a destroyed panel leaves none behind that
        // could fire.
        currentTestContainer.OnAnswerClicked += OnAnswerClick;
        currentTestContainer.OnExit += OnExitClicked;

        dotsViewScreen.ConfigureData(dataSet.testsData);
        finishScreen.ConfigureData(dataSet.testsData);

        dotsViewScreen.Show();
        dotsViewScreen.SpawnDots();

        // InterfaceDataHelper.type equals currentType in both branches above, so only ROMANA tests
        // get the reading button.
        bool hasTextButton = InterfaceDataHelper.type == TestType.ROMANA;
        if (textReadButton != null)
        {
            textReadButton.gameObject.SetActive(hasTextButton);
            // Removing the listener before adding it keeps a single listener even when TestInit
            // runs again; for ROMANA the reading panel opens at once and hides the dots.
            textReadButton.onClick.RemoveListener(OpenTextViewPanel);
            if (hasTextButton)
            {
                textReadButton.onClick.AddListener(OpenTextViewPanel);
                OpenTextViewPanel();
            }
        }

        ScoreKeeper.Instance.ResetScore();
    }

    private void OnExitClicked()
    {
        confirmExitScreen.Show();
    }

    private async void OnTestExit()
    {
        try
        {
            if (currentTestContainer != null)
            {
                Destroy(currentTestContainer.gameObject);
            }

            dotsViewScreen.gameObject.SetActive(false);

            // Inactive screens are included, so every screen, open or not, is hidden and then
            // waited for.
            UIAbstractScreen[] allScreens = FindObjectsOfType<UIAbstractScreen>(true);
            foreach(UIAbstractScreen screen in allScreens)
            {
                screen.Hide();
            }

            if (textReadButton != null)
            {
                textReadButton.gameObject.SetActive(false);
            }

            bool canLoad = false;
            // Re-checks after each await Task.Yield until every screen reports IsHidden; errors
            // are logged here because an async void method has no caller to receive them.
            while (!canLoad)
            {
                canLoad = true;
                foreach(UIAbstractScreen screen in allScreens)
                {
                    if (!screen.IsHidden)
                    {
                        canLoad = false;
                    }
                }
                await Task.Yield();
            }
            
            Navigator.getInstance().LoadLevel("Interface");
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Error during test exit: {e.Message}\n{e.StackTrace}");
        }
    }

    void OpenTextViewPanel() {
        dotsViewScreen.Hide();
        textReadScreen.Show();
    }

    void OnAnswerClick(bool correctAnswer, bool isComplete)
    {
        try
        {
            ScoreKeeper.Instance.IsCorrect = correctAnswer;

            // The second argument is true while more questions remain, that is, when isComplete is
            // false.
            dotsViewScreen.ColorCurrentDot(correctAnswer, isComplete == false);
            OnAnswered(correctAnswer);
            // The result screen is shown from a coroutine, so the sound, fireworks and dot color
            // come first.
            StartCoroutine(CompleteAnswerClickAfterDelay(isComplete));
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Error during answer click handling: {e.Message}\n{e.StackTrace}");
        }
    }

    System.Collections.IEnumerator CompleteAnswerClickAfterDelay(bool isComplete)
    {
        // This is a real-time wait, so the one-second pause holds even when Time.timeScale is
        // zero.
        yield return new WaitForSecondsRealtime(1);

        try
        {
            if (isComplete)
            {
                finishScreen.Show();
                yield break;
            }
            
            testCompletedScreen.Show();
        }
        catch (System.Exception e)
        {
            Debug.LogError($"Error during answer click handling: {e.Message}\n{e.StackTrace}");
        }
    }

    /// <summary>
    /// A continue click on the test completed screen lands here, and the panel renders its next
    /// question.
    /// </summary>
    void Next()
    {
        currentTestContainer.RenderTest();
    }

    TestTypeConfiguration GetConfiguration(TestType requestedType)
    {
        // Returns the first non-null entry whose type matches, so with duplicate entries the later
        // ones are never used.
        if (testTypeConfigurations != null)
        {
            foreach (TestTypeConfiguration configuration in testTypeConfigurations)
            {
                if (configuration != null && configuration.type == requestedType)
                {
                    return configuration;
                }
            }
        }

        // The fallback builds a configuration that holds only the type and the legacy panel, with
        // no data sets.
        if (testsContainers != null
            && (int)requestedType < testsContainers.Length
            && testsContainers[(int)requestedType] != null)
        {
            Debug.LogWarning(string.Format(
                "No configured data for {0}; using legacy panel reference.",
                requestedType), this);
            return new TestTypeConfiguration
            {
                type = requestedType,
                panelPrefab = testsContainers[(int)requestedType]
            };
        }

        throw new System.InvalidOperationException(string.Format(
            "No valid test configuration exists for {0}.",
            requestedType));
    }

    UITestScreen GetPanelPrefab(TestType requestedType, TestTypeConfiguration configuration)
    {
        int typeIndex = (int)requestedType;
        // A testsContainers entry indexed by enum value wins even when the configuration has its
        // own panelPrefab; negative or out-of-range values fall through to the configuration.
        if (testsContainers != null
            && typeIndex >= 0
            && typeIndex < testsContainers.Length
            && testsContainers[typeIndex] != null)
        {
            return testsContainers[typeIndex];
        }

        if (configuration != null && configuration.panelPrefab != null)
        {
            Debug.LogWarning(string.Format(
                "No testsContainers entry exists for {0}; using its configuration panel.",
                requestedType), this);
            return configuration.panelPrefab;
        }

        throw new System.InvalidOperationException(string.Format(
            "No panel prefab exists for {0}.",
            requestedType));
    }

    void OnAnswered(bool correct) {
        if (correct) {
            _goodFXSoundClip.Play();
            // Fireworks spawn at the world origin with this object's rotation and are destroyed
            // after 1.1 seconds.
            Destroy(Instantiate(fireworksPrefab, Vector3.zero, this.transform.rotation), 1.1f);
        } else {
            _badFXSoundClip.Play();
        }
    }

}
