using System;
using UnityEngine;

/// <summary>
/// Wall script.
/// </summary>
[ExecuteInEditMode]
public class WallScript : SpriteRoot {
	protected bool nullCamera = false;
	
	/// <summary>
	/// The vertices.
	/// </summary>
	public Vector3[] vertices = new Vector3[]
	{
		new Vector3(-128f, 64f, 0f),

		new Vector3(-128f, -64f, 0f),

		new Vector3(128f, -64f, 0f),

		new Vector3(128f, 32f, 0f)
    };

	/// <summary>
	/// The uvs.
	/// </summary>
	public Vector2[] uvs = new Vector2[]
	{
		new Vector2(0f, 1f),

		new Vector2(0f, 0f),

		new Vector2(1f, 0f),

		new Vector2(1f, 1f)
    };

	/// <summary>
	/// The lower left pixel.
	/// </summary>
	public Vector2 lowerLeftPixel = new Vector2(0f, 0f);

	/// <summary>
	/// The pixel dimensions.
	/// </summary>
	public Vector2 pixelDimensions = new Vector2(0f, 0f);
	
	/// <summary>
	/// Gets the default size of the pixel.
	/// </summary>
	/// <returns>The default size of the pixel.</returns>
	/// <param name="guid2Path">GUID to the path.</param>
	/// <param name="loader">Loader.</param>
	public override Vector2 GetDefaultPixelSize(PathFromGUIDDelegate guid2Path, AssetLoaderDelegate loader) {
		return pixelDimensions;
	}
		
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		this.Init();
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void Init() {
		// Recorded before base.Init runs.
		this.nullCamera = (this.renderCamera == null);
		base.Init();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start() {
		base.Start();
		// The default vertex and UV arrays are applied only after base.Start.
		base.SetVertices(this.vertices);
		base.SetUVS(this.uvs);
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public override void Clear() {
		base.Clear();
	}
	
	/// <summary>
	/// Set up this instance.
	/// </summary>
	public void SetUp() {
		this.Setup(this.vertices, this.uvs, this.m_spriteMesh.material);
	}
	
	/// <summary>
	/// Setup the specified vertices, uvs and material.
	/// </summary>
	/// <param name="vertices">Vertices.</param>
	/// <param name="uvs">Uvs.</param>
	/// <param name="material">Material.</param>
	public void Setup(Vector3[] vertices, Vector2[] uvs, Material material) {
		// Marks the UVs as not initialised before Init runs again and the new arrays are applied.
		this.uvsInitialized = false;
		// The material is replaced only on an unmanaged sprite.
		if (!this.managed) {
			this.m_spriteMesh.material = material;
		}
		this.Init();
		base.SetVertices(vertices);
		base.SetUVS(uvs);
	}
	
	/// <summary>
	/// Gets the index of the state.
	/// </summary>
	/// <returns>The state index.</returns>
	/// <param name="stateName">State name.</param>
	public override int GetStateIndex(string stateName) {
		// The wall has no named states, so this always returns -1 and SetState does nothing.
		return -1;
	}
	
	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="index">Index.</param>
	public override void SetState(int index) {
	}
	
	/// <summary>
	/// Create the specified name and pos.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="pos">Position.</param>
	public static WallScript Create(string name, Vector3 pos) {
		var o = new GameObject(name);
		o.transform.position = pos;
		// AddComponent runs Awake and Init; the default vertices and UVs follow in Start.
		return (WallScript)o.AddComponent(typeof(WallScript));
	}
}
