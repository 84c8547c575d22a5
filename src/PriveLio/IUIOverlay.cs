namespace PriveLio.UI {
	/// <summary>
	/// An overlay that Scene.ShowOverlay shows above the scene; it gets the param that ShowOverlay was given.
	/// </summary>
	public interface IUIOverlay {
		void OnEnterUIOveray(object param);
		void OnLeaveUIOveray();
		void DoDataExchange();
	}
}
