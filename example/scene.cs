using System;
using UnityEngine;

// what the game's Unity scene holds: the skater's proxies, camera rig, meshes, HUD, sounds and the level,
// with every public field wired as the inspector would; then the engine's player loop and the player's input
public class game_scene {

	public script_skater_handler skater;
	public script_scores_handler scores;
	public script_sound_handler sound;
	public script_GUI_handler ui;
	public script_rail_handler rails;

	public game_scene () {
		PlayerLoop.reset();
		var game = new GameObject("game");
		skater = game.AddComponent<script_skater_handler>();
		scores = game.AddComponent<script_scores_handler>();
		sound = game.AddComponent<script_sound_handler>();
		ui = game.AddComponent<script_GUI_handler>();
		rails = game.AddComponent<script_rail_handler>();
		skater.sound_script = sound;
		skater.ui_script = ui;
		skater.rail_script = rails;
		skater.score_script = scores;
		scores.gScript = skater;
		sound.gScript = skater;
		ui.gScript = skater;
		rails.gScript = skater;
		build_skater();
		build_hud();
		build_sounds();
		build_level();
	}
	///
	static Transform make (string name, Transform parent, float x, float y, float z) {
		var t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = new Vector3(x,y,z);
		return t;
	}
	///
	static Transform box (string name, Transform parent, Vector3 pos, float tilt, Vector3 size) {
		var t = make(name,parent,pos.x,pos.y,pos.z);
		t.localEulerAngles = new Vector3(tilt,0,0);
		t.localScale = size;
		return t;
	}
	///
	static Transform shown (Transform t) {
		t.gameObject.AddComponent<Renderer>();
		return t;
	}
	///
	void build_skater () {
		var s = skater;
		// proxies: main, ground, render; the top proxy sits above the skater and casts down
		s.m_proxy = make("proxy_main",null,0,0,0).gameObject;
		s.g_proxy = make("proxy_ground",null,0,0,0).gameObject;
		s.r_proxy = make("proxy_render",null,0,0,0).gameObject;
		var m = s.m_proxy.transform;
		s.t_trans = make("proxy_top",m,0,5,0);
		s.t_trans.localEulerAngles = new Vector3(90,0,0);
		s.bf_trans = make("proxy_colbox_f",m,0,0,1);
		s.bb_trans = make("proxy_colbox_b",m,0,0,-1);
		s.bb_trans.localEulerAngles = new Vector3(0,180,0);
		s.bl_trans = make("proxy_colbox_l",m,-1,0,0);
		s.bl_trans.localEulerAngles = new Vector3(0,90,0);
		s.br_trans = make("proxy_colbox_r",m,1,0,0);
		s.br_trans.localEulerAngles = new Vector3(0,-90,0);
		make("proxy_surface_rot",null,0,0,0);
		make("proxy_r360",null,0,0,0);
		s.sr2_trans = make("proxy_surface",null,0,0,0);
		s.vert_ptr = make("proxy_vert",null,0,0,0);
		s.vert_ptr.localEulerAngles = new Vector3(90,0,0); // looks down, as it does after each vert contact
		s.balance_ptr = make("proxy_balance",s.r_proxy.transform,0,0,0);
		// meshes
		s.skater_mesh = make("skater_mesh",s.r_proxy.transform,0,0,0);
		s.skater_mesh.gameObject.AddComponent<Animation>();
		s.sk_obj = shown(make("skater_body",s.skater_mesh,0,0,0));
		s.texA = new Texture2D { name = "skater_regular" };
		s.texB = new Texture2D { name = "skater_switch" };
		s.sk_obj.renderer.material.mainTexture = s.texA;
		s.shadow_mesh = make("shadow_mesh",s.g_proxy.transform,0,0,0);
		s.shadow_mesh.gameObject.AddComponent<Animation>();
		s.sm1 = shown(make("shadow_1",s.g_proxy.transform,0,0,0));
		s.sm2 = shown(make("shadow_2",s.g_proxy.transform,0,0,0));
		s.sm3 = shown(make("shadow_3",s.g_proxy.transform,0,0,0));
		// camera rig
		s.cambox_root = make("cambox_root",null,0,0,0).gameObject;
		var root = s.cambox_root.transform;
		s.campos_1 = make("campos_1",root,0,12,-30);
		s.campos_2 = make("campos_2",root,0,10,-25);
		s.campos_3 = make("campos_3",root,0,-10,-30);
		s.campos_end = make("campos_end",root,20,8,20);
		// behind the start point
		s.cambox_tail = make("cambox_tail",null,0,12,-330);
		s.cam = make("camera",null,0,12,-330).gameObject.AddComponent<Camera>();
		s.fader = make("fader",null,0,0,0).gameObject.AddComponent<GUITexture>();
		s.gtext = make("gtext",null,0,0,0).gameObject.AddComponent<GUIText>();
	}
	///
	void build_hud () {
		var hud = make("hud",null,0,0,0);
		scores.UIscore_total = make("UIscore_total",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UIscore_current = make("UIscore_current",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UItrick_new = make("UItrick_new",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UItrick_prev = make("UItrick_prev",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UItime = make("UItime",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UIbonus = make("UIbonus",hud,0,0,0).gameObject.AddComponent<SpriteText>();
		scores.UIstance = shown(make("UIstance",hud,0,0,0)).gameObject.AddComponent<UIStateToggleBtn>();
		scores.UImessage = shown(make("UImessage",hud,0,0,0)).gameObject.AddComponent<UIStateToggleBtn>();
		scores.UImessage2 = scores.UImessage.transform;
		scores.UIbalance = shown(make("UIbalance",hud,0,0,0));
		scores.UIknob = shown(make("UIknob",hud,0,0,0));
	}
	///
	void build_sounds () {
		var s = sound;
		s.as_sfx = make("as_sfx",null,0,0,0).gameObject.AddComponent<AudioSource>();
		s.as_roll = make("as_roll",null,0,0,0).gameObject.AddComponent<AudioSource>();
		s.as_grind = make("as_grind",null,0,0,0).gameObject.AddComponent<AudioSource>();
		s.as_bgm = make("as_bgm",null,0,0,0).gameObject.AddComponent<AudioSource>();
		s.as_misc = make("as_misc",null,0,0,0).gameObject.AddComponent<AudioSource>();
		foreach(var f in typeof(script_sound_handler).GetFields()) {
			if(f.FieldType == typeof(AudioClip)) f.SetValue(s,new AudioClip { name = f.Name });
		}
		s.as_bgm.clip = new AudioClip { name = "bgm" };
		s.as_roll.clip = s.sfx_roll;
		s.as_grind.clip = s.sfx_railGrind;
		// looping sources that play on awake
		s.as_roll.Play();
		s.as_grind.Play();
	}
	///
	void build_level () {
		// the skater starts at the south end facing north, along the rail and towards the quarter pipe
		var points = make("points",null,0,0,0);
		skater.start_node = make("point_start",points,0,0,-300);
		make("point_north",points,0,0,250);
		make("point_west",points,-80,0,0);
		var col = make("collision",null,0,0,0);
		box("ground",col,new Vector3(0,-5,0),0,new Vector3(200,10,2000));
		// below the west edge, the pit that falling off the world drops into
		box("pit",col,new Vector3(0,-45,0),0,new Vector3(2000,10,4000));
		// a wall along the east side
		box("wall",col,new Vector3(95,10,0),0,new Vector3(10,20,1000));
		// the quarter pipe at the north end: a transition of tilted boxes, then the vertical vert wall
		var z = 300f;
		var y = 0f;
		var angles = new float[] { 25, 50, 75 };
		for(int i = 0; i < angles.Length; i++) {
			var a = angles[i] * Mathf.Deg2Rad;
			var len = 12f;
			var dz = (float)Math.Cos(a) * len;
			var dy = (float)Math.Sin(a) * len;
			var normal = new Vector3(0,(float)Math.Cos(a),-(float)Math.Sin(a));
			var center = new Vector3(0,y + dy / 2,z + dz / 2) - normal * 1;
			box("ramp" + (i + 1),col,center,-angles[i],new Vector3(200,2,len));
			z += dz;
			y += dy;
		}
		// rests at y 0 (reaching 40 above the transition): the skater's vert transitions move it away and back
		rails.vObj = box("vert1",col,new Vector3(0,0,z + 5),0,new Vector3(200,2 * (y + 40),10));
		// a rail of five nodes, 3 units up
		var rail = make("rail1",make("rails",null,0,0,0),0,0,0);
		for(int i = 0; i < 5; i++) make("node" + (i + 1),rail,0,3,-150 + i * 25);
	}
	///
	// one line of input: a stick direction (U D L R) and/or action buttons (1..4) held for some frames,
	// "-" for nothing, "tilt Y" for the device's tilt, "pause" for the pause button
	public void play (string line) {
		var words = line.Trim().Split(new char[] { ' ' },StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return;
		if(words[0] == "tilt") {
			Input.acceleration = new Vector3(0,float.Parse(words[1]),0);
			return;
		}
		if(words[0] == "pause") {
			skater.pause_game();
			return;
		}
		var count = words.Length > 1 ? int.Parse(words[1]) : 1;
		var keys = words[0];
		Input.axes["Horizontal"] = keys.Contains("L") ? -1 : keys.Contains("R") ? 1 : 0;
		Input.axes["Vertical"] = keys.Contains("U") ? 1 : keys.Contains("D") ? -1 : 0;
		for(int i = 0; i < count; i++) {
			if(keys.Contains("1")) skater.apply_button1();
			if(keys.Contains("2")) skater.apply_button2();
			if(keys.Contains("3")) skater.apply_button3();
			if(keys.Contains("4")) skater.apply_button4();
			PlayerLoop.frame();
		}
		Input.axes.Clear();
	}
	///
	public string hud () {
		var s = skater;
		var line = string.Format(
			"{0}{17} {1} {2} | new: {3} | prev: {4} | bonus: {5} | {6} | msg: {7} {8} | balance: {9} | {10} speed {11:F2} at {12} | cam {13} | roll {14:F2} grind {15:F2} | sounds: {16}",
			scores.UItime.Text,scores.UIscore_total.Text,scores.UIscore_current.Text,
			scores.UItrick_new.Text,scores.UItrick_prev.Text,scores.UIbonus.Text,scores.UIstance.StateName,
			scores.UImessage.StateName,scores.UImessage2.renderer.enabled ? "shown" : "hidden",
			scores.UIbalance.renderer.enabled ? "shown" : "off",
			s.myStat,s.mySpeed,s.m_trans.position,s.cam.transform.position,sound.as_roll.volume,sound.as_grind.volume,
			string.Join(" ",AudioSource.played),scores.UItime.color.g < 1 ? " (red)" : "");
		AudioSource.played.Clear();
		return line;
	}
}
