using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// The item bar: each item held is a child GameObject named after it; a tap on it selects it
	/// and a second tap deselects it.
	/// </summary>
	public class ItemManager : MonoBehaviour
	{
		/// <summary>
		/// An item in the bar.
		/// </summary>
		public class Item : MonoBehaviour
		{
			/// <summary>
			/// Tap receiver.
			/// </summary>
			public void OnClick()
			{
				transform.parent.GetComponent<ItemManager>().Select(name);
			}
		}

		private List<Item> items = new List<Item>();

		private string selected = string.Empty;

		/// <summary>
		/// Name of the item selected, "" when none.
		/// </summary>
		public string SelectedItem
		{
			get { return selected; }
		}

		/// <summary>
		/// Names of the items held, in the order they came.
		/// </summary>
		public IEnumerable<string> GetItems
		{
			get { return items.ConvertAll((item) => item.name); }
		}

		public void ItemGet(ItemInfo info, bool issound)
		{
			ItemGet(info.ItemName, info.UpObjTag, issound);
		}

		/// <summary>
		/// Records itemname in Session and adds the item called name, once; issound plays the
		/// pickup sound.
		/// </summary>
		public void ItemGet(string itemname, string name, bool issound)
		{
			Session.SetBool(itemname, true);
			if (issound)
			{
				AudioController.Play("item_get");
			}
			if (items.Exists((item) => item.name == name))
			{
				return;
			}
			GameObject obj = new GameObject(name);
			obj.transform.SetParent(transform);
			items.Add(obj.AddComponent<Item>());
		}

		/// <summary>
		/// Removes the items; a selected one among them is deselected.
		/// </summary>
		public void ItemUsed(params string[] names)
		{
			ItemUsedToFrame(names);
			items.RemoveAll((item) =>
			{
				bool isused = Array.IndexOf(names, item.name) >= 0;
				if (isused)
				{
					Destroy(item.gameObject);
				}
				return isused;
			});
		}

		/// <summary>
		/// Keeps the items in their frames and ends their selection.
		/// </summary>
		public void ItemUsedToFrame(params string[] names)
		{
			if (Array.IndexOf(names, selected) >= 0)
			{
				selected = string.Empty;
			}
		}

		private void Select(string name)
		{
			selected = selected == name ? string.Empty : name;
		}
	}

	/// <summary>
	/// An item's save tag and its name in the bar, which is also its close-up tag.
	/// </summary>
	[Serializable]
	public class ItemInfo
	{
		[SerializeField]
		private string itemname;
		[SerializeField]
		private string uptag;

		public string ItemName { get { return itemname; } }

		public string UpObjTag { get { return uptag; } }

		public ItemInfo(string itemname, string uptag)
		{
			this.itemname = itemname;
			this.uptag = uptag;
		}
	}
}
