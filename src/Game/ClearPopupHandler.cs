/*
 * Shows the level-clear popup. It plays a sound, fills in the level number and a random word of
 * praise, and reveals the next and close buttons after a 1.1 second delay. Either button, or
 * escape, closes the popup with a CLEAR_CLOSE_TYPE result that the play scene reads to decide
 * where to go. After the same delay, clearing the tenth level of the second package also opens a
 * special offer, once only.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using PriveLio.Context;
using BMCommon;
using TMPro;

public class ClearPopupHandler : MonoBehaviour , IPopupWnd, IHandlerBase {
	/// <summary>
	/// Passed as the popup's close result: the play scene advances to the next level on NEXT and
	/// goes to the level scene on CLOSE.
	/// </summary>
	public enum CLEAR_CLOSE_TYPE
	{
		NEXT,
		CLOSE
	}

	[SerializeField]private Camera cam;
	[SerializeField]private GameObject curtain;
	
	public TextMeshPro levelText;
	public TextMeshPro clearWords;
	public GameObject nextButton;
	public GameObject clearButton;
	
	public void DoDataExchange()
	{

	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("clear");
		this.nextButton.SetActive(false);
		this.clearButton.SetActive(false);
		// Level indexes start at zero, so index 0 is shown as "Level 1".
		this.levelText.text = string.Format("Level {0}", DataContainer<Data.Root>.Data.currentLevel.index + 1);
		this.clearWords.text = GetRandomWords();
		
		StartCoroutine(CoFinishedClearAnimation());
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("pop_down");
		StopCoroutine(CoFinishedClearAnimation());
	}

	private string GetRandomWords()
	{
		string[] words = new string[]{"Great!", "Perfect!", "Well done!", "Awesome!", "Cool!", "Nice!"};

		int index = BMTool.Rand (0, words.Length);
		return words [index];
	}

	void OnClickNext( )
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup ("ClearPopup", CLEAR_CLOSE_TYPE.NEXT);
	}

	void OnClickClose( )
	{
		//click sound
		BMSoundHelper.Play("button");
		
		Scene.ClosePopup ("ClearPopup", CLEAR_CLOSE_TYPE.CLOSE);
	}
	
	private IEnumerator CoFinishedClearAnimation()
	{
		yield return new WaitForSeconds (1.1f);
		this.nextButton.SetActive(true);
		this.clearButton.SetActive(true);
		
		int curPackageIndex = DataContainer<Data.Root>.Data.GetPackageIndex(DataContainer<Data.Root>.Data.currentPackage);
		
		// Package index 1 with level index 9 is the tenth level of the second package; writing the
		// key below keeps the offer from ever opening again.
		if(!PlayerPrefs.HasKey("SpecialOfferOpened") && curPackageIndex == 1 && DataContainer<Data.Root>.Data.currentLevel.index == 9)
		{
			PlayerPrefs.SetInt("SpecialOfferOpened", 1);
			// The offer ends three days from now, stored as local time in yyyyMMddHHmmss form.
			PlayerPrefs.SetString("SpecialOfferEndTime", System.DateTime.Now.AddDays(3).ToString("yyyyMMddHHmmss"));
			PlayerPrefs.Save();
			
			Scene.ShowPopup("SpecialOfferPopup");
		}
	}
	
	void OnEscape()
	{
		Scene.ClosePopup ("ClearPopup", CLEAR_CLOSE_TYPE.CLOSE);
	}
}
