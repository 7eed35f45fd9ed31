// Stand-in for Mono.Android's Android.Text, Android.Text.Style and Android.Text.Method: spannable text whose
// clickable spans the device's "link" command can press, text watchers, input types and transformations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Android.Text
{
    /// <summary>
    /// Imitates Android's text classes. SpannableString keeps spans in a list, and the device's
    /// link command presses the clickable ones through Links. Html.FromHtml builds URL spans from
    /// anchors. Input types, filters, transformations and key listeners are mostly inert markers.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagDecimal = 0x2000, NumberFlagSigned = 0x1000, NumberVariationPassword = 0x10,
        TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90, TextVariationEmailAddress = 0x20,
        TextVariationWebPassword = 0xe0, TextFlagNoSuggestions = 0x80000, TextFlagCapWords = 0x2000, TextFlagMultiLine = 0x20000
    }

    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        object[] GetSpans(int start, int end, Java.Lang.Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public interface IEditable : Java.Lang.ICharSequence
    {
        void Clear();
        IEditable Append(string text);
        IEditable Replace(int start, int end, string text);
    }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        internal readonly List<(Java.Lang.Object what, int start, int end)> Spans = new();
        protected string Value;

        public SpannableString(string text) { Value = text ?? ""; }
        public SpannableString(Java.Lang.ICharSequence text)
        {
            Value = text?.ToString() ?? "";
            if (text is SpannableString other) Spans.AddRange(other.Spans);
        }

        public int Length() => Value.Length;
        public char CharAt(int index) => Value[index];
        public override string ToString() => Value;
        public IEnumerator<char> GetEnumerator() => Value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > Value.Length || start > end) throw new IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + Value.Length);
            Spans.Add((what, start, end));
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, int flags) => SetSpan(what, start, end, (SpanTypes)flags);
        public void RemoveSpan(Java.Lang.Object what) => Spans.RemoveAll(s => s.what == what);
        /// <summary>
        /// The type argument is ignored here, so every overlapping span is returned, whereas
        /// Android returns only spans of the requested class.
        /// </summary>
        public object[] GetSpans(int start, int end, Java.Lang.Class type) => Spans.Where(s => s.start < end && s.end > start).Select(s => s.what).ToArray();

        /// <summary>The clickable spans in text order, with the text each covers.</summary>
        internal IEnumerable<(Style.ClickableSpan span, string text)> Links =>
            Spans.Where(s => s.what is Style.ClickableSpan).OrderBy(s => s.start).Select(s => ((Style.ClickableSpan)s.what, Value[s.start..s.end]));
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(Java.Lang.ICharSequence text) : base(text) { }
        public SpannableStringBuilder Append(Java.Lang.ICharSequence text)
        {
            int at = Value.Length;
            Value += text?.ToString();
            if (text is SpannableString s) Spans.AddRange(s.Spans.Select(x => (x.what, x.start + at, x.end + at)));
            return this;
        }
        public SpannableStringBuilder Append(string text) { Value += text; return this; }
        IEditable IEditable.Append(string text) => Append(text);
        public void Clear() { Value = ""; Spans.Clear(); }
        /// <summary>
        /// Spans are not shifted or trimmed here, unlike Android's SpannableStringBuilder, which
        /// moves spans to match the replaced range.
        /// </summary>
        public IEditable Replace(int start, int end, string text) { Value = Value[..start] + text + Value[end..]; return this; }
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public interface IInputFilter { }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
    }

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public static class Html
    {
        /// <summary>The text of HTML with its tags dropped; links become clickable URL spans.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags = FromHtmlOptions.ModeLegacy)
        {
            // Only line breaks, paragraph ends, text and anchors are kept here; bold, italic,
            // colour and other tags are dropped, whereas Android turns them into style spans.
            var text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            var result = new SpannableStringBuilder();
            foreach (Match m in Regex.Matches(text, @"<a\s[^>]*href=""([^""]*)""[^>]*>(.*?)</a>|<[^>]+>|[^<]+", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                if (m.Groups[1].Success)
                {
                    int start = result.Length();
                    result.Append(System.Net.WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]+>", "")));
                    result.SetSpan(new Style.URLSpan(m.Groups[1].Value), start, result.Length(), SpanTypes.ExclusiveExclusive);
                }
                else if (!m.Value.StartsWith("<"))
                    result.Append(System.Net.WebUtility.HtmlDecode(m.Value));
            }
            return result;
        }
    }

    public static class TextUtils
    {
        public enum TruncateAt { End, Middle, Start, Marquee }
        public static bool IsEmpty(string text) => string.IsNullOrEmpty(text);
        public static bool IsEmpty(Java.Lang.ICharSequence text) => text == null || text.Length() == 0;
    }
}

namespace Java.Lang
{
    public class Class : Object
    {
        /// <summary>
        /// Returns the same kind of empty Class for any type, unlike Java's class lookup.
        /// </summary>
        public static Class FromType(Type type) => new();
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
        public virtual void UpdateDrawState(TextPaint ds) { }
    }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(Android.Views.View widget) =>
            widget.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }

    public class UnderlineSpan : CharacterStyle { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(int color) { } }
    public class BackgroundColorSpan : CharacterStyle { public BackgroundColorSpan(int color) { } }
    public class StyleSpan : CharacterStyle { public StyleSpan(Android.Graphics.TypefaceStyle style) { } }
    public class RelativeSizeSpan : CharacterStyle { public RelativeSizeSpan(float proportion) { } }
    public class AbsoluteSizeSpan : CharacterStyle { public AbsoluteSizeSpan(int size, bool dip) { } }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public bool UnderlineText { get; set; }
        public int LinkColor { get; set; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }
    public interface IMovementMethod { }
    public interface IKeyListener { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new();
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new();
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static LinkMovementMethod Instance { get; } = new();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        /// <summary>
        /// Both overloads ignore their arguments here, whereas Android restricts input to the
        /// accepted characters, sign or decimal point.
        /// </summary>
        public static DigitsKeyListener GetInstance(string accepted) => new();
        public static DigitsKeyListener GetInstance(bool sign, bool @decimal) => new();
    }
}
