/*
 * On each enable, swaps in the Logo_E sprite when the language is Eng; other languages keep the
 * current sprite.
 */
using UnityEngine;

public class LogoSwitcher : MonoBehaviour {

	public Sprite Logo_E;


	void OnEnable()
	{
		switch (Core.instance.option.CurrentLanguage())
		{
			case "Eng":
				gameObject.GetComponent<SpriteRenderer> ().sprite = Logo_E;
				break;

			default:
				break;
		}
	}
}
