// Stand-in for Mono.Android's Java.* and Android.Runtime types: plain .NET classes, no JNI.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Always zero, since no Java peer exists here, unlike the JNI handle in Mono.Android.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }
        public virtual T JavaCast<T>() where T : class => this as T;
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(long value) => new Boxed(value);
        public static implicit operator Object(bool value) => new Boxed(value);
        public static implicit operator Object(double value) => new Boxed(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => System.Convert.ToInt32(((Boxed)value).Value);
        public static explicit operator long(Object value) => System.Convert.ToInt64(((Boxed)value).Value);
    }

    internal sealed class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object value) { Value = value; }
        public override string ToString() => System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public override string ToString() => value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Inverts Mono.Android, where Java.Lang.Exception derives from Throwable; here catch
    /// (Java.Lang.Throwable) does not catch a Java.Lang.Exception.
    /// </summary>
    public class Throwable : Exception
    {
        public Throwable(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public interface IRunnable { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public void Run() => action();
    }

    public static class CharSequenceExtensions
    {
        public static ICharSequence ToCharSequence(this string text) => new String(text);
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public File(File dir, string name) { AbsolutePath = System.IO.Path.Combine(dir.AbsolutePath, name); }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        /// <summary>
        /// Always true, where Java's mkdirs gives false when the directory already existed.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        /// <summary>
        /// Always true even when no file was there, where Java gives false; .NET File.Delete also
        /// throws on a directory path, which Java deletes when it is empty.
        /// </summary>
        public bool Delete() { System.IO.File.Delete(AbsolutePath); return true; }
        public long Length() => System.IO.File.Exists(AbsolutePath) ? new System.IO.FileInfo(AbsolutePath).Length : 0;
        public static File CreateTempFile(string prefix, string suffix, File dir)
        {
            var file = new File(System.IO.Path.Combine(dir.AbsolutePath, prefix + Guid.NewGuid().ToString("N")[..8] + suffix));
            System.IO.File.WriteAllBytes(file.AbsolutePath, System.Array.Empty<byte>());
            return file;
        }
        public override string ToString() => AbsolutePath;
    }
}

namespace Org.Apache.Http.Conn
{
    public class ConnectTimeoutException : Java.Lang.Exception { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
            public const string Internet = "android.permission.INTERNET";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this Java.Lang.Object obj) where T : class => obj as T;
    }
}
