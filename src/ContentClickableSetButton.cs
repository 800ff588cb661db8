/*
 * Starts a test set from the interface. A click stores the set's type, ID, index and new-book flag
 * in the static InterfaceDataHelper and then loads the clasa2_tests scene, which reads them.
 * Without game ownership only the button under a parent named Set1 works; the others are greyed
 * out and open the buy box instead.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Interface.Navigation;

public class ContentClickableSetButton : MonoBehaviour
{
    public TestType testType;
    public string testID;

    public int setIndex;
    public bool isNewBook;

    public Button targetButton;

    string targetName;

    MainInterface mainInterface;
    Image targetImage;
    public Material grayScaleMaterial;

    void Start()
    {
        // The parent's name, not this object's own name, decides whether the set is free.
        targetName = transform.parent.name;
        mainInterface = Object.FindObjectOfType<MainInterface>();
        targetButton.onClick.AddListener(OnClick);

        targetImage = targetButton.GetComponent<Image>();

        if (!MainInterface.ownsGame && targetName != "Set1")
            targetImage.material = grayScaleMaterial;
    }
    private void OnClick()
    {
        if (!MainInterface.ownsGame && targetName != "Set1")
        {
            mainInterface.showBuyBox(null, MouseEventType.CLICK);
            return;
        }

        if (Navigator.getInstance().isLoading)
            return;
        InterfaceDataHelper.type = testType;
        InterfaceDataHelper.testID = testID;
        InterfaceDataHelper.setIndex = setIndex;
        InterfaceDataHelper.isNewBook = isNewBook;

        Debug.Log(string.Format("LOADING: {0} {1}", InterfaceDataHelper.testID, InterfaceDataHelper.type));
        Navigator.getInstance().LoadLevel("clasa2_tests");
    }


}
