// Stand-in for SpriteManager 2's SpriteMesh: four vertices and uvs kept as state, the material is the sprite's Renderer's; nothing is drawn.
using UnityEngine;

internal class SpriteMesh : ISpriteMesh
{
	readonly SpriteRoot m_sprite;
	readonly Vector3[] m_vertices = new Vector3[4];
	readonly Vector2[] m_uvs = new Vector2[] { new Vector2(0f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f) };

	internal SpriteMesh(SpriteRoot sprite)
	{
		m_sprite = sprite;
	}

	public Material material {
		get { return m_sprite.GetComponent<Renderer>().material; }
		set { m_sprite.GetComponent<Renderer>().material = value; }
	}

	public Vector3[] vertices {
		get { return m_vertices; }
	}

	public Vector2[] uvs {
		get { return m_uvs; }
	}

	public void UpdateVerts()
	{
		// Nothing is drawn: the vertices stay as state.
	}

	public void UpdateUVs()
	{
		// Nothing is drawn: the uvs stay as state.
	}
}
