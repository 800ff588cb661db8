/*
 * End-of-test result screen. Show fills in the score message and swaps the panel and button
 * sprites for the current test type. OK returns to the Interface scene and reload restarts the
 * active scene. Show needs ConfigureData first and a complete visuals entry for the type; without
 * either it logs an error and leaves the screen hidden.
 */
using EduUtils.Interface.Navigation;
using EduUtils.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;

/// <summary>
/// One inspector entry of sprites per test type; IsConfigured is true only when all three sprites
/// are set.
/// </summary>
[Serializable]
public sealed class TestTypeFinishedVisuals
{
    public TestType type;

    public Sprite panelSprite;
    public Sprite reloadButtonSprite;
    public Sprite homeButtonSprite;

    public bool IsConfigured =>
        panelSprite != null &&
        reloadButtonSprite != null &&
        homeButtonSprite != null;
}

public class UISetFinishedScreen : UIAbstractScreen
{

    public event UnityAction<bool> OnScreenClose;

    TestsScriptableObject testsData;

    [Header("Visuals by test type")]
    [SerializeField] private TestTypeFinishedVisuals[] typeVisuals;

    public Image panelImage;

    public Image homeButtonImage;
    public Image reloadButtonImage;

    public Button ok_button;
    public Button reload_button;

    public TMP_Text msgText;

    public void ConfigureData(TestsScriptableObject configuredTestsData)
    {
        if (configuredTestsData == null)
        {
            throw new System.ArgumentNullException(nameof(configuredTestsData));
        }

        testsData = configuredTestsData;
    }

    void Start()
    {
        // Hide here resolves to the override, so OK both hides the screen and loads the Interface
        // scene.
        ok_button.onClick.AddListener(Hide);
        reload_button.onClick.AddListener(ReloadTest);
    }

    private void ReloadTest()
    {
        if (Navigator.getInstance().isLoading)
            return;

        Navigator.getInstance().LoadLevel(SceneManager.GetActiveScene().name);
        // base.Hide skips the override, which would otherwise start a second load into Interface.
        base.Hide();
    }

    public override void Hide()
    {
        // While a load is in progress the call is ignored and the screen stays visible.
        if (Navigator.getInstance().isLoading)
            return;

        Navigator.getInstance().LoadLevel("Interface");
        base.Hide();
    }

    public override void Show()
    {
        if (testsData == null)
        {
            Debug.LogError("Finish screen has no test data configured.", this);
            return;
        }

        TestTypeFinishedVisuals visuals = GetVisuals(InterfaceDataHelper.type);
        if (visuals == null || !visuals.IsConfigured)
        {
            Debug.LogError("Finish screen visuals are not configured for " + InterfaceDataHelper.type + ".", this);
            return;
        }

        // The score comes from the ScoreKeeper singleton and the total from the question count for
        // the current test ID.
        int questionCount = testsData.CurrentCapTestsCount(InterfaceDataHelper.testID);

        string msg = string.Format("Testul s-a încheiat. Ai răspuns corect la <b>{0}</b> din <b>{1}</b> întrebări.", ScoreKeeper.Instance.Score, questionCount);
        msgText.text = msg;

        homeButtonImage.sprite = visuals.homeButtonSprite;
        reloadButtonImage.sprite = visuals.reloadButtonSprite;
        panelImage.sprite = visuals.panelSprite;

        base.Show();
    }

    /// <summary>
    /// The first non-null entry whose type matches wins; returns null when the array is missing or
    /// no entry matches.
    /// </summary>
    private TestTypeFinishedVisuals GetVisuals(TestType type)
    {
        if (typeVisuals == null)
        {
            return null;
        }

        foreach (TestTypeFinishedVisuals visuals in typeVisuals)
        {
            if (visuals != null && visuals.type == type)
            {
                return visuals;
            }
        }

        return null;
    }
}
