// Replacement for the NGUI widgets (UIWidget, UISprite, UILabel, UITexture) under the names the scripts use.
using UnityEngine;

/// <summary>Base widget: a rectangle of width × height centred on its transform, with alpha and fill.</summary>
public class TintedWidget : MonoBehaviour
{
    [SerializeField] protected float mAlpha = 1f;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected float mFillAmount = 1f;

    public float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    public int width { get => mWidth; set => mWidth = Mathf.Max(value, 2); }
    public int height { get => mHeight; set => mHeight = Mathf.Max(value, 2); }

    /// <summary>Fill amount 0..1 (a filled sprite's visible part; a progress bar's foreground).</summary>
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    /// <summary>Snaps the position to whole units; a widget with a texture takes the texture's size.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class SpriteWidget : TintedWidget
{
    [SerializeField] protected string mSpriteName;

    public string spriteName { get => mSpriteName; set => mSpriteName = value; }
    public string SpriteName { get => spriteName; set => spriteName = value; }
}

public class TextLabel : TintedWidget
{
    [SerializeField] protected string mText = "";

    public string text { get => mText; set => mText = value ?? ""; }
    public string Text { get => text; set => text = value; }
}

/// <summary>Texture widget (UITexture): a texture drawn with a material.</summary>
public class BlackOverlayHolder : TintedWidget
{
    public delegate void OnRenderCallback(Material material);

    [SerializeField] protected Texture mTexture;
    [SerializeField] protected Material mMaterial;

    public Texture mainTexture { get => mTexture; set => mTexture = value; }
    public Material material { get => mMaterial; set => mMaterial = value; }

    /// <summary>Called with the material each frame the widget is drawn (active and enabled).</summary>
    public OnRenderCallback onRender;

    protected void LateUpdate()
    {
        if (onRender != null && mMaterial != null) onRender(mMaterial);
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
    }
}
