/*
 * Turns game values into display text. PvP tier words, or rank and score, become badge sprite
 * names and localized tier names. Localization keys become text, with an optional level spliced
 * in. Monster name keys become bare names, times become fixed-format strings, and gift senders
 * become localization keys. All members are static and keep no state.
 */
using UnityEngine;

public class GameWordingUtility : MonoBehaviour 
{
	/// <summary>
	/// The plain word is tier 3, the Spirit prefix tier 2 and the God prefix tier 1. Diamond and
	/// Chaos have no tier, and any unknown word is returned unchanged.
	/// </summary>
	public static string Get_BadgeSprite(string word) 
	{
		string result = string.Empty;
		
		if(word == "Bronze") {
			result = "PVP_badge_Bronze_tier_3";
		} else if(word == "SpiritBronze") {
			result = "PVP_badge_Bronze_tier_2";
		} else if(word == "GodBronze") {
			result = "PVP_badge_Bronze_tier_1";
		} else if(word == "Silver") {
			result = "PVP_badge_Silver_tier_3";
		} else if(word == "SpiritSilver") {
			result = "PVP_badge_Silver_tier_2";
		} else if(word == "GodSilver") {
			result = "PVP_badge_Silver_tier_1";
		} else if(word == "Gold") {
			result = "PVP_badge_Gold_tier_3";
		} else if(word == "SpiritGold") {
			result = "PVP_badge_Gold_tier_2";
		} else if(word == "GodGold") {
			result = "PVP_badge_Gold_tier_1";
		} else if(word == "Platinum") {
			result = "PVP_badge_Platinum_tier_3";
		} else if(word == "SpiritPlatinum") {
			result = "PVP_badge_Platinum_tier_2";
		} else if(word == "GodPlatinum") {
			result = "PVP_badge_Platinum_tier_1";
		} else if(word == "Diamond") {
			result = "PVP_badge_Diamond";
		} else if(word == "Chaos") {
			result = "PVP_badge_Chaos";
		} else {
			result = word;
		}
		
		return result;
	}

	public static string Get_BadgeSprite(int rank, int score) 
	{
		string result = string.Empty;
		
		// Bands are tested from the top down, so the first threshold met wins. At 12000 or more,
		// rank 1 gets Chaos, ranks 2 to 10 get Diamond, and any other rank falls back to the 10000
		// band's sprite. A score of 0 or below matches no band and yields an empty string. For
		// example, score 2500 fails 3000 but meets 2400, giving Silver tier 1.
		if(score >= 12000) {
			if(rank == 1) {
				result = "PVP_badge_Chaos";
			}else if(rank >= 2 && rank <= 10){
				result = "PVP_badge_Diamond";
			}else {
				result = "PVP_badge_Platinum_tier_1";
			}
		} else if(score >= 10000) {
			result = "PVP_badge_Platinum_tier_1";
		} else if(score >= 8000) {
			result = "PVP_badge_Platinum_tier_2";
		} else if(score >= 6000) {
			result = "PVP_badge_Platinum_tier_3";
		} else if(score >= 5000) {
			result = "PVP_badge_Gold_tier_1";
		} else if(score >= 4000) {
			result = "PVP_badge_Gold_tier_2";
		} else if(score >= 3000) {
			result = "PVP_badge_Gold_tier_3";
		} else if(score >= 2400) {
			result = "PVP_badge_Silver_tier_1";
		} else if(score >= 1700) {
			result = "PVP_badge_Silver_tier_2";
		} else if(score >= 1000) {
			result = "PVP_badge_Silver_tier_3";
		} else if(score >= 700) {
			result = "PVP_badge_Bronze_tier_1";
		} else if(score >= 400) {
			result = "PVP_badge_Bronze_tier_2";
		} else if(score > 0) {
			result = "PVP_badge_Bronze_tier_3";
		}
		
		return result;
	}

	public static string Get_BadgeName(int rank, int score) 
	{
		string result = string.Empty;
		
		// Uses the same thresholds and rank rule as the score-based Get_BadgeSprite, so the two
		// must change together for names and sprites to match. Prefixing string.Empty turns a null
		// lookup into an empty string.
		if(score >= 12000) {
			if(rank == 1) {
				result = string.Empty + Localization.Get("label_pvprank_chaosname");
			}else if(rank >= 2 && rank <= 10){
				result = string.Empty + Localization.Get("label_pvprank_diamondname");
			}else {
				result = string.Empty + Localization.Get("label_pvprank_godplat");
			}
		} else if(score >= 10000) {
			result = string.Empty + Localization.Get("label_pvprank_godplat");
		} else if(score >= 8000) {
			result = string.Empty + Localization.Get("label_pvprank_spiritplat");
		} else if(score >= 6000) {
			result = string.Empty + Localization.Get("label_pvprank_plat");
		} else if(score >= 5000) {
			result = string.Empty + Localization.Get("label_pvprank_godgold");
		} else if(score >= 4000) {
			result = string.Empty + Localization.Get("label_pvprank_spiritgold");
		} else if(score >= 3000) {
			result = string.Empty + Localization.Get("label_pvprank_gold");
		} else if(score >= 2400) {
			result = string.Empty + Localization.Get("label_pvprank_godsilver");
		} else if(score >= 1700) {
			result = string.Empty + Localization.Get("label_pvprank_spiritsilver");
		} else if(score >= 1000) {
			result = string.Empty + Localization.Get("label_pvprank_silver");
		} else if(score >= 700) {
			result = string.Empty + Localization.Get("label_pvprank_godbronze");
		} else if(score >= 400) {
			result = string.Empty + Localization.Get("label_pvprank_spiritbronze");
		} else if(score > 0) {
			result = string.Empty + Localization.Get("label_pvprank_bronze");
		} 
		
		return result;
	}

