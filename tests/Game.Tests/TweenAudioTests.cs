using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BrivoMex;
using BrivoMex.Data;
using UnityEngine;
using Xunit;

// Tweens found by name and played over simulated time; sounds through audio managers built as a scene holds them.
public class TweenAudioTests : StandInTest
{
	// An object with T (under pParent); pSet runs before it wakes.
	static T Add<T>(Action<T> pSet = null, GameObject pParent = null) where T : Component
	{
		var o = new GameObject(typeof(T).Name);
		// Unity does not wake components on an inactive object, so the setup action runs before
		// Awake and OnEnable.
		o.SetActive(false);
		if (pParent) o.transform.parent = pParent.transform;
		var r = o.AddComponent<T>();
		pSet?.Invoke(r);
		o.SetActive(true);
		return r;
	}

	/// <summary>
	/// Tolerance of 0.01 on the distance, since positions come from float time steps.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-2f, a + " != " + b);
	static void Same(Color a, Color b) => Assert.True(a == b, a + " != " + b);

	// J12
	[Fact]
	public void Tweens_found_by_name_play_over_their_time_unless_stopped()
	{
		var dialog = new GameObject("Dialog");
		Add<TweenerTransform>(o => { o.id = "SHOW"; o.local = true; o.position.to = new Vector3(2, 0, 0); }, dialog);
		var pop = Add<TweenerScale>(o => { o.id = "POP"; o.to = Vector3.one; o.ease = TweenHelper.EaseType.CubicIn; o.time = 0.5f; }, dialog);
		var show = TweenHelper.FindFromName(dialog, "SHOW");
		int done = 0;
		show.__completed += () => done++;
		show.Play();
		TweenHelper.FindFromName(dialog, "POP").Play();
		// SHOW runs linearly over a one-second default, so a quarter of its time gives 0.25 × 2 =
		// 0.5; POP's CubicIn at half of 0.5 s gives 0.5³ = 0.125.
		StandIn.Run(0.25f);
		Near(new Vector3(0.5f, 0, 0), show.transform.localPosition);
		Near(Vector3.one * 0.125f, pop.transform.localScale);
		// Stop freezes POP at 0.125 while SHOW runs on to its end and completes exactly once.
		pop.Stop();
		StandIn.Run(0.8f);
		Near(new Vector3(2, 0, 0), show.transform.localPosition);
		Near(Vector3.one * 0.125f, pop.transform.localScale);
		Assert.Equal(1, done);
		Assert.Null(TweenHelper.FindFromName(dialog, "HIDE"));
	}

	// J12: TweenerEventedTransform
	[Fact]
	public void An_evented_turn_takes_the_short_way_and_calls_its_events()
	{
		string log = "";
		EventManager.AddListener("TURN", d => log += d + " ");
		var t = Add<TweenerEventedTransform>(o =>
		{
			o.subject = o.gameObject;
			o.local = true;
			o.rotationFrom = new Vector3(0, 0, 350);
			o.rotationTo = new Vector3(0, 0, 10);
			o.eventStart = new EventObjectData { name = "TURN", data = "start" };
			o.eventComplete = new EventObjectData { name = "TURN", data = "end" };
		});
		t.Play();
		// From 350 to 10 the short way crosses 0, so halfway the angle is 0 or 360; DeltaAngle
		// folds both to 0.
		StandIn.Run(0.5f);
		Assert.Equal(0f, Mathf.DeltaAngle(0, t.transform.localEulerAngles.z), 1);
		StandIn.Run(0.6f);
		Assert.Equal(10f, t.transform.localEulerAngles.z, 2);
		// The start event fires on Play and the end event on completion, in that order.
		Assert.Equal("start end ", log);
	}

	// TweenerPosition, as MapAvatar moves
	[Fact]
	public void A_position_tween_moves_from_where_it_is_and_calls_only_the_listeners_left_after_clear()
	{
		var a = Add<TweenerPosition>(o => o.transform.localPosition = new Vector3(1, 0, 0));
		string log = "";
		a.__completed += () => log += "old";
		// Clear drops listeners added before it, so only "new" is logged.
		a.Clear();
		a.__completed += () => log += "new";
		// PlayTo starts from the current position (1,0,0); a quarter second of half a second is
		// halfway, y = 1.5.
		a.PlayTo(0.5f, new Vector3(1, 3, 0));
		StandIn.Run(0.25f);
		Near(new Vector3(1, 1.5f, 0), a.transform.localPosition);
		StandIn.Run(0.3f);
		Near(new Vector3(1, 3, 0), a.transform.localPosition);
		Assert.Equal("new", log);
	}

