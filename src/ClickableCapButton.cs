/*
 * Turns a cap object into a two-stage picker. Hovering over the cap's collider reveals its first
 * child (the discipline container) and enables the SpriteMask. A release over one of three
 * test-type sprites then raises OnClick with an ID built from the object's name. Hover and exit
 * arrive through a MouseEventSystem callback, while the container is open Update polls the pointer
 * itself and hides the container once the pointer leaves both the sprites and the cap collider.
 * Start must run first, since it fills the container, mask, collider, subgroup list and sprite
 * references that the other methods read.
 */
using System;
using EduUtils.Events;
using UnityEngine;

public class ClickableCapButton : MonoBehaviour
{
    private GameObject disciplineContainer;

    private SpriteMask mask;
    private MouseEventSystem mouseEventSystem;
    private Collider2D capCollider;

    /// <summary>
    /// Start overwrites these through ResolveTestTypeSprites for any container child whose name
    /// matches, so the inspector values remain only where no child matches.
    /// </summary>
    [Header("Test type click regions")]
    [SerializeField] private SpriteRenderer roSprite;
    [SerializeField] private SpriteRenderer scrisSprite;
    [SerializeField] private SpriteRenderer mateSprite;

    public ClickableSubgroupButton[] subgroupButtons;

    /// <summary>
    /// When set, hover and exit no longer open or close the container, and a click first raises a
    /// placeholder OnClick before the normal selection.
    /// </summary>
    public bool eventsLocked;
    [SerializeField] private bool isShown;
    /// <summary>
    /// Sent as the last OnClick argument (isNewBook); the derived new-book button sets it in Awake.
    /// </summary>
    public bool overrideMouseEvents;

    public event Action<string, TestType, string, int, bool> OnClick;

    /// <summary>
    /// Frame in which TrySelectTestType last ran; Update skips its own pointer-up check in that
    /// frame, so one release is not reported twice.
    /// </summary>
    private int lastHandledClickFrame = -1;

