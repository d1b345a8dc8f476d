// Stand-in for SpriteManager 2's SpriteRoot: keeps size, anchor, offset, colour, vertices and uvs as state; nothing is drawn.
using UnityEngine;

public delegate string PathFromGUIDDelegate(string guid);

public delegate Object AssetLoaderDelegate(string path, System.Type type);

public abstract class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT = 0,
		UPPER_CENTER = 1,
		MIDDLE_LEFT = 3,
		MIDDLE_CENTER = 4,
		BOTTOM_LEFT = 6,
		BOTTOM_CENTER = 7,
		BOTTOM_RIGHT = 8,
		TEXTURE_OFFSET = 9
	}

	public bool managed = false;
	public float width = 0f;
	public float height = 0f;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.TEXTURE_OFFSET;
	public Vector3 offset = Vector3.zero;
	public Color color = Color.white;
	public Camera renderCamera;

	protected ISpriteMesh m_spriteMesh;
	protected bool uvsInitialized = false;

	public Color Color {
		get { return color; }
		set { SetColor(value); }
	}

	protected virtual void Awake()
	{
		if (GetComponent<Renderer>() == null) {
			gameObject.AddComponent<Renderer>();
		}
	}

	protected virtual void Init()
	{
		if (m_spriteMesh == null) {
			m_spriteMesh = new SpriteMesh(this);
			CalcVerts();
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Clear()
	{
		SetColor(Color.white);
		offset = Vector3.zero;
	}

	public void Delete()
	{
		// Nothing is drawn, so there is no mesh to give back.
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
		CalcVerts();
	}

	public void SetAnchor(ANCHOR_METHOD a)
	{
		anchor = a;
		CalcVerts();
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
		CalcVerts();
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetVertices(Vector3[] v)
	{
		Vector3[] verts = m_spriteMesh.vertices;
		for (int i = 0; i < v.Length && i < verts.Length; i++) {
			verts[i] = v[i];
		}
		m_spriteMesh.UpdateVerts();
	}

	public void SetUVS(Vector2[] uv)
	{
		Vector2[] uvs = m_spriteMesh.uvs;
		for (int i = 0; i < uv.Length && i < uvs.Length; i++) {
			uvs[i] = uv[i];
		}
		uvsInitialized = true;
		m_spriteMesh.UpdateUVs();
	}

	public abstract Vector2 GetDefaultPixelSize(PathFromGUIDDelegate guid2Path, AssetLoaderDelegate loader);

	public abstract int GetStateIndex(string stateName);

	public abstract void SetState(int index);

	// The quad's corners (upper left, lower left, lower right, upper right) from size, anchor and offset.
	void CalcVerts()
	{
		if (m_spriteMesh == null) {
			return;
		}
		int a = (anchor == ANCHOR_METHOD.TEXTURE_OFFSET) ? (int)ANCHOR_METHOD.MIDDLE_CENTER : (int)anchor;
		float left = -(a % 3) * 0.5f * width + offset.x;
		float top = (a / 3) * 0.5f * height + offset.y;
		Vector3[] verts = m_spriteMesh.vertices;
		verts[0] = new Vector3(left, top, offset.z);
		verts[1] = new Vector3(left, top - height, offset.z);
		verts[2] = new Vector3(left + width, top - height, offset.z);
		verts[3] = new Vector3(left + width, top, offset.z);
		m_spriteMesh.UpdateVerts();
	}
}
