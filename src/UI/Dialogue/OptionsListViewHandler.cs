using System.Collections;
using System.Collections.Generic;
using Yarn.Unity;
using UnityEngine;

namespace UI.Dialogue
{
    /// <summary>
    /// Yarn view that lists the current options; it finishes every line at once and shows nothing
    /// until options arrive.
    /// </summary>
    public class OptionsListViewHandler : DialogueViewBase
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private DialogueOptionView optionViewPrefab;

        /// <summary>
        /// Animation fade in and fade out length.
        /// </summary>
        [SerializeField]
        private float fadeTime = 0.1f;
        
        [SerializeField]
        private bool showUnavailableOptions;

        private List<DialogueOptionView> optionViews = new List<DialogueOptionView>();
        
        private System.Action<int> onOptionSelected;
        
        private LocalizedLine lastSeenLine;

        public void Start()
        {
            // Start hidden and unclickable; the panel is only revealed by the fade in Options.
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void Reset()
        {
            // Editor Reset hook that fills the canvas group from the nearest parent when the
            // component is first added.
            canvasGroup = GetComponentInParent<CanvasGroup>();
        }

        /// <summary>
        /// Remember the line and finish it right away.
        /// </summary>
        public override void RunLine(LocalizedLine dialogueLine, System.Action onDialogueLineFinished)
        {
            lastSeenLine = dialogueLine;
            // Finishing the line at once keeps this view from holding up the runner while other
            // views show the text.
            onDialogueLineFinished();
        }

        public override void RunOptions(DialogueOption[] dialogueOptions, System.Action<int> onOptionSelected)
        {
            StartCoroutine(Options(dialogueOptions, onOptionSelected));
        }

        /// <summary>
        /// Setup the options view and run it.
        /// </summary>
        private IEnumerator Options(DialogueOption[] dialogueOptions, System.Action<int> onOptionSelected)
        {
            // Views are pooled and reused between option sets; hide them all first so a shorter
            // set leaves no stale entries visible.
            foreach (DialogueOptionView optionView in optionViews)
            {
                optionView.gameObject.SetActive(false);
            }
            
            // Grow the pool only until it is at least as long as the option list; it never
            // shrinks, so OptionsViewSetup can index it by option position.
            while (dialogueOptions.Length > optionViews.Count)
            {
                CreateNewOptionView().gameObject.SetActive(false);
            }
            
            // Set up all the option views
            OptionsViewSetup(dialogueOptions);
            
            // Stored after setup so the callback is the one belonging to this option set when a
            // view reports a choice.
            this.onOptionSelected = onOptionSelected;
            
            // Fade it all in
            yield return StartCoroutine(Effects.FadeAlpha(canvasGroup, 0, 1, fadeTime));
            // Extra half second after the fade before the coroutine ends; it does not delay input,
            // which is already wired.
            yield return new WaitForSeconds(0.5f);
        }
        
        /// <summary>
        /// Assign options to the different view available.
        /// </summary>
        private void OptionsViewSetup(DialogueOption[] dialogueOptions)
        {
            // Counts shown options so only the first visible one gets selected, even when hidden
            // ones come before it.
            int selectableIndex = 0;
            for (int i = 0; i < dialogueOptions.Length; i++)
            {
                // Safe only because Options grew the pool to at least dialogueOptions.Length
                // beforehand.
                DialogueOptionView optionView = optionViews[i];
                DialogueOption dialogueOption = dialogueOptions[i];
                
                // Don't show the option if it's not available, and we've
                // been configured to not to show it
                if (!dialogueOption.IsAvailable && !showUnavailableOptions)
                {
                    // Skipped options keep their view inactive, so hidden entries leave no gap in
                    // the list.
                    continue;
                }
                
                // Make sure the gameobject is active, so we can see it!
                optionView.gameObject.SetActive(true);
                // Setting Option also resets that view's submitted flag and sets interactable from
                // availability.
                optionView.Option = dialogueOption;
                
                // We can't simply rely on the fact that dialogueOptions is
                // sorted based on IsAvailable. So, we'll use the fact that this
                // increments for every available option.
                if (selectableIndex == 0)
                {
                    // Gives controller navigation a starting point; with none shown, nothing is
                    // selected.
                    optionView.Select();
                }
                    
                selectableIndex++;
            }
        }

        /// <summary>
        /// Create a new option view.
        /// </summary>
        private DialogueOptionView CreateNewOptionView()
        {
            // Parented under this object without keeping world position, so the layout places it.
            DialogueOptionView optionView = Instantiate(optionViewPrefab, transform, false);
            // New views go last so their order under the parent matches their index in
            // optionViews.
            optionView.transform.SetAsLastSibling();
            // Every pooled view reports back here, whichever option it holds at the time.
            optionView.OnOptionSelected = OptionViewWasSelected;

            optionViews.Add(optionView);
            return optionView;
        }

        private void OptionViewWasSelected(DialogueOption option)
        {
            StartCoroutine(OptionWasSelected(option));
        }
        
        /// <summary>
        /// A fellow has chosen.
        /// </summary>
        private IEnumerator OptionWasSelected(DialogueOption selectedOption)
        {
            // Fade it all out
            yield return StartCoroutine(Effects.FadeAlpha(canvasGroup, 1, 0, fadeTime));
            yield return new WaitForSeconds(0.5f);
            
            // The runner is told the choice only after the fade and a 0.5 s pause, about 0.6 s
            // with the default fadeTime.
            onOptionSelected(selectedOption.DialogueOptionID);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
