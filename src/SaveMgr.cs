/*
 * Writes each part of the game state to Easy Save under its own key. Keys with an sv?tag= prefix
 * are tags inside one file named sv, and bu?tag= keys sit in a file named bu. The keys cl, vol,
 * lang, user and ct stand on their own.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SaveMgr : SingletonMonoBehaviour<SaveMgr> {

    /// <summary>
    /// Tags sharing the sv file are removed together by DeleteSave.
    /// </summary>
    public static string EXP = "sv?tag=exp";
    public static string DAY = "sv?tag=day";
    public static string JOBID = "sv?tag=jobid";
    public static string TALENTS = "sv?tag=talents";
    public static string AVATORID = "sv?tag=avator";
    public static string EQUIP = "sv?tag=equip";
    public static string EQUIPACT = "sv?tag=equipact";
    public static string DUNGEON = "sv?tag=map";
    public static string CLEAR = "sv?tag=clear";
    /// <summary>
    /// Kept outside the sv file, so DeleteSave leaves it in place.
    /// </summary>
    public static string CLEARTMP = "cl";
    public static string TROPHY = "sv?tag=trophy";
    public static string POINT = "sv?tag=point";
    public static string DEFEATNUM = "sv?tag=defeat";
    public static string DEFEATMAXPOINT = "sv?tag=defeatp";
    public static string TECH = "sv?tag=tech";
    public static string PLACEEFFECT = "sv?tag=placees";
    public static string REROLL = "sv?tag=reroll";
    public static string VOLUME = "vol";
    public static string LANG = "lang";
    public static string USER = "user";

    public static string CM = "ct";

    /// <summary>
    /// The backup keys live in the bu file, so deleting sv leaves them intact.
    /// </summary>
    public static string POINT2 = "bu?tag=point";
    public static string TROPHY2 = "bu?tag=trophy";
    public void SaveDungeon() {
        ES2.Save(DungeonMgr.Instance.dungeon, DUNGEON);
    }
    public void SaveClear() {
        ES2.Save(GameMgr.Instance.clearedPlaceIds, CLEAR);
    }
    public void SaveClearTmp() {
        ES2.Save(GameMgr.Instance.clearedPlaceTmpIds, CLEARTMP);
    }
    public void SavePlaceEffects() {
        // Only the effect ids are stored, not the effect objects.
        var ids = GameMgr.Instance.placeEffects.Select(z => z.id).ToList();
        ES2.Save(ids,PLACEEFFECT);
    }
    public void DefeatNum() {
        ES2.Save(GameMgr.Instance.defeatEnemy, DEFEATNUM);
    }
    public void SaveDefeatMaxPointBoss() {
        ES2.Save(GameMgr.Instance.defeatMaxPointBoss, DEFEATMAXPOINT);
    }
    public void SaveUser() {
        ES2.Save(FirebaseMgr.Instance.user, USER);
    }
    public void DeleteDungeon() {
        ES2.Delete(DUNGEON);
    }
    public void DeleteSave() {
        // Deletes the whole sv file and every sv?tag= entry in it. Volume, language, user, ad
        // date, cl and the bu backup remain.
        ES2.Delete("sv");
    }
    public void SavePoint() {
        ES2.Save( GameMgr.Instance.point, POINT);
    }
    public void SaveTrophies() {
        // Only owned trophies are stored, as a list of their ids.
        var ids = GameMgr.Instance.trophy.trophies.Where(z => z.owned).Select(x => x.id).ToList();
        ES2.Save(ids , TROPHY);
    }
    public void SaveDay() {
        ES2.Save(GameMgr.Instance.day, DAY);
    }
    public void SaveCMViewDate() {
        ES2.Save(AdMgr.Instance.lastShowCM, CM);
    }
    public void SaveEquip() {
        var es = GameMgr.Instance.im.Equipments.ToList();
        ES2.Save(es, SaveMgr.EQUIP);
    }
    public void SaveActOrb() {
        var es = GameMgr.Instance.im.ActOrbs.ToList();
        ES2.Save(es, SaveMgr.EQUIPACT);
    }
    public void SaveTechIds() {
        var ts = GameMgr.Instance.tech.learned.Select(z => z.id).ToList();
        ES2.Save(ts, SaveMgr.TECH);
    }
    public void SavePlayer() {
        var gmgr = GameMgr.Instance;
        // Stores the job by id and the avatar id; the talents are saved as they are.
        ES2.Save(gmgr.core.job.id, SaveMgr.JOBID);
        ES2.Save(gmgr.core.avatorId, SaveMgr.AVATORID);
        ES2.Save(SingletonMonoBehaviour<GameMgr>.Instance.core.talents, TALENTS);
    }
    public void SaveTotalExp() {
        ES2.Save(SingletonMonoBehaviour<GameMgr>.Instance.core.job.lvStatusMgr.TotalExp, SaveMgr.EXP);
    }
    public void SaveVol() {
        // The order is BGM volume first, then SE volume.
        var vol = new List<float>() { SoundMgr.Instance.BGMVolume, SoundMgr.Instance.SEVolume };
        ES2.Save(vol, SaveMgr.VOLUME);
    }
    public void SaveLang() {
        ES2.Save((int)GameMgr.Instance.lang, SaveMgr.LANG);
    }
    public void SaveReroll() {
        ES2.Save(GameMgr.Instance.rerollCount, SaveMgr.REROLL);
    }
    public void SaveBackup() {
        // The backup counts points spent on learned techs as well. With 100 unused points and two
        // techs unlocked for 30 and 20, it saves 150.
        var point = GameMgr.Instance.point + GameMgr.Instance.tech.learned.Sum(z => z.unlockPoint);//現在使っていないポイント＋ビルド
        ES2.Save(point, SaveMgr.POINT2);
        var ids = GameMgr.Instance.trophy.trophies.Where(z => z.owned).Select(x => x.id).ToList();
        ES2.Save(ids, SaveMgr.TROPHY2);
    }
}
