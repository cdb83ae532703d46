/*
 * Runs the dialogue panel and its typewriter text effect. A start request from the
 * DialogueEventSystem singleton loads the NPC's Yarn project, start node, name and first portrait
 * into the panel. It then opens the panel and starts the runner at that node. When the runner
 * reports completion, the controller raises the end event with the same NPC settings, calls the
 * view handler's SetNPC with no argument and closes the panel. DialogueEffect.Typewriter reveals
 * TextMeshPro text one character at a time, reading inline speed= and pause= tags that change the
 * pace mid-line and are kept out of the shown text.
 */
using System.Collections;
using System.Globalization;
using Gameplay.Character.NPC;
using Gameplay.Character.Player.Input;
using Gameplay.Dialogue;
using JetBrains.Annotations;
using TMPro;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using Yarn.Unity;
using static Yarn.Unity.Effects;

namespace UI.Dialogue
{
    public class DialogueController : UIControllerBase
    {
        [Header("References")]
        [SerializeField] private DialogueViewHandler dialogueViewHandler;
        [SerializeField] private DialogueRunner dialogueRunner;
        
        [Header("Dialogue Settings")]
        [SerializeField] private Image mainCharacterImage;
        [SerializeField] private Image npcImage;
        [SerializeField] private TextMeshProUGUI npcNameText;
        [SerializeField] private Color activeCharacterColor;
        [SerializeField] private Color inactiveCharacterColor;

        /// <summary>
        /// Node read by StartDialogue; SetDialogue overwrites it with the NPC's start node, so
        /// "Start" applies only if dialogue starts before any NPC is set.
        /// </summary>
        private string currentNode = "Start";
        
        /// <summary>
        /// Kept from SetDialogue so the completion handler can report which NPC's dialogue ended.
        /// </summary>
        private NPCSettings currentNPCSettings;
        
        protected override void Initialize()
        {
            // The view handler gets both portraits and the active and inactive colours before the
            // start-request subscription below, so they are in place for the first request.
            dialogueViewHandler.SetDialogueSettings(mainCharacterImage, npcImage, activeCharacterColor,
                inactiveCharacterColor);
            dialogueRunner.onDialogueComplete.AddListener(OnDialogueComplete);
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.RequestDialogueStartEvent += OnRequestDialogueStart;
            
            base.Initialize();
        }

        protected override void OnApplicationQuit()
        {
            dialogueRunner.onDialogueComplete.RemoveListener(OnDialogueComplete);
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.RequestDialogueStartEvent -= OnRequestDialogueStart;

            base.OnApplicationQuit();
        }

        /// <summary>
        /// Both actions are null, so the panel has no input binding of its own; it is opened by
        /// OnRequestDialogueStart instead.
        /// </summary>
        public override InputActionSet CreateUIOpenAction()
        {
            return null;
        }

        public override InputActionSet CreateUICloseAction()
        {
            return null;
        }

        public override void ActivateUI()
        {
            cachedGameObject.SetActive(true);
        }

        public override void DeactivateUI()
        {
            cachedGameObject.SetActive(false);
        }

        public void StartDialogue()
        {
            dialogueRunner.StartDialogue(currentNode);
        }

        public void RequestViewAdvancement()
        {
            dialogueViewHandler.UserRequestedViewAdvancement();
        }

        public void SetDialogue(NPCSettings npcSettings)
        {
            currentNPCSettings = npcSettings;

            // The project and the start node must both be set before StartDialogue, which reads
            // currentNode.
            dialogueRunner.SetProject(npcSettings.YarnData.YarnProject);
            currentNode = npcSettings.YarnData.StartNode;
            npcNameText.SetText(npcSettings.Name);
            // Uses the first portrait, so PotraitImages must hold at least one sprite.
            npcImage.sprite = npcSettings.PotraitImages[0];
            
            dialogueViewHandler.SetNPC(npcSettings);
        }

        private void OnDialogueComplete()
        {
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnDialogueEndEvent(currentNPCSettings);
            dialogueViewHandler.SetNPC();
            CloseUI();
        }

        /// <summary>
        /// The order matters: SetDialogue loads the project and node that StartDialogue reads, and
        /// the panel is opened before the runner starts.
        /// </summary>
        private void OnRequestDialogueStart(NPCSettings npcSettings)
        {
            SetDialogue(npcSettings);
            OpenUI();
            StartDialogue();
        }
    }
    
    /// <summary>
    /// Its one static field carries the current speed between Typewriter and EvaluateTag.
    /// </summary>
    public static class DialogueEffect
    {
        /// <summary>
        /// Characters per second for the current reveal, changed mid-line by speed tags. Being
        /// static, it is shared by every running Typewriter call, and each call resets it to its
        /// own textSpeed.
        /// </summary>
        private static float currentTextSpeed;
        
