/*
 * Shows the popup announcing the collection item for the current package, with the package's
 * character sprite and name; the get button, the close button and escape all just close it and
 * differ only in the sound they play.
 */
using UnityEngine;
using TMPro;

public class CollectionGetPopupHandler : MonoBehaviour , IPopupWnd, IHandlerBase
{
	[SerializeField]private Camera cam;
	[SerializeField]private GameObject curtain;
	
	public tk2dSprite collectionImage;
	public TextMeshPro itemText;
	public TextMeshPro descriptionText;
	
	public void DoDataExchange()
	{

	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("panpare");

		collectionImage.spriteName = GetCollectionImageName(DataContainer<Data.Root>.Data.currentPackage.id);
		itemText.text = DataContainer<Data.Root>.Data.currentPackage.name;
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down");		
	}

	void OnClickGet()
	{
		//click sound
		BMSoundHelper.Play("collection_get");
		
		Scene.ClosePopup ("CollectionGetPopup");
	}

	void OnClickClose()
	{
		//click sound
		BMSoundHelper.Play("button");
		
		Scene.ClosePopup ("CollectionGetPopup");
	}

	/// <summary>
	/// Maps "package1" through "package6" onto sprite numbers 1 to 6 and any other id onto 1, so
	/// "package3" gives "pack03_cha".
	/// </summary>
	private string GetCollectionImageName(string packageId)
	{
		int value = 0;
		switch(packageId)
		{
		case "package1" : value=1;
			break;
		case "package2" : value=2;
			break;
		case "package3" : value=3;
			break;
		case "package4" : value=4;
			break;
		case "package5" : value=5;
			break;
		case "package6" : value=6;
			break;
			
		default : value=1;
			break;
		}
		
		return string.Format("pack0{0}_cha", value);
	}
	
	void OnEscape()
	{
		Scene.ClosePopup ("CollectionGetPopup");
	}
}
