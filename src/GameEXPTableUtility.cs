/*
 * Gives experience values per level for characters and jobs from fixed lookup chains, plus checks
 * for each level cap. GET_EXPCHARACTER covers levels 0 to 49 and GET_EXPJOB levels 0 to 29, and
 * each returns 0 outside its range. The matching Check method reports true from exactly the first
 * level past its table (50 and 30), so a caller can test the cap before reading a requirement.
 */
using UnityEngine;

public class GameEXPTableUtility : MonoBehaviour {

    private static int[] EXP_CHARACTER;
    private static int[] EXP_JOB;

    /// <summary>
    /// Looks the level up in a chain of equality tests: level 9 gives 532 and level 20 gives 10586.
    /// Values rise slowly at first (100 to 170 over levels 0 to 5), then by roughly a third per
    /// step, ending at 4373504 for level 49, well inside int range.
    /// </summary>
    public static int GET_EXPCHARACTER (int level)
    {
        int expOf;
        if (level == 0)
            expOf = 100; else if (level == 1)
            expOf = 110; else if (level == 2)
            expOf = 120; else if (level == 3)
            expOf = 135; else if (level == 4)
            expOf = 150; else if (level == 5)
            expOf = 170; else if (level == 6)
            expOf = 230; else if (level == 7)
            expOf = 300; else if (level == 8)
            expOf = 400; else if (level == 9)
            expOf = 532; else if (level == 10)
            expOf = 713; else if (level == 11)
            expOf = 955; else if (level == 12)
            expOf = 1289; else if (level == 13)
            expOf = 1740; else if (level == 14)
            expOf = 2349; else if (level == 15)
            expOf = 3195; else if (level == 16)
            expOf = 4300; else if (level == 17)
            expOf = 5677; else if (level == 18)
            expOf = 6988; else if (level == 19)
            expOf = 8601; else if (level == 20)
            expOf = 10586; else if (level == 21)
            expOf = 13030; else if (level == 22)
            expOf = 16038; else if (level == 23)
            expOf = 19741; else if (level == 24)
            expOf = 24299; else if (level == 25)
            expOf = 29908; else if (level == 26)
            expOf = 36813; else if (level == 27)
            expOf = 45312; else if (level == 28)
            expOf = 55773; else if (level == 29)
            expOf = 68649; else if (level == 30)
            expOf = 84497; else if (level == 31)
            expOf = 104004; else if (level == 32)
            expOf = 128015; else if (level == 33)
            expOf = 157569; else if (level == 34)
            expOf = 193946; else if (level == 35)
            expOf = 238721; else if (level == 36)
            expOf = 293833; else if (level == 37)
            expOf = 361668; else if (level == 38)
            expOf = 445164; else if (level == 39)
            expOf = 547937; else if (level == 40)
            expOf = 674435; else if (level == 41)
            expOf = 830138; else if (level == 42)
            expOf = 1021786; else if (level == 43)
            expOf = 1257680; else if (level == 44)
            expOf = 1548032; else if (level == 45)
            expOf = 1905416; else if (level == 46)
            expOf = 2345308; else if (level == 47)
            expOf = 2886754; else if (level == 48)
            expOf = 3553200; else if (level == 49)
            expOf = 4373504;
        else
            expOf = 0;

        // Negative levels and levels of 50 or more fall through to 0, so a zero result also marks
        // a level outside the table.
        return expOf;
    }


    /// <summary>
    /// The job table works the same way over levels 0 to 29: level 4 gives 700 and level 29 gives
    /// 16216527. Growth is steep through level 24 (6439954) and slower afterwards, with level 25 at
    /// only 7065098.
    /// </summary>
    public static int GET_EXPJOB(int level)
    {
        int expOf;
        if (level == 0)
            expOf = 100; else if (level == 1)
            expOf = 230; else if (level == 2)
            expOf = 285; else if (level == 3)
            expOf = 400; else if (level == 4)
            expOf = 700; else if (level == 5)
            expOf = 1245; else if (level == 6)
            expOf = 2244; else if (level == 7)
            expOf = 4089; else if (level == 8)
            expOf = 7495; else if (level == 9)
            expOf = 12665; else if (level == 10)
            expOf = 19187; else if (level == 11)
            expOf = 29068; else if (level == 12)
            expOf = 44040; else if (level == 13)
            expOf = 66721; else if (level == 14)
            expOf = 101085; else if (level == 15)
            expOf = 153146; else if (level == 16)
            expOf = 232019; else if (level == 17)
            expOf = 351515; else if (level == 18)
            expOf = 532554; else if (level == 19)
            expOf = 806832; else if (level == 20)
            expOf = 1222372; else if (level == 21)
            expOf = 1851924; else if (level == 22)
            expOf = 2805712; else if (level == 23)
            expOf = 4250724; else if (level == 24)
            expOf = 6439954; else if (level == 25)
            expOf = 7065098; else if (level == 26)
            expOf = 8696172; else if (level == 27)
            expOf = 10703801; else if (level == 28)
            expOf = 13174919; else if (level == 29)
            expOf = 16216527;
        else
            expOf = 0;

        // Levels below 0, or 30 and above, yield 0.
        return expOf;
    }

    public static bool CheckMaxLevel(int level)
    {
        bool returnValue;

        // Any level of 50 or higher counts as maxed, which is the first level GET_EXPCHARACTER
        // returns 0 for.
        if (level >= 50)
            returnValue = true;
        else
                returnValue = false;

        return returnValue;
    }

    public static bool CheckMaxJobLevel(int level)
    {
        bool returnValue;

        // The job cap is 30, likewise the first level past the GET_EXPJOB table; negative levels
        // return false here even though the table gives 0 for them.
        if (level >= 30)
            returnValue = true;
        else
                returnValue = false;

        return returnValue;
    }
}
