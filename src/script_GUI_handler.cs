using UnityEngine;

// the on-screen stick and action buttons
public class script_GUI_handler : MonoBehaviour { // script name is usually gameObject name + "_handler"

	public script_skater_handler gScript; // name of required handler script
	// action buttons, set by apply_button1..4 each frame they are held
	public bool p1;
	public bool p2;
	public bool p3;
	public bool p4;

	public void update_UI () {
		var deadZone = 0.2f;
		var stickX = Input.GetAxis("Horizontal");
		var stickY = Input.GetAxis("Vertical");
		// stick
		gScript.button_U = stickY > deadZone;
		gScript.button_D = stickY < -deadZone;
		gScript.button_L = stickX < -deadZone;
		gScript.button_R = stickX > deadZone;
		gScript.pressureX = Mathf.Abs(stickX);
		gScript.pressureY = Mathf.Abs(stickY);
		if(gScript.button_U) gScript.push_skater();
		// repeat buttons
		gScript.button_1 = p1;
		gScript.button_2 = p2;
		gScript.button_3 = p3;
		gScript.button_4 = p4;
		p1 = false;
		p2 = false;
		p3 = false;
		p4 = false;
	}
	///
	public void reset_stick () {
		gScript.button_U = false;
		gScript.button_D = false;
		gScript.button_L = false;
		gScript.button_R = false;
		gScript.pressureX = 0;
		gScript.pressureY = 0;
	}
}
