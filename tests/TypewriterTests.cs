/*
 * Runs the dialogue typewriter coroutine on a bare text box and records each typed letter with its
 * time. The test checks that speed and pause tags change the timing and are removed from the text,
 * while bold tags stay.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UI.Dialogue;
using UnityEngine;
using Xunit;

public class TypewriterTests
{
    [Fact]
    public void CustomTagsSetSpeedAndPauseAndLeaveTheTextWhileRichTextTagsStay()
    {
        Engine.Reset();
        Engine.Boot();
        GameObject box = new GameObject("Box", typeof(RectTransform));
        TextMeshProUGUI text = box.AddComponent<TextMeshProUGUI>();
        List<(char letter, float time)> typed = new List<(char, float)>();

        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so the pause of 0.5 only times correctly if
        // the tag value is read independently of the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        box.AddComponent<Behaviour>().StartCoroutine(DialogueEffect.Typewriter("a<speed=20>bc<pause=0.5>d<b>e</b>", text, 10,
            letter => typed.Add((letter, Time.time))));
        Engine.Run(2);
        CultureInfo.CurrentCulture = culture;

        Assert.Equal("abcd<b>e</b>", text.text);
        Assert.Equal("abcde", string.Concat(typed.ConvertAll(t => t.letter)));
        // Base speed 10 gives gaps of about 0.1 s, speed 20 gives about 0.05 s, and the pause adds
        // 0.5 s to make about 0.55 s.
        Assert.InRange(typed[1].time - typed[0].time, 0.09f, 0.13f);
        Assert.InRange(typed[2].time - typed[1].time, 0.04f, 0.07f);
        Assert.InRange(typed[3].time - typed[2].time, 0.54f, 0.59f);
        // Five visible letters are counted. The bold tag characters are not.
        Assert.Equal(5, text.maxVisibleCharacters);
    }

    private class Behaviour : MonoBehaviour { }
}
