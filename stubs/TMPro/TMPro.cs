// Stand-in for TextMesh Pro (namespace TMPro): TMP_Text and TextMeshProUGUI keep their text, colour,
// font and size (rich-text tags stay in the text as written); TMP_InputField keeps its text and fires
// onValueChanged when it changes (a host ends an edit with onEndEdit.Invoke(text)); TMP_FontAsset
// knows which characters it holds.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        /// <summary>Printable ASCII unless the asset lists its own.</summary>
        [SerializeField] private string characters = Ascii();
        private HashSet<char> lookup;

        private HashSet<char> Lookup => lookup ?? (lookup = new HashSet<char>(characters ?? ""));

        private static string Ascii()
        {
            var chars = new char[95];
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(32 + i);
            }
            return new string(chars);
        }

        /// <summary>True when every character of the text is in the font.</summary>
        public bool HasCharacters(string text)
        {
            foreach (char c in text ?? "")
            {
                if (!Lookup.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }

        public bool TryAddCharacters(string text)
        {
            characters += text;
            Lookup.UnionWith(text);
            return true;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string content = "";
        [SerializeField] private TMP_FontAsset fontAsset;
        [SerializeField] private float size = 36f;

        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public TMP_FontAsset font
        {
            get { return fontAsset; }
            set { fontAsset = value; }
        }

        public float fontSize
        {
            get { return size; }
            set { size = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        // The one concrete TMP_Text here, so an unwired field gets a placeholder one.
        [SerializeField] private TextMeshProUGUI textViewport;
        [SerializeField] private string content = "";
        [SerializeField] private int limit;
        [SerializeField] private SubmitEvent endEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent changed = new OnChangeEvent();

        public TMP_Text textComponent
        {
            get { return textViewport; }
            set { textViewport = value as TextMeshProUGUI; }
        }

        public SubmitEvent onEndEdit
        {
            get { return endEdit ?? (endEdit = new SubmitEvent()); }
            set { endEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return changed ?? (changed = new OnChangeEvent()); }
            set { changed = value; }
        }

        /// <summary>Longest text kept; 0 = no limit.</summary>
        public int characterLimit
        {
            get { return limit; }
            set
            {
                limit = Math.Max(0, value);
                text = content;
            }
        }

        /// <summary>Cut to characterLimit; shown by textComponent; fires onValueChanged when it
        /// changes.</summary>
        public string text
        {
            get { return content; }
            set
            {
                string next = value ?? "";
                if (limit > 0 && next.Length > limit)
                {
                    next = next.Substring(0, limit);
                }
                if (textViewport != null)
                {
                    textViewport.text = next;
                }
                if (next == content)
                {
                    return;
                }
                content = next;
                onValueChanged.Invoke(content);
            }
        }
    }
}
