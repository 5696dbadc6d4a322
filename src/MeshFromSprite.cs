using UnityEngine;
using System.Collections.Generic;
// for to be able to run scripts in editor
[ExecuteInEditMode]
public class MeshFromSprite : MonoBehaviour
{
	// we need to run it.

	public bool execute;
	public PolygonCollider2D polygonCollider2D;
	public SpriteRenderer spriteRenderer;
	public Material pathMaterial;
	public int segmentCount;
	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private float koef = 1;

	private void Start(){
	
	}
	
	/// <summary>
	/// Runs every editor frame and rebuilds the mesh from the collider outline each time, so edits
	/// to the collider show at once.
	/// </summary>
	void Update ()
	{
		if (this.spriteRenderer == null) {
			this.spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		}

		if (this.polygonCollider2D == null) {
			this.polygonCollider2D = gameObject.GetComponentInChildren<PolygonCollider2D>();
			// With no collider in the children, one is added to the sprite's object, and Unity
			// fills its outline from the sprite shape.
			if(this.polygonCollider2D == null)
				this.polygonCollider2D = this.spriteRenderer.gameObject.AddComponent<PolygonCollider2D>();
		}

		if (execute) {
			pathMaterial = new Material(spriteRenderer.material);
			pathMaterial.shader = spriteRenderer.material.shader;
			// we set the material texture = shape texture
			pathMaterial.mainTexture = spriteRenderer.sprite.texture;
			Debug.Log(spriteRenderer.sprite.textureRectOffset);
			Debug.Log(spriteRenderer.sprite.textureRect);
			float _ppu = 100f;
			_ppu = spriteRenderer.sprite.textureRect.width / spriteRenderer.bounds.size.x;
			// koef ends up as the sprite's world width. A 256-pixel rect drawn 2.56 units wide
			// gives ppu 100 and koef 2.56. Until execute runs, koef stays 1.
			koef = spriteRenderer.sprite.textureRect.width / _ppu;
			Debug.Log(koef);
			// we replace the mesh material of our meshRenderer component with new one.
			SetMaterial(pathMaterial);	
			// disable execution
			execute = false;
		}

		FillMesh ();

	}
	protected void SimpleFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, List<int> tris){
		if (this.polygonCollider2D == null) {
			return;
		}
		//Grab our points from our collider.
		Vector2[] points = polygonCollider2D.points;
		//Construct a Triangulator and give it our points.
		Triangulator tr = new Triangulator (points);
		//Triangulate it in order to return a triangulated list of points.
		int[] indices = tr.Triangulate ();
		//Create vertices that our mesh will utilize directly from our points.
		//We don't do this step in the Triangulation
		//because Vertices must be in a real coordinate space, whereas points could be anything.

		Vector3[] vertices = new Vector3[points.Length];
		for (int i=0; i<vertices.Length; i++) {
			vertices[i] = new Vector3 (points [i].x, points [i].y, 0.0f);
		}
		foreach (Vector3 v in vertices) {			
			verts.Add (v);
			// Dividing by the width and adding 0.5 maps points centred on the origin into 0..1.
			// With koef 2.56, x -1.28 gives u 0 and x 1.28 gives u 1.
			uvs.Add ((Vector2)(v  / koef  + new Vector3(0.5f,0.5f)));
			cols.Add (new Color (1, 1, 1, 1));
		}
		foreach (int i in indices) {
			tris.Add (i);
		}
	}
	private void FillMesh(){
		List<Vector3> verts = new List<Vector3> ();
		List<Vector2> uvs = new List<Vector2> ();
		List<Color> cols = new List<Color> ();
		List<int> tris = new List<int> ();
		SimpleFill (verts, uvs, cols, tris);
		MeshFilter mf = GetMeshFilter ();
		Mesh previous = GetSharedMesh ();
		mf.mesh = new Mesh ();
		// The mesh made on the last call is released; a mesh that this script did not make stays.
		if (previous != null && previous.name == "GeneratedMesh")
			DestroyImmediate (previous);
		Mesh m = GetSharedMesh ();
		m.name = "GeneratedMesh";
		m.vertices = verts.ToArray ();
		m.triangles = tris.ToArray ();
		m.uv = uvs.ToArray ();
		m.colors = cols.ToArray ();
		m.RecalculateBounds ();
		m.RecalculateNormals ();
	}
	private Mesh GetSharedMesh(){
		return this.GetMeshFilter ().sharedMesh;
	}
	public MeshFilter GetMeshFilter(){
		// Unity's overloaded equality makes this false once the component is destroyed.
		if (this != null) {
			if (meshRenderer == null) {
				meshRenderer = transform.GetComponent<MeshRenderer> ( );
				if (meshRenderer != null) {
					meshRenderer.castShadows = false;
					meshRenderer.receiveShadows = false;
					Debug.Log("Got mesh renderer");
				}
			}
			// Only fills an empty material slot, so a material already set stays.
			if(meshRenderer != null && meshRenderer.sharedMaterial == null && pathMaterial != null){
				SetMaterial(pathMaterial);
			}
			if (meshRenderer == null) {
				Debug.Log ("Adding meshRenderer!");
				meshRenderer = gameObject.AddComponent<MeshRenderer>();
				meshRenderer.castShadows = false;
				meshRenderer.receiveShadows = false;
			}
			if (meshFilter == null) {
				meshFilter = meshRenderer.GetComponent<MeshFilter> ( );
				if (meshFilter != null){
					Debug.Log ("Got mesh filter from render");
				}
			}
			
			if (meshFilter == null) {
				Debug.Log ("Adding mesh filter!");
				meshFilter = gameObject.AddComponent<MeshFilter>();
			}
		} else {
			Debug.LogWarning("This sprite is already destroyed!");
		}
		return meshFilter;
	}
	private void SetMaterial(Material material){
		meshRenderer.sharedMaterial = material;
	}
}