	public static string Get_PopupWording(string keyWord)
	{
		string result = string.Empty;

		// Only the buyGem key is known; any other key returns an empty string.
		if(keyWord == "buyGem") {
			result = "Do you want to buy diamonds?";
		}

		return result;
	}

	public static string Get_NormalLocalize(string key)
	{
		string result = string.Empty;

		result = Localization.Get(key);

		return result;
	}

    public static string Get_NormalLocalizeWithEngLanguage(string key)
    {
        string result = string.Empty;

        result = Localization.GetWithEngLanguage(key);

        return result;
    }

    public static string Get_ItemLocalize(string key, string lv)
    {
        string result = string.Empty;

        result = Localization.Get(key);

        // A level of empty or 0 strips the !1! span and the (1)-bracketed text; any other level
        // takes the place of the !1! span.
        result = ReplaceStringWithWordAtSymboll(result, "(1)", "!1!", lv);

        return result;
    }

    public static string Get_ItemLocalizeWithEndLanguage(string key, string lv)
    {
        string result = string.Empty;

        result = Localization.GetWithEngLanguage(key);

        result = ReplaceStringWithWordAtSymboll(result, "(1)", "!1!", lv);

        return result;
    }

    public static string Get_EffectLocalize(string key, string lv)
    {
        string result = string.Empty;

        result = Localization.Get(key);

        result = ReplaceStringWithWordAtSymboll(result, "(1)", "!1!", lv);


        return result;
    }

    /// <summary>
    /// Handles two kinds of marks: a pair of replaceSymbol marks around a placeholder span, and
    /// removeSymbol marks around optional text. With a usable replaceWord, the whole span, marks
    /// included, becomes that word, and each remove mark is dropped while the text between them
    /// stays. For example, with level 3, "Heal (1)by !1!X!1!(1)" becomes "Heal by 3". With level 0
    /// the span is cut, then everything from the first remove mark through the second, leaving
    /// "Heal ".
    /// </summary>
    private static string ReplaceStringWithWordAtSymboll(string originalString, string removeSymbol, string replaceSymbol, string replaceWord)
    {
        string result = originalString;

        int replaceSymbolindex = originalString.IndexOf(replaceSymbol);
        int removeSymbolindex = originalString.IndexOf(removeSymbol);

        if (replaceWord != string.Empty && replaceWord != "0")
        {
            if (replaceSymbolindex != -1)
            {
                int lastReplaceSymbolIndex = originalString.IndexOf(replaceSymbol, replaceSymbolindex + 1);
                // Replace swaps every occurrence of the span's text, not only the first one found.
                result = result.Replace(originalString.Substring(replaceSymbolindex, lastReplaceSymbolIndex - replaceSymbolindex + replaceSymbol.Length), replaceWord);
                removeSymbolindex = result.IndexOf(removeSymbol);

                while (removeSymbolindex != -1)
                {
                    result = result.Remove(removeSymbolindex, removeSymbol.Length);
                    // The next search starts at the same index, since Remove shifts the following
                    // text left onto it.
                    removeSymbolindex = result.IndexOf(removeSymbol, removeSymbolindex);
                }
            }
        }
        else
        {
            if (replaceSymbolindex != -1)
            {
                int secondIndex = originalString.IndexOf(replaceSymbol, replaceSymbolindex + 1);
                result = result.Remove(replaceSymbolindex, secondIndex - replaceSymbolindex + replaceSymbol.Length);
            }

            removeSymbolindex = result.IndexOf(removeSymbol);
            // In this branch remove marks are handled even when no replace marks were found, and
            // only the first pair is cut.
            if (removeSymbolindex != -1)
            {
                int secondIndex = result.IndexOf(removeSymbol, removeSymbolindex + 1);
                result = result.Remove(removeSymbolindex, secondIndex - removeSymbolindex + removeSymbol.Length);
            }
        }
        

        return result;
    }

    public static string Get_MonsterNameFromMonsterNameKey(string monsterNameKey)
    {
        string result = string.Empty;

        // Keeps everything after the first underscore, so "m_Slime_A" gives "Slime_A"; a key with
        // no underscore is returned whole.
        int searchIndex = monsterNameKey.IndexOf("_");

        if (searchIndex == -1)
            result = monsterNameKey;
        else
            result = monsterNameKey.Substring(searchIndex + 1, monsterNameKey.Length - searchIndex - 1);



        return result;
    }

    public static string Get_ShortDateTime_Server(System.DateTime _time)
    {
        return _time.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string Get_ShortDateTime_Client()
    {
        // Uses a 24-hour clock, like the server version, but takes the device's local DateTime.Now
        // instead of a passed-in time.
        return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string Get_GiftboxLocalizeKey(string sender)
    {
        string result = string.Empty;

        // A null sender maps to the etc key; an empty sender gives the bare label_giftbox_ prefix.
        if (sender == null)
            return "label_giftbox_etc";

        result = "label_giftbox_" + sender;

        return result;
    }
} 
