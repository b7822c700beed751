/*
 * Declares the game's enumerations for enemy and entity kinds, animation, weapon and bullet stats,
 * terrain formula presets, game states, menus, runes, sounds and treasure. Most enums set their
 * first member to 0, so members number 0, 1, 2 and so on in declaration order. The last two take
 * their values from eeTreasure and eeJALRIFEN by casting, so the paired enums share numbers.
 */
using System.Text;
using Microsoft.Xna.Framework;

namespace TheNeverEndingGame
{
    public enum EnumEnemyTypes
    {
        /// <summary>
        /// Setting GreenDrone to 0 makes each later member one more than the one before, so Boss is
        /// 8.
        /// </summary>
        GreenDrone = 0x00,
        RedDrone,
        RedSpike,
        PurpleSpike,
        BlueBullet,
        YellowBullet, 
        EnemyBAT,
        Big,
        Boss,
    }

    public enum EnumEntityTypes
    {
        Enemy = 0x00,
        Weapon,
        PlayerShip,
    }

    public enum eeAniState
    {
        Default = 0x00,
        Jump,
        FreeFall,
        Swing,
    }

    public enum eeAnimationType
    {
        Idle1 = 0x00,
        Idle2,
        Idle3,
        Idle4,
        Walk,
        Jump,
        Swing,
        Climb,
    }

    public enum eeBaneStats
    {
        Damage = 0x00,
        FireRate,
        Capacity,
        ReloadSpeed,
    }


    public enum eeBulletType
    {
        Vamp = 0x00,
        Stasis,
        Savage,
        Wounding,
    }

    /// <summary>
    /// Nine members numbered 0 to 8, with Center first at 0.
    /// </summary>
    public enum eeColPoints { Center = 0x00, XP, XM, ZP, ZM, XPZP, XPZM, XMZP, XMZM };

    public enum eeDirectionsFacing
    {
        Left = 0x00,
        Right,
    }
    
    public enum eeFormulaPresetForms
    {
        rollingHills = 0x00,
        worldFall,
        worldFallFast,
        worldFallWide,
        worldFallBig,
        line,
        line2,
        littleHills,
        bigWave,
        cross,
        cross2,
        hugeWave,
        /// <summary>
        /// Thirteen presets run from rollingHills at 0 to final at 12.
        /// </summary>
        final,
    }
    
    public enum eeFormulaTypeModUDOff
    {
        none = 0x00,
        disXZ,
        disXYZ,
        disXYZlimit,
        disXZsq,
    }

    public enum eeGameStates
    {
        StartScreen = 0x00,

        MainMenu,
        LevelSelect,
        LevelLoad,
        LevelActive,
        levelWrapUp,
        startLevel,
        setNextLevel,
        saveLoadError,
        How2Play,

        /// <summary>
        /// The blank line does not affect numbering, so soulBecon follows How2Play directly and is
        /// 10, and gameMenu is 11.
        /// </summary>
        soulBecon,
        gameMenu,
    }   

    public enum eeLoots { Soul = 0x00, Rune, };

    public enum eeMMGameMenu { WeaponUpgrades = 0x00, BulletEnchantments, EquipRunes, Inventory,  BaneRifle, Hellfire, SoulBeaconMain, ShowLevels, ConfirmLoadNow, ShowControls, CraftItems };
    public enum eeMenuBeforeTrack { HowToPlayANDControls = 0x00, TrackSelect };
    public enum eeMenuMain { Litter_Box_Sledding = 0x00, Laser_Pointer_Cat_Toy, Photos_of_My_Cat, About_My_Cat, Exit };
    /// <summary>
    /// How2Play here is 0 and is not tied to eeGameStates.How2Play, which is 9.
    /// </summary>
    public enum eeMenuTrack { How2Play = 0x00, HCM1, HCM2, HCM3, MK1, MK2, MK3 };

        /// <summary>
        /// Main is 0, so a default eeMenus value is Main.
        /// </summary>
        public enum eeMenus { Main = 0x00, GameMenu, ShowInventry, EquipGems, Gun, BulletEnchantments }

    public enum eeJALRIFEN { KneePads = 0x00, LargeBackpack, BronzeArmor, CatAmulet, RadiantAmulet };

    public enum eeRuneEffects
    {
        DamageReduction = 0x00,
        ManaRegen,
        BoostAllSkills,
        BoostSingleVamp,
        BoostSingleBurn,
        BoostSingleStas,
        BoostSingleFoc,
        LifeRegen,
        LootBoost,
    }

    public enum eeRunes
    {
        LesserRuneofProtection = 0x00,
        LesserRuneofWisdom,
        VampiricRune,
        SavageRune,
        StasisRune,
        BurningRune,
        RuneofProtection,
        RuneofWisdom,
        AssassinsRune,
        RuneofDevouring,
        GreaterRuneofProtection,
        GreaterRuneofWisdom,
        RuneoftheAncients,
        GuardianAngel,
        Ethersoul,
        EndlessSlumber,
        ExtinguishSoul,
        LastStand,
        DivineRetribution,
        /// <summary>
        /// Twenty runes, numbered 0 to 19, with SpiritofMyCat last at 19.
        /// </summary>
        SpiritofMyCat,
    }

    public enum eeSongs { menu = 0x00, game1, game2 };

    /// <summary>
    /// none is 0, so an unset or default eeSounds value is none.
    /// </summary>
    public enum eeSounds { none = 0x00, playerHit, enemyHit, enemyHit2, enemyHit3, gemCollected, shot, shot2, shot3, footSteps1, footSteps2, mana2Low, enemyDied, upgradedYay, UD, reload, swapguns, scattershot };

    public enum eeTreasure { Ore = 0x00, Silver, Gold };
    public enum eeTreasureState { InRock = 0x00, Falling, OnGround };

    /// <summary>
    /// Each member copies an eeTreasure value through an int cast, so BRONZE is 0, SILVER is 1 and
    /// GOLD is 2. Reordering eeTreasure changes these values as well.
    /// </summary>
    public enum TreasureData { BRONZE = (int)eeTreasure.Ore, SILVER = (int)eeTreasure.Silver, GOLD = (int)eeTreasure.Gold };

    /// <summary>
    /// Indices into JALRIFEN.upgradeLevels; COINS is the Large Backpack.
    /// </summary>
    public enum Upgrades { COINS = (int)eeJALRIFEN.LargeBackpack };
}
