/*
 * Supplies opponent names from a fixed static list. getRandomName draws at random and redraws any
 * name already handed out since Start reset usedNames, so names are not repeated within that span.
 * shuffleOpponentIndexes instead draws clash-free indexes and saves them to PlayerPrefs as a
 * semicolon-separated string, which getSelectedOpponentsIndexes parses back.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpponentsNameScript : MonoBehaviour {
   
    /// <summary>
    /// Created in Start, so getRandomName needs an instance of this component to have started
    /// first.
    /// </summary>
    static List<string> usedNames;
    /// <summary>
    /// Some entries appear more than once. Because getRandomName checks used names by string, a
    /// repeated entry only makes that name likelier to be drawn; it is never returned twice.
    /// </summary>
    public  static List<string> opponentNames = new List<string>()
{
     "JOHN",
     "CHRIS",
     "YASH",
     "ZIAN",
     "RAM",
     "BUNY ",
      "NEHAL",
      "NABEK",
    "BARRY",
    "DALE",

      "RAZAK",
       "KAPOR",
        "TINA",
        "ASLAM",

    "DEVAN",
    "JACK",
    "MESSI",
    "AKMAL",
    "MARY",

    "CHING",
    "STALIN",
    "DAVE",
    "NAKUL",
    "ROCKY",

     "ELVIS",
     "BEKAM",
      "OVIYA",
    "RUHI",
    "HARRY",

    "CHRIS",
      "ZAINA",
       "AMAYA",

      "POTER",
    "TIYA",
     "HUGH",
    "JARON",
    "ROMON",
	    "NIXON",

    "ZEHRA",
    "OTTO",
    "DISHA",
    "SALMA",
     "MIRZA",
     "ARJUN",
     "DAGUE",
   
    "UZUKI",
    "MINAL",
    "YIFEI",
    "PUTIN",
    "DANNY",

    "ENOLD",
    "BRAT",
    "VLADO",
    "ANA",
    "RYAT",
    "BRATY",


    "DIANA",
    "ALEXA",
    "TONY",
    "ENRICH",
    "DIAZ",
    "MIHIK",
    "ARYAN",
    "PARI",
    "KIARA",
    "AVNI",

    "AKBAR",
    "KUMAR",
    "ARIA",
    "STEVE",
    "MYRA",
    "RAJIV",
    "HIDKI ",
    "SULTAN",
    "AYRTO",
    "TIYA",

    "TADAM",
    "NAYAN",
    "ANTON",
    "MAYAN",
    "MARY",

    "ELTA",
    "JUSTY",
    "TAHIR",
    "ERIKA",
    "JHONNY",
    "TASH",
    "QING",
    "ADEL",
    "SCOTT",
    "CHAREN",

    "ENOLO",
    "STYLES",
    "VEGA",
    "YUNG",
    "PENNY",
    "HYANA",
    "ALI",
    "SALAH",
    "MINHAJ",
    "NELAM",

    "SHAMS",
        "NISHA",
    "YUSUF",
    "LUBNA",
    "RONADO",
    "PENG",
    "KAGAWA",
    "KHALID",
    "SOUKA",
    "MING",

    "ALEXY",
    "ROWL",
    "NATH",
    "HUGO",
    "ALEX",


    "ROMAN",
    "RAYDN",
    "JACK",
    "RISTO",
    "DRICK",

    "MARGOT",
    "SUZA",
    "FRED",
    "SHALY",
    "AZHAR",
    "SHINJI",
    "YASH",
    "PETA",
    "JINTAO",

		    "MITRA",
            "GELDON",
            "JUSTIN",
            "ROSA",
		    "ZAYN",
		    "MYKE",
		    "THOMAS",
		    "RAFA",
		    "KIMMY",
		    "MULER",

		    "HAST",
		    "RAHUL",
		    "TANI",
		    "MANSUR",
		    "JOES",
		    "BING",
		    "PETER",
		    "VICTOR",
		    "BRITY",
		    "KYRO",
		    "GORDON",
		    "FRANK",
		    "PAULIN",
		      "LORES"
};
	
	// Use this for initialization
	void Start () {
        usedNames = new List<string>();
	}

    public static string getRandomName()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
        // 2.
        string randomName = opponentNames[Random.Range(0, opponentNames.Count - 1)];

        if (usedNames.Contains(randomName))
        {
            // Redraws recursively until an unused name comes up.
            return getRandomName();
        }

        usedNames.Add(randomName);

        return randomName;

    }

    /// <summary>
    /// Saves oppLength random name indexes as "a;b;c;". Each draw is rejected if it repeats an
    /// earlier index, an earlier index modulo oppLength + 1, or matches SelectedFlag - 1.
    /// </summary>
    public static void shuffleOpponentIndexes(int oppLength)
    {
        int[] indexes = new int[oppLength];
        int rejected = 0;
        string forStoring = "";
        for (int i = 0; i < oppLength; i++)
        {
            rejected = 0;

            // The integer overload gives 0 to 163 inclusive.
            indexes[i] = Random.Range(0, 164);

            for (int j = 0; j < i; j++)
            {
                // With oppLength 3 the remainders are taken mod 4, and SelectedFlag 2 forbids
                // remainder 1. Drawing 6 (remainder 2) is kept, 10 (remainder 2) is rejected, and
                // 9 (remainder 1) is rejected.
                if (indexes[i] == indexes[j] || indexes[i] % (oppLength + 1) == indexes[j] % (oppLength + 1) || indexes[i] % (oppLength + 1) == PlayerPrefs.GetInt("SelectedFlag") - 1)
                {
                    rejected = 1;
                    break;
                }
            }

            // The first slot skips the inner loop, so the SelectedFlag check is repeated here for
            // it.
            if (i == 0 && indexes[i] % (oppLength + 1) == PlayerPrefs.GetInt("SelectedFlag") - 1)
            {
                rejected = 1;

            }

            if (rejected == 1)
            {
                // Retries the same slot; oppLength + 1 remainders leave one free for each slot.
                i--;
                continue;

            }

            forStoring += indexes[i].ToString() + ";";


        }
        // For example, "6;7;12;". Each call replaces the previously saved set.
        PlayerPrefs.SetString("SelectedOpponentNameIndexes", forStoring);
    }

    public static List<int> getSelectedOpponentsIndexes(int oppLength)
    {
        string savedIndexes = PlayerPrefs.GetString("SelectedOpponentNameIndexes");
        List<int> opponentIndexes = new List<int>();
        // Splitting "6;7;12;" gives "6", "7", "12" and one empty trailing element.
        List<string> savedIndexList = new List<string>(savedIndexes.Split(';'));
        for (int i = 0; i < oppLength; i++)
        {
            // oppLength must not exceed the number of indexes saved by shuffleOpponentIndexes.
            // Otherwise int.Parse gets the empty trailing element, or the list runs out and
            // indexing throws.
            opponentIndexes.Add(int.Parse(savedIndexList[i]));
        }

        return opponentIndexes;
    }
}
