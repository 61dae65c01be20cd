/*
 * Applies one color to every non-null sprite in a serialized list, in edit mode too; a null list
 * leaves everything unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NGUIChildColor : MonoBehaviour
{
	[SerializeField]
	private List<UI2DSprite> childs;

	public void SetColor(float r, float g, float b, float a)
	{
		SetColor(new Color(r, g, b, a));
	}

	public void SetColor(Color color)
	{
		if(childs == null) { return; }

		for (int i = 0; i < childs.Count; i++)
		{
			if (childs[i] != null)
			{
				childs[i].color = color;
			}
		}
	}
}
