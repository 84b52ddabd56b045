// Stand-in for the Unity engine's script attributes, UnityEngine.Audio's mixer (keeps its exposed
// values), UnityEngine.Serialization and UnityEngine.Assertions, and WWW (a web request done with
// .NET's HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public Type m_Type0 { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Ignores min and max, unlike Unity's RangeAttribute, which keeps them in its min and max
        /// fields for the inspector.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>A web request: done when the answer (or the failure) has come back.</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<byte[]> request;

        public WWW(string url)
        {
            this.url = url;
            request = client.GetByteArrayAsync(url);
        }

        public string url { get; }

        public override bool keepWaiting => !request.IsCompleted;

        public bool isDone => request.IsCompleted;

        public string error => request.IsFaulted ? request.Exception.GetBaseException().Message : null;

        public byte[] bytes => request.IsCompletedSuccessfully ? request.Result : new byte[0];

        /// <summary>
        /// Always gives a new 4 by 4 texture named after the url and never decodes the answer,
        /// unlike Unity, which loads the downloaded image into it.
        /// </summary>
        public Texture2D texture => new Texture2D(4, 4) { name = url };

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.name = url;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Stores any name and always returns true, where Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; } = new AudioMixer();
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            if (!condition) Debug.LogError("Assertion failed");
        }
    }
}
