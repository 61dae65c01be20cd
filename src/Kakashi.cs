using System;
using UnityEngine;
using Malee;
using EscapeSystem;
using AdExtension;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// カカシ
/// </summary>
public class Kakashi : MonoBehaviour
{
	#region SerializedField

	[SerializeField, Reorderable]
	KakashiData bg_faces;
	[SerializeField, Reorderable]
	KakashiData up_faces;

	[SerializeField]
	SpriteRenderer bg_face;
	[SerializeField]
	SpriteRenderer up_face;

	[SerializeField]
	SpriteRenderer bg_nose;
	[SerializeField]
	SpriteRenderer up_nose;

	[SerializeField]
	Facetype initface;

	#endregion

	public event Action Event;

	public Facetype FaceInfo
	{
		get;
		private set;
	}

	public bool IsNose
	{
		get
		{
			return bg_nose.enabled && up_nose.enabled;
		}
		set
		{
			bg_nose.enabled = value;
			up_nose.enabled = value;
		}
	}

	void Awake()
	{
		FaceChage(initface);
	}

	public void FaceChage(Facetype facetype)
	{
		FaceInfo = facetype;
		for (int i = 0; i < bg_faces.Count; i++)
		{
			if (bg_faces[i].facetype != facetype) continue;
			bg_face.sprite = bg_faces[i].face;
		}

		for (int i = 0; i < up_faces.Count; i++)
		{
			if (up_faces[i].facetype != facetype) continue;
			up_face.sprite = up_faces[i].face;
		}
	}

	public void Execute()
	{
		if (Event == null)
		{
			return;
		}

		Event();
	}

	#region SerializedField
	/// <summary>
	/// カカシ表情
	/// </summary>
	public enum Facetype
	{
		Normal,
		GuruGuru,		//困惑
		Jitome,
		Komari,
		Metoji,
		Nikkori,
		Odoroki,
		Okotteiru,
	}

	[Serializable]
	public class Data
	{
		public Facetype facetype;
		public Sprite face;
	}
	[Serializable]
	public class KakashiData : ReorderableArray<Data> { }
	#endregion
}
