// Stand-in for 2D Toolkit (tk2d): sprites and text meshes with no art.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
	public int spriteId;
	public string spriteName;
	public void SetSprite(string name) => spriteName = name;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
