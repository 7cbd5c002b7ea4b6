/*
 * Tests of the play rules: each builds a small Level, wakes it with Load, drives it only through
 * key taps, clicks, swipes, specials and elapsed time, then checks cells, states and counters.
 * Floor and V keep the layouts short. Swipe, Swipes and Wobble pair a swipe with the time that
 * follows it, and Speech reads the newest bubble. Level.Jelly makes the first jelly a test creates
 * the selected one, so key taps act on it, while Swipe can drive any jelly. Several tests read a
 * state between two runs of StandIn.Run, so those times fall on either side of when a move, charge
 * or delay ends.
 */
using BrivoMex;
using UnityEngine;
using Xunit;
using static BrivoMex.Jelly;

// The gameplay rules on small levels, driven as the game drives them: move keys through PlayGame, swipes and taps on
// jellies, specials, the slow tick of PlayGame, frames of the stand-in. Cells: x right, y up, z forward.
public class GameplayTests : StandInTest
{
	/// <summary>
	/// Swipe directions along x. Other directions are written out where they are used, and there a
	/// swipe of Vector3.up or down moves along z, as the exit and Brawn tests show.
	/// </summary>
	static readonly Vector3 LEFT = Vector3.left, RIGHT = Vector3.right;

	// A level with a floor of blocks at y = 0 from x0 to x1 (z = 0).
	static Level Floor(int x0 = -3, int x1 = 3)
	{
		// Blocks fills an inclusive box, so the defaults lay seven blocks from x = -3 to 3, and
		// Floor(-1, 1) lays three.
		var r = new Level();
		r.Blocks(x0, 0, 0, x1, 0, 0);
		return r;
	}

	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	// A swipe on the jelly (as a held move key gives it), then time for the move and what follows.
	static void Swipe(Jelly j, Vector3 d, float t = 0.5f)
	{
		// The swipe goes straight to the jelly, not through the selection, so the tests also move
		// jellies that are not selected.
		j.Event_Touch_Swipe(d);
		// The default half second covers one step. Callers pass more when a fall, a squash or an
		// action follows.
		StandIn.Run(t);
	}

