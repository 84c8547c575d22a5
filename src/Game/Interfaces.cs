/// <summary>
/// A scene that Scene.ChangeTo shows; it gets the param that ChangeTo was given.
/// </summary>
public interface IGameScene {
	void OnEnterScene(object obj);
	void OnLeaveScene();
}

/// <summary>
/// A popup that Scene.ShowPopup shows; it gets the param that ShowPopup was given.
/// </summary>
public interface IPopupWnd {
	void OnEnterPopup(object param);
	void OnLeavePopup();
	void DoDataExchange();
}

public interface IHandlerBase {
	void DoDataExchange();
}
