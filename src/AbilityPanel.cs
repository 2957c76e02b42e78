/*
 * Shows a UI window and fills it with an ability's name, description and optional icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityPanel : MonoBehaviour {

	public GameObject window;
	public Text AbilityNameText;
	public Text AbilityDescText;
	public Image AbilityIcon;

	void Awake(){
	}

	public void SetPanel(string name,Sprite icon,string desc=""){
		// Without an assigned window, no field is updated.
		if (window) {
			window.SetActive(true);
			if(AbilityNameText)AbilityNameText.text=name;
			if(AbilityDescText)AbilityDescText.text=desc;
			if(AbilityIcon){
				// A null icon hides the icon image, and its previous sprite stays assigned.
				AbilityIcon.gameObject.SetActive(icon!=null);
				if(icon)AbilityIcon.sprite=icon;
			}
		}
	}

}
