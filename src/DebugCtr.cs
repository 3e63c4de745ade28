/*
 * Public debug actions that change game state directly through the GameMgr, DungeonMgr and SaveMgr
 * singletons, most saving the changed data right away. They cover test sends, a screenshot post,
 * granting items, exp, treasures, points, days and techs, killing enemies, and resetting save or
 * place data. AllKillSameFloorEnemy is the shared step that AddExpInAllMap builds on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SWorker;
using Google2u;

public class DebugCtr : MonoBehaviour {

  public GameObject objectParent;
  string imgName = "tweet.png";

  void Start()
  {
  }

  public void SendFirebase(int t)
  {
    // t of 1, or any value other than 2 or 3, sends user data; 2 sends a test stack trace and 3 a
    // dummy purchase worth 9999.
    if (t == 1) {
      SingletonMonoBehaviour<FirebaseMgr>.Instance.SendUserData(true); 
    } else if (t == 2) {
      SingletonMonoBehaviour<FirebaseMgr>.Instance.SendStacktraceFromBackup("STACKTRACE TEST");
    } else if (t == 3) {
      var pur = new PurchaseInfo();
      pur.receipt = "TEST receipt";
      pur.val = 9999;
      SingletonMonoBehaviour<FirebaseMgr>.Instance.SendPurchase(pur);
    } else {
      SingletonMonoBehaviour<FirebaseMgr>.Instance.SendUserData(true); 
    }
  }

  public void ShowPoint()
  {
    // Adds 5 points and shows the new total; the points are not saved here.
    SingletonMonoBehaviour<GameMgr>.Instance.AddPoint(5);
    print("ADD5point");
    SingletonMonoBehaviour<NortificationMgr>.Instance.Nortify(SingletonMonoBehaviour<GameMgr>.Instance.point.ToString());
  }

  public void Review()
  {
    SingletonMonoBehaviour<ReviewMgr>.Instance.Request(); 
  }

  public void CM()
  {
    // The rewarded video is shown only once loaded; otherwise a notice appears.
    if (SingletonMonoBehaviour<AdMgr>.Instance.rewardBasedVideo.IsLoaded()) {
      SingletonMonoBehaviour<AdMgr>.Instance.rewardBasedVideo.Show(); 
    } else {
      SingletonMonoBehaviour<NortificationMgr>.Instance.Nortify("VIDEO NOT LOAD");
    }
  }

  public void TapTweet()
  {
    StartCoroutine(DOTweet());
  }

  IEnumerator DOTweet()
  {
    // The one-second wait gives the capture time to be written before its path under
    // persistentDataPath is posted; text and hashtag follow LocalizeMgr.IsJP.
    ScreenCapture.CaptureScreenshot(imgName);
    yield return new WaitForSeconds(1.0f);
    string imgPath = Application.persistentDataPath + "/" + imgName;
    if (SingletonMonoBehaviour<LocalizeMgr>.Instance.IsJP) { 
      SocialWorker.PostTwitter("TEST", "#終末ローグ", imgPath);
    } else {
      SocialWorker.PostTwitter("test", "#LastRogue", imgPath);
    }
  }

  public void AddEquipment(int ilv)
  {
    // Integer Random.Range excludes the upper bound, so rarity comes from 1 to 4.
    var rank = UnityEngine.Random.Range(1, 5);
    var add = Equipment.Generate(ilv, (Equippable.Rarity)rank);
    SingletonMonoBehaviour<GameMgr>.Instance.im.Add(add);
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveEquip();
    print("ADD id:" + add.id);
  }

  public void AddAllEquipment()
  {
    var ids = DB.Instance.GenAllEquipIds();
    foreach (var id in ids) {
      // One Normal-rarity copy of each equipment id, each with an empty list.
      var add = new Equipment(id, Equippable.Rarity.Normal, new List<int>());
      SingletonMonoBehaviour<GameMgr>.Instance.im.Add(add);
    }
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveEquip();
  }

  public void AddActOrbs()
  {
    var im = SingletonMonoBehaviour<GameMgr>.Instance.im;
    var addOrbs = DB.Instance.GenAllActOrbs();
    addOrbs.ForEach(z => im.Add(z));
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveActOrb();
  }

  public void AddRareActOrb(int enemyLv)
  {
    // Unlike AddActOrb, this saves the orbs after adding.
    var add = ActOrb.Gen(enemyLv, true);
    print("Add Orb:" + add.act.name);
    SingletonMonoBehaviour<GameMgr>.Instance.im.Add(add);
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveActOrb();
  }

  public void AddActOrb(int ilv)
  {
    var im = SingletonMonoBehaviour<GameMgr>.Instance.im;
    var add = ActOrb.Gen(ilv, false);
    im.Add(add);
    print("ADD ID:" + add.act.id);
  }

  /// <summary>
  /// Iterates a copy of the orbs, since removing changes the inventory list.
  /// </summary>
  public void RemoveActOrbs()
  {
    foreach (var o in new List<ActOrb>(SingletonMonoBehaviour<GameMgr>.Instance.im.ActOrbs)) {
      SingletonMonoBehaviour<GameMgr>.Instance.im.Remove(o);
    }
  }

  public void InstantKill()
  {
    SingletonMonoBehaviour<DungeonMgr>.Instance.battleMgr.enemyUnit.CurrentHP.Value = 0;
  }

  public void AllKillSameFloorEnemyFromBtn()
  {
    AllKillSameFloorEnemy();
  }

  public int AllKillSameFloorEnemy()
  {
    var totalExp = 0;
    var killedCount = 0; 
    // Each EnemyUnit under objectParent is destroyed and its base exp from the enemy table summed;
    // the Win multipliers, drops and map removal do not apply.
    foreach (var e in objectParent.transform.GetComponentsInChildren<EnemyUnit>()) {
      var row = DB.Instance.FindEnemy(e.enemyPosition.enemyId);
      totalExp += row._exp;
      ++killedCount; 
      Destroy(e.gameObject);
    }
    // Exp goes to GameMgr's core, the bar is refreshed and total exp saved; the sum is returned
    // for AddExpInAllMap.
    SingletonMonoBehaviour<GameMgr>.Instance.core.AddExp(totalExp);
    SingletonMonoBehaviour<DungeonMgr>.Instance.battleMgr.view.SetExpBar(SingletonMonoBehaviour<GameMgr>.Instance.core);
    print("Killed count:" + killedCount + " EXP:" + totalExp);
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveTotalExp();
    return totalExp;
  }

  public void AddExpInAllMap()
  {
    var place = SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.place;
    var floorExp = AllKillSameFloorEnemy();
    // Scales to the whole place: floorExp 100 and depth 5 add 400, so with the 100 already added
    // the total is 500, floorExp times depth.
    var exp = (floorExp * place.depth) - floorExp;
    print("All Killed EXP:" + exp);
    SingletonMonoBehaviour<GameMgr>.Instance.core.AddExp(exp);
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveTotalExp();
  }

  public void AddTreasure(bool isRare)
  {
    if (!isRare) {
      SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.normalTreasureNum.Value += 1;
    } else {
      SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.rareTreasureNum.Value += 1;
    }
  }

  public void AddSkillTreasure()
  {
    SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.actOrbNum.Value += 1;
  }

  public void AddTreasureInAllMap()
  {
    var place = SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.place;
    // Integer average of 1 and treasureNum per floor: treasureNum 4 gives 2, and depth 5 gives 10
    // in all. Both shares truncate, so a rare rate of 0.25 yields 7 normal and 2 rare, one short
    // of 10.
    var treasuresPerFloor = (1 + place.treasureNum) / 2;
    var all = place.depth * treasuresPerFloor;
    var normal = (int)(all * (1 - MagicNum.RareTreasureAppear));
    var rare = (int)(all * MagicNum.RareTreasureAppear);
    SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.normalTreasureNum.Value += normal;
    SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.rareTreasureNum.Value += rare;
  }

  public void Exp(int exp)
  {
    // AddExp returns true on a level-up.
    if (SingletonMonoBehaviour<DungeonMgr>.Instance.PlayerUnit.AddExp(exp)) {
      print("LVUP");
    }
    print("EXP:" + exp);
  }

  public void NextFloor()
  {
    SingletonMonoBehaviour<DungeonMgr>.Instance.NextFloor();
  }

  public void InstantClear()
  {
    SingletonMonoBehaviour<DungeonMgr>.Instance.Clear();
  }

  public void AllHeal()
  {
    SingletonMonoBehaviour<DungeonMgr>.Instance.PlayerUnit.HealAll();
  }

  public void DeleteSave()
  {
    // Deletes the ES2 save entry keyed sv.
    ES2.Delete("sv");
  }

  public void DeleteTech()
  {
    // Learned techs are reset to tech 1 alone and saved.
    SingletonMonoBehaviour<GameMgr>.Instance.tech.learned = new List<Tech>();
    SingletonMonoBehaviour<GameMgr>.Instance.tech.Add(DB.Instance.FindTech(1));
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveTechIds();
  }

  public void AllTech()
  {
    var ts = DB.Instance.FindAllTech();
    SingletonMonoBehaviour<GameMgr>.Instance.tech.learned = ts;
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveTechIds();
  }

  public void AddPoint(int p)
  {
    // Points are granted by spending a negative amount.
    SingletonMonoBehaviour<GameMgr>.Instance.SpentPoint(-p);
    SingletonMonoBehaviour<SaveMgr>.Instance.SavePoint();
  }

  public void AddDay(int days)
  {
    SingletonMonoBehaviour<GameMgr>.Instance.day += days;
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveDay();
  }

  public void AllPlaceClear()
  {
    // Marks place ids 0 to 998 as cleared, then refreshes the map toggles only if a MapCtr exists.
    for (var i = 0; i < 999; i++) {
      SingletonMonoBehaviour<GameMgr>.Instance.clearedPlaceIds.Add(i);
    }
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveClear();
    if (SingletonMonoBehaviour<MapCtr>.Instance != null)
      SingletonMonoBehaviour<MapCtr>.Instance.ShowPlaceTgls();
  }

  public void ResetPlaceClear()
  {
    // Clears the cleared places in memory only; nothing is saved.
    SingletonMonoBehaviour<GameMgr>.Instance.clearedPlaceIds = new HashSet<int>();
  }

  public void AddRandomPlaceEffect(int day)
  {
    // The effect display is refreshed only when a MapCtr instance exists.
    SingletonMonoBehaviour<GameMgr>.Instance.ChangePlaceEffect(day);
    if (SingletonMonoBehaviour<MapCtr>.Instance != null)
      SingletonMonoBehaviour<MapCtr>.Instance.ShowPlaceEffect();
  }
}
