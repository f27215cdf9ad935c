// Stand-in for NGUI (the Unity UI kit the menus are built with): panels, widgets, labels, sprites,
// buttons, the text field, and the tweens the scripts start. Nothing is drawn; the values are kept
// so the host can tell what the screen shows, and tweens move them on the engine's clock.
using UnityEngine;

// Base of panels and widgets: an alpha and the four anchors' offsets.
public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    // 0 hides the rect and what it holds, 1 shows it.
    public abstract float alpha { get; set; }
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

// A widget's alpha is its color's alpha.
public class UIWidget : UIRect
{
    public Color color = new Color(1f, 1f, 1f, 1f);

    public override float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = Mathf.Clamp01(value);
            color = c;
        }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

// A button takes taps only while the component is enabled and isEnabled is true.
public class UIButton : MonoBehaviour
{
    private bool mIsEnabled = true;

    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

// Plays tweens set up in the editor; here it only records what it was asked to do.
public class UIPlayTween : MonoBehaviour
{
    public bool lastForward;
    public int playCount;

    public void Play(bool forward)
    {
        lastForward = forward;
        playCount++;
    }
}

// Shared timing of the tweens: moves a value from where it was to the target over the duration,
// on unscaled time, and switches itself off when done.
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    public float elapsed;

    // Sets the value at this point between from (0) and to (1).
    protected abstract void Sample(float factor);

    // The tween of this kind on go, added when missing.
    protected static T Get<T>(GameObject go) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
        {
            tween = go.AddComponent<T>();
        }
        return tween;
    }

    // Starts over once from and to are set; a duration of 0 or less lands at once.
    protected void Restart(float duration)
    {
        this.duration = duration;
        elapsed = 0f;
        if (duration <= 0f)
        {
            Sample(1f);
            enabled = false;
        }
        else
        {
            enabled = true;
        }
    }

    private void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= duration)
        {
            Sample(1f);
            enabled = false;
        }
        else
        {
            Sample(elapsed / duration);
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Get<TweenScale>(go);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Restart(duration);
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Get<TweenPosition>(go);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Quaternion from;
    public Quaternion to;

    protected override void Sample(float factor)
    {
        transform.localRotation = factor >= 1f ? to : Quaternion.Lerp(from, to, factor);
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tween = Get<TweenRotation>(go);
        tween.from = go.transform.localRotation;
        tween.to = rot;
        tween.Restart(duration);
        return tween;
    }
}

// Fades the panel or widget on the same object.
public class TweenAlpha : UITweener
{
    public float from;
    public float to;

    protected override void Sample(float factor)
    {
        SetAlpha(this, from + (to - from) * factor);
    }

    internal static float GetAlpha(Component tween)
    {
        UIRect rect = tween.GetComponent<UIRect>();
        return rect != null ? rect.alpha : 1f;
    }

    internal static void SetAlpha(Component tween, float alpha)
    {
        UIRect rect = tween.GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = alpha;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Get<TweenAlpha>(go);
        tween.from = GetAlpha(tween);
        tween.to = alpha;
        tween.Restart(duration);
        return tween;
    }
}

// The scripts fade count-down labels and panels alike with it.
public class TweenPanelAlpha : UITweener
{
    public float from;
    public float to;

    protected override void Sample(float factor)
    {
        TweenAlpha.SetAlpha(this, from + (to - from) * factor);
    }

    public static TweenPanelAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenPanelAlpha tween = Get<TweenPanelAlpha>(go);
        tween.from = TweenAlpha.GetAlpha(tween);
        tween.to = alpha;
        tween.Restart(duration);
        return tween;
    }
}
