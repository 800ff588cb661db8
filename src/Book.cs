/*
 * Animates a clickable object with DOTween in response to a MouseEventSystem it adds to itself.
 * Hovering tweens the scale and a z tilt toward the pose saved in Awake, or back to it, and a
 * click plays a squash-and-bounce. Each new sequence kills the one before it. The isClicking flag
 * holds off hover tweens until the click finishes, and then either the linked BookInterface opens
 * or, in development mode, a message box appears.
 */
using DG.Tweening;
using UnityEngine;
using EduUtils.Interface.UI;

public class Book : MonoBehaviour
{

    [SerializeField] float hoverScale = 1.08f;
    [SerializeField] float hoverTilt = -3F;
    [SerializeField] float hoverDuration = 0.2F;
    [SerializeField] float clickScale = 0.94F;
    [SerializeField] bool isDevelopment;
    [SerializeField] MessageBox messageBox;
    [SerializeField] BookInterface bookVisualObject;

    /// <summary>
    /// Not serialized, so Awake always finds it null and uses this object's own transform.
    /// </summary>
    Transform bookVisual;
    EduUtils.Events.MouseEventSystem mouseEventSystem;
    Sequence animationSequence;
    Vector3 initialScale;
    Quaternion initialRotation;
    bool isHovered;
    bool isClicking;

    void Awake()
    {
        if (bookVisual == null)
        {
            bookVisual = transform;
        }

        initialScale = bookVisual.localScale;
        initialRotation = bookVisual.localRotation;

        mouseEventSystem = gameObject.AddComponent<EduUtils.Events.MouseEventSystem>();
    }

    void OnEnable()
    {
        mouseEventSystem.MouseEvent += HandleBookMouseEvent;
    }

    void Start() {
        EduUtils.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    void OnDisable()
    {
        mouseEventSystem.MouseEvent -= HandleBookMouseEvent;
        KillAnimation();
        // A killed click sequence never reaches OnComplete, so the pose and flags are reset here;
        // otherwise isClicking would stay true and block hover tweens after the object is enabled
        // again.
        bookVisual.localScale = initialScale;
        bookVisual.localRotation = initialRotation;
        isHovered = false;
        isClicking = false;
    }

    void HandleBookMouseEvent(GameObject target, EduUtils.Events.MouseEventType type)
    {
        if (type == EduUtils.Events.MouseEventType.CLICK)
        {
            if (!isClicking)
            {
                PlayClickAnimation();
            }
        }
        else if (type == EduUtils.Events.MouseEventType.ENTER)
        {
            // Hover state is recorded even during a click, so the hover tween replayed after a
            // development-mode click matches where the pointer is now.
            isHovered = true;
            if (!isClicking)
            {
                PlayHoverAnimation();
            }
        }
        else if (type == EduUtils.Events.MouseEventType.EXIT)
        {
            isHovered = false;
            if (!isClicking)
            {
                PlayHoverAnimation();
            }
        }
    }

    void PlayHoverAnimation()
    {
        KillAnimation();

        // With the default values and a unit initial scale, entering targets a scale of 1.08 and a
        // -3 degree z tilt over 0.2 s; leaving returns to the saved pose.
        Vector3 targetScale = initialScale * (isHovered ? hoverScale : 1F);
        Quaternion targetRotation = isHovered
            ? initialRotation * Quaternion.Euler(0F, 0F, hoverTilt)
            : initialRotation;

        // SetUpdate(true) runs the tween on unscaled time, so it still plays when Time.timeScale
        // is zero.
        animationSequence = DOTween.Sequence()
            .SetUpdate(true)
            .Append(bookVisual.DOScale(targetScale, hoverDuration).SetEase(Ease.OutBack))
            .Join(bookVisual.DOLocalRotateQuaternion(targetRotation, hoverDuration).SetEase(Ease.InOutSine));
    }

    void PlayClickAnimation()
    {
        isClicking = true;
        KillAnimation();

        // Shrinks to 0.94 of the saved scale in 0.08 s, then springs to 1.08 in 0.16 s; rotation
        // is left as it was.
        animationSequence = DOTween.Sequence()
            .SetUpdate(true)
            .Append(bookVisual.DOScale(initialScale * clickScale, 0.08F).SetEase(Ease.InOutSine))
            .Append(bookVisual.DOScale(initialScale * hoverScale, 0.16F).SetEase(Ease.OutBack))
            .OnComplete(() =>
            {
                animationSequence = null;
                isClicking = false;
                if (isDevelopment) {
                    PlayHoverAnimation();
                    ShowDevelopmentMessage();
                    return;
                }
                bookVisualObject.Show();
            });
    }

    void ShowDevelopmentMessage()
    {
        // The local handler unsubscribes itself and restores event capture on the first button
        // press, so each message adds and removes exactly one subscription.
        messageBox.MessageBoxButtonPressed += OnButtonPressed;
        EduUtils.Events.MouseEventProccessor.Instance.captureEvents = false;
        messageBox.Activate(
            MessageBox.MessageBoxType.OK,
            "Aplicația este în curs de finalizare.",
            15
        );

        void OnButtonPressed(MessageBox.MessageBoxButton buttonType)
        {
            messageBox.MessageBoxButtonPressed -= OnButtonPressed;
            EduUtils.Events.MouseEventProccessor.Instance.captureEvents = true;
        }
    }

    void KillAnimation()
    {
        if (animationSequence == null)
        {
            return;
        }

        animationSequence.Kill(false);
        animationSequence = null;
    }
}
