// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, bitmaps that keep the
// real image bytes (sizes read from the PNG/JPEG header), and drawables made from the app's drawable XML.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using StandIn;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a << 24) | (r << 16) | (g << 8) | b; }
        public int ToArgb() => argb;
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public static implicit operator int(Color color) => color.argb;
        public static Color ParseColor(string text) => new(Res.ParseColor(text));
        public static Color Rgb(int r, int g, int b) => new(r, g, b);
        public static Color Argb(int a, int r, int g, int b) => new(r, g, b, a);
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public static Color Transparent => new(0);
        public static Color White => new(unchecked((int)0xffffffff));
        public static Color Black => new(unchecked((int)0xff000000));
        public static Color Gray => new(unchecked((int)0xff888888));
        public static Color LightGray => new(unchecked((int)0xffcccccc));
        public static Color DarkGray => new(unchecked((int)0xff444444));
        public static Color Red => new(unchecked((int)0xffff0000));
        public static Color Green => new(unchecked((int)0xff00ff00));
        public static Color Blue => new(unchecked((int)0xff0000ff));
        public override string ToString() => "#" + argb.ToString("x8");
    }

    public class Bitmap : Java.Lang.Object, Android.OS.IParcelable
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        public class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new();
        }

        internal readonly byte[] Bytes;

        internal Bitmap(byte[] bytes, int width, int height) { Bytes = bytes; Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Bytes.Length;
        public bool IsRecycled { get; private set; }
        /// <summary>
        /// Only sets the flag; Compress still writes the bytes afterwards, where Android frees the
        /// pixels and throws when a recycled bitmap is compressed.
        /// </summary>
        public void Recycle() => IsRecycled = true;

        /// <summary>Writes the image's bytes (the stand-in keeps them as they were read; it does not re-encode).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Bytes, 0, Bytes.Length);
            return true;
        }

        /// <summary>
        /// Keeps the source bytes and only reports the new size, where Android resamples the
        /// pixels.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new(src.Bytes, dstWidth, dstHeight);
        /// <summary>
        /// Ignores x, y, the matrix and filter and keeps all the source bytes, where Android crops
        /// and transforms the pixels.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height, Matrix m, bool filter) => new(src.Bytes, width, height);
        /// <summary>
        /// Has no pixel bytes, so ByteCount is 0, where an Android Argb8888 bitmap uses 4 bytes per
        /// pixel.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new(Array.Empty<byte>(), width, height);
    }

    public class Matrix : Java.Lang.Object
    {
        public bool PostRotate(float degrees) => true;
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options options)
        {
            var bytes = data.Skip(offset).Take(length).ToArray();
            // Only PNG, GIF and JPEG headers are read, so WebP data gives null here, where Android
            // decodes it.
            var size = Size(bytes);
            if (size == null) return null;
            if (options != null) { options.OutWidth = size.Value.w; options.OutHeight = size.Value.h; if (options.InJustDecodeBounds) return null; }
            // Divides by InSampleSize exactly (3 turns 300 into 100), where Android rounds the
            // sample size down to a power of two (300 into 150).
            return new Bitmap(bytes, size.Value.w / Math.Max(1, options?.InSampleSize ?? 1), size.Value.h / Math.Max(1, options?.InSampleSize ?? 1));
        }

        public static Bitmap DecodeFile(string path) => DecodeFile(path, null);
        public static Bitmap DecodeFile(string path, Options options) => File.Exists(path) ? DecodeByteArray(File.ReadAllBytes(path), 0, (int)new FileInfo(path).Length, options) : null;

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options options)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return DecodeByteArray(memory.ToArray(), 0, (int)memory.Length, options);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return DecodeByteArray(memory.ToArray(), 0, (int)memory.Length);
        }

        /// <summary>
        /// Ignores the id and gives an empty 1×1 bitmap, where Android decodes the resource's
        /// image.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new(Array.Empty<byte>(), 1, 1);

        /// <summary>Width and height from a PNG, JPEG or GIF header; null when the bytes are no image.</summary>
        static (int w, int h)? Size(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                return (Big(b, 16, 4), Big(b, 20, 4));
            if (b.Length > 10 && b[0] == (byte)'G' && b[1] == (byte)'I' && b[2] == (byte)'F')
                return (b[6] | b[7] << 8, b[8] | b[9] << 8);
            if (b.Length > 4 && b[0] == 0xff && b[1] == 0xd8)
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xff) return null;
                    int marker = b[i + 1];
                    if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc)
                        return (Big(b, i + 7, 2), Big(b, i + 5, 2));
                    i += 2 + Big(b, i + 2, 2);
                }
            return null;
        }

        static int Big(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    [Flags]
    public enum PaintFlags { UnderlineText = 8, StrikeThruText = 16, AntiAlias = 1 }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new();
        public static Typeface DefaultBold { get; } = new();
        /// <summary>
        /// Style and asset are ignored and Default comes back, where Android applies them and
        /// throws on a missing font asset.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => family ?? Default;
        public static Typeface Create(string family, TypefaceStyle style) => Default;
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path) => Default;
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcAtop, SrcIn, Multiply, Src, Screen }
    }

    public enum BlendMode { SrcAtop, SrcIn, Multiply, Modulate }

    public class ColorFilter : Java.Lang.Object { }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(int color, BlendMode mode) { }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable: made from the app's drawable XML by its root tag (layer-list, shape, selector), or from a colour or bitmap.</summary>
    public class Drawable : Java.Lang.Object
    {
        internal string Name;
        /// <summary>
        /// Tints, colour filters and bounds are dropped here, unlike Android, which applies them
        /// when drawing.
        /// </summary>
        public void SetTint(int color) { }
        public void SetTintList(Android.Content.Res.ColorStateList tint) { }
        public void SetColorFilter(ColorFilter filter) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void SetColorFilter(int color, PorterDuff.Mode mode) { }
        public void ClearColorFilter() { }
        public Drawable Mutate() => this;
        public void SetBounds(int left, int top, int right, int bottom) { }
        /// <summary>
        /// Every drawable reports 1×1, where Android's ColorDrawable and a GradientDrawable without
        /// a set size report -1.
        /// </summary>
        public int IntrinsicWidth => 1;
        public int IntrinsicHeight => 1;
        public int Alpha { get; set; } = 255;

        internal static Drawable FromValue(string value) =>
            value.StartsWith("#") ? new ColorDrawable(Color.ParseColor(value))
            : value.StartsWith("@color/") || value.StartsWith("@android:color/") ? new ColorDrawable(Color.ParseColor(Res.Resolve(value).StartsWith("#") ? Res.Resolve(value) : "#000000"))
            : FromResource(Res.Ref(value));

        internal static Drawable FromResource(int id)
        {
            var drawable = FromXml(Res.File(id)?.Root) ?? new BitmapDrawable((Bitmap)null);
            drawable.Name = Res.Name(id);
            return drawable;
        }

        internal static Drawable FromXml(XElement e)
        {
            switch (e?.Name.LocalName)
            {
                case null: return null;
                case "layer-list":
                    var layers = e.Elements().Select(item => (id: Res.IdOf(Views.View.Attr(item, "id")), drawable: FromXml(item.Elements().FirstOrDefault()) ?? (Views.View.Attr(item, "drawable") is string d ? FromValue(d) : new GradientDrawable()))).ToArray();
                    return new LayerDrawable(layers.Select(l => l.drawable).ToArray(), layers.Select(l => l.id).ToArray());
                case "shape": return new GradientDrawable();
                case "selector": return new StateListDrawable();
                case "color": return new ColorDrawable(Color.ParseColor(Res.Resolve(Views.View.Attr(e, "color")) ?? "#000000"));
                default: return new BitmapDrawable((Bitmap)null);
            }
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public ColorDrawable(int color) { Color = new Color(color); }
        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public enum Orientation { LeftRight, TopBottom }
        public GradientDrawable() { }
        public GradientDrawable(Orientation orientation, int[] colors) { }
        public void SetColor(int color) { }
        public void SetColor(Android.Content.Res.ColorStateList colors) { }
        public void SetColors(int[] colors) { }
        public void SetStroke(int width, int color) { }
        public void SetStroke(int width, Color color) { }
        public void SetCornerRadius(float radius) { }
        public void SetCornerRadii(float[] radii) { }
        public void SetShape(ShapeType shape) { }
    }

    public enum ShapeType { Rectangle = 0, Oval = 1 }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;
        readonly int[] ids;
        public LayerDrawable(Drawable[] layers) : this(layers, new int[layers.Length]) { }
        internal LayerDrawable(Drawable[] layers, int[] ids) { this.layers = layers; this.ids = ids; }
        /// <summary>
        /// Takes the lowest-index match, where Android takes the highest-index layer with that id;
        /// SetDrawableByLayerId below likewise replaces the first match.
        /// </summary>
        public Drawable FindDrawableByLayerId(int id) => layers.Where((l, i) => ids[i] == id).FirstOrDefault();
        public Drawable GetDrawable(int index) => layers[index];
        public int NumberOfLayers => layers.Length;
        public bool SetDrawableByLayerId(int id, Drawable drawable) { int i = Array.IndexOf(ids, id); if (i < 0) return false; layers[i] = drawable; return true; }
    }

    public class StateListDrawable : Drawable { }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
