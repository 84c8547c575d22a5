namespace PriveLio.UI {
	/// <summary>
	/// An overlay that Scene.ShowOverlay shows above the scene; it gets the param that ShowOverlay was given.
	/// </summary>
	public interface IUIOverlay {
		void OnEnterUIOverlay(object param);
		void OnLeaveUIOverlay();
		void DoDataExchange();
	}
}
