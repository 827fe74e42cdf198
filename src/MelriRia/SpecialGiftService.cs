/*
 * Asks the game server whether the player has a special gift and keeps the latest answer.
 * checkForSpecialGift sends a standard request and parses the JSON reply. When the reply's show
 * flag is true, it replaces the stored SpecialGift with one built from the reply. HasSpecialGift
 * and GetSpecialGift then report that state, and callers should read them from
 * onResponseFromServer, which runs once the reply has been parsed.
 */
using System;
using UnityEngine;
using Area730;

namespace MelriRia
{
	public class SpecialGiftService
	{
		bool hasSpecialGift;

        SpecialGift specialGift;

        public SpecialGiftService()
        {
            hasSpecialGift = false;
            // A placeholder gift with zero counts and empty strings means GetSpecialGift returns
            // an object even before any reply arrives.
            specialGift = new SpecialGift(0,0,string.Empty,string.Empty,string.Empty);
        }

        public void checkForSpecialGift(Player player, Action onResponseFromServer)
        {
            ServerRequest www = Reporter.getStandardServerRequest(player);
            www.sendRequest(A.j.wg(77079), (_ServerResponse) =>
                                {
                                    LogManager.sharedManager.Log(A.j.wg(92366)+_ServerResponse.text);
                                    JSONObject dresponse = new JSONObject(_ServerResponse.text);
                                    // If the reply text does not parse into a JSON object, neither
                                    // the stored state nor the callback is touched.
                                    if ( dresponse ) {
                                        JSONObject eCoins = dresponse.GetField(A.j.wg(92391));
                                        JSONObject eLevels = dresponse.GetField(A.j.wg(92410));
                                        JSONObject eMessage = dresponse.GetField(A.j.wg(92431));
                                        JSONObject eShouldShow = dresponse.GetField(A.j.wg(92448));
                                        JSONObject eGraphicsURL = dresponse.GetField(A.j.wg(92461));
                                        JSONObject eCoinGraphicURL = dresponse.GetField(A.j.wg(92482));
                                        
                                        // A false show flag clears hasSpecialGift but leaves the
                                        // previous gift object in place.
                                        if ( eShouldShow.b ) {
                                            int p_coins = 0;
                                            int p_coinPacks = 0;
                                            string p_url = string.Empty;
                                            string p_coinurl = string.Empty;
                                            if ( eCoins) {
                                                // Counts arrive as strings and go through int.Parse;
                                                // a missing field leaves the value at 0, so a reply
                                                // with no coins field gives 0 coins.
                                                p_coins = Mathf.RoundToInt(int.Parse(eCoins.str));
                                                Debug.Log(string.Format(A.j.wg(92513),p_coins));
                                            }
                                            if (eLevels) {
                                                p_coinPacks = Mathf.RoundToInt(int.Parse(eLevels.str));
                                                Debug.Log(string.Format(A.j.wg(92536),p_coinPacks));
                                            }
                                            if (eGraphicsURL) {
                                                p_url = eGraphicsURL.str;
                                            }
                                            if (eCoinGraphicURL) {
                                                p_coinurl = eCoinGraphicURL.str;
                                            }
                                            string p_message_str = eMessage.str;

                                            // Missing URL fields become empty strings, which makes
                                            // SpecialGift.loadPromotionTexture fail at once for
                                            // the main image.
                                            specialGift = new SpecialGift(p_coins,p_coinPacks,p_message_str,p_url,p_coinurl);

                                            hasSpecialGift = true;
                                        }
                                        else {
                                            hasSpecialGift = false;
                                        }

                                        // The callback also runs when no gift is offered, so it
                                        // signals that the reply was handled rather than that a
                                        // gift exists.
                                        if (onResponseFromServer != null) {
                                            onResponseFromServer();
                                        }
                                    }
                                });
        }

        public bool HasSpecialGift()
        {
            return hasSpecialGift;
        }

        public SpecialGift GetSpecialGift()
        {
            return specialGift;
        }
	}
}
