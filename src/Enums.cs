/*
 * Declares the shared enums for terrain, map objects, nations, races, scrolls and potions, sounds,
 * teams, unit types, upgrades, voice lines, rewards, weather and worldmap windows. Several enums
 * give explicit values with gaps so that related members form numbered blocks. UI_House and
 * WorldmapHex turn values into integers for translation keys and array indices, so renumbering
 * changes their behaviour.
 */
using UnityEngine;

[System.Serializable]
public enum eDifficulty
{
	easy,
	medium,
	hard,
}

[System.Serializable]
public enum eField
{
	/// <summary>
	/// WorldmapHex indexes its canUpdate and field2Index tables by these values, so the declaration
	/// order must stay in step with those tables.
	/// </summary>
	empty, // 0 
	mountains, // 1
	forest, // 2
	hills, // 3 
	river, // 4
	village, // 5 
	town, // 6
	castle, // 7 
	mine, // 8 
	capitol, // 9 
	lake, // 10 
	hillsRich,
	hillsEmpty,
	forestSmall,
	towerRuin,
}

[System.Serializable]
public enum eMapObject
{
	empty, // 0
	forest, // 1
	road,// 2
	water, // 3
	noMoveNoShoot, // 4
	noMove, // 5
	enforced, //6,
	stairs, // 7
	house, // 8
	wall, // 9
	lift, // 10
}

[System.Serializable]
public enum eMat
{
	flag,
	clothes,
	horse
}

[System.Serializable]
public enum eNation
{
	none,	// 0
	human1,
	human2,
	human3,
	dwarf1,
	dwarf2,
	dwarf3,
	elf1,
	elf2,
	elf3,
	green1,
	green2,
	green3,
	/// <summary>
	/// Declared directly after the last nation, so its value 13 equals the number of members before
	/// it, none included.
	/// </summary>
	num,	// 13
}

[System.Serializable]
public enum eParty
{
	player, // 0
	enemy, // 1
	neutral, // 2
	friend, // 3
	rage, // 4
}

[System.Serializable]
public enum eRace
{
	human, // 0
	greenskin, // 1
	elf, // 2  
	dwarf, // 3
	magic, // 4
	num,	// 5

	/// <summary>
	/// Given 100 so it stays apart from the count held by num.
	/// </summary>
	all = 100
}

[System.Serializable]
public enum eScroll
{
	none, // 0

	spawn_Skeletons, // 1
	spawn_SkeletonsArchers, // 2
	rage, // 3
	weaponDamage50, // 4
	weaponDamage75, // 5
	weaponDamage100, // 6
	fireRain, // 7
	storm, // 8
	freeze, // 9
	petrify, // 10
	poison_cloud, // 11
	weakening_50, // 12
	shield_50, // 13
	shield_75, // 14
	shield_100, // 15
	mindControl, // 16
	golem_stone, // 17
	golem_lava, // 18
	/// <summary>
	/// Takes 19, the next value after golem_lava.
	/// </summary>
	AttackDirect,
	
	/// <summary>
	/// Scrolls take 1 to 19 and potions start at 101, right after this marker, so in this enum a
	/// value above 100 is a potion.
	/// </summary>
	___POTIONS___ = 100,
	
	healing_50, // 101
	healing_100, // 102
	healing_200, // 103
	poison_30, // 104
	poison_60, // 105
	poison_90, // 106
	haste_3, // 107
	haste_5, // 108
	haste_x, // 109
	reg_5, // 110
	reg_10, // 111
	reg_20, // 112
}

[System.Serializable]
public enum eShowBannerLocation
{
	mainMenu,
	@base,
	mission,
}

[System.Serializable]
public enum eShowCondition
{
	none,
	tutorialStep,
	stars,
}

[System.Serializable]
public enum eSoundFX
{
	none, // 0
	
	attack_sword,
	attack_axe,
	attack_club,
	attack_pike,
	shot_bow,
	shot_crossbow,
	fire_catapult,
	fire_rifle,
	fire_cannon,
	fire_multicannon,
	attack_wolf,
	cast_fireball,
	fire_mortar,
	fire_ballista,
	fire_scorpion,
	attack_lava_golem,
	attack_stone_golem,
	attack_dragon, // 18
	
	/// <summary>
	/// Block markers: attacks run 1 to 18, movement 100 to 160, hits 300 to 308, spells 400 to 408
	/// and potions 500 to 503, with each marker on an unused value between blocks.
	/// </summary>
	______MOVE_________ = 99,
	
	/// <summary>
	/// Each movement sound has a ground entry followed by a road entry one higher, for example
	/// move_orc_ground 130 and move_orc_road 131.
	/// </summary>
	move_human_ground = 100,
	move_human_road,
	move_horse_ground = 110,
	move_horse_road,
	move_vechicle_ground = 120,
	move_vechicle_road,
	move_orc_ground = 130,
	move_orc_road,
	move_wolf_ground = 140,
	move_wolf_road,
	
	move_pikeman_ground = 143,
	move_pikeman_road,
	move_crossbow_ground = 146,
	move_crossbow_road,
	move_woman_ground = 149,
	move_woman_road,
	move_goblin_ground = 152,
	move_goblin_road,
	move_skeleton_ground = 155,
	move_skeleton_road,
	move_golem_ground = 157,
	move_golem_road,
	move_dragon_fly_ground = 159,
	move_dragon_fly_road,
	
	
	____HIT______ = 161,
	