	// TweenerMultiScaleStagger, set up as MapButton and PlayDialog_Results do
	[Fact]
	public void A_staggered_scale_starts_and_ends_its_items_in_turn()
	{
		var s = Add<TweenerMultiScaleStagger>();
		s.transforms = Enumerable.Range(0, 3).Select(i => new GameObject("Star" + i).transform).ToArray();
		s.timeTotal = 1;
		s.nodeTime = 0.5f;
		// Lerp(0) puts every item at zero scale before any play.
		s.Init();
		s.Lerp(0);
		string log = "";
		s.__itemStarted += i => log += "s" + i;
		s.__itemCompleted += i => log += "c" + i;
		s.__completed += () => log += "!";
		Near(Vector3.zero, s.transforms[0].localScale);
		s.Play();
		// The expected values fit starts 0.25 s apart: at 0.3 s item 0 is at 0.3/0.5 = 0.6, item 1
		// at 0.05/0.5 = 0.1 and item 2 has not begun.
		StandIn.Run(0.3f);
		Assert.Equal("s0s1", log);
		Assert.Equal(0.6f, s.transforms[0].localScale.x, 2);
		Assert.Equal(0.1f, s.transforms[1].localScale.x, 2);
		Assert.Equal(0f, s.transforms[2].localScale.x);
		StandIn.Run(0.8f);
		// Items end at 0.5, 0.75 and 1 s, so c0 comes before s2 and the whole tween completes
		// after c2.
		Assert.Equal("s0s1c0s2c1c2!", log);
		Near(Vector3.one, s.transforms[2].localScale);
	}

	// J13
	[Fact]
	public void A_group_tint_multiplies_each_sprite_and_a_staggered_tint_resets_to_the_colours_it_found()
	{
		var g = new GameObject("Group");
		var red = Add<tk2dSprite>(o => o.color = new Color(1, 0, 0, 1), g);
		var white = Add<tk2dSprite>(null, g);
		var group = g.AddComponent<tk2dGroup>();
		// The group tint multiplies each sprite's own colour: red (1,0,0) × 0.5 grey gives
		// (0.5,0,0).
		Add<tk2dTweenerGroup>(o => { o.group = group; o.from = Color.white; o.to = new Color(0.5f, 0.5f, 0.5f, 1); }).Play();
		StandIn.Run(1.1f);
		Same(new Color(0.5f, 0, 0, 1), red.color);
		Same(new Color(0.5f, 0.5f, 0.5f, 1), white.color);

		// The staggered tint sets the colour outright, so red becomes pure blue; Reset then puts
		// back the (0.5,0,0) it found when it started.
		var s = Add<tk2dTweenerMultiStaggerTint>(o => { o.objects = new List<GameObject> { g }; o.from = Color.black; o.to = new Color(0, 0, 1, 1); o.timeTotal = o.nodeTime = 0.5f; });
		s.Play();
		StandIn.Run(0.6f);
		Same(new Color(0, 0, 1, 1), red.color);
		s.Reset();
		Same(new Color(0.5f, 0, 0, 1), red.color);
	}

	// An audio manager as a scene holds it: MUSIC and SFX channels of pMusic and pSfx players, its clips and drop bags.
	static T Manager<T>(int pMusic, int pSfx, params object[] pItems) where T : AudioManager
	{
		return Add<T>(o =>
		{
			o.channels = new List<AudioChannel> { Channel(o, "MUSIC", pMusic), Channel(o, "SFX", pSfx) };
			// Any item that is not a drop bag is cast to AudioPlayerClip, so another type throws.
			foreach (var i in pItems)
				if (i is AudioDropbag b) o.dropbags.Add(b);
				else o.clips.Add((AudioPlayerClip)i);
		});
	}

	static AudioChannel Channel(Component pManager, string pName, int pCount)
	{
		var r = new AudioChannel { name = pName, players = new AudioPlayer[pCount] };
		for (int i = 0; i < pCount; i++)
		{
			var o = new GameObject(pName + i);
			o.transform.parent = pManager.transform;
			r.players[i] = o.AddComponent<AudioPlayer>();
		}
		return r;
	}

	/// <summary>
	/// Mono at 44100 Hz: a 5 s clip has 220500 samples.
	/// </summary>
	static AudioPlayerClip Clip(string pName, float pLength, byte pWeight = 0, bool pLoop = false) =>
		new AudioPlayerClip { name = pName, clip = AudioClip.Create(pName, (int)(pLength * 44100), 1, 44100, false), weight = pWeight, loop = pLoop };

	// The saved player's volumes, which the game's managers read in Start: music 0.5, effects 0.8.
	static void Saved()
	{
		var o = new GameObject("Data");
		// Inactive, so DataManager's own Awake never runs and only SetDefaults fills the player
		// data.
		o.SetActive(false);
		GlobalReference.data = o.AddComponent<DataManager>();
		GlobalReference.data.player.SetDefaults();
	}

