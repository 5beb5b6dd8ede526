/*
 * Links a Facebook login to the ZombieStats records on Parse and merges device progress into the
 * account. Start initializes the SDK while no link is stored, OnClick starts a login, and Update
 * waits for a token, then requests the first name and runs SetUniqueIdentifier once.
 * SetUniqueIdentifier either snapshots and zeroes the device record and calls MergeStats, or
 * re-keys the device record to the Facebook id. MergeStats folds the snapshot into the account
 * record and writes the results to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Parse;
using System.Linq;
using System.Threading.Tasks;



    public class FBConnect : MonoBehaviour
    {
        public UILabel ProfileName;
        public UILabel ProfileScore;
        public GameObject Loading;

        bool mergePurchases = false;
        /// <summary>
        /// _tempCoins and _tempScore carry the device record's COINS and HIGHSCORE into MergeStats;
        /// they stay 0 when the device lookup fails.
        /// </summary>
        int _tempCoins=0;
        int _tempScore=0;
        /// <summary>
        /// One-shot guard, so the profile request and record lookup start only on the first frame a
        /// login with a token is seen.
        /// </summary>
        bool falseThisBoolAfterCallingAPI = true;
        /// <summary>
        /// The device-id record. It stays this blank object if the device lookup fails, and the
        /// blank is what gets zeroed.
        /// </summary>
        ParseObject _tempPurchasesOnUDID= new ParseObject("ZombieStats");
        /// <summary>
        /// Snapshot of the device record taken before it is zeroed; MergeStats reads the original
        /// amounts from here.
        /// </summary>
        ParseObject CopyPurchaseOnUDID= new ParseObject("ZombieStats");
	    void Start()
	    {
            // The SDK is initialized only while no link is recorded; FB_ID_EXIST becomes 1 once
            // the device record is re-keyed.
            if (PlayerPrefs.GetInt("FB_ID_EXIST", 0) == 0)
		    {
			    FB.Init(OnInitComplete, OnHideUnity);
		    }
	    }

        void Update()
        {
            if (falseThisBoolAfterCallingAPI)
            {
                // Login completion is detected here by polling, since the login and auth callbacks
                // do nothing.
                if (FB.IsLoggedIn && FB.AccessToken != null)
                {
                    FB.API("/me?fields=first_name", Facebook.HttpMethod.GET, idCallback);
                    // Runs alongside the name request. The re-key branch reads C_NAME, which
                    // idCallback writes, and falls back to an empty name if it is not there yet.
                    StartCoroutine("SetUniqueIdentifier", FB.UserId);
                    falseThisBoolAfterCallingAPI = false;
                }
            }
            
        }


        void OnClick()
        {
            // Presses are ignored once linked. Loading stays visible until a Parse continuation
            // hides it.
            if (PlayerPrefs.GetInt("FB_ID_EXIST", 0) == 0)
            {
                Loading.SetActive(true);
                Debug.Log("yay");
                FB.Login(string.Empty, OnLoginCompleted);
            }

        }

	    void OnHideUnity(bool isGameShown)
	    {
		    Debug.Log("Is game showing? " + isGameShown);
	    }


	    #region Initialization callbacks


	    void OnInitComplete()
	    {
		    // Fetches the auth state as soon as the SDK is ready; OnAuthGet ignores the result.
		    CallGetAuthResponse();

		    Debug.Log("dll loaded");
	    }

	    #endregion

	    #region Login callback


	    void CallGetAuthResponse()
	    {
            FB.GetAuthResponse(OnAuthGet);
	    }

        void OnAuthGet(FBResult result)
        {
        }

        void OnLoginCompleted(FBResult result)
        {
        }

        
        
        void idCallback(FBResult result)
        {
            if (result.Error == null)
            {
                // The parsed profile must contain first_name, because the dictionary indexer
                // throws KeyNotFoundException otherwise.
                Dictionary<string, string> profile = FBUtil.DeserializeJSONProfile(result.Text);

                ProfileName.text = profile["first_name"];
                PlayerPrefs.SetInt("Sealed", 0);
                PlayerPrefs.SetInt("Posted", 0);
                PlayerPrefs.SetString("C_UNIQUEID", FB.UserId);
                PlayerPrefs.SetString("C_NAME", profile["first_name"]);
            }
            else
            {
                Debug.Log(result.Error);
            }
        }


        #endregion
        IEnumerator SetUniqueIdentifier(string fbUserID)
        {
            // The branch below depends on whether this lookup task faulted, not on the record it
            // returns.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("ZombieStats")
            .WhereEqualTo("FBID", fbUserID);
            // Scheduled on the synchronization context captured here, which is the coroutine's
            // main thread, so code touching PlayerPrefs and labels runs there.
            query.FirstAsync().ContinueWith(t =>
            {
                
                Debug.Log (t.Exception);
                if (t.Exception == null)
                {
                    mergePurchases = true;
                    Debug.Log("in fb if");

                    // The device record is keyed by the same FBID column, holding the device's
                    // unique identifier until it is re-keyed.
                    ParseQuery<ParseObject> query1 = ParseObject.GetQuery("ZombieStats")
                   .WhereEqualTo("FBID", SystemInfo.deviceUniqueIdentifier);
                    query1.FirstAsync().ContinueWith(k =>
                    {
                        // If the device lookup faulted, reading Result throws, this continuation
                        // faults, and the next one sees that exception.
                        _tempPurchasesOnUDID = k.Result;
                        // Copied key by key into a separate object because the next step zeroes
                        // _tempPurchasesOnUDID, and the copy keeps the amounts MergeStats adds.
                        foreach (string key in k.Result.Keys)
                            CopyPurchaseOnUDID[key] = k.Result[key];
                        _tempCoins = _tempPurchasesOnUDID.Get<int>("COINS");
                        Debug.Log(_tempCoins);
                        _tempScore = _tempPurchasesOnUDID.Get<int>("HIGHSCORE");
                        Debug.Log(_tempScore);
                    })
                    .ContinueWith(updatePurchasesOnUDID =>
                    {
                        // Zeroes every amount and flag and blanks NAME, so that once the save
                        // completes, a later lookup of this device record finds zeros.
                        _tempPurchasesOnUDID["COINS"] = 0;
                        _tempPurchasesOnUDID["HIGHSCORE"] = 0;
                        _tempPurchasesOnUDID["STEAMBED"] = 0;
                        _tempPurchasesOnUDID["SPIKYBED"] = 0;
                        _tempPurchasesOnUDID["CHAINSAWBED"] = 0;
                        _tempPurchasesOnUDID["DUALCHAINSAWBED"] = 0;
                        _tempPurchasesOnUDID["COFFINBED"] = 0;
                        _tempPurchasesOnUDID["AK47"] = 0;
                        _tempPurchasesOnUDID["CROSSBOW"] = 0;
                        _tempPurchasesOnUDID["SHOTGUN"] = 0;
                        _tempPurchasesOnUDID["REVOLVER"] = 0;
                        _tempPurchasesOnUDID["HEALTH"] = 0;
                        _tempPurchasesOnUDID["KEY"] = 0;
                        _tempPurchasesOnUDID["SPEEDMOVE"] = 0;
                        _tempPurchasesOnUDID["CAGE"] = 0;
                        _tempPurchasesOnUDID["ZOMBIEHEAD"] = 0;
                        _tempPurchasesOnUDID["NAME"] = "";
                        _tempPurchasesOnUDID["ADSFREE"] = 0;
                        // With no record under the device id, the zeroed blank adds nothing to the merge.
                        if (updatePurchasesOnUDID.Exception == null)
                            _tempPurchasesOnUDID.SaveAsync();
                        else
                            CopyPurchaseOnUDID = _tempPurchasesOnUDID;
                        // MergeStats starts only after the snapshot, or its zeroed fallback, is in
                        // place.
                        StartCoroutine("MergeStats");
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // If the device lookup faults, this blank stays, and the save below creates a
                    // new record holding just FBID and NAME.
                    ParseObject _tempFBidToServer = new ParseObject("ZombieStats");
                    Debug.Log("in fb else");
                    ParseQuery<ParseObject> query1 = ParseObject.GetQuery("ZombieStats")
                    .WhereEqualTo("FBID", SystemInfo.deviceUniqueIdentifier);
                    query1.FirstAsync().ContinueWith(fbidtoserver =>
                    {
                        _tempFBidToServer = fbidtoserver.Result;
                    })
                    .ContinueWith(gg =>
                    {
                        // Re-keys the device record to the Facebook id, so later lookups by that
                        // id find it and take the merge branch.
                        _tempFBidToServer["FBID"] = fbUserID;
                        _tempFBidToServer["NAME"] = PlayerPrefs.GetString("C_NAME", "");
                        Debug.Log("ho gea");
                        _tempFBidToServer.SaveAsync();
                        ProfileScore.text = "Score    " + PlayerPrefs.GetInt("C_HIGHSCORE", 0);
                        // Records the link, after which Start skips FB.Init and OnClick ignores
                        // presses.
                        PlayerPrefs.SetInt("FB_ID_EXIST", 1);
                        Loading.SetActive(false);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
            // Yields once after registering the tasks; the real work happens in the continuations,
            // not in this coroutine.
            yield return null;
        }

        IEnumerator MergeStats()
        {
            // Stays this blank object if the account lookup faults.
            ParseObject _tempFBidToServer = new ParseObject("ZombieStats");
            Debug.Log("merging");
            ParseQuery<ParseObject> query2 = ParseObject.GetQuery("ZombieStats")
            .WhereEqualTo("FBID", FB.UserId);
            query2.FirstAsync().ContinueWith(merging =>
            {
                _tempFBidToServer = merging.Result;
            })
            .ContinueWith(done =>
            {
                // Coins add up: 200 on the account plus 50 from the device gives 250, written to
                // both PlayerPrefs and the account record.
                PlayerPrefs.SetInt("C_COINS", _tempFBidToServer.Get<int>("COINS") + _tempCoins);
                _tempFBidToServer["COINS"] = _tempFBidToServer.Get<int>("COINS") + _tempCoins;
                Debug.Log(_tempFBidToServer.Get<int>("COINS") + _tempCoins);

                // The higher score wins. A device score of 900 over an account score of 700 writes
                // 900 to both. If the device score ties or is lower, only PlayerPrefs is set, from
                // the account.
                if (_tempScore > _tempFBidToServer.Get<int>("HIGHSCORE"))
                {
                    _tempFBidToServer["HIGHSCORE"] = _tempScore;
                    PlayerPrefs.SetInt("C_HIGHSCORE", _tempScore);
                }
                else
                {
                    PlayerPrefs.SetInt("C_HIGHSCORE", _tempFBidToServer.Get<int>("HIGHSCORE"));
                }
                ProfileScore.text = "Score    " + PlayerPrefs.GetInt("C_HIGHSCORE", 0);
                Loading.SetActive(false);
                // For each bed, weapon and ADSFREE, an account value of 1 is kept and any other
                // value is replaced by the device copy's. For example, account 0 with device 1
                // gives 1, and the result is stored under a C_-prefixed key.
                if (_tempFBidToServer.Get<int>("STEAMBED") != 1)
                {
                    _tempFBidToServer["STEAMBED"] = CopyPurchaseOnUDID.Get<int>("STEAMBED");
                }
                PlayerPrefs.SetInt("C_STEAMBED", _tempFBidToServer.Get<int>("STEAMBED"));
                if (_tempFBidToServer.Get<int>("SPIKYBED") != 1)
                {
                    _tempFBidToServer["SPIKYBED"] = CopyPurchaseOnUDID.Get<int>("SPIKYBED");
                }
                PlayerPrefs.SetInt("C_SPIKYBED", _tempFBidToServer.Get<int>("SPIKYBED"));
                if (_tempFBidToServer.Get<int>("CHAINSAWBED") != 1)
                {
                    _tempFBidToServer["CHAINSAWBED"] = CopyPurchaseOnUDID.Get<int>("CHAINSAWBED");
                }
                PlayerPrefs.SetInt("C_CHAINSAWBED", _tempFBidToServer.Get<int>("CHAINSAWBED"));
                if (_tempFBidToServer.Get<int>("DUALCHAINSAWBED") != 1)
                {
                    _tempFBidToServer["DUALCHAINSAWBED"] = CopyPurchaseOnUDID.Get<int>("DUALCHAINSAWBED");
                }
                PlayerPrefs.SetInt("C_DUALCHAINSAWBED", _tempFBidToServer.Get<int>("DUALCHAINSAWBED"));
                if (_tempFBidToServer.Get<int>("COFFINBED") != 1)
                {
                    _tempFBidToServer["COFFINBED"] = CopyPurchaseOnUDID.Get<int>("COFFINBED");
                }
                PlayerPrefs.SetInt("C_COFFINBED", _tempFBidToServer.Get<int>("COFFINBED"));
                if (_tempFBidToServer.Get<int>("AK47") != 1)
                {
                    _tempFBidToServer["AK47"] = CopyPurchaseOnUDID.Get<int>("AK47");
                }
                PlayerPrefs.SetInt("C_AK47", _tempFBidToServer.Get<int>("AK47"));
                if (_tempFBidToServer.Get<int>("CROSSBOW") != 1)
                {
                    _tempFBidToServer["CROSSBOW"] = CopyPurchaseOnUDID.Get<int>("CROSSBOW");
                }
                PlayerPrefs.SetInt("C_CROSSBOW", _tempFBidToServer.Get<int>("CROSSBOW"));
                if (_tempFBidToServer.Get<int>("SHOTGUN") != 1)
                {
                    _tempFBidToServer["SHOTGUN"] = CopyPurchaseOnUDID.Get<int>("SHOTGUN");
                }
                PlayerPrefs.SetInt("C_SHOTGUN", _tempFBidToServer.Get<int>("SHOTGUN"));
                if (_tempFBidToServer.Get<int>("REVOLVER") != 1)
                {
                    _tempFBidToServer["REVOLVER"] = CopyPurchaseOnUDID.Get<int>("REVOLVER");
                }
                PlayerPrefs.SetInt("C_REVOLVER", _tempFBidToServer.Get<int>("REVOLVER"));
                if (_tempFBidToServer.Get<int>("ADSFREE") != 1)
                {
                    _tempFBidToServer["ADSFREE"] = CopyPurchaseOnUDID.Get<int>("ADSFREE");
                }
                PlayerPrefs.SetInt("C_ADSFREE", _tempFBidToServer.Get<int>("ADSFREE"));
                
                // Consumables add: 2 health on the account plus 3 from the device gives 5, and the
                // same goes for keys, speed moves, cages and zombie heads.
                _tempFBidToServer["HEALTH"] = _tempFBidToServer.Get<int>("HEALTH") + CopyPurchaseOnUDID.Get<int>("HEALTH");
                PlayerPrefs.SetInt("C_HEALTH", _tempFBidToServer.Get<int>("HEALTH"));
                _tempFBidToServer["KEY"] = _tempFBidToServer.Get<int>("KEY") + CopyPurchaseOnUDID.Get<int>("KEY");
                PlayerPrefs.SetInt("C_KEY", _tempFBidToServer.Get<int>("KEY"));
                _tempFBidToServer["SPEEDMOVE"] = _tempFBidToServer.Get<int>("SPEEDMOVE") + CopyPurchaseOnUDID.Get<int>("SPEEDMOVE");
                PlayerPrefs.SetInt("C_SPEEDMOVE", _tempFBidToServer.Get<int>("SPEEDMOVE"));
                _tempFBidToServer["CAGE"] = _tempFBidToServer.Get<int>("CAGE") + CopyPurchaseOnUDID.Get<int>("CAGE");
                PlayerPrefs.SetInt("C_CAGE", _tempFBidToServer.Get<int>("CAGE"));
                _tempFBidToServer["ZOMBIEHEAD"] = _tempFBidToServer.Get<int>("ZOMBIEHEAD") + CopyPurchaseOnUDID.Get<int>("ZOMBIEHEAD");
                PlayerPrefs.SetInt("C_ZOMBIEHEAD", _tempFBidToServer.Get<int>("ZOMBIEHEAD"));
                // The save is not awaited, so PlayerPrefs already hold the merged values whatever
                // the save's outcome.
                _tempFBidToServer.SaveAsync();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            yield return null;
        }

     }
