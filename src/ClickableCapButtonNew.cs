/*
 * Variant of the cap button that always reports clicks as new-book. Awake sets
 * overrideMouseEvents. Start, after base.Start has filled subgroupButtons, subscribes to every
 * subgroup button so that their clicks raise OnClick with the same Cap/Test ID scheme.
 */
using UnityEngine;
using EduUtils.Events;


public class ClickableCapButtonNew : ClickableCapButton
{
    private void Awake()
    {
        overrideMouseEvents = true;
    }
    private void Start()
    {
        base.Start();

        foreach (ClickableSubgroupButton clickable in subgroupButtons)
        {
            clickable.OnClick += OnSubgroupButtonClick;
        }

        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    private void OnSubgroupButtonClick(TestType testType)
    {
        string capName = "Cap" + name.Split('_')[1];
        string test = "Test" + testType.GetTestNumber();
        string fullID = capName + test;

        RaiseClick(name, testType, fullID, int.Parse(name.Split('_')[1]), true);
    }
}
