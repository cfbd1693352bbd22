/*
 * Image hint panel that hides the hint list, shows itself, and fills title, text and picture by
 * hint index in the current language, with back closing it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ImgHintContent : HintContent {


	public Image image;


	public void ShowHintIMG (string index)
	{
		indexString = index;

		HintList.SetActive (false);
		this.gameObject.SetActive (true);

		strindex = index;

		txtTitle.text = GSM.GetValue < HintList, string > (strindex, "Title_" + curLanguage);
		txtContent.text = GSM.GetValue < HintList, string > (strindex, curLanguage);

		image.sprite = SpriteSheetManager.instance.GetImageHintSpriteByName (strindex);


		InGameUI.instance.Pause.SetBtnBack (HideHint);
	}

	
}
