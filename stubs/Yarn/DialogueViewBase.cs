// Stand-in for Yarn Spinner for Unity: DialogueViewBase, the base of the views a DialogueRunner presents lines and options through, and the line and option data they receive.
using System;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// A view of the dialogue. The runner sets <see cref="requestInterrupt"/> before each line;
    /// calling it makes the runner move on without waiting for the views to finish the line.
    /// </summary>
    public abstract class DialogueViewBase : MonoBehaviour
    {
        public Action requestInterrupt;

        /// <summary>Shows a line; the view calls <paramref name="onDialogueLineFinished"/> when it is done.</summary>
        public abstract void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished);

        /// <summary>Offers options; <paramref name="onOptionSelected"/> takes the chosen DialogueOptionID.</summary>
        public abstract void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected);

        /// <summary>The user wants to go on; the default view does nothing.</summary>
        public virtual void UserRequestedViewAdvancement()
        {
        }

        /// <summary>Called on every view when the dialogue ends.</summary>
        public virtual void DialogueComplete()
        {
            // The default view holds no dialogue state to clear.
        }
    }

    /// <summary>Text after markup processing.</summary>
    public class MarkupParseResult
    {
        public string Text;

        public MarkupParseResult(string text)
        {
            Text = text;
        }
    }

    /// <summary>A line as the views get it.</summary>
    public class LocalizedLine
    {
        /// <summary>The whole line, character name included.</summary>
        public MarkupParseResult Text;
        public MarkupParseResult TextWithoutCharacterName;
    }

    /// <summary>One option of an option group.</summary>
    public class DialogueOption
    {
        public LocalizedLine Line;
        /// <summary>False when the option's &lt;&lt;if&gt;&gt; condition is false; it cannot be selected.</summary>
        public bool IsAvailable;
        /// <summary>The option's index in its group; the value passed back on selection.</summary>
        public int DialogueOptionID;
    }

    /// <summary>Marks a component method as the handler of &lt;&lt;name ObjectName args&gt;&gt;.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public string Name { get; }

        public YarnCommandAttribute(string name)
        {
            Name = name;
        }
    }
}
