// Stand-in for NGUI's UITexture: holds its texture, material and shader; onEnable/onDisable are told when it is switched on or off.
using System;
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;

	public Action<UITexture> onEnable;
	public Action<UITexture> onDisable;

	protected override void OnEnable()
	{
		base.OnEnable();
		if (onEnable != null) onEnable(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (onDisable != null) onDisable(this);
	}

	public override void MakePixelPerfect()
	{
		if (mainTexture != null)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}
