// Stand-in for the Unity engine: asset placeholders, Animator, SpriteRenderer, WWW, AndroidJavaObject, attributes, Obfuscator.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>Blank placeholder carrying a name.</summary>
    public class Sprite : Object { }

    /// <summary>Blank placeholder carrying a name; audio is printed, not heard.</summary>
    public class AudioClip : Object { }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>A blocking GET (http/https) or file read (file:// or a plain path), done when constructed.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
                    using var stream = response.Content.ReadAsStream();
                    using var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    bytes = memory.ToArray();
                }
                else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                else if (url.Contains("://")) error = "Unsupported URL scheme: " + url;
                else bytes = File.ReadAllBytes(url);
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>The whole answer is read in the constructor; nothing is left open.</summary>
        public void Dispose() { }
    }

    /// <summary>There is no Java VM here: creating one works, every call throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) => this.className = className;
        public T Call<T>(string methodName, params object[] args) => throw new NotSupportedException("no Java VM in this stand-in: " + className + "." + methodName);
        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        /// <summary>Refuses: receipt validation data stays hidden in this stand-in.</summary>
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => throw new NotSupportedException("no receipt validation in this stand-in");
    }
}
