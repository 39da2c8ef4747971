/*
 * Turns this object's on-screen rectangle into a button driven by touch or mouse input. Each
 * frame, Update refreshes TouchZone, collects down, press and up positions from Unity touches or
 * the IxlaVelInput singleton, and hands them to CheckButtonEvents. CheckButtonEvents keeps hover,
 * press, drag and double-click state from one frame to the next. Each change posts the matching
 * ButtonEvent list through NotificationCentre and restyles the object with one of the
 * ButtonEffects sets. The disabled and selected flags decide which events fire and which look is
 * shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using IxlaVel.Gaming.Engine;

public class Button : MonoBehaviour
{
    private bool isDisabled;        // button is disabled or not 
    private bool isSelected;
    /// <summary>
    /// Updated on release only when IsClickOnDragSlide is false; when true it stops that release
    /// from counting as a click.
    /// </summary>
    private bool isDrag;

    public Camera RectCamera;
    [Space(10.0f)]
    public bool IsClickOnDragSlide = true;
    public bool IsCheckDoubleClick = false;
    /// <summary>
    /// Seconds between touch-zone refreshes; zero or less refreshes every frame.
    /// </summary>
    public float RectDrawDealy = 0.2f;

    [Space(10.0f)]
    public List<string> Layer = new List<string>{"Base"};
    public Rect TouchBufferPercent = new Rect(0,0,0,0);
    [HideInInspector]
    public Rect TouchZone; 
    private int fingerCount;
    [HideInInspector]
    public int FingerID = -1;
    private Vector2 touchDown;
    private Vector2 pressStart;
    private Vector2 touchUp;
    private Vector2 touchPress;
    private Vector2 touchPosition;
    /// <summary>
    /// Stands in for phases that did not happen this frame; its far-off coordinates keep
    /// TouchZone.Contains false.
    /// </summary>
    private Vector2 invalidTouchPosition;

    private bool isTouchDown;
    private bool isTouchUp;
    private bool isTouchPress;
    private float lastRectDraw;
    private TextMesh chkTextMesh;
    private SpriteRenderer chkSpriteRender;
    private SpriteRenderer chkSpriteRenderChild;
    private MeshFilter meshFilter;
    private bool isMouseIn;
    /// <summary>
    /// Set by a down inside the zone and cleared on release; only a release that follows it can
    /// count as a click or a cancel.
    /// </summary>
    private bool isClickStarts;
    private DateTime clickTime;
    /// <summary>
    /// Starts at DateTime's default minimum, so the first click can never count as a double click.
    /// </summary>
    private DateTime lastClickTime;

    [Space(10.0f)]
    public List<ButtonEvent> DownEvent;
    public List<ButtonEvent> PressEvent;
    public List<ButtonEvent> UpEvent;
    public List<ButtonEvent> ClickCancelEvent;
    public List<ButtonEvent> ClickEvent;
    public List<ButtonEvent> DisableClick;
    public List<ButtonEvent> DoubleClick;
    public List<ButtonEvent> GotFocusEvent;
    public List<ButtonEvent> LostFocusEvent;

    [Space(10.0f)]
    public ButtonEffects RegularEffect;
    public ButtonEffects ClickEffect;
    public ButtonEffects HoverEffect;
    /// <summary>
    /// Built with disable set, which gives a grey, half-transparent colour but leaves IsEffect
    /// false, so the button's own renderer is not restyled unless IsEffect is turned on; child
    /// effects still apply.
    /// </summary>
    public ButtonEffects DisableEffect = new ButtonEffects(true);
    public ButtonEffects SelectedEffect;
    public ButtonEffects SelectedClickEffect;
    public ButtonEffects SelectedHoverEffect;

    // selection state of the button
    public bool IsSelected
    {
        get { return isSelected; }
        private set { isSelected = value; }
    }

    private void Awake()
    {
        // Falls back to the camera on the object tagged GUICamera when none is assigned.
        if(!RectCamera) RectCamera = GameObject.FindWithTag("GUICamera").GetComponent<Camera>();
        // int.MinValue coordinates put this point far off any screen.
        invalidTouchPosition = new Vector3(int.MinValue, int.MinValue);
    }

    private void Start()
    {
        DrawRect();
        // Baseline for the refresh throttle in Update.
        lastRectDraw = Time.realtimeSinceStartup;
    }

    // Use this for update time functionality for Button
    private void Update()
    {
        // Off-layer buttons get a zone whose far edges lie below its near edges, so no point falls
        // inside it, and no input is processed.
        if (!Layer.Contains(GameEngine.CurrentLayer))
        {
            TouchZone = new Rect(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
            return;
        }

        // With a delay of 0.2 the zone is recomputed at most about five times a second. Real time
        // is used, so the refresh goes on while the game is paused.
        if(RectDrawDealy <= 0) DrawRect();
        else if(Time.realtimeSinceStartup - lastRectDraw > RectDrawDealy)
        {
            lastRectDraw = Time.realtimeSinceStartup;
            DrawRect();
        }

        // If Mobile Touches the Button
        fingerCount = Input.touches.Length;
        if (fingerCount > 0)
        {
            // Every touch is examined in turn and overwrites the shared phase fields, so each
            // touch is handled alone before the next one.
            foreach (Touch _touch in Input.touches)
            {
                isTouchDown = _touch.phase == TouchPhase.Began;
                isTouchUp = _touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled;
                isTouchPress = _touch.phase == TouchPhase.Stationary || _touch.phase == TouchPhase.Moved;
                touchPosition = _touch.position;
                // Unity gives touch y from the bottom edge; this measures it from the top instead.
                touchPosition.y = Screen.height - touchPosition.y;

                touchDown = (isTouchDown) ? touchPosition : invalidTouchPosition;
                touchUp = (isTouchUp) ? touchPosition : invalidTouchPosition;
                touchPress = (isTouchPress) ? touchPosition : invalidTouchPosition;
                if(FingerID == -1 || FingerID.Equals(_touch.fingerId))
                {
                    CheckButtonEvents(_touch.fingerId);
                }
            }
        }
        // If Mouse is Coming Over the Button
        else
        {
            // Mouse input is used only when there are no touches.
            touchPosition = SingletonAuto<IxlaVelInput>.Me.MousePosition;
            isTouchDown = SingletonAuto<IxlaVelInput>.Me.IsTouchDown;
            isTouchUp = SingletonAuto<IxlaVelInput>.Me.IsTouchUp;
            isTouchPress = SingletonAuto<IxlaVelInput>.Me.IsTouchPressed; 
            touchDown = SingletonAuto<IxlaVelInput>.Me.TouchDown;
            touchUp = SingletonAuto<IxlaVelInput>.Me.TouchUp;
            touchPress = SingletonAuto<IxlaVelInput>.Me.TouchPressed;
            CheckButtonEvents();   
        }
    }

    private void CheckButtonEvents(int touchId = -1)
    {
        // Remembers where the press began so the release can be measured against it.
        if (isTouchDown) pressStart = touchDown;
        if (isTouchUp && !IsClickOnDragSlide)
        {
            // The threshold is 2.5% of screen width on both axes; on a 1920-pixel-wide screen, a
            // release 48 or more pixels from pressStart in x or y is a drag.
            if (Mathf.Abs(pressStart.x - touchUp.x) >= Screen.width * 0.025f
                || Mathf.Abs(pressStart.y - touchUp.y) >= Screen.width * 0.025f)
            {
                isDrag = true;
            }
            else
            {
                isDrag = false;
            }
        }

        // The touch being handled becomes the tracked one; it is reset below on release or when
        // input is outside the zone.
        FingerID = touchId;
        // Entering the zone fires GotFocus once; isMouseIn stops it from repeating on later
        // frames.
        if (TouchZone.Contains(touchPosition) && !isMouseIn)
        {
            isMouseIn = true;
            if (!isDisabled)
            {
                ExecuteEvents(GotFocusEvent);
                if (!isSelected)
                {
                    ChangeButtonUI(HoverEffect);
                }
                else
                {
                    ChangeButtonUI(SelectedHoverEffect);
                }
            }
        }
        // DownEvent and the click look fire only on the first down of a press, while isClickStarts
        // is still false.
        if (TouchZone.Contains(touchDown))
        {
            if (!isDisabled && !isClickStarts)
            {
                ExecuteEvents(DownEvent);
                if (isSelected)
                {
                    ChangeButtonUI(SelectedClickEffect);
                }
                else
                {
                    ChangeButtonUI(ClickEffect);
                }
            }
            if (!isClickStarts) isClickStarts = true;
        }
        if (TouchZone.Contains(touchPress))
        {
            if (!isDisabled) ExecuteEvents(PressEvent);
        }
        // A release inside the zone also fires LostFocusEvent, but isMouseIn stays set.
        if (TouchZone.Contains(touchUp))
        {
            if (!isDisabled)
            {
                ExecuteEvents(UpEvent);
                ExecuteEvents(LostFocusEvent);
            }
            // A release counts as a click only if the press also started inside the zone.
            if (isClickStarts)
            {
                clickTime = DateTime.UtcNow;
                // This is the same as IsClickOnDragSlide or not isDrag: drags only cancel the
                // click when sliding clicks are off.
                if ((!IsClickOnDragSlide && !isDrag) || IsClickOnDragSlide)
                {
                    if (!isDisabled)
                    {
                        // With IsCheckDoubleClick on, releases at 0 s and 0.4 s give ClickEvent
                        // and then DoubleClick; a third release at 1.0 s gives ClickEvent again.
                        if ((clickTime - lastClickTime).TotalSeconds <= 0.5 && IsCheckDoubleClick)
                        {
                            ExecuteEvents(DoubleClick);
                        }
                        else
                        {
                            ExecuteEvents(ClickEvent);
                        }
                    }
                    else
                    {
                        ExecuteEvents(DisableClick);
                    }
                }
                // Updated even when a drag suppressed the click, so a dragged release still starts
                // a double-click window.
                lastClickTime = clickTime;
                if (!isDisabled)
                {
                    CheckIsSelcted();
                }
                else
                {
                    // Disabled buttons go back to the disabled look after a press, and hover
                    // starts again from scratch.
                    ChangeButtonUI(DisableEffect);
                    isMouseIn = false;
                }
            }
            isClickStarts = false;
            FingerID = -1;
        }

        // Leaving the zone restores the plain or selected look and fires LostFocusEvent once.
        if (!TouchZone.Contains(touchPosition))
        {
            if (isMouseIn && !isDisabled)
            {
                if (!isSelected)
                {
                    ChangeButtonUI(RegularEffect);
                }
                else
                {
                    ChangeButtonUI(SelectedEffect);
                }
                isMouseIn = false;
                ExecuteEvents(LostFocusEvent);
                CheckIsSelcted();
            }
            // A release outside the zone after a press inside it cancels the click.
            if (isClickStarts && isTouchUp)
            {
                isClickStarts = false;
                if (!isDisabled)
                {
                    ExecuteEvents(ClickCancelEvent);
                }
            }
            FingerID = -1;
        }
    }

    //this function is called when the button becomes visible on the screen
    void OnBecameVisible()
    {
        // Recomputes the zone at once so the button is usable on its first visible frame, without
        // waiting for the throttle.
        DrawRect();
        lastRectDraw = Time.realtimeSinceStartup;
    }

    //this function is called when user interface gone on the screen
    void OnBecameInvisible()
    {
        CancelInvoke("DrawRect");
        // An invisible button gets the same empty zone as an off-layer one.
        TouchZone = new Rect(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Re-enabling restores the plain or selected look through CheckIsSelcted.
    /// </summary>
    public void SetDisable(bool value)
    {
        isDisabled = value;
        if (isDisabled)
        {
            ChangeButtonUI(DisableEffect);
        }
        else
        {
            CheckIsSelcted();
        }
    }

    /// <summary>
    /// Ignored while disabled, so the selection cannot change until the button is enabled again.
    /// </summary>
    public void SetSelcted(bool value)
    {
        if (isDisabled) return;
        isSelected = value;
        CheckIsSelcted();
    }

    /// <summary>
    /// Does nothing while disabled, so the disabled look stays in place.
    /// </summary>
    public void CheckIsSelcted()
    {
        if (isDisabled) return;
        if (!isSelected)
        {
            ChangeButtonUI(RegularEffect);
        }
        else
        {
            ChangeButtonUI(SelectedEffect);
        }
    }

    private void DrawRect()
    {
        TouchZone = GameEngine.GetBoundingRect(GetComponent<Renderer>(), RectCamera, TouchBufferPercent);
    }

    private void ExecuteEvents(List<ButtonEvent> events)
    {
        // Each event's shared EventData is given this object and this button before it is posted,
        // so receivers can find the source.
        foreach (ButtonEvent _event in events)
        {
            _event.EventData.Container = gameObject;
            _event.EventData.Sender = this;
            // Pausing is applied before the notification is posted, in list order.
            switch(_event.CanPause)
            {
                case PauseEffect.Pause:
                    GameEngine.PauseGame();
                    break;
                case PauseEffect.Unpause:
                    GameEngine.UnPauseGame();
                break;
            }
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this,_event.Function, _event.EventData));
            if (_event.IsSound) _SFXController.AudioPlaySFX(_event.SFXClipNo);
        }
    }
    private void ChangeButtonUI(ButtonEffects effect)
    {
        // IsEffect only controls this object's own look; the child effects below are applied
        // whatever it is set to.
        if (effect.IsEffect)
        {
            chkSpriteRender = gameObject.GetComponent<SpriteRenderer>();

            if (chkSpriteRender)
            {
                chkSpriteRender.color = effect.Color;
                if (effect.UnitySprite != null)
                    chkSpriteRender.sprite = effect.UnitySprite;
            }
            else
            {
                chkTextMesh = gameObject.GetComponent<TextMesh>();
                // Objects with no sprite or text mesh have their colour set on Renderer.material,
                // which in Unity gives this renderer its own copy of the material.
                if (chkTextMesh == null)
                    gameObject.GetComponent<Renderer>().material.SetColor("_Color", effect.Color);
                else
                    chkTextMesh.color = effect.Color;

                // Text meshes never have their mesh swapped.
                if (chkTextMesh == null && effect.Mesh != null)
                {
                    meshFilter = gameObject.GetComponent<MeshFilter>();
                    if (meshFilter != null)
                        meshFilter.mesh = effect.Mesh;
                }
            }

            // The texture is applied in both the sprite and the non-sprite branch.
            if (effect.Texture != null)
                gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", effect.Texture);
        }

        foreach (ButtonEffectBase eff in effect.ChildObjects)
        {
            if (eff.IsEffect)
            {
                // Children with no GameObject assigned are skipped.
                chkSpriteRenderChild = eff.Child != null ? eff.Child.GetComponent<SpriteRenderer>() : null;
                if (chkSpriteRenderChild)
                {
                    chkSpriteRenderChild.color = eff.Color;
                    if (eff.UnitySprite)
                        chkSpriteRenderChild.sprite = eff.UnitySprite;
                }
                else if (eff.Child != null)
                {
                    chkTextMesh = eff.Child.GetComponent<TextMesh>();
                    if (chkTextMesh != null)
                    {
                        chkTextMesh.color = eff.Color;
                    }
                    else
                    {
                        eff.Child.GetComponent<Renderer>().material.SetColor("_Color", eff.Color);
                    }

                    if (eff.Texture != null)
                    {
                        eff.Child.GetComponent<Renderer>().material.SetTexture("_MainTex", eff.Texture);
                    }

                    if (chkTextMesh == null && eff.Mesh != null)
                    {
                        meshFilter = eff.Child.GetComponent<MeshFilter>();
                        if (meshFilter != null)
                            meshFilter.mesh = eff.Mesh;
                    }
                }
            }
        }
    }
}

#region EffectSummery
/// <summary>
/// One look for a single object: whether to apply it, the object it targets when used as a child,
/// and the replacement mesh, texture, sprite and colour.
/// </summary>
[System.Serializable]
public class ButtonEffectBase
{
    public bool IsEffect;
    public GameObject Child;
    public Mesh Mesh;
    public Texture Texture;
    public Sprite UnitySprite;
    public Color Color;
    private bool isDisable;

    public ButtonEffectBase() : this(false) { }

    /// <summary>
    /// Either way IsEffect starts false; disable only chooses a half-grey, half-transparent colour
    /// instead of opaque white.
    /// </summary>
    public ButtonEffectBase(bool disable)
    {
        IsEffect = false;
        this.isDisable = disable;
        if (!isDisable)
            Color = new Color(1, 1, 1, 1);
        else
        {
            Color = new Color(0.5f,0.5f,0.5f,0.5f);
        }
    }

    /// <summary>
    /// A look built from a colour is active straight away.
    /// </summary>
    public ButtonEffectBase(Color mainColor)
    {
        isDisable = false;
        IsEffect = true;
        Color = mainColor;
    }
}

/// <summary>
/// A look for the button itself and for its child objects.
/// </summary>
[System.Serializable]
public class ButtonEffects : ButtonEffectBase
{
    /// <summary>
    /// Looks for child objects, applied together with the button's own look.
    /// </summary>
    public List<ButtonEffectBase> ChildObjects = new List<ButtonEffectBase>();

    public ButtonEffects() : base() { }

    public ButtonEffects(bool disable) : base(disable) { }
}
#endregion
