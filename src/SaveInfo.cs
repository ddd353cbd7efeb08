/*
 * Reads and writes the player's and the computer's win and loss counts, plus a multiplayer penalty
 * loss count, through static accessors. On the Windows player and in the Windows Editor, the
 * values live only in static fields for the current run. On every other platform, each getter
 * stores 0 under its key the first time it is read, then returns the stored value, and each saver
 * or clearer writes straight to EncryptedPlayerPrefs. The keys array set in Start has to be in
 * place before any of these calls reach EncryptedPlayerPrefs.
 */
using UnityEngine;

public class SaveInfo : MonoBehaviour
{
  /// <summary>
  /// Used only on the Windows path, so computer counts begin at 100 there, while other platforms
  /// start them at 0.
  /// </summary>
  public static int comWinCount = 100;
  public static int comLoseCount = 100;

  public static int testWinCount = 0;
  public static int testLoseCount = 0;
  public static int testMultiPenaltyLoseCount = 0;
  
	// Use this for initialization
	void Start ()
  {
    // Define your own keys, you can rename key name as you want.
    // Just remember before use must call once,
    // Better to call at very first scene/screen.
    EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5" };
  	
	}
	
	// Update is called once per frame
	void Update ()
  {
  	
	}



  //--------------------------------------------------------------------------
  //    MultiPlayerのlose数を記録
  //--------------------------------------------------------------------------
  public static int getSavedMultiPenaltyLoseCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      // No stored value is touched on Windows, so results from Editor play never persist.
      return testMultiPenaltyLoseCount;
    }

    // だい一回目のplayだったら、初期化
    if (EncryptedPlayerPrefs.GetInt("MultiPenaltyLoseCount", 9999) == 9999)
    {
      // 9999 is the default returned when the key is missing, so a missing key gets stored as 0; a
      // stored count of exactly 9999 would also be reset to 0 here.
      EncryptedPlayerPrefs.SetInt("MultiPenaltyLoseCount", 0);
    }

    // だい二回目のplayだったら、保存済みlose数をもらう
    return EncryptedPlayerPrefs.GetInt("MultiPenaltyLoseCount");
  }

  /// <summary>
  /// Stores the count as given, with no range check; a negative count is saved unchanged.
  /// </summary>
  public static void saveMultiPenaltyLoseCount(int count)
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      testMultiPenaltyLoseCount = count;
      return;
    }

    // The getter reads this same key, so a value saved here is returned without reinitialisation
    // unless it equals 9999.
    EncryptedPlayerPrefs.SetInt("MultiPenaltyLoseCount", count);
  }

   /// <summary>
   /// Resets only the penalty count, for example after a finished rewarded ad in UnityAdsHelper.
   /// </summary>
   public static void clearMultiPenaltyLoseCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      testMultiPenaltyLoseCount = 0;
      return;
    }

    // Writing 0 directly has the same effect as a first-time initialisation by the getter.
    EncryptedPlayerPrefs.SetInt("MultiPenaltyLoseCount", 0);
  }

  


  //--------------------------------------------------------------------------
  //    勝ち数を記録
  //--------------------------------------------------------------------------
  public static int getSavedWinCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      // Same platform split as the penalty count: on Windows the value comes from memory only.
      return testWinCount;
    }

    // だい一回目のplayだったら、初期化
    if (EncryptedPlayerPrefs.GetInt("MyWinCount", 9999) == 9999)
      EncryptedPlayerPrefs.SetInt("MyWinCount", 0);

    // だい二回目のplayだったら、保存済み勝ち数をもらう
    return EncryptedPlayerPrefs.GetInt("MyWinCount");
  }

  /// <summary>
  /// Overwrites the total rather than adding to it, so the caller passes the new total.
  /// </summary>
  public static void saveWinCount(int count)
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      testWinCount = count;
      return;
    }

    EncryptedPlayerPrefs.SetInt("MyWinCount", count);
  }






  //--------------------------------------------------------------------------
  //    負け数を記録
  //--------------------------------------------------------------------------
  public static int getSavedLoseCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      // Returns the in-memory count on Windows, which starts at 0 each run.
      return testLoseCount;
    }

    // だい一回目のplayだったら、初期化
    if (EncryptedPlayerPrefs.GetInt("MyLoseCount", 9999) == 9999)
      EncryptedPlayerPrefs.SetInt("MyLoseCount", 0);

    // だい二回目のplayだったら、保存済みlose数をもらう
    return EncryptedPlayerPrefs.GetInt("MyLoseCount");
  }

  /// <summary>
  /// Writes the full new loss total under MyLoseCount.
  /// </summary>
  public static void saveLoseCount(int count)
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      testLoseCount = count;
      return;
    }

    EncryptedPlayerPrefs.SetInt("MyLoseCount", count);
  }





  //--------------------------------------------------------------------------
  //    コンピューターの勝ち数を記録
  //--------------------------------------------------------------------------
  public static int getSavedComWinCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      // Returns the in-memory computer win count, which starts at 100 each run.
      return comWinCount;
    }

    // だい一回目のplayだったら、初期化
    if (EncryptedPlayerPrefs.GetInt("ComWinCount", 9999) == 9999)
      EncryptedPlayerPrefs.SetInt("ComWinCount", 0);

    // だい二回目のplayだったら、保存済み勝ち数をもらう
    return EncryptedPlayerPrefs.GetInt("ComWinCount");
  }

  /// <summary>
  /// Overwrites the stored computer win total.
  /// </summary>
  public static void saveComWinCount(int count)
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      comWinCount = count;
      return;
    }

    EncryptedPlayerPrefs.SetInt("ComWinCount", count);
  }






  //--------------------------------------------------------------------------
  //    コンピューターの負け数を記録
  //--------------------------------------------------------------------------
  public static int getSavedComLoseCount()
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      // Returns the in-memory computer loss count, which starts at 100 each run.
      return comLoseCount;
    }

    // だい一回目のplayだったら、初期化
    if (EncryptedPlayerPrefs.GetInt("ComLoseCount", 9999) == 9999)
      EncryptedPlayerPrefs.SetInt("ComLoseCount", 0);

    // だい二回目のplayだったら、保存済みlose数をもらう
    return EncryptedPlayerPrefs.GetInt("ComLoseCount");
  }

  /// <summary>
  /// Overwrites the stored computer loss total.
  /// </summary>
  public static void saveComLoseCount(int count)
  {
    // Windows  Editor
    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
    {
      comLoseCount = count;
      return;
    }

    // Writes under the same key that getSavedComLoseCount initialises and reads.
    EncryptedPlayerPrefs.SetInt("ComLoseCount", count);
  }

}
