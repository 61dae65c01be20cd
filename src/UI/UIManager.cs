/*
 * Hands out the toolbar assigned in the inspector.
 */
using UnityEngine;

namespace UI
{
	public class UIManager : MonoBehaviour
	{
		[SerializeField]
		private UIToolBar toolbar;

		public UIToolBar ToolBar { get { return toolbar; } }
	}
}
