/*
 * Keeps the first material of this object's MeshRenderer in step with a texture, its tiling scale
 * and offset, and a tint colour. Each property setter stores its value and raises a dirty flag.
 * Update then writes all five values to the material on the next frame and clears the flag, so
 * several changes in one frame cost only one write.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MaterialManager : MonoBehaviour
{
	[SerializeField]
	private Texture _Texture;

	[SerializeField]
	private float _ScaleX = 1.0f;
	[SerializeField]
	private float _ScaleY = 1.0f;

	[SerializeField]
	private float _OffsetX;
	[SerializeField]
	private float _OffsetY;

	[SerializeField]
	private Color _Color;

	public Texture Texture
	{
		get
		{
			return _Texture;
		}
		set
		{
			_Texture = value;
			isDirty = true;
		}
	}
	public float ScaleX
	{
		get
		{
			return _ScaleX;
		}
		set
		{
			_ScaleX = value;
			isDirty = true;
		}
	}
	public float ScaleY
	{
		get
		{
			return _ScaleY;
		}
		set
		{
			_ScaleY = value;
			isDirty = true;
		}
	}
	public float OffsetX
	{
		get
		{
			return _OffsetX;
		}
		set
		{
			_OffsetX = value;
			isDirty = true;
		}
	}
	public float OffsetY
	{
		get
		{
			return _OffsetY;
		}
		set
		{
			_OffsetY = value;
			isDirty = true;
		}
	}
	public Color Color
	{
		get
		{
			return _Color;
		}
		set
		{
			_Color = value;
			isDirty = true;
		}
	}

	private Material _Material;

	private bool isDirty = true;

	// Use this for initialization
	void Awake ()
	{
		// Renderer.materials returns per-renderer instances, so the writes in Update change only
		// this object and not other objects that share the material asset.
		_Material = gameObject.GetComponent<MeshRenderer>().materials[0];
	}
	
	void Start()
	{
		isDirty = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isDirty)
		{
			_Material.mainTexture = _Texture;
			_Material.SetTextureScale("_MainTex", new Vector2(_ScaleX, _ScaleY));
			_Material.SetTextureOffset("_MainTex", new Vector2(_OffsetX, _OffsetY));
			_Material.color = _Color;

			isDirty = false;
		}
	}
}
