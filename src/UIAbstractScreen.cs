/*
 * Base for screens that show and hide by toggling the _root object, keeping IsHidden in step and
 * raising OnShown or OnClose after the change.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class UIAbstractScreen : MonoBehaviour
{
    public event UnityAction<UIAbstractScreen> OnClose;
    public event UnityAction<UIAbstractScreen> OnShown;

    [SerializeField] protected RectTransform _root;

    public bool IsHidden = true;

    public virtual void Show()
    {
        IsHidden = false;
        _root.gameObject.SetActive(true);
        OnShown?.Invoke(this);

    }
    public virtual void Hide()
    {
        IsHidden = true;
        _root.gameObject.SetActive(false);
        OnClose?.Invoke(this);
    }
}
