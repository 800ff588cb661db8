/*
 * Shows the reading text for the current set. Show maps InterfaceDataHelper.setIndex onto allTexts
 * (set 1 to entry 0) and assigns that sprite before activating, and the close button hides the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextReadScreen : UIAbstractScreen
{
    public TextsLoadHelper textsLoadHelper;
    public Button closeButton;

    public Image viewImage;

    void Start()
    {
        closeButton.onClick.AddListener(Hide);
    }

    public void ConfigureData(TextsLoadHelper configuredTextsLoadHelper)
    {
        if (configuredTextsLoadHelper == null)
        {
            throw new System.ArgumentNullException(nameof(configuredTextsLoadHelper));
        }

        textsLoadHelper = configuredTextsLoadHelper;
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        if (textsLoadHelper == null || textsLoadHelper.allTexts == null)
        {
            Debug.LogError("Text read screen has no text data configured.", this);
            return;
        }

        // Any set number outside 1 to allTexts.Count, including 0, logs an error and leaves the
        // screen hidden.
        int textIndex = InterfaceDataHelper.setIndex - 1;
        if (textIndex < 0 || textIndex >= textsLoadHelper.allTexts.Count)
        {
            Debug.LogError("No reading text is configured for set " + InterfaceDataHelper.setIndex + ".", this);
            return;
        }

        this.viewImage.sprite = textsLoadHelper.allTexts[textIndex].textSprite;

        base.Show();
    }
}