	hit_bow = 300,
	hit_crossbow,
	hit_catapult,
	hit_cannon,
	hit_mortar,
	hit_multicannon,
	hit_ballista,
	hit_scorpion,
	hit_fireball,
	
	
	____SPELLS____ = 309,
	
	spell_spawn = 400,
	spell_lighting,
	spell_fireRain,
	spell_Rage,
	spell_weaponDamage,
	spell_freeze,
	spell_weaken,
	spell_shield,
	spell_mindControl,
	
	____POTIONS___ = 409,
	
	potion_heal = 500,
	potion_reg,
	potion_poison,
	potion_speed,
}

[System.Serializable]
public enum eTeam
{
	humanEmpire, // 0
	humanPlayer, // 1
	duke, // 2
	dwarfEmpire, // 3
	dwarfPlayer, // 4
	goblinEmpire, // 5
	goblinPlayer, // 6
	elfEmpire, // 7
	elfPlayer, // 8
}

[System.Serializable]
public enum eUnitType
{
	infantry, // 0
	calvary, // 1
	vehicle, // 2
	pikeman, // 3
	wolf, // 4
	bigMonster, // 5
	crossbow, // 6
	elf, // 7
	ship, // 8
}

[System.Serializable]
public enum eUpgrade
{	
			/// <summary>
			/// Values are fixed and grouped: human upgrades run from 2 to 25 with 15 unused,
			/// special items take 96 to 99, and the dwarf, greenskin and elf blocks start at 100,
			/// 200 and 300. UI_House builds translation keys such as tUpgrade_101_H from these
			/// numbers, so changing a value changes which text is shown.
			/// </summary>
			human_ArmySize 					= 2,
			human_TeamSize 					= 3,
			human_ShieldBearer				= 4,
			human_Militia					= 5,
			human_Crossbow					= 6,
			human_Pikeman					= 7,
			human_Catapult					= 8,
			human_CatapultP					= 9,
			human_Hero1						= 10,
			human_Hero1Regeneration			= 11,
			human_Mage						= 12,
			human_MagesGuild				= 13,
			human_AlchemyGuild				= 14,
			human_Calvary					= 16,
			human_PikemanP					= 17,
			human_CalvaryP					= 18,
			human_CrossbowP					= 19,
			
			human_ScrollRange				= 20,
			human_ScrollCount				= 21,
			human_ExtraMissionGold			= 22,
			human_ShieldBearerP				= 23,
			human_HealerP					= 24,
			human_BallistaP					= 25,
			
			resetTeleport					= 96,
			
			allTemplars						= 97,
			
			cheapTeleport					= 98,
			
			extraTeleportSlot				= 99,
			
			dwarf_Race						= 100,
			dwarf_ArmySize					= 101,
			dwarf_TeamSize					= 102,
			dwarf_Hero1						= 103,
			dwarf_Cannon					= 104,
			dwarf_Mortar					= 105,
			dwarf_Multicannon				= 106,
			dwarf_Rifle						= 107,
			dwarf_Hammer					= 108,
			dwarf_Berserk					= 109,
			dwarf_Boar						= 110,
			dwarf_MortarP					= 111,
			dwarf_MulticannonP				= 112,
			dwarf_CannonP					= 113,
			dwarf_BoarP						= 114,
			
			greenskin_Race					= 200,
			greenskin_ArmySize				= 201,
			greenskin_Mage					= 202,
			greenskin_Melee					= 203,
			greenskin_Bow					= 204,
			greenskin_Shield				= 205,
			greenskin_Orc					= 206,
			greenskin_heavyOrc				= 207,
			greenskin_Wolf					= 208,
			greenskin_OrcBow				= 209,
			greenskin_Hero1					= 210,
			greenskin_Hero2					= 211,
			
			elf_Race						= 300,
			elf_Ballista					= 301,
			elf_Scorpion					= 302,
			elf_Sword						= 303,
			elf_Scout						= 304,
			elf_Archer						= 305,
			elf_Mage						= 306,
			elf_Healer						= 307,
			elf_Unicorn						= 308,
			elf_Hero1						= 309,
			elf_Hero2						= 310,
			elf_Bear						= 311,
			
			/// <summary>
			/// One past elf_Bear, the highest upgrade value.
			/// </summary>
			num								= 312,
			
			/// <summary>
			/// Declared last but explicitly numbered, so none is 0 and removeAds is 1.
			/// </summary>
			none							= 0,
			removeAds						= 1,
}

[System.Serializable]
public enum eVO
{
	dead, // 0
	hit, // 1
	hitBack, // 2
	hitWeak, // 3
	attack, // 4
	select, // 5
	move, // 6
	selectEnemy, // 7
}

[System.Serializable]
public enum eVideoRewardType
{
	gold,
	gem,
	scroll,
	potion,
	/// <summary>
	/// Equals four, the number of reward types before it.
	/// </summary>
	num
}

[System.Serializable]
public enum eWeather
{
	summer,
	winter,
	desert,
	num
}

[System.Serializable]
public enum eWindow
{
	/// <summary>
	/// WorldmapWindows.Show(eWindow) uses this value as an index into its windows array, so the
	/// order here must match that array.
	/// </summary>
	captureField,	// 0
	defendField,	// 1
	breakAlliance,	// 2
	attackField,	// 3
	startAlliance,	// 4
	searchMinerals,	// 5
	buildMine,		// 6
	cutForest,		// 7
	buildCastleVillage,	// 8
	buildTown,		// 9
	buildCapitol,	// 10
	destroyCastle,	// 11
}
