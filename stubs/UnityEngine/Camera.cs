// Stand-in for UnityEngine.Camera: projection maths between viewport, screen and world (orthographic and
// perspective); the camera looks along its +z, viewport (0,0) is the bottom left and z the distance ahead.
using System.Linq;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		float HalfHeight(float depth) {
			return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = HalfHeight(v.z);
			var local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) {
			return new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		/// <summary>From the near plane at that point: straight ahead when orthographic, away from the eye otherwise.</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 v = ScreenToViewportPoint(p);
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}
}
