/*
 * Adds box colliders to each child of the object named collision, stores each child of rails as an
 * ordered array of its nodes, and lists the children of points as restart spots. find_node snaps
 * the skater to the nearest rail node within reach and picks a grind direction from its heading.
 * follow_nodes then moves it toward the next node on each call, and calls the skater's release
 * once the index runs past either end. find_point sets restartPos to the nearest point. init_rails
 * and init_points fill the lists that find_node and find_point read.
 */
using UnityEngine;
using System.Collections.Generic;

// colliders of the level, grind rails and restart points
public class script_rail_handler : MonoBehaviour { // script name is usually gameObject name + "_handler"

	public script_skater_handler gScript; // name of required handler script
	public Transform vObj;
	public bool isNode;
	public bool isOnSlider;
	public bool resetTrick;
	public string grindTrick;
	public Vector3 lastPos;
	//---
	List<Transform[]> rails = new List<Transform[]>();
	List<Transform> points = new List<Transform>();
	Transform[] rail;
	int nodeNo;
	int nodeDir;

	public void apply_colliders () {
		foreach(Transform child in GameObject.Find("collision").transform) {
			child.gameObject.AddComponent<BoxCollider>();
		}
	}
	///
	public void init_rails () {
		foreach(Transform r in GameObject.Find("rails").transform) {
			var nodes = new List<Transform>();
			foreach(Transform node in r) nodes.Add(node);
			rails.Add(nodes.ToArray());
		}
	}
	///
	public void init_points () {
		foreach(Transform point in GameObject.Find("points").transform) points.Add(point);
	}
	///
	public void find_node () {
		var reach = 15f;
		var pos = gScript.m_trans.position;
		var nearest = reach;
		rail = null;
		foreach(var nodes in rails) {
			for(int i = 0; i < nodes.Length; i++) {
				var dist = Vector3.Distance(pos,nodes[i].position);
				// With nearest starting at reach, the <= test keeps a node exactly 15 away. On
				// equal distances the later node wins.
				if(dist <= nearest) {
					nearest = dist;
					rail = nodes;
					nodeNo = i;
				}
			}
		}
		if(rail == null) return;
		// face along the rail the way it was heading
		var along = rail[Mathf.Min(nodeNo + 1,rail.Length - 1)].position - rail[Mathf.Max(nodeNo - 1,0)].position;
		if(Vector3.Dot(gScript.m_trans.forward,along) >= 0) nodeDir = 1;
		else nodeDir = -1;
		gScript.m_trans.position = rail[nodeNo].position;
		lastPos = rail[nodeNo].position;
		// The index now names the target node. It can fall out of range when the found node is an
		// end, and follow_nodes then drops the skater off on its next call.
		nodeNo += nodeDir;
		if(nodeNo >= 0 && nodeNo < rail.Length) gScript.m_trans.LookAt(rail[nodeNo].position,Vector3.up);
		isNode = true;
		isOnSlider = true;
		gScript.isGrind = true;
		gScript.inAir = false;
		gScript.sound_script.play_audio("rHit");
		if(resetTrick) {
			gScript.sCommand = grindTrick;
			gScript.push_command();
			resetTrick = false;
		}
	}
	///
	public void follow_nodes () {
		if(isOnSlider) {
			if(nodeNo < 0 || nodeNo >= rail.Length) {
				// past the last node: drop off
				gScript.release_balance_grind("grind",0);
				return;
			}
			var m_trans = gScript.m_trans;
			var next = rail[nodeNo].position;
			// Distance per frame is speed times 60 times deltaTime, so at 60 frames a second it
			// equals mySpeed. When the next node lies within that step, the skater is placed on it
			// exactly and does not overshoot.
			var step = gScript.mySpeed * 60 * Time.deltaTime;
			if(Vector3.Distance(m_trans.position,next) <= step) {
				m_trans.position = next;
				nodeNo += nodeDir;
				if(nodeNo >= 0 && nodeNo < rail.Length) m_trans.LookAt(rail[nodeNo].position,Vector3.up);
			} else {
				m_trans.LookAt(next,Vector3.up);
				m_trans.Translate(0,0,step,Space.Self);
			}
			lastPos = m_trans.position;
		}
	}
	///
	public void find_point () {
		var nearest = Mathf.Infinity;
		foreach(var point in points) {
			var dist = Vector3.Distance(gScript.m_trans.position,point.position);
			if(dist < nearest) {
				nearest = dist;
				gScript.restartPos = point.position;
			}
		}
	}
}
