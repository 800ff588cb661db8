/*
 * Drives the program end to end through Program.Execute with the commands a user would type, then
 * checks what is shown through Program.Find, the active scene, the static InterfaceDataHelper
 * fields and the text written to the console. xUnit builds a fresh instance for each test, so the
 * constructor sends console output into that test's own log, resets ownership and the saved
 * open-book flag, and starts at the menu. Dispose puts the real console back. Tests share static
 * state such as Console.Out, PlayerPrefs and MainInterface.ownsGame, which is why parallel running
 * is turned off for the assembly. Correct answers are looked up in the shipped JSON files rather
 * than hard-coded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Visual;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job driven from the start with the commands a user types, starting at the menu with no
/// book open and the game not bought.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// Holds only this test's console output, because each test gets its own instance, so counts
    /// and Contains checks on it never see lines from other tests.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    public JobTests()
    {
        // Output is captured before the start, so anything printed while the menu is built lands
        // in this log too.
        Console.SetOut(log);
        // These values outlive a test, so they are reset before each start. Without this, a test
        // that buys the game or leaves a book open would change how the next one begins.
        MainInterface.ownsGame = false;
        PlayerPrefs.SetInt("BookInterfaceOpen", 0);
        Program.Start(Scenes.Menu);
    }

    /// <summary>
    /// Restores the real console so later output does not go into a finished test's log.
    /// </summary>
    public void Dispose() => Console.SetOut(console);

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    static GameObject Shown(string name) => Program.Find(name);

    /// <summary>
    /// Gives null when the object is not shown, but throws if a shown object has no TMP_Text.
    /// </summary>
    static string TextOf(string name) => Shown(name)?.GetComponent<TMP_Text>().text;

    /// <summary>
    /// Unlike TextOf, this throws when the object is not shown, so it is called only once the
    /// object is known to be there.
    /// </summary>
    static string SpriteOf(string name) => Shown(name).GetComponent<Image>().sprite.name;

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Only active images named Dot count. The stub lists objects in creation order, so Dots()[0]
    /// is the first dot created and Dots()[1] the second.
    /// </summary>
    static Image[] Dots() => UnityEngine.Object.FindObjectsOfType<Image>(false).Where(image => image.name == "Dot").ToArray();

    /// <summary>
    /// Advances game time in 0.1-second steps, at most 50 of them (five seconds). The final assert
    /// makes a condition that never holds fail the test instead of falling through.
    /// </summary>
    static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 50 && !condition(); i++)
            Run("wait 0.1");
        Assert.True(condition());
    }

    /// <summary>
    /// Loaded once for the class and reused by every test to find the right answer to a shown
    /// question.
    /// </summary>
    static readonly TestsScriptableObject tests2025 = Scenes.LoadTests("tests_2025.json");
    static readonly TestsScriptableObject tests2026 = Scenes.LoadTests("tests_2026.json");

    /// <summary>
    /// The half-second wait lets the clicked book open before Set_1 is hovered to show the
    /// discipline buttons.
    /// </summary>
    static void StartQuiz(string book, string discipline) => Run("click " + book, "wait 0.5", "hover Set_1", "click " + discipline);

    /// <summary>Waits for the text answers and clicks the right one or a wrong one.</summary>
    static void Answer(bool right)
    {
        WaitFor(() => Shown("TextAnswers") != null);
        string question = TextOf("QuestionText");
        // The right answer is the first entry in the answers of the matching question, taken from
        // the data for the open book's year. First throws if the shown question text is not in
        // that data.
        string correct = (InterfaceDataHelper.isNewBook ? tests2026 : tests2025).tests
            .SelectMany(test => test.testsDefinitions).First(q => q.question == question).answers[0];
        // Clicks the first button whose match with the right answer equals `right`. For example,
        // with right false and the right answer on Answer1, Answer2 is clicked.
        Run("click " + new[] { "Answer1", "Answer2", "Answer3" }.First(button => (TextOf(button) == correct) == right));
    }

    [Fact]
    public void BookHoverAnimatesAndClickOpensItsChapterMenu()
    {
        // The short wait lets the hover scale grow past 1.01 before it is checked.
        Run("hover Book2025", "wait 0.1");
        Assert.True(Shown("Book2025").transform.localScale.x > 1.01f);
        Run("click Book2025", "wait 0.5");
        Assert.Equal("BookInterface1", Shown("BookRoot").transform.parent.name);
        Assert.Null(Shown("Shelf"));
    }

    [Fact]
    public void DevelopmentBookShowsItsMessageAndBlocksTheMouseUntilOk()
    {
        Run("click BookInLucru", "wait 0.5");
        Assert.Equal("Aplicația este în curs de finalizare.", TextOf("MessageText"));
        // While the message is up, clicking a book opens nothing, so the shelf stays. After OK,
        // the same click opens the book.
        Run("click Book2025", "wait 0.5");
        Assert.NotNull(Shown("Shelf"));
        Run("click OK", "click Book2025", "wait 0.5");
        Assert.Null(Shown("MessageText"));
        Assert.Null(Shown("Shelf"));
    }

    [Fact]
    public void OpenBookOpensAgainWithTheMenuUntilClosed()
    {
        Run("click Book2026", "wait 0.5");
        // Starting the menu again acts as a new launch: the saved flag reopens the 2026 book, and
        // closing the book sets the flag back to 0.
        Program.Start(Scenes.Menu);
        Assert.Equal("BookInterface2", Shown("BookRoot").transform.parent.name);
        Run("click close");
        Assert.Null(Shown("BookRoot"));
        Assert.NotNull(Shown("Shelf"));
        Assert.Equal(0, PlayerPrefs.GetInt("BookInterfaceOpen"));
    }

    [Fact]
    public void Cap2025ShowsDisciplinesWhileHoveredAndStartsTheQuizWith2025Data()
    {
        Run("click Book2025", "wait 0.5", "hover Set_1");
        Assert.NotNull(Shown("Discipline"));
        Run("hover close");
        Assert.Null(Shown("Discipline"));
        StartQuiz("Book2025", "mate");
        Assert.Equal(("Cap1Test3", TestType.MATE, 1, false, Scenes.Quiz),
            (InterfaceDataHelper.testID, InterfaceDataHelper.type, InterfaceDataHelper.setIndex, InterfaceDataHelper.isNewBook, Scene));
        WaitFor(() => TextOf("QuestionText") == "Câte mere sunt în coș? Alege imaginea potrivită.");
    }

    [Fact]
    public void Cap2026ButtonsStartTheQuizWith2026Data()
    {
        StartQuiz("Book2026", "scris");
        Assert.Equal(("Cap1Test2", TestType.SCRIS, true, Scenes.Quiz), (InterfaceDataHelper.testID, InterfaceDataHelper.type, InterfaceDataHelper.isNewBook, Scene));
        WaitFor(() => TextOf("QuestionText") == "Care cuvânt are scrierea corectă?");
    }

    [Fact]
    public void UnownedSet2IsGreyAndOpensTheBuyBoxInsteadOfAQuiz()
    {
        // Without the purchase, set 2 carries a grayscale effect and hovering it shows no
        // disciplines.
        Run("click Book2025", "wait 0.5", "hover Set_2");
        Assert.NotNull(Shown("Set_2").GetComponent<EDUGrayscale>());
        Assert.Null(Shown("Discipline"));
        Run("click Set_2", "click cuprins");
        Assert.Equal("grayscale", Shown("Set2_ro").GetComponent<Image>().material.name);
        Run("click Set2_ro", "wait 0.2");
        // Exactly two buy-box lines are expected, matching the two clicks on set-2 entries, and no
        // quiz scene is loaded.
        Assert.Equal(2, Regex.Matches(log.ToString(), "Buy box").Count);
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void BoughtGameOpensSet2()
    {
        // Ownership is set before a fresh start so set 2 opens a quiz. The constructor clears it
        // again for the next test.
        MainInterface.ownsGame = true;
        Program.Start(Scenes.Menu);
        Run("click Book2025", "wait 0.5", "hover Set_2", "click ro");
        Assert.Equal(("Cap2Test1", Scenes.Quiz), (InterfaceDataHelper.testID, Scene));
    }

    [Fact]
    public void ContentsPanelBlocksTheBookUntilClosedAndStartsItsSet()
    {
        Run("click Book2026", "wait 0.5", "click cuprins");
        Assert.NotNull(Shown("CuprinsPanel"));
        // While the contents panel is open, mouse capture and the close button's MouseEventSystem
        // are both off. Closing the panel turns both back on.
        Assert.False(MouseEventProccessor.Instance.captureEvents);
        Assert.False(Shown("close").GetComponent<MouseEventSystem>().enabled);
        Run("click closeCuprins");
        Assert.True(MouseEventProccessor.Instance.captureEvents);
        Assert.True(Shown("close").GetComponent<MouseEventSystem>().enabled);
        Run("click cuprins", "click Set1_mate");
        Assert.Equal(("Cap1Test3", TestType.MATE, 1, true, Scenes.Quiz),
            (InterfaceDataHelper.testID, InterfaceDataHelper.type, InterfaceDataHelper.setIndex, InterfaceDataHelper.isNewBook, Scene));
    }

    [Fact]
    public void AnswerSoundsColoursItsDotAndShowsTheAnswerScreenBeforeTheNextQuestion()
    {
        StartQuiz("Book2025", "mate");
        WaitFor(() => Shown("PictureAnswers") != null);
        Assert.Equal(3, Dots().Length);
        // Picks the picture answer whose sprite is named trei_mere, the one this test treats as
        // right.
        Run("click " + new[] { "PictureAnswer1", "PictureAnswer2", "PictureAnswer3" }.First(b => SpriteOf(b) == "trei_mere"));
        Assert.Contains("Sound: good_answer", log.ToString());
        Assert.NotNull(Shown("Fireworks"));
        // After a right answer the first dot turns pure green, (0, 1, 0) with alpha 1.
        Assert.Equal(new Color(0f, 1f, 0f), Dots()[0].color);
        // The answer text is not shown at once; it appears only after the 1.1-second wait below.
        Assert.Null(Shown("AnswerText"));
        Run("wait 1.1");
        Assert.Equal("Corect! Bravo!", TextOf("AnswerText"));
        Run("click continue");
        WaitFor(() => Shown("TextAnswers") != null);
        Assert.Equal("numaratoare", SpriteOf("QuestionImage"));
        // The scale is compared to three decimal places.
        Assert.Equal(0.8f, Shown("TextAnswers").transform.localScale.x, 3);
        Assert.Equal(TextAnchor.LowerCenter, Shown("TextAnswers").GetComponent<VerticalLayoutGroup>().childAlignment);
    }

    [Fact]
    public void FinishCountsRightAnswersAndReloadOrHomeLeaveIt()
    {
        // This quiz has two questions, so one right answer and one wrong answer end at 1 of 2.
        StartQuiz("Book2025", "scris");
        Answer(true);
        Run("wait 1.1", "click continue");
        Answer(false);
        Assert.Contains("Sound: bad_answer", log.ToString());
        Assert.Equal(new Color(1f, 0f, 0f), Dots()[1].color);
        Run("wait 1.1");
        Assert.Equal("Testul s-a încheiat. Ai răspuns corect la <b>1</b> din <b>2</b> întrebări.", TextOf("FinishText"));
        Assert.Equal("final_scris", SpriteOf("FinishPanel"));
        // Reload restarts the same quiz in place, so the finish text goes away and both questions
        // can be answered again, giving 2 of 2.
        Run("click reload", "wait 0.1");
        Assert.Null(Shown("FinishText"));
        Answer(true);
        Run("wait 1.1", "click continue");
        Answer(true);
        Run("wait 1.1");
        Assert.Contains("<b>2</b> din <b>2</b>", TextOf("FinishText"));
        Run("click home");
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void ReadingTextOpensFirstAndTheTextButtonOpensItAgain()
    {
        StartQuiz("Book2025", "ro");
        Assert.Equal("pagina_set1", SpriteOf("TextPage"));
        // The dot row stays hidden while the reading page is open.
        Assert.Null(Shown("DotsRoot"));
        Run("click closeText");
        Assert.NotNull(Shown("DotsRoot"));
        Run("click textButton");
        Assert.NotNull(Shown("TextPage"));
        Run("click closeText");
        // No reading text is set up for set 3, so the button only logs a message and opens no
        // page.
        InterfaceDataHelper.setIndex = 3;
        Run("click textButton");
        Assert.Null(Shown("TextPage"));
        Assert.Contains("No reading text is configured for set 3.", log.ToString());
    }

    [Fact]
    public void ExitAsksFirstAndConfirmLoadsTheMenu()
    {
        StartQuiz("Book2025", "mate");
        Run("click exit");
        Assert.Equal("iesire_mate", SpriteOf("ConfirmPanel"));
        Run("click cancel");
        Assert.Null(Shown("ConfirmPanel"));
        Assert.NotNull(Shown("QuestionText"));
        Run("click exit", "click confirm");
        Assert.Equal(Scenes.Menu, Scene);
        Assert.DoesNotContain("Error", log.ToString());

        // A quiz scene without a reading button exits without an error too.
        EngineHost.RegisterScene(Scenes.Quiz, () =>
        {
            Scenes.BuildQuiz();
            UnityEngine.Object.FindObjectsOfType<Cls2_MainController>(true)[0].textReadButton = null;
        });
        // The book stays open after the exit to the menu, as the open-book test shows, so Set_1
        // can be hovered without clicking a book first.
        Run("hover Set_1", "click mate");
        Assert.Equal(Scenes.Quiz, Scene);
        Run("click exit", "click confirm");
        Assert.Equal(Scenes.Menu, Scene);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void QuizSceneStartsOnItsOwnFromTheTestingSettings()
    {
        Program.Start(Scenes.Quiz);
        // Started straight into the quiz, the program runs in debug mode and takes test Cap1Test1
        // and set 1 from its testing settings.
        Assert.True(GlobalController.Instance.IsDebug);
        Assert.Equal(("Cap1Test1", 1), (InterfaceDataHelper.testID, InterfaceDataHelper.setIndex));
        Assert.Equal("pagina_set1", SpriteOf("TextPage"));
        WaitFor(() => TextOf("QuestionText") == "Cum se numește cățelul din text?");
    }

    [Fact]
    public void MissingDataSetStopsTheQuizWithAnErrorNamingYearAndType()
    {
        EngineHost.RegisterScene(Scenes.Quiz, () =>
        {
            Scenes.BuildQuiz();
            var controller = UnityEngine.Object.FindObjectsOfType<Cls2_MainController>(true)[0];
            // The private array is read by reflection and indexed by the TestType value. It is the
            // controller's own array, so clearing the 2026 data for SCRIS is seen when the quiz
            // starts.
            var configurations = (TestTypeConfiguration[])typeof(Cls2_MainController)
                .GetField("testTypeConfigurations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            configurations[(int)TestType.SCRIS].newData = null;
        });
        StartQuiz("Book2026", "scris");
        Run("wait 0.1");
        Assert.Contains("No 2026 data is configured for SCRIS.", log.ToString());
        // The logged error names the year and the type, and the test panel is never shown.
        Assert.Null(Shown("TestPanel"));
    }

    [Fact]
    public void QuizContentLoadsFromTheShippedJson()
    {
        TestsScriptableObject data = Scenes.LoadTests("tests_2026.json");
        // Cap1Test3 holds three questions in the 2026 file.
        Assert.Equal(3, data.CurrentCapTestsCount("Cap1Test3"));
        Assert.Equal(new[] { "Bunicul", "Ionuț", "Vecina" }, data.GetTest("Cap1Test1", 0).answers);
        // An index past the end or an unknown test ID gives null rather than throwing. An unknown
        // ID also counts as zero questions and logs its ID.
        Assert.Null(data.GetTest("Cap1Test1", 3));
        Assert.Null(data.GetTest("Cap9Test1", 0));
        Assert.Equal(0, data.CurrentCapTestsCount("Cap9Test1"));
        Assert.Contains("Test data is missing for ID 'Cap9Test1'.", log.ToString());
    }
}
