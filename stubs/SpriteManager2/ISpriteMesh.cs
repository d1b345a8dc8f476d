// Stand-in for SpriteManager 2's ISpriteMesh, with the settable material of the game's modified SM2: a sprite's quad as state.
using UnityEngine;

public interface ISpriteMesh
{
	Material material { get; set; }

	Vector3[] vertices { get; }

	Vector2[] uvs { get; }

	void UpdateVerts();

	void UpdateUVs();
}
