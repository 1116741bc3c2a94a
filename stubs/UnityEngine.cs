//Stand-in for the Unity engine, which can't be had here: only what the game's scripts and the start call.
//No physics and no drawing; Engine runs the player's frames, coroutines, trigger contacts and taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		//the GameObject leaves the scene at the end of the frame
		public static void Destroy(Object obj) {
			((GameObject) obj).destroyed = true;
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool destroyed = false;

		public GameObject() {
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T> ().FirstOrDefault ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started = false;

		public void StartCoroutine(IEnumerator routine) {
			Engine.startCoroutine (routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public float angle = 0.0f; //degrees about z

		/// <summary>
		/// Only the z part is added and x and y are dropped, unlike Unity, which turns by all three
		/// Euler angles.
		/// </summary>
		public void Rotate(Vector3 eulers) {
			angle += eulers.z;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
			t = Math.Clamp (t, 0, 1);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		/// <summary>
		/// Compares exactly, unlike Unity, which counts vectors within a tiny distance as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3 (v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 forward = new Vector3 (0, 0, 1);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator *(Vector3 v, float f) { return new Vector3 (v.x * f, v.y * f, v.z * f); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red = new Color (1, 0, 0), green = new Color (0, 1, 0), blue = new Color (0, 0, 1), yellow = new Color (1, 1, 0);
		public static Color white = new Color (1, 1, 1), magenta = new Color (1, 0, 1), cyan = new Color (0, 1, 1);

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color from, Color to, float t) {
			t = Math.Clamp (t, 0, 1);
			return new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	//blank placeholder art: a name and a size in world units
	public class Sprite : Object
	{
		public Vector2 size;

		public Sprite(string name, float width, float height) {
			this.name = name;
			size = new Vector2 (width, height);
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public string sortingLayerName;
		public int sortingOrder;

		//the sprite's size times the scale, centred on the position
		public Bounds bounds {
			// The transform's angle is ignored, unlike Unity, whose bounds grow to enclose a
			// turned sprite.
			get { return new Bounds { center = transform.position, size = new Vector3 (sprite.size.x * transform.localScale.x, sprite.size.y * transform.localScale.y, 0) }; }
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	//its box is its sprite's bounds
	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
		/// <summary>
		/// Half the sprite's width here, unlike Unity, where the radius is a settable value of its
		/// own.
		/// </summary>
		public float radius {
			get { return GetComponent<SpriteRenderer> ().sprite.size.x / 2; }
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0]; //in the object's own space
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool loop;
		public AudioClip clip;

		public void Play() {
			if (clip != null) {
				Console.WriteLine ("play " + clip.name);
			}
		}
	}

	public static class Resources
	{
		//the file of that path under Resources/, whatever its extension
		public static Object Load(string path) {
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			if (Directory.Exists (folder) == false || Directory.GetFiles (folder, Path.GetFileName (path) + ".*").Length == 0) {
				return null;
			}
			// Any matching file gives an AudioClip, whatever it holds, unlike Unity, which loads
			// the asset as its own type.
			return new AudioClip { name = Path.GetFileName (path) };
		}
	}

	//the values live in a file beside the program, so they outlive the run
	public static class PlayerPrefs
	{
		private static string file = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");
		private static Dictionary<string, int> values = File.Exists (file) ? File.ReadAllLines (file).Select (line => line.Split ('=')).ToDictionary (pair => pair[0], pair => int.Parse (pair[1])) : new Dictionary<string, int> ();

		public static int GetInt(string key) {
			return values.GetValueOrDefault (key);
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void Save() {
			File.WriteAllLines (file, values.Select (pair => pair.Key + "=" + pair.Value));
		}
	}

	//the sign-in and leaderboard service, a plain stand-in: the last report is kept for a test to read
	public static class Social
	{
		public static LocalUser localUser = new LocalUser ();
		public static string reportedBoard;
		public static long reportedScore;

		/// <summary>
		/// Success is reported at once, signed in or not, unlike a real service, which can report
		/// failure.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback) {
			reportedScore = score;
			reportedBoard = board;
			callback (true);
		}
	}

	public class LocalUser
	{
		public bool authenticated = false;

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback (true);
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			Console.WriteLine (message);
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random ();

		public static int Range(int min, int max) {
			return random.Next (min, max);
		}

		public static float Range(float min, float max) {
			return min + (float) random.NextDouble () * (max - min);
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	//the Unity player's loop, driven by the start and the tests
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject> ();
		private static List<Routine> routines = new List<Routine> ();
		private static HashSet<(CircleCollider2D, EdgeCollider2D)> touching = new HashSet<(CircleCollider2D, EdgeCollider2D)> ();

		private class Routine
		{
			public IEnumerator steps;
			public float wait;
		}

		public static void Reset() {
			scene.Clear ();
			routines.Clear ();
			touching.Clear ();
			Social.localUser = new LocalUser ();
		}

		internal static void startCoroutine(IEnumerator steps) {
			Routine routine = new Routine { steps = steps };
			if (next (routine) == true) {
				routines.Add (routine);
			}
		}

		//runs a routine up to its next yield; false once it has ended
		private static bool next(Routine routine) {
			if (routine.steps.MoveNext () == false) {
				return false;
			}
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.wait = wait == null ? 0.0f : wait.seconds;
			return true;
		}

		public static void Frame(float seconds) {
			Time.deltaTime = seconds;
			MonoBehaviour[] behaviours = scene.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToArray ();
			// Disabled behaviours still get Start and Update here, unlike Unity, which skips them.
			foreach (MonoBehaviour behaviour in behaviours.Where (b => b.started == false)) {
				behaviour.started = true;
				send (behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				send (behaviour, "Update");
			}
			// Routines of destroyed objects keep running here, and any yield but WaitForSeconds
			// waits one frame; Unity stops a routine with its object and honours its other yield
			// instructions.
			foreach (Routine routine in routines.ToArray ()) {
				routine.wait -= seconds;
				if (routine.wait <= 0.0f && next (routine) == false) {
					routines.Remove (routine);
				}
			}
			// Every touching circle and edge pair gets OnTriggerEnter2D, whatever isTrigger says
			// and with no Rigidbody2D, both of which Unity needs, and no exit message is ever
			// sent.
			foreach (CircleCollider2D circle in all<CircleCollider2D> ()) {
				foreach (EdgeCollider2D edge in all<EdgeCollider2D> ()) {
					if (touches (circle, edge) == false) {
						touching.Remove ((circle, edge));
					} else if (touching.Add ((circle, edge)) == true) {
						send (circle.gameObject, "OnTriggerEnter2D", edge);
						send (edge.gameObject, "OnTriggerEnter2D", circle);
					}
				}
			}
			scene.RemoveAll (o => o.destroyed == true);
		}

		//OnMouseDown to the front-most object (least z) with a BoxCollider2D whose sprite holds the point
		public static void Tap(Vector2 point) {
			GameObject front = null;
			foreach (GameObject o in scene.Where (o => o.GetComponent<BoxCollider2D> () != null)) {
				Bounds bounds = o.GetComponent<SpriteRenderer> ().bounds;
				bool holds = Math.Abs (point.x - bounds.center.x) <= bounds.size.x / 2 && Math.Abs (point.y - bounds.center.y) <= bounds.size.y / 2;
				if (holds == true && (front == null || o.transform.position.z < front.transform.position.z)) {
					front = o;
				}
			}
			if (front != null) {
				send (front, "OnMouseDown");
			}
		}

		private static T[] all<T>() {
			return scene.SelectMany (o => o.components).OfType<T> ().ToArray ();
		}

		//whether the circle comes nearer to one of the edge's segments than its radius
		private static bool touches(CircleCollider2D circle, EdgeCollider2D edge) {
			Transform t = edge.transform;
			float turn = t.angle * MathF.PI / 180.0f, cos = MathF.Cos (turn), sin = MathF.Sin (turn);
			Vector2[] points = edge.points.Select (p => new Vector2 (p.x * t.localScale.x, p.y * t.localScale.y)).Select (p => new Vector2 (t.position.x + p.x * cos - p.y * sin, t.position.y + p.x * sin + p.y * cos)).ToArray ();
			Vector2 c = circle.transform.position;
			for (int i = 1; i < points.Length; i++) {
				float dx = points[i].x - points[i - 1].x, dy = points[i].y - points[i - 1].y;
				float along = Math.Clamp (((c.x - points[i - 1].x) * dx + (c.y - points[i - 1].y) * dy) / (dx * dx + dy * dy), 0, 1);
				float ex = points[i - 1].x + along * dx - c.x, ey = points[i - 1].y + along * dy - c.y;
				if (MathF.Sqrt (ex * ex + ey * ey) < circle.radius * circle.transform.localScale.x) {
					return true;
				}
			}
			return false;
		}

		private static void send(GameObject target, string message, params object[] args) {
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour> ().ToArray ()) {
				send (behaviour, message, args);
			}
		}

		//like Unity, a message goes by name to public and private methods alike
		private static void send(MonoBehaviour behaviour, string message, params object[] args) {
			MethodInfo method = behaviour.GetType ().GetMethod (message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null) {
				method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}
