/*
 * Shows the branch count and hydration from PlayerPrefs each frame. Negative hydration is shown as
 * 0 and rounded to one decimal, so 42.37 becomes "42.4%".
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIController : MonoBehaviour {

    public Text branchesText;
    public Text hidrationText;
	
	void Update () {
        branchesText.text = "x" + PlayerPrefs.GetInt("Branches");
        hidrationText.text = "Hidratation: " + (Mathf.Round((PlayerPrefs.GetFloat("Hidratation") < 0 ? 0 : PlayerPrefs.GetFloat("Hidratation")) * 10) / 10).ToString() + "%";
	}
}
