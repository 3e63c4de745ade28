/// <summary>
/// Holds shared constants and tunables: scene names, item caps, rarity colour names, probabilities
/// and thresholds. Map adds effect percentages divided by 100 to EliteEnemyAppear and
/// RareTreasureAppear, so those floats are fractions. Only the const members are fixed at compile
/// time. The others are mutable static fields that any code can change at runtime.
/// </summary>
public static class MagicNum{

	public const string SceneUI      = "Home";
	public const string SceneDungeon = "Dungeon";

	public const int ActOrbMaxNum    = 100;
	public const int EquipmentsMaxNum= 200;

	public static string RARE_MAGIC  = "green";
	public static string RARE_RARE   = "yellow";
	public static string RARE_UNIQUE = "orange";

	public static float  EliteEnemyAppear   = 0.03f;
	public static float  RareTreasureAppear = 0.10f;

	public static float  NormalEnemyActOrbDrop = 0.01f;
	public static float  EliteEnemyActOrbDrop  = 0.10f;

	public static float  ActOrbMagic = 0.30f;
	public static float  ActOrbRare  = 0.05f;            // MagicやRareを引いたらもう一度抽選

	public static float EquipmentMagic = 0.30f;
	public static float EquipmentRare  = 0.05f;          // MagicやRareを引いたらもう一度抽選
	public static float EquipmentRareFromRareTreasure = 0.80f;// 赤宝箱でMagic,Rareを引いたらもう一度抽選


	public static float FADETIME = 1.0f;

	public static int REROLLPRICEMULTI =10; // 次回の再抽選価格10倍

	public static int PLACEEXPMOD1 = 30;       // 30%以上の経験値
	public static int PLACEEXPMOD2 = 60;       // 60%以上の経験値
	public static int PLACEEXPMOD3 = 90;       // 90%以上の経験値
	public static int PLACEEXPMOD4 = 120;       // 120%以上の経験値
	public static int PLACEEXPMOD5 = 150;       // 150%以上の経験値

	public static int CMINTERVAL = 10;  // 10階ごとに広告見れる。11階はムリ
	public static int REVIEWPLACEID = 5;// レビュー評価してもらう階段
}
