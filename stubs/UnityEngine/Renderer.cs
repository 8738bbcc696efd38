// Stand-in for UnityEngine's renderers and materials: nothing is drawn; a renderer has a material per object,
// bounds (a unit box scaled by its transform) and is told OnBecameVisible/Invisible as cameras see it or not.
using System.Linq;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		public int renderQueue = 2000;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material instance;
		bool visible;

		/// <summary>This renderer's own material, made on first use.</summary>
		public Material material {
			get { return instance ?? (instance = new Material()); }
			set { instance = value; }
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		/// <summary>Run by the host after LateUpdate: sends OnBecameVisible when any enabled camera sees the
		/// bounds of an enabled renderer and OnBecameInvisible when none does any more.</summary>
		internal static void UpdateVisibility() {
			Camera[] cameras = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
			foreach (Renderer r in Object.FindObjectsOfType<Renderer>()) {
				bool now = r.enabled && cameras.Any(c => r.SeenBy(c));
				if (now == r.visible) { continue; }
				r.visible = now;
				Host.Notify(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}
		bool SeenBy(Camera camera) {
			Bounds b = bounds;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 v = camera.WorldToViewportPoint(corner);
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			return max.x > 0f && min.x < 1f && max.y > 0f && min.y < 1f && max.z > camera.nearClipPlane && min.z < camera.farClipPlane;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(localBounds.size, transform.lossyScale)); } }
	}
}
