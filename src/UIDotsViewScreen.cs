/*
 * Progress strip with one dot per question. Once ConfigureData has supplied the data, SpawnDots
 * rebuilds the dots for the current test ID. ColorCurrentDot then marks each answered question and
 * moves the enlarged highlight along. _dotIndex is the cursor that the two methods share.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;


public class UIDotsViewScreen : UIAbstractScreen
{

    TestsScriptableObject testsData;

    public Image dotPrefab;
    public Transform dotContainer;
    List<Image> _dotsList = new List<Image>();

    public Color correctColor;
    public Color wrongColor;

    int _dotIndex;

    public void ConfigureData(TestsScriptableObject configuredTestsData)
    {
        if (configuredTestsData == null)
        {
            throw new System.ArgumentNullException(nameof(configuredTestsData));
        }

        testsData = configuredTestsData;
    }

    public override void Hide()
    {
        base.Hide();
    }
    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// This method is async void, so the caller cannot await it. Dot i starts its scale-in after i
    /// × 0.1 s, and the wait lasts count × 0.1 s (8 dots give 800 ms, 0.1 s after the last dot
    /// began) before the first dot is highlighted.
    /// </summary>
    public async void SpawnDots()
    {
        if (testsData == null)
        {
            Debug.LogError("Dots screen has no test data configured.", this);
            return;
        }

        int numberDotsToSpawn = testsData.CurrentCapTestsCount(InterfaceDataHelper.testID);

        try
        {
            foreach (Image dot in _dotsList)
                if (dot != null)
                    Destroy(dot.gameObject);

            _dotsList = new List<Image>();

            for (int i = 0; i < numberDotsToSpawn; i++)
            {
                Image newDot = Instantiate(dotPrefab, dotContainer);
                newDot.transform.DOScale(1f, 0.5f).From(0f).SetEase(Ease.OutExpo).SetDelay(i * 0.1f);
                _dotsList.Add(newDot);
            }

            await System.Threading.Tasks.Task.Delay((int)(numberDotsToSpawn * 0.1f * 1000));

            _dotIndex = 0;
            ScaleCurrentDot();
        }
        catch (System.Exception)
        {
            throw;
        }
    }


    /// <summary>
    /// Does nothing once the cursor is past the last dot. Otherwise the dot is tinted, scaled back
    /// to normal size and the cursor advanced, with moveNext deciding whether the next dot is
    /// enlarged.
    /// </summary>
    public void ColorCurrentDot(bool correct, bool moveNext)
    {
        Color testedColor = correct ? correctColor : wrongColor;

        if (_dotIndex < 0 || _dotIndex >= _dotsList.Count)
            return;

        Image currentDot = _dotsList[_dotIndex];
        currentDot.color = testedColor;
        currentDot.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        _dotIndex++;

        if (moveNext)
            ScaleCurrentDot();

    }

    void ScaleCurrentDot()
    {
        if (_dotIndex >= 0 && _dotIndex < _dotsList.Count && _dotsList[_dotIndex] != null)
            _dotsList[_dotIndex].transform.DOScale(1.25f, 0.25f);
    }
}
