/*
 * Calls score and rail methods directly, or plays short input lines, to pin the scoring, combo,
 * balance, input and restart rules that the job tests build on. Every test starts from a scene
 * made by job_tests.start.
 */
using System;
using UnityEngine;
using Xunit;

// the rules that the jobs rest on
public class rule_tests {

	static game_scene start (params string[] lines) { return job_tests.start(lines); }

	[Fact]
	public void combo_scores_multiplied_and_banked_on_landing () {
		var g = start(job_tests.ollie);
		// In the air: a kickflip, a wait, then a 5-frame grab, then the landing.
		job_tests.play(g,"3 1", "- 31", "1 5", "- 40");
		Assert.Equal(" METHOD", g.scores.UItrick_new.Text);
		Assert.Equal("KICKFLIP", g.scores.UItrick_prev.Text.Trim());
		Assert.Equal("MegaCombo", g.scores.UImessage.StateName);
		Assert.Equal("5 X 11 PTS.", g.scores.UIbonus.Text);
		// 5 × 11 = 55 is shown pending, then added to the total after the landing frames.
		Assert.Equal("00055", g.scores.UIscore_current.Text);
		job_tests.play(g,"- 250");
		Assert.Equal("000055", g.scores.UIscore_total.Text);
	}

	[Fact]
	public void repeated_tricks_score_less_each_time () {
		var s = start().scores;
		var scores = new int[5];
		for(int i = 0; i < 5; i++) {
			// The same trick is scored five times in a row.
			s.compute_base_score("trick3");
			scores[i] = s.gBaseScore;
		}
		// Each repeat adds less to gBaseScore: 4, 3, 2, 1, then 0.
		Assert.Equal(new[] { 4, 7, 9, 10, 10 }, scores);
	}

	[Fact]
	public void combo_messages_follow_the_multiplier () {
		var s = start().scores;
		foreach(var expected in new[] { "Combo", "MegaCombo", "MonsterCombo" }) {
			s.compute_base_score("trick1");
			s.compute_base_score("trick3");
			// Raising the multiplier by 1.5 or 5.5 before a perfect landing moves the message up
			// one combo tier.
			if(expected != "Combo") s.increase_multiplier(expected == "MegaCombo" ? 1.5f : 5.5f);
			s.check_tricklist("perfect");
			Assert.Equal(expected, s.UImessage.StateName);
		}
	}

	[Fact]
	public void scores_are_zero_padded () {
		var s = start().scores;
		// Current score is padded to five digits and the total to six.
		s.format_string("7", "currentscore");
		s.format_string("1234", "totalscore");
		Assert.Equal("00007", s.UIscore_current.Text);
		Assert.Equal("001234", s.UIscore_total.Text);
	}

	[Fact]
	public void a_bail_loses_the_pending_points () {
		var s = start().scores;
		s.compute_base_score("trick1");
		s.compute_base_score("trick3");
		// A failed landing loses the 27 pending points; nothing reaches the total.
		s.check_tricklist("fail");
		Assert.Equal("PointsLost", s.UImessage.StateName);
		Assert.Equal("27 PTS.", s.UIbonus.Text);
		Assert.Equal(0, s.gTotalScore);
		Assert.Equal("00000", s.UIscore_current.Text);
		// A fail after a single trick disables the message and clears the trick name.
		s.compute_base_score("trick3");
		s.check_tricklist("fail");
		Assert.Equal("Disabled", s.UImessage.StateName);
		Assert.Equal("", s.UItrick_new.Text);
	}

	[Fact]
	public void tilt_steers_the_balance_knob_and_its_edge_bails () {
		var g = start(job_tests.ollie);
		job_tests.play(g,"- 15", "U 3", "- 3", "U 3", "- 40", "tilt -1", "- 10");
		var knob = g.scores.UIknob.position.x;
		// Ten frames at tilt 1 move the knob 0.2 toward -x, which is 0.02 a frame.
		job_tests.play(g,"tilt 1", "- 10");
		Assert.Equal(knob - 0.2f, g.scores.UIknob.position.x, 2);
		// Sixty more frames push the knob to its edge, which bails and hides the meter.
		job_tests.play(g,"- 60");
		Assert.Equal("bail", g.skater.myStat);
		Assert.False(g.skater.isBalance);
		Assert.False(g.scores.UIbalance.renderer.enabled);
	}

	[Fact]
	public void stick_dead_zone_and_repeat_buttons () {
		var g = start();
		// 0.1 is inside the 0.2 dead zone, so U stays off; -0.5 sets L with pressure 0.5.
		Input.axes["Vertical"] = 0.1f;
		Input.axes["Horizontal"] = -0.5f;
		g.skater.apply_button3();
		PlayerLoop.frame();
		Assert.False(g.skater.button_U);
		Assert.True(g.skater.button_L);
		Assert.Equal(0.5f, g.skater.pressureX);
		Assert.True(g.skater.button_3);
		Assert.False(g.ui.p3);
		// update_UI clears p3 after copying it, so button_3 lasts one frame.
		PlayerLoop.frame();
		Assert.False(g.skater.button_3);
	}

	[Fact]
	public void grinding_needs_a_node_within_reach () {
		// Five frames after the release, no node is in reach and the skater stays in the ollie.
		var g = start("U 60", "- 10", "4 10", "- 5", "2 3");
		Assert.False(g.skater.isGrind);
		Assert.Equal("ollie", g.skater.myStat);
	}

	[Fact]
	public void restart_point_is_the_nearest_one () {
		var g = start();
		// At z 200, point_north is 50 away, closer than start (500) or west (about 215).
		g.skater.m_trans.position = new Vector3(0,0,200);
		g.rails.find_point();
		Assert.Equal(new Vector3(0,0,250), g.skater.restartPos);
		// Here west is about 108 away against about 204 for start.
		g.skater.m_trans.position = new Vector3(-40,0,-100);
		g.rails.find_point();
		Assert.Equal(new Vector3(-80,0,0), g.skater.restartPos);
	}

	[Fact]
	public void a_wall_turns_the_skater_back_and_three_quick_bumps_restart () {
		// Facing right, the push reaches the east wall whose face is at x 90.
		var g = start("R 40", "U 60", "- 112");
		Assert.Equal("revert", g.skater.myStat);
		Assert.True(g.skater.isSwitched);
		Assert.Equal(192, g.skater.m_trans.eulerAngles.y, 1);
		// Two more turns straight after the wall bump send the skater to restartPos.
		g.skater.rotate_180(1);
		g.skater.rotate_180(1);
		Assert.Equal(g.skater.restartPos, g.skater.m_trans.position);
	}

	[Fact]
	public void falling_off_the_world_puts_the_skater_back () {
		// Turning left drives the skater past the ground's edge at x -100; it is put back near
		// that edge instead of landing in the pit at y -40.
		var g = start("U 60", "L 150", "- 60");
		Assert.InRange(g.skater.m_trans.position.x, -102, -90);
		Assert.True(g.skater.m_trans.position.y > -3);
	}

	[Fact]
	public void clock_minute_boundary () {
		// 3601 frames leave exactly four minutes.
		var g = start("- 3600");
		Assert.Equal("04:00", g.scores.UItime.Text);
		job_tests.play(g,"- 60");
		Assert.Equal("03:59", g.scores.UItime.Text);
		// The clock stays white, with green channel 1, well above ten seconds.
		Assert.Equal(1, g.scores.UItime.color.g);
	}
}
