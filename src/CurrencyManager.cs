/*
 * Mirrors the player's money between Globals.CurrencyInHand and PlayerPrefs. Start loads the saved
 * amount, or seeds it with the starting amount.
 */
using UnityEngine;

public class CurrencyManager : MonoBehaviour {
	void Start () {
		LoadCurrencyInHand();
	}

	void LoadCurrencyInHand(){

		if(PlayerPrefs.HasKey("CurrencyInHand")){

			Globals.CurrencyInHand =  PlayerPrefs.GetInt("CurrencyInHand") ;
			Debug.Log(PlayerPrefs.HasKey("CurrencyInHand"));
		}else{
			Globals.CurrencyInHand = Globals.m_iStartingCurrency;
			Debug.Log(PlayerPrefs.HasKey("CurrencyInHand"));
			PlayerPrefs.SetInt("CurrencyInHand",Globals.CurrencyInHand);
			PlayerPrefs.Save();
		}
	}
	public bool AlterCurrency(int currencyToAlter){
		int tempCurrency = Globals.CurrencyInHand;
		tempCurrency+=currencyToAlter;

		// Example: with 50 in hand, a change of -80 gives -30, so the change is refused and false
		// is returned.
		if(tempCurrency>=0){
			Globals.CurrencyInHand+=currencyToAlter;
			PlayerPrefs.SetInt("CurrencyInHand",Globals.CurrencyInHand);
			return true;
		}else{
			return false;
		}
	}

}
