/*
 * Exit confirmation dialog: confirm raises OnExitConfirm and then hides, cancel only hides, and
 * Show picks the Romanian or maths panel sprite from the current test type before activating.
 */
using EduUtils.Interface.Navigation;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIConfirmExitScreen : UIAbstractScreen
{
    public event UnityAction OnExitConfirm;

    public Sprite roPanelSprite;
    public Sprite matePanelSprite;

    public Image panelImage;

    public Button confirmExitButton;
    public Button cancelExitButton;

    void Start()
    {
        confirmExitButton.onClick.AddListener(DoExit);
        cancelExitButton.onClick.AddListener(DoCancel);
    }

    private void DoCancel()
    {
        Hide();
    }

    private void DoExit()
    {
        // Listeners run before Hide, so they receive OnExitConfirm ahead of OnClose while the
        // dialog is still open.
        OnExitConfirm?.Invoke();
        Hide();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        panelImage.sprite = TestTypeUtility.UsesRomanianTheme(InterfaceDataHelper.type) ? roPanelSprite : matePanelSprite;
        base.Show();
    }
}
