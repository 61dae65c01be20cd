namespace UI
{
	/// <summary>
	/// A UI part under a game manager; the manager inits every one of them at its start.
	/// </summary>
	public interface IUIObject
	{
		void Init(BaseGameManager manager);
	}

	public enum ToolBarType
	{
		All,
		Bottom,
	}
}
