// Stand-in for Android.Graphics and Android.Graphics.Drawables of Xamarin.Android (Mono.Android):
// colours, fonts, paints and drawables as plain values. Nothing is drawn: no renderer runs here.
using Android.Content.Res;
using Android.Views;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }

        public static Color White => new Color(255, 255, 255, 255);

        public static Color LightGray => new Color(211, 211, 211, 255);

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string path)
        {
            Path = path;
        }

        /// <summary>The font file in the app's assets.</summary>
        public string Path { get; }

        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(path);
    }

    public enum TypefaceStyle
    {
        Normal = 0,
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp,
            Repeat,
            Mirror,
        }
    }

    public class LinearGradient : Shader
    {
        /// <summary>
        /// The coordinates, colours and tile mode are ignored and nothing is kept, unlike Android,
        /// where the shader paints a gradient between the two points.
        /// </summary>
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
        }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill,
            Stroke,
            FillAndStroke,
        }

        public Color Color { get; set; }

        public bool Dither { get; set; }

        /// <summary>
        /// The shader is returned but not stored, unlike Android, where the paint keeps it and
        /// later drawing with the paint uses it.
        /// </summary>
        public Shader SetShader(Shader shader) => shader;

        public void SetStyle(Style style)
        {
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawPaint(Paint paint)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The result is a blank bitmap of the requested size; the source's pixels and the filter
        /// flag are ignored, unlike Android, which scales the source image.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }
    }

    public class LayerDrawable : Drawable
    {
        /// <summary>
        /// The layers are not kept, and SetLayerInset ignores its arguments.
        /// </summary>
        public LayerDrawable(Drawable[] layers)
        {
        }

        public void SetLayerInset(int index, int l, int t, int r, int b)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public GravityFlags Gravity { get; set; }
    }
}