// triangulates the shape. otherwise ther is no mesh for two polygon shapes.
public class Triangulator
{
	private List<Vector2> m_points = new List<Vector2>();
	
	public Triangulator (Vector2[] points) {
		m_points = new List<Vector2>(points);
	}
	
	/// <summary>
	/// Ear clipping. It returns indices into the original points, three per triangle. Fewer than
	/// three points give none.
	/// </summary>
	public int[] Triangulate() {		
		List<int> indices = new List<int>();
		
		int n  = m_points.Count;
		if (n < 3){
			return indices.ToArray();
		}
		
		int[] V = new int[n];
		// A positive area means counter-clockwise input. Otherwise V is reversed, so the walk
		// always runs counter-clockwise.
		if (Area () > 0) {
			for (int v = 0; v < n; v++){
				V[v] = v;
			}
		} else {
			for (int v = 0; v < n; v++){
				V[v] = (n - 1) - v;
			}
		}
		int nv = n;
		// Each pass without an ear spends one count. After 2*nv misses in a row, as with
		// self-intersecting outlines, the triangles so far are returned unreversed.
		int count = 2 * nv;
		int m = 0;
		for(int v = nv-1; nv > 2; ) {
			if((count--) <= 0){
				return indices.ToArray();				
			}
			
			int u = v  ; if (nv <= u){ u = 0;     } // prev
			v = u + 1; if (nv <= v){ v = 0;     } // current
			int w = v + 1; if (nv <= w){ w = 0;     } // next
			
			if (Snip(u,v,w,nv,V)) {
				int a,b,c,s,t;
				a = V[u]; b = V[v]; c = V[w];
				indices.Add(a);
				indices.Add(b);
				indices.Add(c);	
				m++;
				// Removes the ear tip v from the remaining vertices.
				for(s=v,t=v+1;t<nv;s++,t++){
					V[s] = V[t];
				}
				nv--;
				count = 2 * nv;
			}
		}
		
		// Reversing turns each triangle clockwise, the front-facing winding in Unity.
		indices.Reverse();
		return indices.ToArray();
	}
	
	/// <summary>
	/// Shoelace formula. The points (0,0),(1,0),(1,1),(0,1) give 1.
	/// </summary>
	private float Area () {
		int n = m_points.Count;
		float A = 0.0f;

		for(int p=n-1,q=0; q<n; p=q++) {
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A*0.5f);
	}

	// Determines if a triangle in this shape can be "snipped" off and added to 
	// the render.
	private bool Snip(int u, int v, int w, int n, int[] V){
		int p;
		Vector2 A = m_points [V [u]];
		Vector2 B = m_points [V [v]];
		Vector2 C = m_points [V [w]];
		
		// A cross product below Epsilon marks a reflex or collinear corner, which is never an ear.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)))) {
			return false;
		}

		for (p = 0; p < n; p++) {
			if((p == u) || (p == v) || (p == w)) {
				continue;
			}
			Vector2 P = m_points[V[p]];
			if (InsideTriangle(A, B, C, P)){
				return false;
			}
		}
		return true;
	}

	// Determines if any point in a trangle is inclusive of P.
	private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P) {
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		
		ax = C.x - B.x; ay = C.y - B.y;
		bx = A.x - C.x; by = A.y - C.y;
		cx = B.x - A.x; cy = B.y - A.y;
		apx = P.x - A.x; apy = P.y - A.y;
		bpx = P.x - B.x; bpy = P.y - B.y;
		cpx = P.x - C.x; cpy = P.y - C.y;

		cCROSSap = ax*bpy - ay*bpx;
		bCROSScp = cx*apy - cy*apx;
		aCROSSbp = bx*cpy - by*cpx;
		
		// For a counter-clockwise triangle, all three are non-negative only when P is inside or on
		// an edge, so an edge point also blocks the ear.
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}
}
