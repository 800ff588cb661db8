/*
 * Carries a test type and raises OnClick with it whenever InvokeClick is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickableSubgroupButton : MonoBehaviour
{
    public TestType testType;

    public event UnityAction<TestType> OnClick;

    public void InvokeClick()
    {
        OnClick?.Invoke(testType);
    }
}
