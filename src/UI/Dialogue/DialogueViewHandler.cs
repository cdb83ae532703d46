using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Yarn.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;
using TMPro;
using Gameplay.Character.NPC;
using Gameplay.Character.Player.Input;
using Gameplay.Dialogue;
using SoundSystem;
using App.Helper;

namespace UI.Dialogue
{
    /// <summary>
    /// Yarn view that types each line into the dialogue box, tints the portraits and raises the
    /// line start and end events.
    /// </summary>
    public class DialogueViewHandler : DialogueViewBase
    {
        /// <summary>
        /// Animation appearance length. 
        /// </summary>
        [Header("References")]
        [SerializeField] 
        private float appearanceTime = 0.5f;
        
        /// <summary>
        /// Animation disappearance length. 
        /// </summary>
        [SerializeField] 
        private float disappearanceTime = 0.5f;
        
        /// <summary>
        /// Text animation speed.
        /// </summary>
        [SerializeField] 
        private float textSpeed = 10;
        
        /// <summary>
        /// Text timer delay value.
        /// </summary>
        [SerializeField] 
        private float delayValue = 0.5f;
        
        /// <summary>
        /// Used for rich text (typewritter).
        /// </summary>
        private readonly Effects.CoroutineInterruptToken dialogueInterruptToken = new Effects.CoroutineInterruptToken();
        
        /// <summary>
        /// The current text label that is active within the dialogue.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI dialogueText;
        
        /// <summary>
        /// The character behind the conversation.
        /// </summary>
        private TextMeshProUGUI characterNameText;

        /// <summary>
        /// Whenever the character is the dialog view,
        /// character's strokers appear brighter.
        /// </summary>
        private Color activeCharacterColor;
        
        /// <summary>
        /// Whenever the player's opponent is the dialog view,
        /// character's strokers appear greyer.
        /// </summary>
        private Color inactiveCharacterColor;

        /// <summary>
        /// Set through SetDialogueSettings; the color changes dereference these, so that call must
        /// come before the first line or options.
        /// </summary>
        private Image mainCharacterImage;
        
        private Image npcImage;
        
        /// <summary>
        /// Passed to the per-letter sound event; it stays null until SetNPC is called.
        /// </summary>
        private NPCSettings currentNPCSettings;
        
        /// <summary>
        /// Triggers additional funcionality whenever we type a character at
        /// an NPC dialog. 
        /// </summary>
        [Header("Events")]
        [SerializeField]
        private UnityEvent<char> characterTypedEvent;
        
        /// <summary>
        /// Triggers additional funcionality whenever we type a character at
        /// an NPC dialog. 
        /// </summary>
        [SerializeField]
        private UnityEvent<char, NPCSettings> characterTypedSoundEvent;
        
        /// <summary>
        /// Holds requestInterrupt while a line runs and is cleared when options arrive or an
        /// advance takes it, so advancing during options does nothing.
        /// </summary>
        private System.Action advanceHandler;
        
        /// <summary>
        /// Non-null only while a line is typing; that is what tells an advance request to skip the
        /// typing.
        /// </summary>
        private Task currentAnimation;
        
        /// <summary>
        /// Counts lines across one dialogue and is reset on DialogueComplete.
        /// </summary>
        private int currentLineCount;

        private DialogueEventSystem dialogueEventSystem;

        private void Start()
        {
            // Cached, but the event methods below fetch the singleton again themselves.
            dialogueEventSystem = MonoBehaviourSingleton<DialogueEventSystem>.Instance;
        }
        
        public override void RunLine(LocalizedLine dialogueLine, System.Action onDialogueLineFinished)
        {
            // Start the line with no visible characters.
            dialogueText.maxVisibleCharacters = 0;
            
            // During a line the NPC portrait gets the active color and the player's the inactive
            // one.
            ChangePlayerActiveCharacterColor(false);
            
            // Hurry it up!
            advanceHandler = requestInterrupt;
            
            // Setup the text, removing RegEx effects.
            string text = dialogueLine.TextWithoutCharacterName.Text;
            // Strips every angle-bracket tag from the displayed copy, while the typewriter is
            // handed the original text, tags included.
            dialogueText.text = Regex.Replace(text, "\\<(.*?)\\>", "");

            IEnumerator dialogueTextAnimation = DialogueEffect.Typewriter
                (
                    text,
                    dialogueText, 
                    textSpeed,  
                    letter => 
                    {
                        // Invoke using external class, in case we want to take out this class and use any other dialog
                        // box appearance.
                        characterTypedEvent?.Invoke(letter);
                        // Hands the current NPC settings to listeners, for example for a
                        // per-character voice.
                        characterTypedSoundEvent?.Invoke(letter, currentNPCSettings);
                    },
                    delayValue, 
                    dialogueInterruptToken
                );
            
            // Animate the text letter by letter.
            currentAnimation = new Task(dialogueTextAnimation);

            // Show all the visible character once text is done showing
            currentAnimation.Finished += _ =>
            {
                // Length of the raw text with tags, which can exceed the stripped display text;
                // showing more than exist is harmless.
                OnAnimationFinished(text.Length);
            };
            
            // Call method for invoking dialog end line action.
            currentAnimation.Finished += _ =>
            {
                // Runs after the cleanup handler, so the line-end event fires with
                // currentAnimation already cleared.
                OnDialogueEnd(text.Length);
            };
            
            // Play sound on line proceed.
            PlayLineOnProceedSound(); 
            
            // Notify the dialogue event runner.
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnDialogueRunLine();
        }

