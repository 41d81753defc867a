/*
 * Each test builds a fresh game_scene and drives it with the same typed lines that Main reads: a
 * stick and button word plus a frame count. It then checks the skater, scores and sound fields
 * after the frames have run. Input.axes, AudioSource.played and PlayerLoop are static and shared
 * by every scene, so parallel test runs are turned off to keep one test's input and sounds out of
 * another's.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// one test a job, played through the example's scene and input the way a player would
public class job_tests {

	/// <summary>
	/// Mirrors Main: the scene constructor resets PlayerLoop, and one idle frame runs before the
	/// given lines so the round has begun.
	/// </summary>
	internal static game_scene start (params string[] lines) {
		var game = new game_scene();
		game.play("- 1");
		play(game,lines);
		return game;
	}
	///
	internal static void play (game_scene game, params string[] lines) {
		// Lines run in order, and each one plays all its frames before the next starts.
		foreach(var line in lines) game.play(line);
	}
	///
	internal static bool played (string clip) { return AudioSource.played.Contains(clip); }
	///
	// push off, then hold 4 and release over the ground: in the air a few frames later
	internal static readonly string[] ollie = { "U 60", "- 10", "4 10", "- 5" };

	/// <summary>
	/// The first idle frame alone already shows the full clock, zeroed scores, Regular stance, idle
	/// state and the music.
	/// </summary>
	[Fact]
	public void round_start () {
		var g = start();
		Assert.Equal("05:00", g.scores.UItime.Text);
		Assert.Equal("000000", g.scores.UIscore_total.Text);
		Assert.Equal("00000", g.scores.UIscore_current.Text);
		Assert.Equal("Regular", g.scores.UIstance.StateName);
		Assert.Equal("idle", g.skater.myStat);
		// build_level places start_node at (0,0,-300), so the skater spawns there.
		Assert.Equal(g.skater.start_node.position, g.skater.m_trans.position);
		Assert.True(played("bgm"));
	}

	[Fact]
	public void round_clock_ends_the_round_and_starts_a_new_one () {
		// Sixty frames take one second off the clock. A further 60 * 289 frames leave 300 - 1 -
		// 289 = 10 seconds.
		var g = start("- 60");
		Assert.Equal("04:59", g.scores.UItime.Text);
		play(g,"- " + 60 * 289);
		Assert.Equal("00:10", g.scores.UItime.Text);
		// A green channel of 0 is what hud() reports as red.
		Assert.Equal(0, g.scores.UItime.color.g);
		Assert.True(played("sfx_beep"));
		// 720 frames is 12 seconds, which runs past zero and ends the round; 240 more frames start
		// a new round at 05:00.
		play(g,"- 720");
		Assert.Equal("roundend", g.skater.myStat);
		Assert.Equal("TimeUp", g.scores.UImessage.StateName);
		Assert.True(g.scores.UImessage2.renderer.enabled);
		Assert.True(played("sfx_gameend"));
		play(g,"- 240");
		Assert.Equal("game", g.skater.gMode);
		Assert.Equal("05:00", g.scores.UItime.Text);
		play(g,"- 60");
		Assert.Equal("04:59", g.scores.UItime.Text);
	}

	[Fact]
	public void ride_push_roll_brake_and_turn () {
		var g = start();
		var camera = g.skater.cam.transform.position;
		play(g,"U 60");
		Assert.True(played("sfx_push"));
		var pushed = g.skater.mySpeed;
		Assert.True(pushed > 2);
		// The rolling sound's volume tracks half the speed.
		Assert.Equal(pushed / 2, g.sound.as_roll.volume);
		play(g,"- 60");
		Assert.True(g.skater.mySpeed < pushed);
		// The camera starts at z -330, 30 units behind the skater, and follows forward while
		// staying behind it.
		Assert.True(g.skater.cam.transform.position.z > camera.z + 50);
		Assert.True(g.skater.cam.transform.position.z < g.skater.m_trans.position.z);
		play(g,"L 60");
		Assert.InRange(g.skater.m_trans.eulerAngles.y,300,350);
		var rolling = g.skater.mySpeed;
		play(g,"D 30");
		Assert.True(played("sfx_brake"));
		Assert.True(g.skater.mySpeed < rolling - 0.3f);
		// kickturn at a stop
		g = start("R 60");
		Assert.Equal(0, g.skater.mySpeed);
		Assert.Equal("kickturn_right_start", g.skater.nextAnim);
		Assert.InRange(g.skater.m_trans.eulerAngles.y,10,40);
	}

	[Fact]
	public void ollie_nollie_and_shove_it_score_and_land () {
		var g = start("U 60", "- 10", "4 10");
		Assert.Equal("crouch", g.skater.myStat);
		// Holding button 4 on the ground crouches and builds pop; the ollie fires once the button
		// is released.
		Assert.Equal(3.4f, g.skater.pop);
		play(g,"- 5");
		Assert.True(g.skater.inAir);
		Assert.True(played("sfx_ollie"));
		// U with 4 in the air gives a nollie.
		play(g,"- 120", "U4 10", "U 5");
		Assert.Equal(" NOLLIE", g.scores.UItrick_new.Text);
		play(g,"- 60");
		Assert.True(played("sfx_land"));
		Assert.Contains(g.scores.UImessage.StateName, new[] { "Awesome", "Sick" });
		play(g,"- 160");
		// Total score is banked only after the landing message has had its frames.
		Assert.Equal("000003", g.scores.UIscore_total.Text);
		play(g,"L4 10", "L 1");
		Assert.Equal(" SHOVE-IT BS", g.scores.UItrick_new.Text);
	}

	[Fact]
	public void kickflip_on_the_ground_and_flip_tricks_in_the_air () {
		// Button 3 on the ground both launches and flips.
		var g = start("U 60", "- 10", "3 5", "- 1");
		Assert.Equal(" KICKFLIP", g.scores.UItrick_new.Text);
		Assert.True(g.skater.inAir);
		// A second ollie, then D with 3 in the air.
		play(g,"- 120", "4 10", "- 5", "D3 1");
		Assert.Equal(" IMPOSSIBLE", g.scores.UItrick_new.Text);
		Assert.Equal("trick3D", g.skater.myStat);
	}

	[Fact]
	public void grab_multiplier_grows_while_held_and_ground_grabs () {
		var g = start(ollie);
		play(g,"1 10");
		Assert.Equal(" METHOD", g.scores.UItrick_new.Text);
		var held = g.scores.gBaseMultiplier;
		play(g,"1 25");
		// 25 more frames holding the grab add 2.5 to the multiplier, which is 0.1 a frame.
		Assert.Equal(held + 2.5f, g.scores.gBaseMultiplier);
		play(g,"- 1");
		Assert.Equal("trick1_end", g.skater.myStat);
		// D with 1 while on the ground grabs without a jump.
		play(g,"- 120", "D1 1");
		Assert.Equal(" BENIHANA", g.scores.UItrick_new.Text);
	}

	[Fact]
	public void spin_180_lands_switched () {
		var g = start(ollie);
		// 40 frames of L in the air make a full 180.
		play(g,"L 40");
		Assert.Equal("180 AIR", g.scores.UItrick_new.Text);
		play(g,"- 60");
		Assert.True(played("sfx_land"));
		Assert.Equal("Switch", g.scores.UIstance.StateName);
		Assert.True(g.skater.isSwitched);
	}

	[Fact]
	public void grind_follows_the_rail_to_its_end_and_drops_off () {
		// Waiting 20 frames after the release reaches the rail's nodes at y 3 between z -150 and
		// -50; rule_tests shows that 5 frames fall short.
		var g = start("U 60", "- 10", "4 10", "- 20", "2 3");
		Assert.True(g.skater.isGrind);
		Assert.Equal(" 50/50", g.scores.UItrick_new.Text);
		Assert.True(played("sfx_railHit"));
		Assert.True(g.scores.UIbalance.renderer.enabled);
		Assert.Equal(1, g.sound.as_grind.volume);
		Assert.Equal(3, g.skater.m_trans.position.y, 2);
		// Tilt one way and then the other keeps the balance knob off its edges until the rail's
		// last node at z -50 is passed.
		play(g,"- 15", "tilt 1", "- 20", "tilt -1", "- 20");
		Assert.False(g.skater.isGrind);
		Assert.True(g.skater.m_trans.position.z > -50);
		play(g,"- 10");
		Assert.True(played("sfx_land"));
		Assert.Equal("4 X 3 PTS.", g.scores.UIbonus.Text);
	}

	[Fact]
	public void nose_manual_and_egg_plant_balance_on_the_meter () {
		var g = start(ollie);
		// U, a gap, then U again within a few frames is a double tap that starts a nose manual.
		play(g,"- 15", "U 3", "- 3", "U 3", "- 40");
		Assert.Equal(" NOSE MANUAL", g.scores.UItrick_new.Text);
		Assert.True(g.skater.isBalance);
		Assert.True(g.scores.UIbalance.renderer.enabled);
		// Three pushes carry the skater far up the level before the L double tap.
		g = start("U 60", "- 60", "U 60", "- 60", "U 60", "- 10", "L 3", "- 3", "L 3", "- 40");
		Assert.Equal(" EGG PLANT", g.scores.UItrick_new.Text);
		Assert.True(g.skater.isPlant);
	}

	[Fact]
	public void vert_goes_up_turns_comes_down_and_rides_on () {
		// Three pushes roll the skater up the quarter pipe at the north end.
		var g = start("U 60", "- 60", "U 60", "- 60", "U 60", "- 60");
		Assert.True(g.skater.isVertJump);
		play(g,"- 40");
		Assert.True(g.skater.m_trans.position.y > 30);
		play(g,"- 120");
		Assert.False(g.skater.inAir);
		Assert.Equal(0, g.skater.m_trans.position.y, 1);
		// The skater comes back down facing south, at yaw 180.
		Assert.Equal(180, g.skater.m_trans.eulerAngles.y, 1);
		Assert.True(g.skater.mySpeed > 1);
	}

	[Fact]
	public void bail_then_respawn_at_the_nearest_restart_point () {
		var g = start(ollie);
		// L for 25 frames is short of the 40 that made a 180, and the landing bails.
		play(g,"L 25", "- 60");
		Assert.Equal("bail", g.skater.myStat);
		Assert.True(played("sfx_bail"));
		play(g,"U 20");
		Assert.Equal("bail", g.skater.myStat);
		// Stick input is ignored while bailing.
		Assert.Equal(0, g.skater.pressureY);
		play(g,"- 30");
		Assert.Equal("idle", g.skater.myStat);
		// (-80,0,0) is point_west from build_level.
		Assert.Equal(new Vector3(-80,0,0), g.skater.m_trans.position);
	}

	[Fact]
	public void pause_freezes_the_skater_and_the_clock () {
		// Only 61 frames run before the pause, so the clock shows 04:59.
		var g = start("U 60", "pause", "- 120");
		var frozen = g.skater.m_trans.position;
		Assert.Equal("04:59", g.scores.UItime.Text);
		Assert.Equal(0, g.skater.skater_mesh.animation["push_cycle"].speed);
		play(g,"- 60");
		Assert.Equal(frozen, g.skater.m_trans.position);
		// Pausing again resumes both the clock and the skater's motion.
		play(g,"pause", "- 60");
		Assert.Equal("04:58", g.scores.UItime.Text);
		Assert.True(g.skater.m_trans.position.z > frozen.z);
	}
}
