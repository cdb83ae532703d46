/*
 * Drives a started game through text commands and checks audio, particle pooling, cameras and
 * small visual effects, reading both what Run prints and the live scene objects. The constructor
 * runs StartGame before each test, because xUnit builds a new instance per test, so every test
 * begins in the game rather than on the menu. Several tests seed UnityEngine.Random so that random
 * picks repeat from run to run. The audio checks parse log lines of the form "[Audio] clip plays
 * on group".
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Cinemachine;
using Services;
using SoundSystem;
using UnityEngine;
using Utility;
using VFX;
using Xunit;

public class EffectsTests : GameTest
{
    public EffectsTests() => StartGame();

    private static AudioManager Audio => MonoBehaviourSingleton<AudioManager>.Instance;
    private static Transform Find(string name) => GameObject.Find(name).transform;

    /// <summary>
    /// AudioMixer.GetFloat returns false when the parameter is not exposed, and NaN then fails
    /// every range and equality check instead of passing as 0 dB.
    /// </summary>
    private static float MasterVolume => World.Mixer.GetFloat(AudioManager.MASTER_MIXER_PARAM, out float dB) ? dB : float.NaN;

    [Fact]
    public void SoundsPlayByIdOnTheirGroupAnUnknownIdIsLoggedAndObjectSoundsPlayFromTheirObject()
    {
        Assert.Contains("[Audio] Footstep1 plays on SFX", Run("anim Player TriggerAnimationEvent"));
        // The source is found by its clip name and must be a child of the Player transform, so a
        // sound raised by an object plays from that object.
        Assert.Same(Find("Player"), Object.FindObjectsOfType<AudioSource>().First(s => s.clip.name == "Footstep1").transform.parent);
        Audio.PlaySound("Nope");
        Assert.Contains("Could not find and play sound Nope", Log.ToString());
        AudioSource waterfall = Find("Waterfall").GetComponent<AudioSource>();
        // No command starts the waterfall, so it must already be playing on the Ambience group
        // once the game has started.
        Assert.True(waterfall.isPlaying && waterfall.clip.name == "Amb_Waterfall" && waterfall.outputAudioMixerGroup.name == "Ambience");
    }

    [Fact]
    public void AVoiceWithARandomPitchStaysInTheRangeOfItsPitchDataAndALowerCaseClipPlays()
    {
        // A fixed seed makes the random pitches the same on every run, so the range and
        // distinct-count checks do not flake.
        Random.InitState(5);
        // Reads the private animaleseResource field of the scene's AnimaleseTranslator by
        // reflection to reach its voice Sound.
        Sound voice = (Sound)typeof(AnimaleseTranslator).GetField("animaleseResource", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<AnimaleseTranslator>());
        // Randomisation is switched on both on the sound and on the Elder's pitch data, and every
        // pitch must then fall in the 0.5 to 0.7 range set below.
        voice.RandomizePitch = World.Elder.PitchData.RandomizePitch = true;
        World.Elder.PitchData.MinPitch = 0.5f;
        World.Elder.PitchData.MaxPitch = 0.7f;
        // Renames the clip in place, so the printed line must show the lower-case name sfx_w.
        voice.AudioClips.Find(clip => clip.name == "SFX_W").name = "sfx_w";

        string talk = Run("goto Elder", "press Interact", "wait 1");
        Assert.Contains("[Audio] sfx_w plays on Speech", talk);
        // Parses with the invariant culture so that "0.63" reads the same in any locale.
        List<float> pitches = Regex.Matches(talk, @"on Speech at volume 1, pitch ([\d.]+)")
            .Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
        // More than three pitches with at least two different values means a pitch that never
        // changes fails.
        Assert.True(pitches.Count > 3 && pitches.Distinct().Count() > 1);
        Assert.All(pitches, pitch => Assert.InRange(pitch, 0.5f, 0.7f));
    }

    [Fact]
    public void ARandomSoundPicksOneOfItsNumberedClips()
    {
        Random.InitState(7);
        HashSet<string> played = new HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            // Takes the word after the first "[Audio] ". For example, "[Audio] Footstep2 plays on
            // SFX" yields Footstep2.
            played.Add(Run("anim Player TriggerRandomAnimationEvent").Split("[Audio] ")[1].Split(' ')[0]);
        }
        // xUnit's Subset takes the superset first, so every played name must be one of the three
        // footsteps.
        Assert.Subset(new HashSet<string> { "Footstep1", "Footstep2", "Footstep3" }, played);
        Assert.True(played.Count > 1);
    }

    [Fact]
    public void MusicFadesOutAndBackInOverTheFadeTimeClampedToTheMixerRange()
    {
        Audio.FadeOutMusic();
        Run("wait 0.15");
        // After 0.15 s the fade must be partway: below 0 dB but not yet at the floor.
        Assert.InRange(MasterVolume, -79f, -1f);
        Run("wait 0.2");
        // -80 dB is the lowest level a Unity mixer takes. Equal with precision 1 compares after
        // rounding to one decimal place.
        Assert.Equal(-80f, MasterVolume, 1);
        Audio.FadeInMusic();
        Run("wait 0.35");
        // Only 0.35 s are allowed for the fade back in, the same time the fade out was given to
        // reach the floor.
        Assert.Equal(0f, MasterVolume, 1);
    }

    [Fact]
    public void ATrampleSpawnsAParticleAtOnceAndOneLaterEachReleasedAfterItsLifetime()
    {
        Random.InitState(3);
        ParticleObjectPoolManager pool = MonoBehaviourSingleton<ParticleObjectPoolManager>.Instance;
        Run("anim Deer TriggerAnimationEvent");
        // A pooled particle counts as live while its GameObject is active.
        List<ParticleSystem> live = pool.Pool.AllPooledObjects.Where(p => p.gameObject.activeSelf).ToList();
        Assert.Single(live);
        Assert.Equal(new Vector3(0, 0, 8), live[0].transform.position);

        Run("wait 0.6");
        // At 0.6 s exactly one particle is active, and by 1.2 s none are.
        Assert.Single(pool.Pool.AllPooledObjects, p => p.gameObject.activeSelf);
        Run("wait 0.6");
        Assert.DoesNotContain(pool.Pool.AllPooledObjects, p => p.gameObject.activeSelf);
    }

    [Fact]
    public void APoolGrowsWhenEveryParticleIsBusyAndHandsOutAnActiveOne()
    {
        ParticleObjectPoolManager pool = MonoBehaviourSingleton<ParticleObjectPoolManager>.Instance;
        // Eleven allocations with none released must leave exactly eleven pooled objects, and the
        // last one handed out must be active.
        List<ParticleSystem> taken = Enumerable.Range(0, 11).Select(_ => pool.Allocate()).ToList();
        Assert.Equal(11, pool.Pool.AllPooledObjects.Count);
        Assert.True(taken[10].gameObject.activeSelf);
    }

    [Fact]
    public void CamerasLockTheirAngleFollowThePlayerAndTheLabelFacesTheCamera()
    {
        Run("goto Herb");
        Vector3 angles = Find("Main Camera").eulerAngles;
        // Euler angles are compared after rounding to one decimal place.
        Assert.Equal(30f, angles.x, 1);
        Assert.Equal(45f, angles.y, 1);
        Vector3 player = Find("Player").position;
        // The minimap camera keeps the player's x and z at a fixed height of 50.
        Assert.Equal(new Vector3(player.x, 50, player.z), Find("MiniMapCamera").position);
        // Unity's Vector3 == is approximate, so the label's forward need only match the camera's
        // within a small tolerance.
        Assert.True(Find("ElderLabel").forward == Find("Main Camera").forward);
    }

    [Fact]
    public void TheCameraSwitchServiceRaisesTheChosenCameraAndFollowsItsTarget()
    {
        CameraSwitchService service = ScriptableObjectSingleton<CameraSwitchService>.Instance;
        CinemachineVirtualCamera main = Find("PlayerCamera").GetComponent<CinemachineVirtualCamera>();
        CinemachineVirtualCamera close = new GameObject("CloseCamera").AddComponent<CinemachineVirtualCamera>();
        service.RegisterCamera(main);
        service.RegisterCamera(close);
        service.SetMainCamera(main);

        service.SwitchCamera(close, Find("Elder"));
        // The chosen camera gets priority 10 and follows the given target, while the other
        // registered camera drops to 0.
        Assert.True(service.IsActiveCamera(close) && close.Priority == 10 && main.Priority == 0 && close.Follow == Find("Elder"));
        service.SwitchToMainCamera();
        Assert.True(service.IsActiveCamera(main) && main.Priority == 10 && close.Priority == 0);
    }

    [Fact]
    public void StarsFlickerAndSpellPickupsBob()
    {
        Run("goto Chest", "press Interact");
        Transform star = Find("Herb").Find("Star");
        Transform spell = Find("FireSpell");
        List<(float, float, float)> samples = new List<(float, float, float)>();
        for (int i = 0; i < 12; i++)
        {
            Run("wait 0.25");
            // Takes twelve samples 0.25 s apart, covering 3 s of star alpha, star scale and spell
            // height.
            samples.Add((star.GetComponent<UnityEngine.UI.Image>().color.a, star.localScale.x, spell.position.y));
        }
        Assert.True(samples.Select(s => s.Item1).Distinct().Count() > 3 && samples.Select(s => s.Item2).Distinct().Count() > 2);
        // The spell's height must swing by between 0.3 and 0.5 over the samples.
        Assert.InRange(samples.Max(s => s.Item3) - samples.Min(s => s.Item3), 0.3f, 0.5f);
    }
}