	[Fact]
	public void MoveKeysWalkTheSelectedJellyOneCellAndCountTheMove()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		// The lone jelly is selected. LeftArrow takes it to x = -1 and D brings it back to 0, and
		// each step counts, giving 2 moves.
		Tap(KeyCode.LeftArrow);
		StandIn.Run(0.5f);
		Assert.Equal(V(-1, 1, 0), j.transform.position);
		Tap(KeyCode.D);
		StandIn.Run(0.5f);
		Assert.Equal(V(0, 1, 0), j.transform.position);
		Assert.Equal(2, l.level.statistics.moves);
	}

	[Fact]
	public void AJellyClimbsOneStepButNotTwoNorUnderALowCeiling()
	{
		var l = Floor();
		// A one-high step at x = 1..2, a two-high wall at x = -1, and blocks at (2,2) and (1,3)
		// above the step.
		l.Blocks(1, 1, 0, 2, 1, 0);
		l.Blocks(-1, 1, 0, -1, 2, 0);
		l.Block<Block>(2, 2, 0);
		l.Block<Block>(1, 3, 0);
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		// Cells (-1,1) and (-1,2) are both full, so the climb would be two cells and the jelly
		// stays.
		Swipe(j, LEFT);
		Assert.Equal(V(0, 1, 0), j.position);
		Swipe(j, RIGHT);
		Assert.Equal(V(1, 2, 0), j.position);
		// The next step would lead to (2,3), but (1,3) right above the jelly is full, so it stays
		// at (1,2).
		Swipe(j, RIGHT);
		Assert.Equal(V(1, 2, 0), j.position);
	}

	[Fact]
	public void AJellyWillNotWalkIntoTheVoidButWalksOffALedge()
	{
		var l = Floor(-1, 1);
		// Column x = 2 has ground only at y = -3, while column x = -2 has none, so k refuses the
		// move and j walks off and drops three cells.
		l.Blocks(2, -3, 0, 2, -3, 0);
		var j = l.Jelly(Type.Brute, 1, 1, 0);
		var k = l.Jelly(Type.Bloat, -1, 1, 0);
		l.Load();
		Swipe(k, LEFT);
		Assert.Equal(V(-1, 1, 0), k.position);
		j.Event_Touch_Swipe(RIGHT);
		// done starts at the origin, so the later equality holds only if the callback ran once the
		// jelly had landed.
		var done = V(0, 0, 0);
		j.DoWhenDone(() => done = j.position);
		StandIn.Run(2);
		Assert.Equal(V(2, -2, 0), j.position);
		Assert.Equal(j.position, done);
		Assert.False(j.falling || j.dead);
	}

	[Fact]
	public void BruteTogglesPushAndPushesACrateOnlyOntoGroundElseClimbsIt()
	{
		var l = Floor(-3, 2);
		var j = l.Jelly(Type.Brute, -2, 1, 0);
		var c = l.Crate(-1, 1, 0);
		var d = l.Crate(2, 1, 0);
		l.Load();
		// Return toggles push for the selected brute, j. The first two swipes push c from -1 to 1.
		Tap(KeyCode.Return);
		Swipe(j, RIGHT);
		Swipe(j, RIGHT);
		Assert.Equal(V(0, 1, 0), j.position);
		Assert.Equal(V(1, 1, 0), c.position);
		// c cannot go on because crate d holds (2,1), so the brute climbs onto c instead.
		Swipe(j, RIGHT);
		Assert.Equal(V(1, 2, 0), j.position);
		Assert.Equal(V(1, 1, 0), c.position);
		Swipe(j, RIGHT);
		Assert.Equal(V(2, 2, 0), j.position);
		Assert.Equal(V(2, 1, 0), d.position);
	}

	[Fact]
	public void AJellyFallsLandsAndWobblesFromAnyHeight()
	{
		var l = new Level();
		l.Blocks(0, 40, 0, 1, 40, 0);
		l.Blocks(2, 37, 0, 2, 37, 0);
		var j = l.Jelly(Type.Brute, 1, 41, 0);
		l.Load();
		// From (1,41) the jelly steps off to x = 2 and drops onto the block at (2,37), landing at
		// (2,38). corners.active is the wobble after landing.
		Swipe(j, RIGHT, 2);
		Assert.Equal(V(2, 38, 0), j.position);
		Assert.False(j.dead || j.falling);
		Assert.True(j.corners.active);
	}

	[Fact]
	public void GravityTurnedToTheVoidDropsAJellyToItsDeathAndTheLevelFails()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		// down becomes +x. The floor ends at x = 3, so the jelly is still falling at 1.5 s and
		// dead by 2 s.
		l.level.Orientation_Flip_Manual(1);
		Assert.Equal(Vector3.right, l.level.orientation.down);
		Assert.True(j.falling);
		StandIn.Run(1.5f);
		Assert.False(j.dead);
		StandIn.Run(0.5f);
		Assert.True(j.dead);
		Assert.False(j.gameObject.activeSelf);
		// After the death, Save puts the jelly back at (0,1,0) and gravity back to down, as the
		// next asserts check.
		l.level.Save();
		Assert.False(j.dead);
		Assert.Equal(V(0, 1, 0), j.position);
		Assert.Equal(Vector3.down, l.level.orientation.down);
	}

	[Fact]
	public void TheSelectionSwitchesByTapKeyAndPortrait()
	{
		var l = Floor();
		var a = l.Jelly(Type.Brute, -2, 1, 0);
		var b = l.Jelly(Type.Bloat, 0, 1, 0);
		var c = l.Jelly(Type.Brain, 2, 1, 0);
		l.Load();
		Assert.Same(a, l.jellies.jelly);
		l.Click(c.position);
		Assert.Same(c, l.jellies.jelly);
		// Tab from c, the last of three, wraps round to a.
		Tap(KeyCode.Tab);
		Assert.Same(a, l.jellies.jelly);
		// Releasing b's portrait selects b and points the camera at it.
		System.Array.Find(Object.FindObjectsOfType<PlayUIJelly>(), o => o.jelly == b).Input_Released();
		Assert.Same(b, l.jellies.jelly);
		Assert.Same(b.transform, l.camera.target);
	}

	[Fact]
	public void BiancaSticksToABlockStaysThroughAFlipAndFallsWhenLetGo()
	{
		var l = Floor();
		var j = (Jelly_Bianca)l.Jelly(Type.Bianca, 0, 1, 0);
		l.Load();
		Tap(KeyCode.Return);
		Assert.True(j.sticking && j.grid.ground);
		// While sticking, the swipe and the flip to +x both leave Bianca at (0,1,0). A second
		// Return lets go, and she falls along +x.
		Swipe(j, RIGHT);
		l.level.Orientation_Flip_Manual(1);
		StandIn.Run(0.5f);
		Assert.Equal(V(0, 1, 0), j.position);
		Tap(KeyCode.Return);
		StandIn.Run(0.5f);
		Assert.True(j.falling);
		Assert.True(j.position.x > 0.5f);
	}

	[Fact]
	public void BloatGrowsACellLiftingWhatIsOnTopAndCannotWalkWhileBloating()
	{
		var l = Floor();
		var j = (Jelly_Bloat)l.Jelly(Type.Bloat, 0, 1, 0);
		var c = l.Crate(0, 2, 0);
		l.Load();
		// Bloating takes time. A swipe 0.1 s in finds the jelly not moving.
		j.Special();
		Swipe(j, RIGHT, 0.1f);
		Assert.False(j.moving);
		StandIn.Run(0.5f);
		Assert.True(j.bloated);
		Assert.Equal(V(0, 3, 0), c.position);
		// Once bloated, the jelly also fills (0,2,0), and the crate has been lifted to (0,3,0).
		Assert.Same(j.grid, l.level.grid.At(0, 2, 0));
		Swipe(j, RIGHT);
		Assert.Equal(V(0, 1, 0), j.position);
		// A second Special shrinks it back over one second, and the crate drops back to (0,2,0).
		j.Special();
		StandIn.Run(1);
		Assert.False(j.bloated);
		Assert.Equal(V(0, 2, 0), c.position);
	}

	[Fact]
	public void BrainLightsANearbyComputerWhoseTapRunsItsActions()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brain, 0, 1, 0);
		var computer = l.Block<BlockComputer>(2, 1, 0);
		var door = l.Block<BlockHideable>(-2, 1, 0);
		computer.data.actions = new TriggerAction[] { door.gameObject.AddComponent<TriggerAction_ToggleHideable>() };
		l.Load();
		Assert.False(computer.activityLights.isPlaying);
		// At (1,1,0) the brain stands next to the computer at (2,1,0), which lights up. Stepping
		// back to x = 0 turns the lights off again.
		Swipe(j, RIGHT);
		Assert.True(computer.activityLights.isPlaying);
		// Clicking the lit computer runs its one action, leaving the door Closed. Return then
		// toggles the door again to Open.
		l.Click(computer.transform.position);
		StandIn.Run(1.5f);
		Assert.Equal(BlockHideable.State.Closed, door.state);
		Tap(KeyCode.Return);
		StandIn.Run(1.5f);
		Assert.Equal(BlockHideable.State.Open, door.state);
		Swipe(j, LEFT);
		Assert.False(computer.activityLights.isPlaying);
	}

	[Fact]
	public void BrawnTogglesLiftOnceAndSwapsPlacesWithAGroundedCrate()
	{
		var l = Floor();
		var j = (Jelly_Brawn)l.Jelly(Type.Brawn, 0, 1, 0);
		var c = l.Crate(1, 1, 0);
		var specials = 0;
		l.Load();
		EventManager.AddListener("JELLY_SPECIAL", o => specials++);
		var snapshots = PlayGlobal.history.snapshots.Count;
		Tap(KeyCode.Return);
		// One special press gives exactly one JELLY_SPECIAL event and one new history snapshot.
		Assert.Equal((1, snapshots + 1), (specials, PlayGlobal.history.snapshots.Count));
		Swipe(j, RIGHT);
		Assert.Equal(V(1, 1, 0), j.position);
		Assert.Equal(V(1, 2, 0), c.position);
		// The undo takes back only the move's snapshot. Lift stays on, so the next swipe lifts the
		// crate again.
		l.level.Undo();
		Assert.Equal(V(0, 1, 0), j.position);
		Assert.Equal(V(1, 1, 0), c.position);
		Swipe(j, RIGHT);
		Assert.Equal(V(1, 2, 0), c.position);
	}

	[Fact]
	public void BrawnFallsAsSoonAsItsLiftEndsOverAVanishedSupport()
	{
		var l = new Level();
		l.Blocks(0, 0, 0, 0, 0, 0);
		l.Blocks(1, -1, 0, 1, -1, 1);
		var k = l.Jelly(Type.Brute, 1, 0, 0);
		var j = (Jelly_Brawn)l.Jelly(Type.Brawn, 0, 1, 0);
		l.Crate(1, 1, 0);
		l.Load();
		j.Special();
		j.Event_Touch_Swipe(RIGHT);
		// k moves forward to (1,0,1). That empties (1,0,0), the support under the crate cell that
		// j is lifting into.
		k.Event_Touch_Swipe(Vector3.up);
		Assert.True(j.lifting && k.moving);
		// One 0.3 s frame ends both moves. With the support gone, the lift ends and the Brawn
		// falls at once.
		StandIn.Frame(0.3f);
		Assert.Equal(V(1, 0, 1), k.position);
		Assert.False(j.lifting);
		Assert.True(j.falling);
	}

	[Fact]
	public void BrawnsLiftEndsAsAMoveEndsSoAFilterOfAnotherColourStrikesHim()
	{
		var l = Floor(-3, 0);
		// The only ground past x = 0 is the filter cell at (1,0,0), set to Bloat, with its disco
		// ball at (1,4,0).
		var f = l.Filter(1, 0, 0, 1, 4, 0, 1, Type.Bloat);
		var j = (Jelly_Brawn)l.Jelly(Type.Brawn, 0, 1, 0);
		l.Crate(1, 1, 0);
		l.Load();
		Tap(KeyCode.Return);
		Swipe(j, RIGHT);
		// Lift has ended when the move ends, so the Brawn on the filter cell makes the filter
		// start charging.
		Assert.Equal(V(1, 1, 0), j.position);
		Assert.Equal(LaserEmitter.State.Charging, f.discoball.GetComponentInChildren<LaserEmitter>(true).state);
	}

	[Fact]
	public void BubblesFloatsUpToTheCeilingAndFallsBackWhenToggledOff()
	{
		var l = Floor();
		l.Blocks(0, 4, 0, 0, 4, 0);
		var j = (Jelly_Bubbles)l.Jelly(Type.Bubbles, 0, 1, 0);
		l.Load();
		Tap(KeyCode.Return);
		// A ceiling block at (0,4,0) stops the float at y = 3, checked to one decimal. There the
		// jelly counts as grounded but a swipe does not move it.
		StandIn.Run(6);
		Assert.True(j.floating && j.grid.ground);
		Assert.Equal(3, j.position.y, 1);
		Swipe(j, RIGHT);
		Assert.Equal(0, j.position.x);
		Tap(KeyCode.Return);
		StandIn.Run(1.5f);
		Assert.Equal(V(0, 1, 0), j.position);
	}

	[Fact]
	public void AButtonSquashesItsJellyThenRunsItsEnterAndExitActions()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		var b = l.Trigger<TriggerButton>(1, 1, 0);
		var door = l.Block<BlockHideable>(-3, 1, 0);
		// The same toggle runs on enter and on exit, so the door changes once when the jelly steps
		// on and once when it steps off.
		b.data.actionsEnter = b.data.actionsExit = new TriggerAction[] { door.gameObject.AddComponent<TriggerAction_ToggleHideable>() };
		l.Load();
		Swipe(j, RIGHT);
		Assert.True(b.on);
		// During the squash the jelly stays on the button, scaled down to 0.7 on one axis, and the
		// door is Closed with its grid cell inactive.
		Swipe(j, RIGHT, 1.5f);
		Assert.Equal(V(1, 1, 0), j.position);
		var squash = j.transform.localScale;
		Assert.Equal(0.7f, Mathf.Min(squash.x, squash.y), 3);
		Assert.Equal(BlockHideable.State.Closed, door.state);
		Assert.False(door.grid.active);
		// Stepping off restores full scale and runs the exit toggle, which opens the door.
		Swipe(j, RIGHT, 2);
		Assert.False(b.on);
		Assert.Equal(Vector3.one, j.transform.localScale);
		Assert.Equal(BlockHideable.State.Open, door.state);
	}

	// Swipes on the jelly one after another.
	static void Swipes(Jelly j, params Vector3[] d)
	{
		// Each swipe gets the default half second before the next.
		foreach (var o in d) Swipe(j, o);
	}

	// What the newest speech bubble says.
	static string Speech() => System.Array.FindLast(Object.FindObjectsOfType<PlayUISpeech>(), o => true)?.text.text;

	[Fact]
	public void TheExitTakesJelliesHomeButRefusesTheLastWithoutAStarOrWithATreasureOut()
	{
		Vector3 up = Vector3.up, down = Vector3.down;
		var l = new Level();
		l.Blocks(0, 0, 0, 3, 0, 1);
		var j = (Jelly_Brute)l.Jelly(Type.Brute, 3, 1, 1);
		j.specialAlwaysOn = true;
		var k = l.Jelly(Type.Bloat, 2, 1, 0);
		l.Trigger<TriggerExit>(3, 1, 0);
		l.Trigger<TriggerCollect>(2, 1, 1);
		var t = l.Crate(1, 1, 0, true).GetComponent<Treasure>();
		l.Load();
		// Bloat reaches the exit, goes home and is hidden, and the selection passes to j.
		Swipe(k, RIGHT);
		Assert.True(k.home && !k.gameObject.activeSelf);
		Assert.Same(j, l.jellies.jelly);
		Swipe(j, down);
		// Level maps each numbered exit key to its trimmed text, so the bubble reads the bare key.
		Assert.Equal((false, "PLAY EXIT NOT ENOUGH"), (j.home, Speech()));
		// j steps back, collects at (2,1,1), then tries the exit again. Stars are now 3, but the
		// treasure is still out.
		Swipes(j, up, LEFT, RIGHT, down);
		Assert.Equal(3, l.level.stars);
		Assert.Equal((false, "PLAY EXIT TREASURE"), (j.home, Speech()));
		// From (0,1,0) two right pushes move the treasure from x = 1 to the exit at x = 3, where
		// it goes home.
		Swipes(j, up, LEFT, LEFT, LEFT, down, RIGHT, RIGHT);
		Assert.True(t.home && !t.gameObject.activeSelf);
		Swipe(j, RIGHT);
		Assert.True(j.home);
		Assert.Equal(PlayLevel.State.Completed, l.level.state);
		Assert.Equal(3, l.data.player.Progression_GetTotalStars());
	}

	[Fact]
	public void APortalSendsAJellyAfterItsMoveAndACrateToItsMarkerIfFree()
	{
		var l = Floor();
		l.Blocks(0, 3, 0, 0, 3, 0);
		var j = (Jelly_Brute)l.Jelly(Type.Brute, -2, 1, 0);
		j.specialAlwaysOn = true;
		l.Crate(-1, 1, 0);
		var p = l.Trigger<TriggerPortal>(1, 1, 0);
		p.marker.transform.position = V(0, 5, 0);
		l.Load();
		// After two pushes the crate reaches the portal. It ends at (0,4,0), one cell under the
		// marker, on top of the block at (0,3,0).
		Swipe(j, RIGHT);
		Swipe(j, RIGHT);
		Assert.Equal(V(0, 4, 0), l.level.grid.At(0, 4, 0)._transform.position);
		Assert.NotNull(l.level.grid.At(0, 4, 0).GetComponent<Interactable>());
		// j then steps onto the portal and arrives at the marker cell (0,5,0), on top of the
		// crate.
		Swipe(j, RIGHT, 2);
		Assert.Equal(V(0, 5, 0), j.position);
	}

	[Fact]
	public void SpikesKillAJellyImpaleACrateWithAnImpaledModelAndBreakOneWithout()
	{
		var l = Floor(-3, 4);
		var j = (Jelly_Brute)l.Jelly(Type.Brute, -3, 1, 0);
		j.specialAlwaysOn = true;
		var a = l.Crate(-2, 1, 0, false, true);
		var b = l.Crate(2, 1, 0);
		l.Trigger<TriggerSpikes>(-1, 1, 0);
		l.Trigger<TriggerSpikes>(3, 1, 0);
		l.Load();
		// Crate a is pushed onto the spikes at -1. With state models it is impaled and stays as
		// fixed ground.
		Swipe(j, RIGHT);
		Assert.Equal(Interactable.State.Impailed, a.state);
		Assert.True(a.grid.ground && !a.moveable);
		// j gets over the impaled crate to x = 2, and the last swipe pushes b onto the spikes at
		// 3. b has no state models, so it breaks and leaves the grid.
		Swipes(j, RIGHT, RIGHT, RIGHT, RIGHT);
		Assert.Equal(Interactable.State.Dead, b.state);
		Assert.False(b.grid.active);
		Swipe(j, RIGHT);
		Assert.True(j.dead);
	}

	[Fact]
	public void ASawSpinsAndBreaksACrateAndKillsAJelly()
	{
		var l = Floor();
		var j = (Jelly_Brute)l.Jelly(Type.Brute, -1, 1, 0);
		j.specialAlwaysOn = true;
		var c = l.Crate(0, 1, 0);
		var s = l.Trigger<TriggerSaw>(1, 1, 0);
		l.Load();
		var blade = s.blade.rotation;
		// The crate is pushed onto the saw, and the blade turns as it breaks the crate.
		Swipe(j, RIGHT);
		Assert.NotEqual(blade, s.blade.rotation);
		Assert.Equal(Interactable.State.Dead, c.state);
		Swipe(j, RIGHT);
		Assert.True(j.dead);
	}

	[Fact]
	public void JelliesCollectPastriesAndNewFoodCratesDoNotAndOwnedFoodIsGone()
	{
		var l = Floor();
		var j = (Jelly_Brute)l.Jelly(Type.Brute, -2, 1, 0);
		j.specialAlwaysOn = true;
		l.Crate(-1, 1, 0);
		var a = l.Trigger<TriggerCollect>(0, 1, 0).GetComponent<Collect>();
		var b = l.Trigger<TriggerCollect>(2, 1, 0).GetComponent<Collect>();
		var owned = l.Trigger<TriggerCollect>(3, 1, 0).GetComponent<Collect>();
		b.type = owned.type = BrivoMex.Data.DataCollect.Type.Food;
		b.food = BrivoMex.Data.DataFood.Type.ProtonPie;
		owned.food = BrivoMex.Data.DataFood.Type.PlanetaryPretzel;
		l.data.player.food.Add(owned.food);
		l.Load();
		// Food the player already owns is hidden on load, so the counter starts at 0/1.
		Assert.False(owned.gameObject.activeSelf);
		Assert.Equal("0/1", l.ui.textCollects.text);
		// The crate pushed onto a does not collect it. The jelly's own later steps collect a, then
		// b, ending at 1/1 with only b's food recorded.
		Swipe(j, RIGHT);
		Assert.False(a.collected);
		Swipes(j, RIGHT, RIGHT, RIGHT);
		Assert.True(a.collected && b.collected);
		Assert.Equal("1/1", l.ui.textCollects.text);
		Assert.Equal(new[] { b.food }, l.level.collects.foodCollected);
	}

	[Fact]
	public void ATutorialTriggerOpensItsTutorialOnceAfterItsDelay()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		// Level.Trigger sets showCount to 1. Leaving and re-entering the cell later does not open
		// a second tutorial.
		l.Trigger<TriggerTutorial>(1, 1, 0).showDelay = 1;
		l.Load();
		Swipe(j, RIGHT);
		Assert.Empty(Object.FindObjectsOfType<Tutorial>());
		StandIn.Run(1);
		var t = Assert.Single(Object.FindObjectsOfType<Tutorial>());
		Assert.Same(t, PlayGlobal.dialogs.active);
		Swipes(j, RIGHT, LEFT);
		StandIn.Run(2);
		Assert.Single(Object.FindObjectsOfType<Tutorial>());
	}

	[Fact]
	public void AHiddenBlockOpeningOnAJellyKillsIt()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		var b = l.Trigger<TriggerButton>(1, 1, 0);
		var door = l.Block<BlockHideable>(2, 1, 0);
		door.state = BlockHideable.State.Closed;
		b.data.actionsExit = new TriggerAction[] { door.gameObject.AddComponent<TriggerAction_ToggleHideable>() };
		l.Load();
		// A Closed door here leaves its cell inactive, so the jelly can walk into (2,1,0).
		Assert.False(door.grid.active);
		Swipe(j, RIGHT, 1.5f);
		// Stepping off the button runs the exit toggle. The door's cell becomes active under the
		// jelly within 2 s and kills it.
		Swipe(j, RIGHT);
		Assert.Equal(V(2, 1, 0), j.position);
		Assert.False(j.dead);
		StandIn.Run(2);
		Assert.True(door.grid.active);
		Assert.True(j.dead);
	}

	[Fact]
	public void MovingBlocksFollowTheirMarkersOnActionsCarryingWhatIsOnTopAndCrushingWhatIsInTheWay()
	{
		var l = Floor(-3, 0);
		var lift = l.Block<BlockMovable>(1, 0, 0);
		// The lift goes to (3,0,0) at 2 cells a second, a 1 s trip, and pauses 1 s there. It goes
		// back to (1,0,0) with a 0.5 s pause.
		lift.data.markers = new[] { l.Marker(3, 0, 0, 2, 1), l.Marker(1, 0, 0, 2, 0.5f) };
		var press = l.Block<BlockMovable>(0, 3, 0);
		press.data.markers = new[] { l.Marker(0, 1, 0) };
		lift.data.playOnAwake = press.data.playOnAwake = lift.data.automatic = press.data.automatic = false;
		var b = l.Trigger<TriggerButton>(-2, 1, 0);
		b.data.actionsEnter = new TriggerAction[] { lift.gameObject.AddComponent<TriggerAction_ToggleMovable>(), press.gameObject.AddComponent<TriggerAction_ToggleMovable>() };
		b.data.actionsExit = new TriggerAction[] { lift.gameObject.AddComponent<TriggerAction_ToggleMovable_Automatic>() };
		var j = l.Jelly(Type.Brute, -3, 1, 0);
		var rider = l.Jelly(Type.Bloat, 1, 1, 0);
		var victim = l.Crate(0, 1, 0);
		l.Load();
		// Stepping on the button starts both blocks. The lift carries the rider to (3,1,0) and the
		// press comes down to (0,1,0), crushing the crate.
		Swipe(j, RIGHT, 2);
		Assert.Equal(V(3, 0, 0), lift.transform.position);
		Assert.Equal(V(3, 1, 0), rider.position);
		Assert.Equal(Interactable.State.Dead, victim.state);
		// Not automatic, so the lift stays at its marker.
		StandIn.Run(1);
		Assert.Equal(V(3, 1, 0), rider.position);
		// Leaving the button makes the lift automatic. It returns to x = 1, then goes back to x =
		// 3 on its own with the rider still alive.
		Swipe(j, LEFT, 1.5f);
		Assert.Equal(V(1, 1, 0), rider.position);
		StandIn.Run(1.75f);
		Assert.Equal(V(3, 1, 0), rider.position);
		Assert.False(rider.dead);
	}

	[Fact]
	public void ALaserReflectsToItsTriggerWhoseActionsRunOnAndOffAndKillsAJellyThatStaysInIt()
	{
		var l = new Level();
		l.Blocks(-3, 0, 0, 3, 0, 3);
		l.Emitter(-3, 1, 0, Vector3.right);
		// The mirror turns the +x beam toward +z. The beam runs 4 cells from x = -3 to 1, then 3
		// cells from z = 0 to the trigger at z = 3, which are the rounded segment lengths checked
		// below.
		l.Reflector(1, 1, 0, V(-1, 0, 1));
		var t = l.Block<Block>(1, 1, 3).gameObject.AddComponent<LaserTrigger>();
		var door = l.Block<BlockHideable>(3, 1, 3);
		t.actions = new TriggerAction[] { door.gameObject.AddComponent<TriggerAction_ToggleHideable>() };
		var j = l.Jelly(Type.Brute, 0, 1, 1);
		l.Load();
		StandIn.Run(1.5f);
		Assert.Equal(BlockHideable.State.Closed, door.state);
		var beam = System.Array.ConvertAll(Object.FindObjectsOfType<Laser>(), o => Mathf.Round(o.content.transform.localScale.z));
		Assert.Equal(new[] { 4f, 3f }, beam);
		// Stepping into (1,1,1) cuts the reflected beam, so the trigger toggles the door again.
		// Staying there kills the jelly, and once it is gone the beam reaches the trigger and the
		// door closes again.
		Swipe(j, RIGHT, 0.3f);
		Assert.Equal(BlockHideable.State.Opening, door.state);
		Assert.False(j.dead);
		StandIn.Run(0.5f);
		Assert.True(j.dead);
		StandIn.Run(1.5f);
		Assert.Equal(BlockHideable.State.Closed, door.state);
	}

	[Fact]
	public void AFilterTurningToAnotherJellysColourSetsItsDiscoBallOnThatJellyUntilSaved()
	{
		var l = Floor(-3, 0);
		// The filter cycles Brute then Bloat, one second each. A brute on it stays safe until the
		// Bloat phase begins.
		var f = l.Filter(1, 0, 0, 1, 4, 0, 1, Type.Brute, Type.Bloat);
		var laser = f.discoball.GetComponentInChildren<LaserEmitter>(true);
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		Swipe(j, RIGHT, 0.3f);
		Assert.Equal(LaserEmitter.State.Off, laser.state);
		// Once it turns to Bloat the laser charges and the planes take Bloat's colour. Charge and
		// kill are 0.5 s each, so the brute is dead 1.2 s later.
		StandIn.Run(0.6f);
		Assert.Equal(LaserEmitter.State.Charging, laser.state);
		Assert.Equal(l.data.jellies.FromType(Type.Bloat).color.r, f.planes.GetComponent<MeshFilter>().mesh.colors[0].r, 1);
		StandIn.Run(1.2f);
		Assert.True(j.dead);
		// Save brings the jelly back and turns the disco laser off again.
		l.level.Save();
		Assert.False(j.dead);
		Assert.Equal(LaserEmitter.State.Off, laser.state);
	}

	[Fact]
	public void ARobotLasersAJellyThatComesWithinItsRadius()
	{
		var l = Floor();
		var r = l.Robot(3, 1, 0, LEFT);
		r.detectionRadius = 3;
		var j = l.Jelly(Type.Brute, -1, 1, 0);
		l.Load();
		StandIn.Run(1);
		Assert.Equal(LaserEmitter.State.Off, r.laser.state);
		// The jelly moves from x = -1, 4 cells from the robot, to x = 0, exactly 3 cells away, so
		// the laser starts charging.
		Swipe(j, RIGHT, 0.3f);
		Assert.Equal(LaserEmitter.State.Charging, r.laser.state);
		StandIn.Run(1.5f);
		Assert.True(j.dead);
	}

	[Fact]
	public void ARobotRetargetsTheClosestJellyAndGoesBackToItsPatrolWhenAllAreGone()
	{
		var l = new Level();
		l.Blocks(-3, 0, 0, 3, 0, 1);
		// Both markers sit at x = 3, at z = 2 and z = 0, and are reached at 0.5 cells a second.
		var m = new[] { l.Marker(3, 1, 2, 0.5f), l.Marker(3, 1, 0, 0.5f) };
		foreach (var o in m) o.marker.transform.rotation = Quaternion.LookRotation(LEFT);
		var r = l.Robot(3, 1, 0, LEFT, m);
		r.detectionRadius = 3;
		// With a 10 s kill time, neither jelly dies during the test.
		r.laser.killTimeTotal = 10;
		var a = l.Jelly(Type.Brute, 1, 1, 0);
		var b = l.Jelly(Type.Bloat, 1, 1, 1);
		l.Load();
		Assert.Equal(LaserEmitter.State.Charging, r.laser.state);
		var z = r.transform.position.z;
		// While a target is in range, the robot holds its z instead of patrolling.
		Swipe(b, RIGHT, 1);
		Assert.Equal(z, r.transform.position.z);
		// a ends at (-1,1,0), 4 cells away, and b at (0,1,1), more than 3 cells away, so no target
		// is left and the robot patrols forward in z.
		Swipes(a, LEFT, LEFT);
		Swipes(b, LEFT, LEFT);
		StandIn.Run(1);
		Assert.True(r.transform.position.z > z);
		Assert.False(a.dead || b.dead);
	}

	[Fact]
	public void RotatingTheWorldShowsWhereAJellyWouldFallThenTurnsGravity()
	{
		var l = Floor();
		l.Blocks(3, 1, 0, 3, 1, 0);
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		var arrows = j.GetComponentsInChildren<FallArrow>(true);
		l.jellies.View_Start();
		// Before any turn, only the second of the jelly's four fall arrows shows its good asset.
		Assert.Equal(new[] { false, true, false, false }, System.Array.ConvertAll(arrows, o => o.assetGood.activeSelf));
		l.jellies.View_Stop();
		// Holding Space enters Rotating. Arrow taps turn the preview, and releasing Space sets
		// gravity to +x.
		StandIn.Key(KeyCode.Space, true);
		StandIn.Frame();
		Assert.Equal(PlayLevel.State.Rotating, l.level.state);
		Tap(KeyCode.RightArrow);
		StandIn.Run(1);
		Assert.True(arrows[0].gameObject.activeSelf && arrows[0].assetGood.activeSelf);
		Tap(KeyCode.LeftArrow);
		Tap(KeyCode.LeftArrow);
		StandIn.Run(1);
		Assert.True(arrows[0].assetBad.activeSelf);
		Tap(KeyCode.RightArrow);
		Tap(KeyCode.RightArrow);
		StandIn.Run(1);
		StandIn.Key(KeyCode.Space, false);
		StandIn.Frame();
		Assert.False(arrows[0].gameObject.activeSelf);
		Assert.Equal(Vector3.right, l.level.orientation.down);
		StandIn.Run(1);
		// With down along +x, the jelly slides from x = 0 until the block at (3,1,0) stops it at x
		// = 2.
		Assert.Equal(V(2, 1, 0), j.position);
	}

	[Fact]
	public void LettingGoOfTheRotateKeyMidTurnEndsTheTurnSoTheNextHoldStartsWhereItLeft()
	{
		var l = Floor();
		l.Blocks(1, 1, 0, 1, 1, 0);
		l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		StandIn.Key(KeyCode.Space, true);
		StandIn.Frame();
		Tap(KeyCode.RightArrow);
		StandIn.Key(KeyCode.Space, false);
		StandIn.Frame();
		Assert.Equal(Vector3.right, l.level.orientation.down);
		StandIn.Key(KeyCode.Space, true);
		// The next hold starts at a 90 degree bank, the turn already taken, and releasing it keeps
		// down at +x.
		StandIn.Run(0.1f);
		Assert.Equal(90, l.camera.bank);
		StandIn.Key(KeyCode.Space, false);
		StandIn.Frame();
		Assert.Equal(Vector3.right, l.level.orientation.down);
	}

	[Fact]
	public void TheUndoKeyTakesBackHomeButtonDoorAndPushWhileTimeCookiesLast()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, -2, 1, 0);
		var c = l.Crate(-1, 1, 0);
		var b = l.Trigger<TriggerButton>(1, 1, 0);
		var door = l.Block<BlockHideable>(-3, 1, 0);
		b.data.actionsEnter = new TriggerAction[] { door.gameObject.AddComponent<TriggerAction_ToggleHideable>() };
		var k = l.Jelly(Type.Bloat, 2, 1, 0);
		l.Trigger<TriggerExit>(3, 1, 0);
		l.Load();
		// Push is on for j. Two pushes move the crate onto the button at x = 1, which closes the
		// door.
		Tap(KeyCode.Return);
		Swipes(j, RIGHT, RIGHT);
		StandIn.Run(1.5f);
		Assert.True(b.on && door.state == BlockHideable.State.Closed);
		Swipe(k, RIGHT);
		Assert.True(k.home);
		// Each Backspace takes back one step: Bloat's homecoming, then the second push with the
		// button and door, then the first push.
		Tap(KeyCode.Backspace);
		Assert.True(!k.home && k.gameObject.activeSelf && k.position == V(2, 1, 0));
		Assert.Contains(k, l.jellies.stack);
		Tap(KeyCode.Backspace);
		Assert.True(!b.on && door.state == BlockHideable.State.Open && door.grid.active);
		Assert.Equal((V(-1, 1, 0), V(0, 1, 0)), (j.position, c.position));
		Tap(KeyCode.Backspace);
		Assert.Equal((V(-2, 1, 0), V(-1, 1, 0)), (j.position, c.position));
		// The level allows 3 undos, so after three the fourth Backspace does nothing. The push
		// toggle is never taken back, and the next swipe pushes the crate again.
		Assert.Equal(0, l.level.undos);
		Tap(KeyCode.Backspace);
		Swipe(j, RIGHT);
		Assert.Equal(V(0, 1, 0), c.position);
		Assert.Equal(3, l.level.statistics.undos);
	}

	[Fact]
	public void UndoTakesBackEachSpecial()
	{
		var l = new Level();
		l.Blocks(-3, 0, 0, 3, 0, 0);
		l.Blocks(-3, 4, 0, 3, 4, 0);
		var a = (Jelly_Bianca)l.Jelly(Type.Bianca, -3, 1, 0);
		var b = (Jelly_Bloat)l.Jelly(Type.Bloat, -1, 1, 0);
		var c = (Jelly_Bubbles)l.Jelly(Type.Bubbles, 1, 1, 0);
		l.Load();
		// Specials are pressed in the order a, b, c, so two undos take back c's float and b's
		// bloat while Bianca keeps sticking. A third undo ends the sticking.
		foreach (var o in new Jelly[] { a, b, c }) o.Special();
		StandIn.Run(3);
		Assert.True(a.sticking && b.bloated && c.floating && c.position.y > 2);
		l.level.Undo();
		l.level.Undo();
		StandIn.Run(2);
		Assert.True(a.sticking && !b.bloated && !c.floating);
		Assert.Equal(V(1, 1, 0), c.position);
		l.level.Undo();
		Assert.False(a.sticking);
	}

	[Fact]
	public void AToggledPushBelongsToItsJellyNotToTheSharedJellyData()
	{
		var l = Floor();
		var a = l.Jelly(Type.Brute, -3, 1, 0);
		var b = l.Jelly(Type.Brute, 1, 1, 0);
		l.Crate(2, 1, 0);
		l.Load();
		Tap(KeyCode.Return);
		// Return toggles push on a, the selected brute. b does not push the crate at x = 2 and
		// climbs it, and the shared Brute data stays false.
		Assert.True(a.data.canPush);
		Swipe(b, RIGHT);
		Assert.Equal(V(2, 2, 0), b.position);
		Assert.False(l.data.jellies.FromType(Type.Brute).canPush);
	}

	// Seconds until a jelly's corners rest after the wobble of a move, at the frame time given.
	static float Wobble(Jelly j, Vector3 d, float pFrame)
	{
		// Returns seconds of frames at pFrame while the corners stay active after a 0.3 s move. It
		// stops at 20 s when the wobble never settles.
		j.Event_Touch_Swipe(d);
		StandIn.Run(0.3f, pFrame);
		var r = 0f;
		for (; j.corners.active && r < 20; r += pFrame) StandIn.Frame(pFrame);
		return r;
	}

	[Fact]
	public void TheWobbleLastsAsLongAtAnyFrameRate()
	{
		var l = Floor();
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		l.Load();
		var fast = Wobble(j, RIGHT, 1 / 120f);
		var slow = Wobble(j, LEFT, 1 / 30f);
		// Timings at 120 and 30 frames a second must agree within a factor of 2.5 either way.
		Assert.InRange(slow / fast, 0.4f, 2.5f);
	}

	[Fact]
	public void InAJellySpaceLevelEachJellyFallsAlongItsOwnDown()
	{
		var l = Floor();
		l.data.levels.level.jellySpace = true;
		l.Blocks(3, 1, 0, 3, 1, 0);
		var j = l.Jelly(Type.Brute, 0, 1, 0);
		// Turning 90 degrees about z maps the jelly's down (0,-1,0) to (1,0,0). It falls along +x
		// and stops at x = 2 against the block at (3,1,0), while k keeps plain down.
		j.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
		var k = l.Jelly(Type.Bloat, -2, 1, 0);
		l.Load();
		StandIn.Run(1.5f);
		Assert.Equal(V(2, 1, 0), j.position);
		Assert.Equal(V(-2, 1, 0), k.position);
	}

	[Fact]
	public void TheExitTakesAJellyOnlyWhileGravityPressesIntoIt()
	{
		var l = Floor();
		l.Blocks(4, 1, 0, 4, 1, 0);
		var e = l.Trigger<TriggerExit>(3, 1, 0);
		var j = l.Jelly(Type.Brute, 1, 1, 0);
		l.Load();
		// Under +x gravity the jelly slides onto the exit cell, held by the block at (4,1,0), and
		// the exit stays inactive. Turning gravity back down presses the jelly into the exit,
		// which takes it home and completes the level.
		l.level.Orientation_Flip_Manual(1);
		StandIn.Run(1);
		Assert.Equal(V(3, 1, 0), j.position);
		Assert.False(e.active || j.home);
		l.level.Orientation_Flip_Manual(-1);
		StandIn.Run(0.5f);
		Assert.True(e.active && j.home);
		Assert.Equal(PlayLevel.State.Completed, l.level.state);
	}

	[Fact]
	public void CratesFallAndLandOnlyInLevelsWhereThingsCanFall()
	{
		var l = Floor(-3, 1);
		l.Block<Block>(2, -3, 0);
		l.Block<Block>(-4, -3, 0);
		var j = (Jelly_Brute)l.Jelly(Type.Brute, -1, 1, 0);
		j.specialAlwaysOn = true;
		var a = l.Crate(0, 1, 0);
		var b = l.Crate(-2, 1, 0);
		l.Load();
		// The second push sends crate a off the floor's end at x = 1. It falls onto the block at
		// (2,-3,0), landing at (2,-2,0).
		Swipes(j, RIGHT, RIGHT);
		StandIn.Run(2);
		Assert.Equal(V(1, 1, 0), j.position);
		Assert.Equal(V(2, -2, 0), a.position);
		// Three left swipes push b to x = -3. The next push sends it past the floor, and because
		// things cannot fall now it stays at (-4,1,0).
		l.data.levels.level.thingsCanFall = false;
		Swipes(j, LEFT, LEFT, LEFT);
		Assert.Equal(V(-3, 1, 0), b.position);
		Swipe(j, LEFT);
		StandIn.Run(2);
		Assert.Equal(V(-4, 1, 0), b.position);
	}
}