        /// <summary>
        /// While options show, the player portrait is active and the NPC dimmed.
        /// </summary>
        public override void RunOptions(DialogueOption[] dialogueOptions, System.Action<int> onOptionSelected)
        {
            ChangePlayerActiveCharacterColor(true);
            
            // Clearing the handler keeps an advance during options from interrupting the runner.
            advanceHandler = null;
        }

        public override void UserRequestedViewAdvancement()
        {
            // First press while typing skips to the end; the token is interrupted only once per
            // line.
            if (currentAnimation != null)
            {
                if (!dialogueInterruptToken.WasInterrupted)
                {
                    dialogueInterruptToken.Interrupt();
                }
                
                // Hurry it up!
                currentAnimation.Stop();
            }
            else
            {
                // Finish it off and allow us to let it go on.
                Task afterDelay = new Task(DelayOptions());
                // Once the line is done, the next advance waits 0.5 s before asking the runner to
                // move on. The handler is taken now, so a second press in that time advances
                // nothing and the next line is not skipped.
                System.Action handler = advanceHandler;
                advanceHandler = null;
                afterDelay.Finished += _ =>
                {
                    handler?.Invoke();
                };
            }
        }

        /// <summary>
        /// Print to console indicating end of dialogue.
        /// </summary>
        public override void DialogueComplete()
        {
            // The next dialogue starts counting lines from zero, so its first lines play no
            // proceed sound.
            ResetLineCount();
            LogHelper.DebugEvent("DialogueCompleteEvent", "Dialogue completed", LoggerColor.green);
        }
        
        /// <summary>
        /// Set corresponding images to later check which one is active
        /// and apply color changes by calling ChangePlayerActiveCharacterColor method.
        /// </summary>
        /// <param name="activeCharacterColor">The color to be applied on the active character image.</param>
        /// <param name="inactiveCharacterColor">The color to be applied on the inactive character image.</param>
        /// <param name="mainCharacterImage">The Image component of the active character image.</param>
        /// <param name="npcImage">The Image component of the active character image.</param>
        public void SetDialogueSettings
        (
            Image mainCharacterImage, 
            Image npcImage,
            Color activeCharacterColor,
            Color inactiveCharacterColor
        )
        {
            this.mainCharacterImage = mainCharacterImage;
            this.npcImage = npcImage;
            this.activeCharacterColor = activeCharacterColor;
            this.inactiveCharacterColor = inactiveCharacterColor;
        }

        /// <summary>
        /// Must be called before lines run, or the typed-sound event receives null settings.
        /// </summary>
        public void SetNPC(NPCSettings npcSettings = null)
        {
            currentNPCSettings = npcSettings;
        }

        /// <summary>
        /// Check wether the active character is the main character
        /// or its oponent to change the dialog box's character portrait.
        /// </summary>
        /// <param name="isActive">Determinates on which state the color should be present.</param>
        private void ChangePlayerActiveCharacterColor(bool isActive)
        {
            // As the main charater image is displayed, we should changed
            // it's color to the established activa or inactive color.
            mainCharacterImage.color = isActive ? activeCharacterColor : inactiveCharacterColor;
            
            // As the oponent's image is displayed, we should changed
            // it's color to the established activa or inactive color.
            npcImage.color = isActive ? inactiveCharacterColor : activeCharacterColor;
        }
        
        /// <summary>
        /// Clean up our animation coroutine task variable and show all the characters.
        /// </summary>
        private void OnAnimationFinished(int textLength)
        {
            // Cleanup!
            currentAnimation = null;
            
            // Show each character!
            dialogueText.maxVisibleCharacters = textLength;
        }
        
        /// <summary>
        /// Waits half a second before showing the options.
        /// </summary>
        private IEnumerator DelayOptions()
        {
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Sound plays from the third line on: the count is 0 and 1 for the first two lines, then
        /// the check passes.
        /// </summary>
        private void PlayLineOnProceedSound()
        {
            // Do not play any sound until the first
            // line has been shown.
            if (currentLineCount > 1)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_ProceedDialogue_03");
            }
            
            currentLineCount++;
        }

        private void ResetLineCount()
        {
            currentLineCount = 0;
        }
        
        /// <summary>
        /// Invokes custom Dialogue Event System end line event.
        /// </summary>
        private void OnDialogueEnd(int textLength)
        {
            // textLength is not used; the event carries no data.
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnDialogueEndLine();
        }
    }
}
