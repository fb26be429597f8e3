/*
 * Turns the finishing rank and race time into results-screen labels, two fill bars and currency
 * awards, and posts the time to a leaderboard chosen by track and difficulty. ShowPlayerRankData
 * and ShowPlayerTimeData each store a target fill amount, and FillImageFillAmmountValues applies
 * both targets one second after the panel is enabled, so the two calls must land before then for
 * the bars to show the new results. Rank currency goes through the CurrencyManager found in the
 * scene. Time currency is added straight to Globals.CurrencyInHand and saved to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Shows the end-of-race rank and time, awards currency for both and posts the time to the
/// leaderboard.
/// </summary>
public class ScoreCalculator : MonoBehaviour 
{

	[Header("Labels")]
	[SerializeField]
	private UILabel PlayerRankLabel;
	[SerializeField]
	private UILabel PlayerTimeLabel;
	
	[SerializeField]
	private UILabel PlayerCurrencyLabel;
	
	[Header("Images")]
	[SerializeField]
	private UISprite PlayerRankFillImage;
	[SerializeField]
	private UISprite PlayerTimeImage;
	[SerializeField]
	private GameObject RaceDataOffset;
	/// <summary>
	/// Set by ShowPlayerRankData and read only when the fill coroutine resumes; a rank outside 1–6
	/// leaves the previous value in place.
	/// </summary>
	[SerializeField]
	private float TargetRankImageFillAmmount;
	/// <summary>
	/// Set from the unclamped time ratio, so a time faster than the track target gives a value
	/// above 1.
	/// </summary>
	[SerializeField]
	private float TargetTimeImageFillAmmount;
	
	[SerializeField]
	private float fillImageFillSpeed = 5f;




	void OnEnable()
	{
		// The RaceDataOffset object is shown in every mode except singleplayer.
		if (Globals.eGameMode == EGameMode.Singleplayer)
		{
			RaceDataOffset.gameObject.SetActive(false);
		}
		else
		{
			RaceDataOffset.gameObject.SetActive(true);
		}
		// Restarts the fill animation each time the results panel is enabled.
		StartCoroutine(FillImageFillAmmountValues());
	}
	
	IEnumerator FillImageFillAmmountValues()
	{
        PlayerRankFillImage.fillAmount = 0;
        PlayerTimeImage.fillAmount = 0;

		// Bars stay empty for one second, then jump to their targets.
		yield return new WaitForSeconds(1.0f);

        // Whatever targets are stored at this moment are used; a later call to the Show methods
        // changes the field but not the bar.
        PlayerRankFillImage.fillAmount = TargetRankImageFillAmmount;
        PlayerTimeImage.fillAmount = TargetTimeImageFillAmmount;
	}
	

	
	/// <summary>
	/// Awards rank currency before reading CurrencyInHand so the label includes it; ranks outside
	/// 1–6 leave the label null.
	/// </summary>
	public void ShowPlayerRankData(int iplayerRank)
	{
		CalculateRankScore(iplayerRank);
		
		string sPlayerRank=null;
		
		// Rank fill targets step down from 1.0 for first place to 0 for sixth; for example, rank 3
		// gives the label "3rd" and a target of 0.6.
		switch(iplayerRank)
		{
			case 1:
				sPlayerRank = iplayerRank + "st";
				TargetRankImageFillAmmount = 1.0f;
				break;
			case 2:
				sPlayerRank = iplayerRank + "nd";
				TargetRankImageFillAmmount = 0.8f;
				break;
			case 3:
				sPlayerRank = iplayerRank + "rd";
				TargetRankImageFillAmmount = 0.6f;
				break;
			case 4:
				sPlayerRank = iplayerRank + "th";
				TargetRankImageFillAmmount = 0.5f;
				break;
			case 5:
				sPlayerRank = iplayerRank + "th";
				TargetRankImageFillAmmount = 0.4f;
				break;
			case 6:
				sPlayerRank = iplayerRank + "th";
				TargetRankImageFillAmmount = 0;
				break;
		}
		PlayerRankLabel.text = sPlayerRank;

        PlayerCurrencyLabel.text = Globals.CurrencyInHand.ToString();
	}
	
	public void ShowPlayerTimeData(float fplayerTime)
	{
		// The label shows whole seconds, while the ratio below uses the unrounded time.
		PlayerTimeLabel.text = GetTimeInMinutes(fplayerTime).ToString();
		// Passes minutes, e.g. 150 seconds gives 2.5, which divides the track target.
		TargetTimeImageFillAmmount = CalculateTimeScore(fplayerTime/60);
	}
	
	

	void CalculateRankScore(int iPlayerRank)
	{
		int iScore = 0;
		
		int iScoreByRank = 0;
		
		// Takes the enum's underlying value, so a difficulty whose value is 0 earns no rank
		// currency.
		int iGameDifficulty = (int)Globals.eGameDifficulty;
		
		CurrencyManager currencyManager = FindObjectOfType<CurrencyManager>();
		
		// A rank outside 1–6 leaves iScoreByRank at 0, so AlterCurrency is still called, with 0.
		switch(iPlayerRank)
		{
			case 1:
				iScoreByRank = 1000;
				break;
			case 2:
				iScoreByRank = 800;
				break;
			case 3:
				iScoreByRank = 500;
				break;
			case 4:
				iScoreByRank = 350;
				break;
			case 5:
				iScoreByRank = 100;
				break;
			case 6:
				iScoreByRank = 0;
				break;
		}
		
		// Rank points scale with the difficulty enum value, e.g. 2nd place at difficulty 2 earns
		// 1600.
		iScore = iScoreByRank * iGameDifficulty;
		
		currencyManager.AlterCurrency(iScore);
		
	}
	
	string GetTimeInMinutes(float time)
	{
		// Seconds are truncated, so 125.9 shows "2 : 05".
		int  iMin = ((int)time)/60;
		int iSec = ((int)time)%60;
		// Pads seconds below 10 to two digits; for example, 65 seconds shows "1 : 05".
		if (iSec<10)
			return iMin + " : 0" + iSec;
		else
			return iMin + " : " + iSec;
	}
	
	/// <summary>
	/// Returns the track target for the current difficulty over the taken time and adds currency
	/// from that ratio.
	/// </summary>
	float CalculateTimeScore(float fTimeTaken)
	{
		float fScore = 0.0f;
		float fResult = 0;
		// Looked up on every call, and every track branch below posts through this instance.
		UltimateMobile ultMobile = FindObjectOfType<UltimateMobile> ();

		
		
		// A track outside these four cases, or a difficulty that none of the branches match, posts
		// nothing and leaves fScore at 0, so the bar target and the time award are both 0.
		switch(Globals.eSelectedTrack)
		{
			case(ESelectedTrack.BudhCircuit):
                if (Globals.eGameDifficulty == EGameDifficulty.Easy)
                {
                    // The score is sent in seconds again by multiplying the minutes back by 60.
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BuddhCircuitEasy.ToString(),fTimeTaken*60);
                    // The score is the track target divided by the minutes taken; for example, a
                    // target of 3 over 2.5 minutes gives 1.2.
                    fScore = (Globals.budh_easy / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Medium)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BuddhCircuitMedium.ToString(),fTimeTaken*60);
                    fScore = (Globals.budh_medium / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Hard)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BuddhCircuitHard.ToString(),fTimeTaken*60);
                    fScore = (Globals.budh_hard/fTimeTaken);
                }
				break;

			case(ESelectedTrack.Bird):

                if (Globals.eGameDifficulty == EGameDifficulty.Easy)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BirdCircuitEasy.ToString(), fTimeTaken * 60);
                    fScore = (Globals.bird_easy / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Medium)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BirdCircuitMedium.ToString(), fTimeTaken * 60);
                    fScore = (Globals.bird_medium / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Hard)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BirdCircuithard.ToString(),fTimeTaken*60);
                    fScore = (Globals.bird_hard / fTimeTaken);
                }

				break;

			case(ESelectedTrack.BeerMug):

                if (Globals.eGameDifficulty == EGameDifficulty.Easy)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerMugCircuitEasy.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerMug_easy / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Medium)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerMugCircuitMedium.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerMug_medium / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Hard)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerMugCircuitHard.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerMug_hard / fTimeTaken);
                }

				break;

            case (ESelectedTrack.BeerBottle):


                if (Globals.eGameDifficulty == EGameDifficulty.Easy)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerBottleCircuitEasy.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerBottle_easy / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Medium)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerBottleCircuitMedium.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerBottle_medium / fTimeTaken);
                }
                else if (Globals.eGameDifficulty == EGameDifficulty.Hard)
                {
                    ultMobile.SubmitScoreToLeaderBoard(LeaderboardIDs.BeerBottleCircuitHard.ToString(),fTimeTaken*60);
                    fScore = (Globals.beerBottle_hard / fTimeTaken);
                }
                break;
		}
        // The message runs even when nothing was posted, and it uses the minutes value (for
        // example "2.5\tposted"), not the seconds sent to the leaderboard.
        ultMobile.Messages.Add(fTimeTaken + "\tposted");

        // Keeps the raw ratio as the return value for the time bar, before fScore is scaled into
        // currency.
        fResult = fScore;
        // Ratio 1.2 at difficulty 2 adds 240; a faster time gives a larger award.
        fScore = fScore * 100 * (int)Globals.eGameDifficulty;
        // The cast truncates, so a scaled score of 240.9 adds 240.
        Globals.CurrencyInHand += (int)(fScore);
		// Saved immediately so the award survives if the game quits before another save.
		PlayerPrefs.SetInt("CurrencyInHand",Globals.CurrencyInHand);
		
        return fResult;
	}
}