    public void Start()
    {
        disciplineContainer = transform.GetChild(0).gameObject;
        mask = GetComponent<SpriteMask>();
        capCollider = GetComponent<Collider2D>();

        subgroupButtons = GetComponentsInChildren<ClickableSubgroupButton>(true);
        ResolveTestTypeSprites();

        mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
        mouseEventSystem.MouseEvent += OnCapButtonClick;
        mask.enabled = false;
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    private void ShowDisciplineContainer()
    {
        isShown = true;
        disciplineContainer.SetActive(true);

        mask.enabled = true;
        // Turns off processing on the MouseEventSystem while the container is open; Update then
        // polls the pointer itself.
        SetMouseEventsEnabled(false);
    }

    private void HideDisciplineContainer()
    {
        mask.enabled = false;
        disciplineContainer.SetActive(false);
        isShown = false;
        SetMouseEventsEnabled(true);
    }

    private void Update()
    {
        if (!isShown || !TryGetPointerPosition(out Vector3 worldPosition))
        {
            return;
        }

        // The three sprite rectangles together with the cap collider count as inside, so moving
        // from the cap onto the revealed sprites keeps the container open.
        if (!IsInsideTestTypeRegion(worldPosition) && !IsInsideCapRegion(worldPosition))
        {
            HideDisciplineContainer();
        }

        // isShown is checked again because the hide just above may have closed the container in
        // this same frame.
        if (isShown && lastHandledClickFrame != Time.frameCount && TryGetPointerUpPosition(out Vector3 pointerUpPosition))
        {
            TrySelectTestType(pointerUpPosition);
        }
    }

    private void SetMouseEventsEnabled(bool enabled)
    {
        if (mouseEventSystem != null)
        {
            mouseEventSystem.canProces = enabled;
        }
    }

    protected void RaiseClick(string capName, TestType testType, string fullID, int capNumber, bool isNewBook)
    {
        OnClick?.Invoke(capName, testType, fullID, capNumber, isNewBook);
    }

    private void OnCapButtonClick(GameObject target, MouseEventType type)
    {
        // A locked click raises a placeholder (empty names, MATE, cap 0, false) and then still
        // falls through to the selection below.
        if (type == MouseEventType.CLICK && eventsLocked)
        {
            OnClick?.Invoke("", TestType.MATE, "", 0, false);
        }

        if (type == MouseEventType.CLICK)
        {
            if (TryGetPointerPosition(out Vector3 clickPosition))
            {
                TrySelectTestType(clickPosition);
            }
        }
        else if (type == MouseEventType.OVER || type == MouseEventType.ENTER)
        {
            if (!eventsLocked && !isShown)
            {
                ShowDisciplineContainer();
            }
        }
        else if (type == MouseEventType.EXIT && !eventsLocked)
        {
            HideDisciplineContainer();
        }
    }

    /// <summary>
    /// Stamps the frame first, so even a miss or a missing subgroup counts as handled for this
    /// frame. For an object named Cap_3 whose test type's GetTestNumber returns 2, capName is Cap3
    /// and fullID Cap3Test2, while the raw name Cap_3 and the parsed 3 go out as name and number. A
    /// name without an integer after its first underscore throws here.
    /// </summary>
    private void TrySelectTestType(Vector3 worldPosition)
    {
        lastHandledClickFrame = Time.frameCount;

        if (!TryGetClickedTestType(worldPosition, out TestType testType))
        {
            return;
        }

        if (FindSubgroup(testType) == null)
        {
            Debug.LogError("No subgroup button is configured for " + testType + " on " + name + ".", this);
            return;
        }

        string capName = "Cap" + name.Split('_')[1];
        string test = "Test" + testType.GetTestNumber();
        string fullID = capName + test;

        Debug.Log("ClickableCapButton: " + name + " clicked. TestType: " + testType + ", FullID: " + fullID);
        RaiseClick(name, testType, fullID, int.Parse(name.Split('_')[1]), overrideMouseEvents);
    }

    /// <summary>
    /// Checks ro, then scris, then mate, so where rectangles overlap the earlier one wins; on a
    /// miss the out value is ROMANA and must be ignored.
    /// </summary>
    private bool TryGetClickedTestType(Vector3 worldPosition, out TestType type)
    {
        if (IsInsideSprite(roSprite, worldPosition))
        {
            type = TestType.ROMANA;
            return true;
        }

        if (IsInsideSprite(scrisSprite, worldPosition))
        {
            type = TestType.SCRIS;
            return true;
        }

        if (IsInsideSprite(mateSprite, worldPosition))
        {
            type = TestType.MATE;
            return true;
        }

        type = TestType.ROMANA;
        return false;
    }

    private bool IsInsideTestTypeRegion(Vector3 worldPosition)
    {
        return IsInsideSprite(roSprite, worldPosition) ||
               IsInsideSprite(scrisSprite, worldPosition) ||
               IsInsideSprite(mateSprite, worldPosition);
    }

    private bool IsInsideCapRegion(Vector3 worldPosition)
    {
        return capCollider != null && capCollider.OverlapPoint(worldPosition);
    }

    /// <summary>
    /// Tests the renderer's world-space bounds in x and y only, with edges inclusive and z ignored;
    /// a missing or inactive sprite is never hit.
    /// </summary>
    private static bool IsInsideSprite(SpriteRenderer spriteRenderer, Vector3 worldPosition)
    {
        if (spriteRenderer == null || !spriteRenderer.gameObject.activeInHierarchy)
        {
            return false;
        }

        Bounds bounds = spriteRenderer.bounds;
        return worldPosition.x >= bounds.min.x && worldPosition.x <= bounds.max.x &&
               worldPosition.y >= bounds.min.y && worldPosition.y <= bounds.max.y;
    }

    private ClickableSubgroupButton FindSubgroup(TestType type)
    {
        foreach (ClickableSubgroupButton subgroupButton in subgroupButtons)
        {
            if (subgroupButton != null && subgroupButton.testType == type)
            {
                return subgroupButton;
            }
        }

        return null;
    }

    /// <summary>
    /// Names are compared in lower case, so Romana, RO or MATE all bind; inactive children are
    /// searched too, and when several children match, the last one found wins.
    /// </summary>
    private void ResolveTestTypeSprites()
    {
        SpriteRenderer[] renderers = disciplineContainer.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer renderer in renderers)
        {
            string rendererName = renderer.name.ToLowerInvariant();
            switch (rendererName)
            {
                case "ro":
                case "romana":
                    roSprite = renderer;
                    break;
                case "scris":
                    scrisSprite = renderer;
                    break;
                case "mat":
                case "mate":
                    mateSprite = renderer;
                    break;
            }
        }
    }

    private static bool TryGetPointerPosition(out Vector3 worldPosition)
    {
        if (EduUtils.Common.EDUCam.Instance == null || EduUtils.Common.EDUCam.Instance.attachedCamera == null)
        {
            worldPosition = Vector3.zero;
            return false;
        }

        Vector3 pointerPosition = Input.mousePosition;
        worldPosition = EduUtils.Common.EDUCam.Instance.attachedCamera.ScreenToWorldPoint(pointerPosition);
        return true;
    }

    private static bool TryGetPointerUpPosition(out Vector3 worldPosition)
    {
        if (Input.GetMouseButtonUp(0))
        {
            return TryGetPointerPosition(out worldPosition);
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (EduUtils.Common.EDUCam.Instance != null && EduUtils.Common.EDUCam.Instance.attachedCamera != null)
                {
                    worldPosition = EduUtils.Common.EDUCam.Instance.attachedCamera.ScreenToWorldPoint(touch.position);
                    return true;
                }
            }
        }

        worldPosition = Vector3.zero;
        return false;
    }
}
