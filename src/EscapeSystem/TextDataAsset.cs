// Stages write TextDataAsset.TextData with only `using EscapeSystem;`, which does not bring a nested
// namespace into scope, so this alias makes the name visible in every file.
global using TextDataAsset = EscapeSystem.TextDataAsset;

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using EscapeSystem.XmlExtention;

namespace EscapeSystem.TextDataAsset
{
	/// <summary>
	/// One tagged text: its pages in order.
	/// </summary>
	public class TextData
	{
		public string tag;
		public List<TextDataObj> dataobjs = new List<TextDataObj>();
	}

	/// <summary>
	/// One page; start.action runs each time the page starts showing.
	/// </summary>
	public class TextDataObj
	{
		public string text;
		public TextEvent start = new TextEvent();
	}

	public class TextEvent
	{
		public Action action;
	}

	/// <summary>
	/// All texts by level and tag, read from &lt;level name&gt;&lt;text tag&gt;&lt;p&gt;page&lt;/p&gt;... elements.
	/// </summary>
	public class TextDataList
	{
		private Dictionary<string, Dictionary<string, TextData>> levels = new Dictionary<string, Dictionary<string, TextData>>();

		public static TextDataList Load(string resourcename)
		{
			TextDataList list = new TextDataList();
			foreach (XElement level in XmlExtentions.LoadResource(resourcename).Elements("level"))
			{
				Dictionary<string, TextData> texts = new Dictionary<string, TextData>();
				foreach (XElement text in level.Elements("text"))
				{
					TextData data = new TextData { tag = text.Attr("tag") };
					foreach (XElement page in text.Elements("p"))
					{
						data.dataobjs.Add(new TextDataObj { text = page.Value });
					}
					texts[data.tag] = data;
				}
				list.levels[level.Attr("name")] = texts;
			}
			return list;
		}

		/// <summary>
		/// The text the window shows for this level and tag, null when the data lacks it.
		/// </summary>
		public TextData GetTextData(string level, string tag)
		{
			Dictionary<string, TextData> texts;
			TextData data;
			if (levels.TryGetValue(level, out texts) && texts.TryGetValue(tag, out data))
			{
				return data;
			}
			return null;
		}
	}
}