	// J15
	[Fact]
	public void A_busy_channel_takes_over_its_lowest_weight_voice_and_never_a_bound_one()
	{
		// BIG weighs 5 and SMALL 1; the unnamed channel is SFX, whose two players take both clips.
		var m = Manager<AudioManager>(1, 2, Clip("BIG", 5, 5), Clip("SMALL", 5, 1));
		var sfx = m.GetChannel("SFX");
		var big = m.PlayClip("BIG");
		var small = m.PlayClip("SMALL");
		Assert.NotSame(big, small);
		// With both voices busy, the lowest weight is SMALL's, which an equal weight takes over.
		Assert.Same(small, m.PlayClip("SMALL"));
		sfx.overrideOnEqual = false;
		// Without override on equal weight, the weight-1 clip can replace neither voice.
		Assert.Null(m.PlayClip("SMALL"));
		sfx.volume = 0.5f;
		// The player's volume is the clip volume scaled by the channel: 1 × 0.5.
		Assert.Equal(0.5f, big._audio.volume);
		sfx.mute = true;
		Assert.Equal(0f, big._audio.volume);
		// Binding claims MUSIC's only player, which PlayClip then never takes.
		m.GetChannel("MUSIC").Bind(m.gameObject);
		Assert.Null(m.PlayClip("BIG", "MUSIC"));
	}

	// J16; PlayDialog_Results sets the pitch of the player PlayClip returns.
	[Fact]
	public void A_clip_plays_with_its_settings_until_its_end()
	{
		var c = Clip("COLLECT", 1);
		c.volume = new Range(0.4f, 0.4f);
		c.pitch = new Range(1.5f, 1.5f);
		var m = Manager<AudioManager>(1, 1, c);
		var p = m.PlayClip("COLLECT", "SFX");
		Assert.Same(c.clip, p._audio.clip);
		Assert.Equal(0.4f, p._audio.volume);
		Assert.Equal(1.5f, p._audio.pitch);
		p.pitch = 2f;
		Assert.Equal(2f, p._audio.pitch);
		// A 1 s clip at pitch 2 lasts 0.5 s: still playing at 0.45, stopped by 0.55.
		StandIn.Run(0.45f);
		Assert.True(p.playing);
		StandIn.Run(0.1f);
		Assert.False(p.playing);
		Assert.Null(m.PlayClip("NONE"));
	}

	// AudioDropbag, AudioManager.Sentence through PlayAudio.Speech
	[Fact]
	public void Speech_says_words_from_the_bag_each_once_then_the_last_word()
	{
		Saved();
		var bag = new AudioDropbag { name = "SPEECH", clips = new List<AudioPlayerClip> { Clip("A", 0.1f), Clip("B", 0.1f), Clip("C", 0.1f) } };
		var play = Manager<PlayAudio>(1, 2, Clip("MUSIC", 60, 0, true), Clip("SPEECH LAST WORD", 0.1f), bag);
		// One frame lets Start run and read the saved volumes.
		StandIn.Frame();
		var heard = new List<string>();
		play.Speech(4, new Range(1, 1), new Range(1, 1), 0);
		for (int i = 0; i < 60; i++)
		{
			foreach (var p in play.sfx.players)
				if (p.playing && (heard.Count == 0 || heard[heard.Count - 1] != p._audio.clip.name)) heard.Add(p._audio.clip.name);
			StandIn.Frame();
		}
		Assert.Equal(4, heard.Count);
		// The three bag words may come in any order, so they are sorted before comparing.
		Assert.Equal(new[] { "A", "B", "C" }, heard.Take(3).OrderBy(o => o));
		Assert.Equal("SPEECH LAST WORD", heard[3]);
	}

	// J17, F6: the label times were read with the current culture.
	[Fact]
	public void Audacity_labels_become_timed_events_whatever_the_culture()
	{
		var labels = new AudacityLabelManager();
		var was = CultureInfo.CurrentCulture;
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// With comma as decimal separator, culture-dependent parsing would misread "0.25".
		CultureInfo.CurrentCulture = comma;
		// Each line is start, end and name, tab-separated.
		try { labels.Parse("0.25\t0.5\tA\n0.75\t1\tB\n"); }
		finally { CultureInfo.CurrentCulture = was; }
		var m = Manager<AudioManager>(1, 1);
		string log = "";
		// Each label calls the first handler at its start and the second at its end.
		m.GetChannel("SFX").Play(Clip("TALK", 2).clip, false, 1, 1, 0, 0, labels.GenerateAudioEvents(p => log += "+", p => log += "-"));
		// At 0.6 s label A (0.25–0.5) has run; by 1.1 s B (0.75–1) has too.
		StandIn.Run(0.6f);
		Assert.Equal("+-", log);
		StandIn.Run(0.5f);
		Assert.Equal("+-+-", log);
	}

	// J18, F5: the streamer dropped its player and never played.
	[Fact]
	public void A_streamed_file_plays_on_the_given_player()
	{
		var file = Path.Combine(Path.GetTempPath(), "stream-" + Guid.NewGuid().ToString("N") + ".wav");
		// The file holds 64 zero bytes; only the clip's name is checked.
		File.WriteAllBytes(file, new byte[64]);
		try
		{
			var p = Manager<AudioManager>(1, 1).GetChannel("SFX").players[0];
			new GameObject("Streamer").AddComponent<AudioStreamer>().Play(file, AudioType.WAV, p);
			StandIn.Run(0.05f);
			Assert.Equal(Path.GetFileNameWithoutExtension(file), p._audio.clip?.name);
		}
		finally
		{
			// Removed even when an assertion fails.
			File.Delete(file);
		}
	}
}
