// Stand-in for the Unity 4 engine (UnityEngine), which can't be had here.
// Only the members that the game's scripts and its start call, in Unity's own conventions
// (Y up, Z forward, Euler order z-x-y, angles in degrees), plus a stand-in-only player loop
// (PlayerLoop.frame) that runs one frame a call the way the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public enum Space { World, Self }

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0,0,0); } }
		public static Vector3 up { get { return new Vector3(0,1,0); } }
		public static Vector3 down { get { return new Vector3(0,-1,0); } }
		public static Vector3 forward { get { return new Vector3(0,0,1); } }
		public static Vector3 right { get { return new Vector3(1,0,0); } }
		public float magnitude { get { return (float)Math.Sqrt(x*x + y*y + z*z); } }
		public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x+b.x, a.y+b.y, a.z+b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x-b.x, a.y-b.y, a.z-b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x*d, a.y*d, a.z*d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x/d, a.y/d, a.z/d); }
		public static bool operator == (Vector3 a, Vector3 b) { var d = a - b; return d.x*d.x + d.y*d.y + d.z*d.z < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString () { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
		public static float Dot (Vector3 a, Vector3 b) { return a.x*b.x + a.y*b.y + a.z*b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3(a.y*b.z - a.z*b.y, a.z*b.x - a.x*b.z, a.x*b.y - a.y*b.x); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x*b.x, a.y*b.y, a.z*b.z); }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static float Angle (Vector3 from, Vector3 to) {
			return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * Mathf.Rad2Deg;
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0,0,0,1); } }
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w*b.x + a.x*b.w + a.y*b.z - a.z*b.y,
				a.w*b.y + a.y*b.w + a.z*b.x - a.x*b.z,
				a.w*b.z + a.z*b.w + a.x*b.y - a.y*b.x,
				a.w*b.w - a.x*b.x - a.y*b.y - a.z*b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			var n = axis.normalized;
			var h = angle * Mathf.Deg2Rad / 2;
			var s = (float)Math.Sin(h);
			return new Quaternion(n.x*s, n.y*s, n.z*s, (float)Math.Cos(h));
		}
		// turns about z, then x, then y
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles {
			get {
				Vector3 r = this * Vector3.right, u = this * Vector3.up, f = this * Vector3.forward;
				float ex, ey, ez;
				ex = (float)Math.Asin(Mathf.Clamp(-f.y, -1, 1));
				if(Math.Abs(f.y) < 0.99999f) {
					ey = (float)Math.Atan2(f.x, f.z);
					ez = (float)Math.Atan2(r.y, u.y);
				} else {
					ey = (float)Math.Atan2(-r.z, r.x);
					ez = 0;
				}
				return new Vector3(wrap(ex * Mathf.Rad2Deg), wrap(ey * Mathf.Rad2Deg), wrap(ez * Mathf.Rad2Deg));
			}
		}
		static float wrap (float a) { a %= 360; if(a < 0) a += 360; return a >= 359.9999f ? 0 : a; }
		public static Quaternion FromToRotation (Vector3 from, Vector3 to) {
			from = from.normalized; to = to.normalized;
			var axis = Vector3.Cross(from, to);
			if(axis.magnitude < 1e-6f) {
				if(Vector3.Dot(from, to) > 0) return identity;
				axis = Vector3.Cross(from, Vector3.right);
				if(axis.magnitude < 1e-6f) axis = Vector3.Cross(from, Vector3.up);
			}
			return AngleAxis(Vector3.Angle(from, to), axis);
		}
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
			var f = forward.normalized;
			var r = Vector3.Cross(up, f).normalized;
			if(r.magnitude < 0.5f) r = Vector3.Cross(Vector3.up, f).normalized;
			if(r.magnitude < 0.5f) r = Vector3.right;
			var u = Vector3.Cross(f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if(tr > 0) {
				float s = (float)Math.Sqrt(tr + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
			} else if(m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if(m11 > m22) {
				float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
			}
			return q;
		}
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float d = a.x*b.x + a.y*b.y + a.z*b.z + a.w*b.w;
			if(d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float ka, kb;
			if(d > 0.9995f) { ka = 1 - t; kb = t; }
			else {
				var th = Math.Acos(d);
				var s = Math.Sin(th);
				ka = (float)(Math.Sin((1 - t) * th) / s);
				kb = (float)(Math.Sin(t * th) / s);
			}
			var q = new Quaternion(a.x*ka + b.x*kb, a.y*ka + b.y*kb, a.z*ka + b.z*kb, a.w*ka + b.w*kb);
			var n = (float)Math.Sqrt(q.x*q.x + q.y*q.y + q.z*q.z + q.w*q.w);
			return new Quaternion(q.x/n, q.y/n, q.z/n, q.w/n);
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Abs (float a) { return Math.Abs(a); }
		public static float Clamp (float v, float lo, float hi) { return v < lo ? lo : v > hi ? hi : v; }
		public static float Clamp01 (float v) { return Clamp(v, 0, 1); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Time {
		/// <summary>
		/// Fixed at one sixtieth of a second here. In Unity it is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float time { get { return PlayerLoop.frameCount / 60f; } }
	}

	public static class Input {
		public static Vector3 acceleration; // set by the host: the device's tilt
		public static Dictionary<string, float> axes = new Dictionary<string, float>(); // set by the host: the stick
		public static float GetAxis (string axisName) {
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}
	}

	public static class Random {
		/// <summary>
		/// Seeded with 1 here, so every run gives the same sequence. Unity seeds its generator
		/// differently on each run.
		/// </summary>
		public static System.Random rng = new System.Random(1);
		public static int Range (int min, int max) { return rng.Next(min, max); }
	}

	public class Object {
		public string name;
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		public Transform transform;
		List<Component> components = new List<Component>();
		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}
		public static GameObject Find (string name) { return all.Find(g => g.name == name); }
		/// <summary>
		/// Awake is only called on the next PlayerLoop.frame here. Unity calls Awake inside
		/// AddComponent on an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			var b = c as MonoBehaviour;
			if(b != null) PlayerLoop.behaviours.Add(b);
			var a = c as Animation;
			if(a != null) PlayerLoop.animations.Add(a);
			var bc = c as BoxCollider;
			if(bc != null) Physics.colliders.Add(bc);
			return c;
		}
		public T GetComponent<T> () where T : Component {
			foreach(var c in components) if(c is T) return (T)c;
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public Animation animation { get { return gameObject.GetComponent<Animation>(); } }
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1,1,1);
		Transform _parent;
		List<Transform> children = new List<Transform>();
		public Transform parent {
			get { return _parent; }
			set { if(_parent != null) _parent.children.Remove(this); _parent = value; if(value != null) value.children.Add(this); }
		}
		public IEnumerator GetEnumerator () { return children.GetEnumerator(); }
		public Vector3 TransformPoint (Vector3 p) {
			var l = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? l : _parent.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint (Vector3 p) {
			if(_parent != null) p = _parent.InverseTransformPoint(p);
			var l = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
		}
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public void Translate (float x, float y, float z, Space relativeTo) {
			var v = new Vector3(x, y, z);
			position = position + (relativeTo == Space.Self ? rotation * v : v);
		}
		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void LookAt (Vector3 worldPosition, Vector3 worldUp) {
			var d = worldPosition - position;
			if(d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal class invoke { public string method; public float due, rate; }
		internal List<invoke> invokes = new List<invoke>();
		public void Invoke (string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			invokes.Add(new invoke { method = methodName, due = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke (string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		/// <summary>
		/// Writes to standard error here. Unity sends it to its log as Debug.Log does.
		/// </summary>
		public static void print (object message) { Console.Error.WriteLine(message); }
		internal void call (string methodName) {
			var m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if(m != null) m.Invoke(this, null);
		}
	}

	// stand-in only: the engine's player loop, one call = one frame at 60 frames a second
	public static class PlayerLoop {
		public static int frameCount;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Animation> animations = new List<Animation>();
		public static void reset () {
			frameCount = 0;
			behaviours.Clear();
			animations.Clear();
			GameObject.all.Clear();
			Physics.colliders.Clear();
			Input.axes.Clear();
			Input.acceleration = Vector3.zero;
			Random.rng = new System.Random(1);
			AudioSource.played.Clear();
		}
		public static void frame () {
			var list = behaviours.ToArray();
			foreach(var b in list) if(!b.awoken) { b.awoken = true; b.call("Awake"); }
			foreach(var b in list) if(!b.started) { b.started = true; b.call("Start"); }
			foreach(var b in list) b.call("Update");
			foreach(var b in list) {
				foreach(var i in b.invokes.ToArray()) {
					if(!b.invokes.Contains(i) || i.due > Time.time + 1e-4f) continue;
					if(i.rate < 0) b.invokes.Remove(i); else i.due += i.rate;
					b.call(i.method);
				}
			}
			foreach(var b in list) b.call("LateUpdate");
			foreach(var a in animations) a.advance(Time.deltaTime);
			frameCount++;
		}
	}

	public class AnimationState {
		public float speed = 1;
		public float time;
		public float length = 1; // a clip with no art is a blank placeholder of 1 s
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal string playing;
		public AnimationState this[string name] {
			get {
				AnimationState s;
				// An unknown clip name creates an empty state of length 1 here. Unity gives null.
				if(!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool IsPlaying (string name) { return playing == name && this[name].time < this[name].length; }
		/// <summary>
		/// fadeLength is ignored and the switch is instant here. Unity blends from the current clip
		/// over that time.
		/// </summary>
		public void CrossFade (string name, float fadeLength) {
			if(!IsPlaying(name)) this[name].time = 0;
			playing = name;
		}
		internal void advance (float dt) { if(playing != null) this[playing].time += dt * this[playing].speed; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Material : Object { public Texture mainTexture; }
	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}
	/// <summary>
	/// Camera, GUIText and GUITexture draw nothing here. Their fields are only stored.
	/// </summary>
	public class Camera : Behaviour { }
	public class GUIText : Behaviour { public string text; }
	public class GUITexture : Behaviour { public Color color; }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public static List<string> played = new List<string>(); // stand-in only: the clips played, for the host's HUD
		public AudioClip clip;
		public float volume = 1;
		/// <summary>
		/// Only records the clip's name, or the source's own name when there is no clip, and plays
		/// no sound. volume is never read here.
		/// </summary>
		public void Play () { played.Add(clip == null ? name : clip.name); }
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { } // a unit cube on its transform

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		internal static List<BoxCollider> colliders = new List<BoxCollider>();
		// the nearest box that the ray enters within distance
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			hitInfo = default(RaycastHit);
			var dir = direction.normalized;
			var found = false;
			// Only BoxColliders added through AddComponent are tested, each as a unit cube scaled,
			// turned and placed by its transform.
			foreach(var c in colliders) {
				var t = c.transform;
				var o = t.InverseTransformPoint(origin);
				var d = t.InverseTransformPoint(origin + dir) - o;
				float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
				int axis = -1;
				float sign = 0;
				var inside = true;
				for(int k = 0; k < 3 && inside; k++) {
					float ok = k == 0 ? o.x : k == 1 ? o.y : o.z, dk = k == 0 ? d.x : k == 1 ? d.y : d.z;
					if(Math.Abs(dk) < 1e-9f) { if(ok < -0.5f || ok > 0.5f) inside = false; continue; }
					float t1 = (-0.5f - ok) / dk, t2 = (0.5f - ok) / dk;
					float s = -1;
					if(t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1; }
					if(t1 > tin) { tin = t1; axis = k; sign = s; }
					if(t2 < tout) tout = t2;
				}
				if(!inside || axis < 0 || tin < 0 || tin > tout || tin > distance) continue;
				if(found && tin >= hitInfo.distance) continue;
				found = true;
				var n = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
				hitInfo.point = origin + dir * tin;
				hitInfo.normal = (t.rotation * n).normalized;
				hitInfo.distance = tin;
				hitInfo.collider = c;
			}
			return found;
		}
	}
}
