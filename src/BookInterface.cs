/*
 * Shows at most one book panel at a time and records which one in the PlayerPrefs key
 * BookInterfaceOpen, so the choice survives scene reloads. Show and Hide write that key and then
 * call the static SynchronizeVisibility, which sets every instance's root and a shared closed-book
 * visual from it. Chapter buttons store the chosen test in InterfaceDataHelper and load the test
 * scene; without ownsGame only the button named Set_1 works, and the others open the purchase box.
 * Opening the contents panel suspends mouse input on the listed UI elements until the panel
 * reports that it has closed.
 */
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Interface.Technical;
using EduUtils.Interface.UI;
using EduUtils.Visual;
using UnityEngine;


public class BookInterface : MonoBehaviour
{
    [SerializeField] GameObject root;
    [SerializeField] GameObject bookVisual;
    [SerializeField] GameObject bookCloseButton;
    [SerializeField] GameObject contentButton;
    [SerializeField] GameObject[] uiElements;
    [SerializeField] CuprinsCanvas contentVisual;
    [SerializeField] int bookIndex;
    public ClickableCapButton[] capButtons;

    MainInterface mainInterface;

    void Awake()
    {
        SynchronizeVisibility();
    }

    void Start() {
        foreach (var button in capButtons) {
            // Locked buttons still get the click handler below, which repeats this ownership check
            // and shows the buy box instead of loading a test.
            if (!MainInterface.ownsGame && button.name != "Set_1") {
                button.gameObject.AddComponent<EDUGrayscale>();
                button.eventsLocked = true;
            }

            button.OnClick += OnCapButtonClick;
        }

        bookCloseButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += CloseBookInterface;
        if (contentButton != null) {
            contentButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += OpenContent;
        }

        mainInterface = FindObjectOfType<MainInterface>();

        contentVisual.ElementClosed += OnContentClosed;

        SynchronizeVisibility();
    }

    void OpenContent(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            MouseEventProccessor.Instance.captureEvents = false;
            // Both the global processor and each listed element's own MouseEventSystem are
            // switched off, and OnContentClosed turns both back on.
            DisableUIElementsEvents(true);
            contentVisual.Activate();
        }
    }

    void OnContentClosed(InterfaceCanvasElement closedElement) {
        MouseEventProccessor.Instance.captureEvents = true;
        DisableUIElementsEvents(false);
    }

    void DisableUIElementsEvents(bool disable) {
        foreach (var e in uiElements) {
            // Elements without a MouseEventSystem are skipped.
            MouseEventSystem mes = e.GetComponent<MouseEventSystem>();
            if (mes != null) {
                mes.enabled = !disable;
            }
        }
    }

    void CloseBookInterface (GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            Hide();
        }
    }

    /// <summary>
    /// With the default true, 0 is saved, so no book stays selected unless one uses bookIndex 0.
    /// </summary>
    public void Hide(bool resetPlayerPrefs = true) {
        if (resetPlayerPrefs)
        {
            PlayerPrefs.SetInt("BookInterfaceOpen", 0);
        }

        SynchronizeVisibility();
        // The kept index still names this book, so the sync shows it again: hide it after.
        if (!resetPlayerPrefs && root != null)
        {
            root.SetActive(false);
        }
    }

    public void Show() {
        PlayerPrefs.SetInt("BookInterfaceOpen", bookIndex);
        SynchronizeVisibility();
    }

    static void SynchronizeVisibility()
    {
        // Inactive instances are included, so the sync also reaches books on disabled objects.
        BookInterface[] bookInterfaces = FindObjectsOfType<BookInterface>(true);
        int activeBookIndex = PlayerPrefs.GetInt("BookInterfaceOpen", 0);
        BookInterface activeBook = null;

        foreach (BookInterface bookInterface in bookInterfaces)
        {
            // Only the first match counts; when bookIndex values repeat, every later duplicate is
            // hidden.
            if (activeBook == null && bookInterface.bookIndex == activeBookIndex)
            {
                activeBook = bookInterface;
            }
        }

        foreach (BookInterface bookInterface in bookInterfaces)
        {
            if (bookInterface.root != null)
            {
                bookInterface.root.SetActive(bookInterface == activeBook);
            }
        }

        GameObject sharedBookVisual = null;
        // The first non-null bookVisual is treated as shared and is shown only when no book
        // matched. For example, saved index 2 with books 1 and 2 shows book 2's root, hides book
        // 1's root and hides the shared visual.
        foreach (BookInterface bookInterface in bookInterfaces)
        {
            if (bookInterface.bookVisual != null)
            {
                sharedBookVisual = bookInterface.bookVisual;
                break;
            }
        }

        if (sharedBookVisual != null)
        {
            sharedBookVisual.SetActive(activeBook == null);
        }

        Debug.Log(string.Format(
            "BookInterface synchronized. Saved index: {0}, active index: {1}",
            activeBookIndex,
            activeBook != null ? activeBook.bookIndex : 0));
    }

    void OnCapButtonClick(string targetButtonName, TestType testType, string testID, int setID, bool isNewBook)
    {
        if (!MainInterface.ownsGame && targetButtonName != "Set_1") {
            mainInterface.showBuyBox(null, MouseEventType.CLICK);
            return;
        }

        // These statics are read by Cls2_MainController.TestInit after the test scene loads.
        InterfaceDataHelper.type = testType;
        InterfaceDataHelper.testID = testID;
        InterfaceDataHelper.setIndex = setID;
        InterfaceDataHelper.isNewBook = isNewBook;

        Debug.Log(string.Format(
            "LOADING: {0} {1}",
            InterfaceDataHelper.testID,
            InterfaceDataHelper.type));
        EduUtils.Interface.Navigation.Navigator.getInstance().LoadLevel("clasa2_tests");
    }
}
