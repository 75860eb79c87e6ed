/*
 * Holds the user fields returned by main_status, filled once in the constructor from the parsed
 * response dictionary. Each field is read through SafeGetFromDictiony, which accepts a null
 * dictionary and missing keys, and most integers become booleans by a test for nonzero. The
 * restore save data arrives as a URL-escaped JSON string and is decoded into its own dictionary.
 */
using Obnedor;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// main_statusで返却される引数
/// </summary>
public class APIUserDataResult
{
  public int member_id;
  public int pocket_wing;
  public int stock_wing;
  public int crystal;
  public int crystal_paid;
  public int crystal_free;
  public bool free_wing; // フリーキャラ招待の有無
  public string invite_code;
  public bool backlog;
  public bool chapter_jump;
  public bool saveslot1;
  public bool saveslot2;
  public bool saveslot3;
  public bool saveslot4;
  public bool saveslot5;
  public bool invitee_flg;
  public int invited_count;
  public Dictionary<string, object> restore_savedata;
  public Dictionary<string, object> episode;
  public bool all_episode;
  public int kusanone_count;
  public int kusanone_rank;
  public string kusanone_rankname;

  public APIUserDataResult(Dictionary<string, object> dictionary)
    {
      // A missing key without a default passes null to ObnedorTools.ToInt, while the fields that
      // give an explicit 0 or empty default get that value instead.
      member_id = ObnedorTools.ToInt(SafeGetFromDictiony("member", dictionary));
			pocket_wing = ObnedorTools.ToInt(SafeGetFromDictiony("pocket", dictionary));
      stock_wing = ObnedorTools.ToInt(SafeGetFromDictiony("stock", dictionary));
      crystal = ObnedorTools.ToInt(SafeGetFromDictiony("crystal", dictionary));
      crystal_paid = ObnedorTools.ToInt(SafeGetFromDictiony("crystal_paid", dictionary,0));
      crystal_free = ObnedorTools.ToInt(SafeGetFromDictiony("crystal_free", dictionary,0));
      // Flag values are converted to int and compared with zero, so 0 gives false and 1 or 2 gives
      // true.
      free_wing = ObnedorTools.ToInt(SafeGetFromDictiony("freepath", dictionary)) != 0;
      all_episode = ObnedorTools.ToInt(SafeGetFromDictiony("all_episode", dictionary)) != 0;
      // The as-cast yields null when the key is missing or the value is not a string.
      invite_code = SafeGetFromDictiony("invite_code", dictionary) as string;
      backlog = ObnedorTools.ToInt(SafeGetFromDictiony("backlog", dictionary)) != 0;
      chapter_jump = ObnedorTools.ToInt(SafeGetFromDictiony("chapter_jump", dictionary)) != 0;
      saveslot1 = ObnedorTools.ToInt(SafeGetFromDictiony("saveslot1", dictionary)) != 0;
      saveslot2 = ObnedorTools.ToInt(SafeGetFromDictiony("saveslot2", dictionary)) != 0;
      saveslot3 = ObnedorTools.ToInt(SafeGetFromDictiony("saveslot3", dictionary)) != 0;
      saveslot4 = ObnedorTools.ToInt(SafeGetFromDictiony("saveslot4", dictionary)) != 0;
      saveslot5 = ObnedorTools.ToInt(SafeGetFromDictiony("saveslot5", dictionary)) != 0;
      invitee_flg = ObnedorTools.ToInt(SafeGetFromDictiony("invitee", dictionary)) != 0;
      invited_count = ObnedorTools.ToInt(SafeGetFromDictiony("invited_count", dictionary));
      kusanone_count = ObnedorTools.ToInt(SafeGetFromDictiony("kusanone_count", dictionary,0));
      kusanone_rank = ObnedorTools.ToInt(SafeGetFromDictiony("kusanone_rank", dictionary,0));
      kusanone_rankname = SafeGetFromDictiony("kusanone_rankname", dictionary,(string.Empty)) as string;

      // The value is unescaped before parsing, and a result that is not a JSON object leaves
      // restore_savedata null.
      string restoreSaveDataJSON = WWW.UnEscapeURL((string)SafeGetFromDictiony("restore_savedata", dictionary));
      restore_savedata = Obnedor.MiniJSON.Json.Deserialize(restoreSaveDataJSON) as Dictionary<string, object>;

			episode = SafeGetFromDictiony("episode", dictionary) as Dictionary<string, object> ?? new Dictionary<string, object>();
			// Iterates over a copy, because removing from the dictionary while enumerating it
			// would throw. Only episodes whose value is 1 are kept. A missing episode key gives
			// an empty dictionary.
			foreach (var item in new List<KeyValuePair<string, object>>(episode)) {
				// For example, {"3":1, "4":0} keeps only "3".
				int value = System.Convert.ToInt32(item.Value);
				if (value != 1) {
					episode.Remove(item.Key);
				}
			}

    }

  /// <summary>
  /// Shorthand for the overload with a null default.
  /// </summary>
  protected static object SafeGetFromDictiony(string key, Dictionary<string, object> dic)
  {
    return SafeGetFromDictiony(key, dic, null);
  }

  /// <summary>
  /// A null dictionary returns null even when a default is given. Otherwise the default is returned
  /// only for a missing key, and a present key holding null returns null.
  /// </summary>
  protected static object SafeGetFromDictiony(string key, Dictionary<string, object> dic,object def)
  {
    if (dic == null)
    {
      return null;
    }

    if (dic.ContainsKey(key))
    {
      return dic[key];
    }

    return def;
  }
}