        /// <summary>
        /// Reveals initialText at textSpeed characters per second, calls onCharacterTyped for each
        /// typed character, and starts stopToken and completes it at the end; an interrupted token
        /// ends the reveal early without completing it.
        /// </summary>
        public static IEnumerator Typewriter([NotNull] string initialText, TextMeshProUGUI dialogueText,
            float textSpeed, System.Action<char> onCharacterTyped, float delayValue = 0, CoroutineInterruptToken stopToken = null)
        {
            stopToken?.Start();

            // Splitting on both brackets puts plain text at even indices and tag contents at odd
            // ones. Example: "Hi<speed=5> yo<pause=1>!" gives "Hi", "speed=5", " yo", "pause=1",
            // "!", and the shown text becomes "Hi yo!".
            var subTexts = initialText.Split('<', '>');
            var text = "";
            for (var i = 0; i < subTexts.Length; i++)
            {
                if (i % 2 == 0)
                {
                    text += subTexts[i];
                    continue;
                }

                // Speed and pause tags are dropped from the shown text; any other tag, such as
                // rich-text markup, is put back with its brackets so TextMeshPro still renders it.
                // Spaces are removed first, so "speed = 5" also matches.
                if (IsCustomTag(subTexts[i].Replace(" ", "")))
                {
                    continue;
                }
                text = $"{text}<{subTexts[i]}>";
            }

            dialogueText.text = text;
            currentTextSpeed = textSpeed;
            dialogueText.maxVisibleCharacters = 0;
            // One frame passes so TextMeshPro can lay out the new text before characterCount is
            // read.
            yield return null;
            
            var characterCount = dialogueText.textInfo.characterCount;

            // A zero or negative speed, or text with no characters, shows everything at once and
            // completes the token with no delay.
            if (textSpeed <= 0 || characterCount == 0)
            {
                dialogueText.maxVisibleCharacters = characterCount;
                stopToken?.Complete();
                yield break;
            }
            
            var subCounter = 0;
            var visibleCounter = 0;
            var maxVisibleCounter = 0;

             yield return new WaitForSeconds(delayValue);

            // Walks the same split parts: odd parts run their tag and even parts are typed. In the
            // example, "H" and "i" appear at textSpeed, the speed tag then sets 5 per second so "
            // yo" takes 0.2 s a character, and pause=1 waits a second before "!".
            while (subCounter < subTexts.Length)
            {
                if (stopToken?.WasInterrupted ?? false)
                {
                    yield break;
                }

                if (subCounter % 2 == 1)
                {
                    // A null from EvaluateTag still yields, so every tag, including kept markup
                    // tags, costs one frame.
                    yield return EvaluateTag(subTexts[subCounter].Replace(" ", ""));
                }
                else
                {
                    while (visibleCounter < subTexts[subCounter].Length)
                    {
                        if (stopToken?.WasInterrupted ?? false)
                        {
                            yield break;
                        }

                        onCharacterTyped(subTexts[subCounter][visibleCounter]);
                        visibleCounter++;
                        maxVisibleCounter++;
                        // maxVisibleCharacters counts characters, not tags, so markup left in the
                        // text does not shift the count.
                        dialogueText.maxVisibleCharacters = maxVisibleCounter;
                        // Delay per character is the inverse of speed: speed 20 gives 0.05 s. A
                        // speed tag of 0 waits one frame a character.
                        yield return currentTextSpeed > 0 ? new WaitForSeconds(1f / currentTextSpeed) : null;
                    }
                    // Reset for the next plain part, while maxVisibleCounter keeps the running
                    // total across parts.
                    visibleCounter = 0;
                }
                
                subCounter++;
            }

            // Makes the full text visible at the end, whatever count the typing reached.
            dialogueText.maxVisibleCharacters = characterCount;
            stopToken?.Complete();
            yield return null;
        }

        private static WaitForSeconds EvaluateTag(string tag)
        {
            // An empty part, as from "<>", needs no action.
            if (tag.Length <= 0)
            {
                return null;
            }
            
            // "speed=40" sets 40 characters per second for the rest of this reveal.
            if (tag.StartsWith("speed="))
            {
                // Parsed with the invariant culture, so "0.5" reads the same on every system; text
                // that is no number throws.
                currentTextSpeed = float.Parse(tag.Split('=')[1], CultureInfo.InvariantCulture);
                return null;
            }

            if (tag.StartsWith("pause="))
            {
                // "pause=0.5" holds for half a second before typing resumes.
                var pauseTime = float.Parse(tag.Split('=')[1], CultureInfo.InvariantCulture);
                return new WaitForSeconds(pauseTime);
            }

            return null;
        }

        /// <summary>
        /// Keep in step with EvaluateTag: a prefix handled there but missing here would also appear
        /// in the shown text.
        /// </summary>
        private static bool IsCustomTag(string tag)
        {
            return tag.StartsWith("speed=") || tag.StartsWith("pause=");
        }
    }
}
