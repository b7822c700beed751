/*
 * Runs the player's two weapons each frame. GunManager owns both Gun objects, animates the swap
 * between them and routes spell-selection input, then updates only the equipped gun. Gun.Update
 * re-derives stats from upgrade levels and handles reloading. It then decides whether a trigger
 * press fires a plain shot or a mana-paid enchanted one, spawns bullets into a fixed ring of slots
 * and moves every live bullet until it hits level geometry or passes its range. Upgrades spend
 * GameManager.playerSouls at a cost that grows with level, and each stat refresh writes levels and
 * maxima into shared GunStatic tables, so those tables follow whichever gun was refreshed last.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheNeverEndingGame
{
    /// <summary>
    /// Holds the swap state: gunActive is false while swapping, gunSwitchCurrent counts the
    /// lowering phase and gunSwitchCurrentNext counts the raising phase.
    /// </summary>
    public class GunManager
    {
        /// <summary>
        /// Index 0 is built as gun type 0 and index 1 as type 1; equippedGun indexes this array and
        /// wraps to 0 past its end.
        /// </summary>
        public Gun[] ownedGuns = new Gun[2];
        public int equippedGun = 0; // default to bane
        public bool gunActive = true;
        public int gunSwitchCurrent = 0;
        /// <summary>
        /// Length of each swap phase in frames; with 15, the new gun is selected when
        /// gunSwitchCurrent reaches 16 and becomes usable when gunSwitchCurrentNext reaches 16.
        /// </summary>
        public int gunSwitchLimit = 15;
        public int gunSwitchCurrentNext = 0;
        /// <summary>
        /// Down-and-back displacement computed during a swap from the player's orientation; it is
        /// zero when no swap is running.
        /// </summary>
        public Vector3 switchedOffset = Vector3.Zero;
        /// <summary>
        /// Makes the weapon change happen on just one frame of the raising phase, even though that
        /// branch runs for many frames.
        /// </summary>
        public bool switchOnce = false;
        public GunManager()
        {

            // Each Gun constructor also rewrites the shared GunStatic mana and upgrade cost
            // tables.
            ownedGuns[0] = new Gun(0, GunStatic.DATA_FROM_LOAD_B);
            ownedGuns[1] = new Gun(1, GunStatic.DATA_FROM_LOAD_H);
            // Writes each gun's levels and maxima into the GunStatic tables; because the Hellfire
            // call runs second, it leaves gun 1's values in the SPELL_STATS tables that both guns
            // share.
            ownedGuns[0].UpdateGunStatsBane();
            ownedGuns[1].UpdateGunStatsHellfire();
        }
        public void Update(InputManager inputManager, Matrix player, LevelGrid levelGrid, Matrix[] levelMat)
        {
           
            // RB starts a swap, or restarts one: both counters rewind, so pressing again mid-swap
            // begins the lowering phase over.
            if (inputManager.RBPressed == true)
            {
                gunSwitchCurrent = 0;
                gunSwitchCurrentNext = 0;
                switchOnce = false;
                gunActive = false;
            }
            

            if (gunActive == false)
            {
                // Lowering phase: the offset grows each frame, e.g. at gunSwitchCurrent 15 it is
                // Down times 0.5 plus Backward times 3 in the player's frame.
                switchedOffset = (player.Down * gunSwitchCurrent / 30.0f) + (player.Backward * gunSwitchCurrent / 5.0f);
                gunSwitchCurrent++;
                // Once past the limit this branch runs every frame until the swap ends, because
                // gunSwitchCurrent keeps counting upward.
                if (gunSwitchCurrent > gunSwitchLimit)
                {
                    if (switchOnce == false)
                    {
                        // Cycles to the next owned gun, wrapping from the last index back to 0.
                        equippedGun++;
                        if (equippedGun > ownedGuns.Length-1)
                        {
                            equippedGun = 0;
                        }

                        // The incoming gun keeps its own clip, trimmed so it never exceeds that
                        // gun's ammoCapacity.
                        if (ownedGuns[equippedGun].currentClip > ownedGuns[equippedGun].ammoCapacity)
                        {
                            ownedGuns[equippedGun].currentClip = ownedGuns[equippedGun].ammoCapacity;
                        }
                        switchOnce = true;
                        // Queues the swap sound once, on the frame the gun changes.
                        SoundManager.AddSound(16);
                    }
                    gunSwitchCurrentNext++;
                    // Raising phase: the offset shrinks back toward zero, with the backward part
                    // divided by 10 here instead of by 5 as while lowering.
                    switchedOffset = (player.Down * (gunSwitchLimit - gunSwitchCurrentNext) / 30.0f) + (player.Backward * (gunSwitchLimit - gunSwitchCurrentNext) / 10.0f);
                    // When gunSwitchCurrentNext passes the limit, on its 16th step with a limit of
                    // 15, the gun is usable again.
                    if (gunSwitchCurrentNext > gunSwitchLimit)
                    {
                        gunActive = true;
                        switchedOffset = Vector3.Zero;
                    }
                }
            }

            // Every owned gun receives the spell input, not just the equipped one, so a D-pad
            // selection applies to both guns.
            int wep = 0;
            foreach (Gun gun in ownedGuns)
            {
                ChangeEquippedSpell(inputManager,ownedGuns[wep]);
                wep++;
            }
            // Runs after the spell loop because Gun.Update clears the D-pad flags; called first,
            // it would hide the press from the other gun. gunActive is passed so reloading and
            // firing pause during a swap.
            ownedGuns[equippedGun].Update(inputManager, player, levelGrid,levelMat, gunActive);
        }
        /// <summary>
        /// Applies spell input to one gun without clearing any input flags, so it can be called for
        /// each gun with the same input.
        /// </summary>
        public void ChangeEquippedSpell(InputManager iM,Gun gun)
        {


            if (iM.BPressed == true)
            {
            }

            // LB steps through the cycle Vamp, Savage, Wounding, Stasis and back to Vamp.
            if (iM.LBPressed == true)
            {
                // done stops the chain of ifs from advancing more than once: without it, Vamp
                // would become Savage, then match the Savage check and become Wounding, and so on
                // round the whole cycle back to Vamp.
                bool done = false;
                if (gun.spellActiveID == (int)eeBulletType.Vamp && done == false)
                {
                    gun.spellActiveID = (int)eeBulletType.Savage;
                    done = true;
                }
                if (gun.spellActiveID == (int)eeBulletType.Savage && done == false)
                {
                    gun.spellActiveID = (int)eeBulletType.Wounding;
                    done = true;
                }
                if (gun.spellActiveID == (int)eeBulletType.Wounding && done == false)
                {
                    gun.spellActiveID = (int)eeBulletType.Stasis;
                    done = true;
                }
                if (gun.spellActiveID == (int)eeBulletType.Stasis && done == false)
                {
                    gun.spellActiveID = (int)eeBulletType.Vamp;
                    done = true;
                }
            }

            // D-pad directions pick a spell directly and override an LB step taken in the same
            // call, since they are checked after it.
            if (iM.upPressedB == true)
            {
                gun.spellActiveID = (int)eeBulletType.Vamp;
            }

            if (iM.leftPressedB == true)
            {
                gun.spellActiveID = (int)eeBulletType.Stasis;
            }

            if (iM.downPressedB == true)
            {
                gun.spellActiveID = (int)eeBulletType.Wounding;
            }
            if (iM.rightPressedB == true)
            {
                gun.spellActiveID = (int)eeBulletType.Savage;
            }
        }
    }
    /// <summary>
    /// One weapon: its stats are rebuilt from upgrade levels, and its bullets live in parallel
    /// per-slot arrays that currentBullet walks as a ring.
    /// </summary>
    public class Gun
    {
        public Matrix matGun = Matrix.Identity;
        public int gunType = 0;
        /// <summary>
        /// Derived stats; ResetGunStats and the UpdateGunStats methods overwrite them, so a value
        /// set directly lasts only until the next refresh.
        /// </summary>
        public int damage = 10;
        public int ammoCapacity = 15;
        public int currentClip = 0;
        public int ammoType = 0;
        /// <summary>
        /// Minimum gap between shots in frames: a shot needs bulletDelay to exceed this.
        /// </summary>
        public int fireRate = 24;
        /// <summary>
        /// Frames since the last shot; starting at 100 lets the first shot fire at once.
        /// </summary>
        public int bulletDelay = 100;
        //Spell's of Guns
        public bool spellActive = true; // for toggle enchanted bullets
        /// <summary>
        /// Spell used by an enchanted shot; it holds an eeBulletType value and also indexes
        /// GunStatic.MANA_COST.
        /// </summary>
        public int spellActiveID = (int)eeBulletType.Savage;
        //Player
        public int playerExp = 0;
        //Stat Levels
        public int sGunPowLvl = 0;
        /// <summary>
        /// Upgrade levels: UpgradeGun raises the power, fire-rate and capacity levels while each is
        /// below its max field, and the stat methods turn all four levels into stat changes.
        /// </summary>
        public int sGunFireRateLvl = 0;
        public int sGunCapacityLvl = 0;
        public int sGunReloadLvl = 0;

        /// <summary>
        /// Spell levels start at 1, which is why UpgradeBulletEnchant prices them from level minus
        /// one.
        /// </summary>
        public int sVampAmmoLvl = 1;
        public int sStasisAmmoLvl = 1;
        public int sSavageAmmoLvl = 1;
        public int sWoundingAmmoLvl = 1;

        /// <summary>
        /// Base upgrade prices; CalculateCost multiplies them by level plus one and caps the result
        /// at maxCost.
        /// </summary>
        private int costDam = 50;
        private int costCap = 35;
        private int costFireRate = 50;
        public int costSpells = 50;
        private int maxCost = 1000;

        /// <summary>
        /// Defaults only: the constructor replaces these three through GunStatic.SetMaxLvls.
        /// </summary>
        public int maxPow = 45;
        public int maxFireRate = 5;
        public int maxCapacity = 17;

        public int maxVamp = 20;
        public int maxStasis = 20;
        public int maxSavage = 20;
        public int maxWounding = 20;

        /// <summary>
        /// World units a live bullet advances per frame; with the range cutoff of 60 it flies for
        /// at most 16 frames.
        /// </summary>
        public float bulletSpeed = 4f;
        public float explosionRadius = 1f;

        /// <summary>
        /// Reload length in frames, lowered by 10 per reload level; reloadCurrentTime counts up to
        /// it.
        /// </summary>
        public float reloadSpeed = 90f;
        public float reloadCurrentTime = 0f;

        /// <summary>
        /// Forward distance from the player to the bullet spawn point; the constructor sets it per
        /// gun type.
        /// </summary>
        public float barrelLength = 2.5f;

        public bool reloadNow = false;

        /// <summary>
        /// Spawn transform of each slot; the flight position is derived from it plus forwardFactor,
        /// and the matrix itself is not moved.
        /// </summary>
        public Matrix[] matBullets = new Matrix[GunStatic.NUM_BULLETS];
        public Matrix[] matCompare = new Matrix[GunStatic.NUM_BULLETS];
        /// <summary>
        /// Distance each bullet has travelled along its spawn forward axis.
        /// </summary>
        public float[] forwardFactor = new float[GunStatic.NUM_BULLETS];
        public bool[] bulletsAlive = new bool[GunStatic.NUM_BULLETS];
        /// <summary>
        /// Next slot to fill; it wraps at NUM_BULLETS, so a new shot overwrites the oldest slot
        /// whether or not that bullet is still alive.
        /// </summary>
        public int currentBullet = 0;
        /// <summary>
        /// Set on the first bullet of a volley when mana was actually paid; it decides whether the
        /// enchant sound plays.
        /// </summary>
        public bool hadEnoughMana = false;
        /// <summary>
        /// Result of ManaCheck: true when no spell is active or the player's mana covers the
        /// selected spell.
        /// </summary>
        public bool manaCheck = false;

        public bool[] spellActiveCBullet = new bool[GunStatic.NUM_BULLETS];

        /// <summary>
        /// Computed before any mana is spent in the frame, so it still reads true for every bullet
        /// of a paid volley.
        /// </summary>
        public bool hadEnoughManaB4Shot = false;
        public bool showMSGMana2Low = false;
        /// <summary>
        /// Number of frames the low-mana message stays up after the last failed attempt.
        /// </summary>
        public int showMSGMana2LowLimit = 38;
        public int showMSGMana2LowCurrent = 0;

        /// <summary>
        /// True when LT alone is enough to fire this frame because the selected spell is
        /// affordable.
        /// </summary>
        public bool spellOkNow = false;

        /// <summary>
        /// Copies of the derived stats taken at each refresh, for display.
        /// </summary>
        public int showDamage = 0;
        public int showAmmoCapacity = 0;
        public int showFireRate = 0;

        /// <summary>
        /// SHOTNOW stays true on the shot frame and the next one, then clears once SHOTNOWCUR
        /// passes SHOTNOWLIM of 1.
        /// </summary>
        public bool SHOTNOW = false;
        public int SHOTNOWCUR = 0;
        public int SHOTNOWLIM = 1;

        /// <summary>
        /// World position of the last bullet spawned in the latest volley.
        /// </summary>
        public Vector3 flashTrans = Vector3.Zero;

        Random ran = new Random();
        /// <summary>
        /// gunType is assigned only after the type-specific stat call, so ResetGunStats inside that
        /// call reads the field's prior value; the final ResetGunStats call runs with the assigned
        /// type.
        /// </summary>
        public Gun(int _gunType, int[] _DATA_FROM_LOAD)
        {

            if (_gunType == 0)
            {
                UpdateGunStatsBane();
                barrelLength = 2.25f;
            }
            if (_gunType == 1)
            {
                UpdateGunStatsHellfire();
                barrelLength = 2.0f;
            }
            gunType = _gunType;

            // Overwrites maxPow, maxFireRate and maxCapacity through out parameters.
            GunStatic.SetMaxLvls(_gunType, out maxPow, out maxFireRate, out maxCapacity);

            currentClip = ammoCapacity;
            //Mana usage for each spell
            GunStatic.MANA_COST[(int)eeBulletType.Savage] = 10;
            GunStatic.MANA_COST[(int)eeBulletType.Vamp] = 20;
            GunStatic.MANA_COST[(int)eeBulletType.Stasis] = 24;
            GunStatic.MANA_COST[(int)eeBulletType.Wounding] = 32;
            // Like the mana costs above, these shared tables receive the same values from every
            // Gun constructor, so building a second gun leaves them unchanged.
            GunStatic.UPGRADE_COST_BR[(int)eeBaneStats.Damage] = costDam;
            GunStatic.UPGRADE_COST_BR[(int)eeBaneStats.Capacity] = costCap;
            GunStatic.UPGRADE_COST_BR[(int)eeBaneStats.FireRate] = costFireRate;
            // Leaves the base stats of the assigned type, without level bonuses, until the next
            // UpdateGunStats call.
            ResetGunStats();
        }

       
        /// <summary>
        /// Per-frame step for the equipped gun, in order: stat refresh and spell input, reloading,
        /// the fire decision, spawning a volley, then moving bullets. When gunActive is false
        /// during a swap, reload progress pauses and firing is blocked, but live bullets keep
        /// flying.
        /// </summary>
        public void Update(InputManager inputManager, Matrix player, LevelGrid levelGrid, Matrix[] levelMat, bool gunActive)
        {
            // Counts frames since the last shot; it goes back to 0 when a volley spawns.
            bulletDelay++;

            ManaCheck();
            // Stats are re-derived every frame from base plus levels, so an upgrade takes effect
            // at once and bonuses never stack across frames.
            if (gunType == 0) UpdateGunStatsBane();
            if (gunType == 1) UpdateGunStatsHellfire();
            ChangeEquippedSpell(inputManager);

            // An empty clip starts a reload by itself; the reloadNow check keeps the sound from
            // being queued every frame.
            if (currentClip <= 0 && reloadNow == false)
            {
                reloadNow = true;
                SoundManager.AddSound(15);
            }
            //Reload By Pressing Button
            if (inputManager.XPressed == true && reloadNow == false && currentClip != ammoCapacity)
            {
                reloadNow = true;
                // Clearing XPressed consumes the press.
                inputManager.XPressed = false;
                SoundManager.AddSound(15);
            }
            // A reload only progresses while the gun is active, so a swap pauses it; with
            // reloadSpeed 100 the clip refills on the 101st counted frame.
            if (reloadNow == true && gunActive == true)
            {

                reloadCurrentTime++;
                if (reloadCurrentTime > reloadSpeed)
                {
                    currentClip = ammoCapacity;
                    reloadCurrentTime = 0;
                    reloadNow = false;
                }
            }


            //RIGHT TRIGGER ATTACK STARTS HERE
            spellActive = true;
            
            // These flags belong to the current frame and are recomputed below from the LT state
            // and the player's mana.
            hadEnoughManaB4Shot = false;

            spellOkNow = false;

            // Holding LT with the selected spell affordable sets spellOkNow, which fires a shot
            // even without RT; the four ifs differ only in which mana cost they test.
            if (inputManager.LTDown == true && bulletDelay > fireRate && reloadNow == false)
            {
                if (spellActive == true && spellActiveID == (int)eeBulletType.Savage && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Savage])
                {
                    hadEnoughManaB4Shot = true;
                    spellOkNow = true;
                }

                if (spellActive == true && spellActiveID == (int)eeBulletType.Vamp && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Vamp])
                {
                    hadEnoughManaB4Shot = true;
                    spellOkNow = true;
                }

                if (spellActive == true && spellActiveID == (int)eeBulletType.Stasis && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Stasis])
                {
                    hadEnoughManaB4Shot = true;
                    spellOkNow = true;
                }

                if (spellActive == true && spellActiveID == (int)eeBulletType.Wounding && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Wounding])
                {
                    hadEnoughManaB4Shot = true;
                    spellOkNow = true;
                }
            }
            // LT held while a shot is otherwise possible but mana is short shows the low-mana
            // message and restarts its timer. This happens on every such frame, unless a shot also
            // fires and resets bulletDelay.
            if (hadEnoughManaB4Shot == false && inputManager.LTDown == true && bulletDelay > fireRate && reloadNow == false)
            {
                showMSGMana2Low = true;
                showMSGMana2LowCurrent = 0;
                SoundManager.AddSound(11);
            }

            // With a limit of 38 the message clears once the counter reaches 39.
            if (showMSGMana2Low == true)
            {
                showMSGMana2LowCurrent++;
                if (showMSGMana2LowCurrent > showMSGMana2LowLimit) showMSGMana2Low = false;
            }
            SHOTNOWCUR++;
            if (SHOTNOWCUR > SHOTNOWLIM) SHOTNOW = false;



            // Fires when RT is held with the cooldown done, no reload running and the gun active,
            // or when spellOkNow from LT has already confirmed those conditions plus enough mana.
            if ((inputManager.RTDown == true && bulletDelay > fireRate && reloadNow == false && gunActive == true || (spellOkNow == true && gunActive == true)))
            {
                int bulletLimit = 1;
                int i = 0;
                
                // Type 1 spawns a volley of three bullets: centre, left and right.
                if (gunType == 1) bulletLimit = 3;
                while (i < bulletLimit)
                {
                    SHOTNOW = true;
                    SHOTNOWCUR = 0;

                        // Without LT the shot is plain, so the mana charge below skips it.
                        if (inputManager.LTDown == false)
                    {
                        spellActive = false;
                    }

                    // Only a shot paid for with mana is enchanted; any other shot clears the flag
                    // that a reused slot may still hold.
                    spellActiveCBullet[currentBullet] = inputManager.LTDown == true && hadEnoughManaB4Shot == true;

                    // Each bullet of the volley takes one round, and the count is clamped at zero.
                    currentClip--;
                    if (currentClip < 0)
                    {
                        currentClip = 0;
                    }

                    // The recoil counters in GameManager restart at their maximum on every bullet.
                    GameManager.recoilCurrent = GameManager.recoilMax;
                    GameManager.recoilCurrentB = GameManager.recoilMaxB;
                    bulletDelay = 0;
                    bulletsAlive[currentBullet] = true;
                    // A reused slot starts again at the spawn point.
                    forwardFactor[currentBullet] = 0.0f;
                    matBullets[currentBullet] = player;
                    float shiftUp = 1.0f;
                    // Hellfire bullets spawn slightly lower: 0.9 units up instead of 1.0.
                    if (gunType == 1) shiftUp = 0.90f;
                    // Spawn point along the player's own axes: up by shiftUp, then forward by
                    // barrelLength plus sin(slot)/3, which varies between about -0.33 and 0.33
                    // with the slot index. The centre bullet then goes one more unit forward,
                    // while the side bullets shift a third of a unit left or right. For Bane in
                    // slot 0 that is 1 up and 3.25 forward.
                    if (i == 0) matBullets[currentBullet] *= Matrix.CreateTranslation((matBullets[currentBullet].Up * shiftUp) + (matBullets[currentBullet].Forward * barrelLength) + (matBullets[currentBullet].Forward * (float)Math.Sin(currentBullet) / 3.0f) + (matBullets[currentBullet].Forward));
                    if (i == 1) matBullets[currentBullet] *= Matrix.CreateTranslation((matBullets[currentBullet].Up * shiftUp) + (matBullets[currentBullet].Forward * barrelLength) + (matBullets[currentBullet].Forward * (float)Math.Sin(currentBullet) / 3.0f) + (matBullets[currentBullet].Left / 3.0f));
                    if (i == 2) matBullets[currentBullet] *= Matrix.CreateTranslation((matBullets[currentBullet].Up * shiftUp) + (matBullets[currentBullet].Forward * barrelLength) + (matBullets[currentBullet].Forward * (float)Math.Sin(currentBullet) / 3.0f) + (matBullets[currentBullet].Right / 3.0f));
                    // Overwritten by each bullet, so after a volley it holds the spawn position of
                    // the last bullet.
                    flashTrans = matBullets[currentBullet].Translation;
                    currentBullet++;
                    if (currentBullet >= GunStatic.NUM_BULLETS) currentBullet = 0;

                        // Sounds and the mana charge happen once per volley, on the first bullet,
                        // so a three-bullet volley costs one spell's worth of mana.
                        if (i == 0)
                        {
                            hadEnoughMana = false;
                            // At most one of these four matches, since spellActiveID holds a
                            // single value; spellActive is false here when LT is up, so plain
                            // shots cost nothing.
                            if (spellActive == true && spellActiveID == (int)eeBulletType.Savage && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Savage])
                            {
                                GameManager.playerMana -= GunStatic.MANA_COST[(int)eeBulletType.Savage];
                                hadEnoughMana = true;
                            }
                            if (spellActive == true && spellActiveID == (int)eeBulletType.Vamp && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Vamp])
                            {
                                GameManager.playerMana -= GunStatic.MANA_COST[(int)eeBulletType.Vamp];
                                hadEnoughMana = true;
                            }
                            if (spellActive == true && spellActiveID == (int)eeBulletType.Stasis && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Stasis])
                            {
                                GameManager.playerMana -= GunStatic.MANA_COST[(int)eeBulletType.Stasis];
                                hadEnoughMana = true;
                            }
                            if (spellActive == true && spellActiveID == (int)eeBulletType.Wounding && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Wounding])
                            {
                                GameManager.playerMana -= GunStatic.MANA_COST[(int)eeBulletType.Wounding];
                                hadEnoughMana = true;
                            }
                            if (GameManager.playerMana < GunStatic.MANA_COST[spellActiveID] )
                            {
                            }
                            if (GameManager.playerMana < 0)
                            {
                                GameManager.playerMana = 0;
                            }

                            //SOUND
                            if (gunType == 0) SoundManager.AddSound(6);
                            if (gunType == 1) SoundManager.AddSound(17);
                            // The enchant sound plays only when mana was actually paid for this
                            // volley.
                            if (hadEnoughMana == true && spellActive == true)
                            {
                                SoundManager.AddSound(7);
                            }
                        }
                        i++;
                    }
                
            }

            //update bullets, shrink, grow,check for collision, etc.
            int count = 0;
            
            // count tracks the slot index. For each live slot, the flight position is the spawn
            // matrix moved forwardFactor units along its forward axis, 1 unit right and 0.6 down;
            // that point is tested against the level grid before the distance grows by
            // bulletSpeed.
            foreach (float g in forwardFactor)
            {
                
                //move bullet if alive
                if (bulletsAlive[count] == true)
                {
                    // bullet based on factor from player
                    Matrix bulletMat = (matBullets[count] * Matrix.CreateScale(1.0f) *
                                                             Matrix.CreateTranslation(matBullets[count].Forward * forwardFactor[count] +
                                                                                      matBullets[count].Right   * 1.0f +
                                                                                      matBullets[count].Down    * 0.6f));
                    // increase factor count
                    if (levelGrid.CompareGridBullet(bulletMat.Translation, levelMat, 0, 0f))
                    {
                        // A bullet that touches level geometry dies where it is, and its distance
                        // stops growing.
                        bulletsAlive[count] = false;
                    }
                    else forwardFactor[count] += bulletSpeed;
                }
                // Range cutoff: with bulletSpeed 4 the distance reaches 64 after 16 frames and the
                // bullet dies; dead slots also pass through this check.
                if(forwardFactor[count] > 60)
                {
                    bulletsAlive[count] = false;
                }
                count++;
            }
        }


        /// <summary>
        /// Rebuilds Bane stats from base values: per level, damage +3, capacity +5, fire-rate
        /// frames -1 and reload frames -10; e.g. power level 2 gives 20 + 6 = 26 damage. It then
        /// writes this gun's levels and maxima into the Bane tables and the shared spell tables in
        /// GunStatic.
        /// </summary>
        public void UpdateGunStatsBane()
        {
            // Starting from base values keeps repeated calls from stacking bonuses.
            ResetGunStats();
            
            showDamage = damage += (sGunPowLvl * 3);
            showAmmoCapacity = ammoCapacity += (sGunCapacityLvl * 5);
            showFireRate = fireRate -= (sGunFireRateLvl * 1);
            reloadSpeed -= (sGunReloadLvl * 10);

            GunStatic.BANE_STATS_LVL[(int)eeBaneStats.FireRate] = this.sGunFireRateLvl; 
            GunStatic.BANE_STATS_LVL[(int)eeBaneStats.Damage] = this.sGunPowLvl ;
            GunStatic.BANE_STATS_LVL[(int)eeBaneStats.Capacity] = this.sGunCapacityLvl;

            GunStatic.BANE_STATS_MAX[(int)eeBaneStats.FireRate] = this.maxFireRate;
            GunStatic.BANE_STATS_MAX[(int)eeBaneStats.Damage] = this.maxPow;
            GunStatic.BANE_STATS_MAX[(int)eeBaneStats.Capacity] = this.maxCapacity;

            // The SPELL_STATS tables are shared by both gun types, so they hold the values of
            // whichever gun refreshed last.
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Vamp] = this.sVampAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Savage] = this.sSavageAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Stasis] = this.sStasisAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Wounding] = this.sWoundingAmmoLvl;

            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Vamp] = this.maxVamp;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Savage] = this.maxSavage;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Stasis] = this.maxStasis;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Wounding] = this.maxWounding;
        }

        /// <summary>
        /// Same pattern as the Bane method, but capacity rises by 3 and fire-rate frames drop by 3
        /// per level, and it writes the HELL tables; e.g. fire-rate level 4 gives 52 - 12 = 40
        /// frames between shots.
        /// </summary>
        public void UpdateGunStatsHellfire()
        {
            ResetGunStats();
            showDamage = damage += (sGunPowLvl * 3);
            showAmmoCapacity = ammoCapacity += (sGunCapacityLvl * 3);
            showFireRate = fireRate -= (sGunFireRateLvl * 3);
            reloadSpeed -= (sGunReloadLvl * 10);

            GunStatic.HELL_STATS_LVL[(int)eeBaneStats.FireRate] = this.sGunFireRateLvl;
            GunStatic.HELL_STATS_LVL[(int)eeBaneStats.Damage] = this.sGunPowLvl;
            GunStatic.HELL_STATS_LVL[(int)eeBaneStats.Capacity] = this.sGunCapacityLvl;

            GunStatic.HELL_STATS_MAX[(int)eeBaneStats.FireRate] = this.maxFireRate;
            GunStatic.HELL_STATS_MAX[(int)eeBaneStats.Damage] = this.maxPow;
            GunStatic.HELL_STATS_MAX[(int)eeBaneStats.Capacity] = this.maxCapacity;

            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Vamp] = this.sVampAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Savage] = this.sSavageAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Stasis] = this.sStasisAmmoLvl;
            GunStatic.SPELL_STATS_LVL[(int)eeBulletType.Wounding] = this.sWoundingAmmoLvl;

            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Vamp] = this.maxVamp;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Savage] = this.maxSavage;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Stasis] = this.maxStasis;
            GunStatic.SPELL_STATS_MAX[(int)eeBulletType.Wounding] = this.maxWounding;
        }

        /// <summary>
        /// Sets manaCheck to true when spells are off or the player can afford the selected spell.
        /// spellActive here is the value left by the previous frame, since Update resets it to true
        /// only after this call.
        /// </summary>
        public void ManaCheck()
        {
            manaCheck = false;
            if (spellActive == false)
            {
                manaCheck = true;
            }

            if (spellActiveID == (int)eeBulletType.Savage && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Savage])
            {
                manaCheck = true;
            }

            if (spellActiveID == (int)eeBulletType.Vamp && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Vamp])
            {
               manaCheck = true;
            }

            if (spellActiveID == (int)eeBulletType.Stasis && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Stasis])
            {
               manaCheck = true;
            }

            if (spellActiveID == (int)eeBulletType.Wounding && GameManager.playerMana >= GunStatic.MANA_COST[(int)eeBulletType.Wounding])
            {
                manaCheck = true;
            }
            
        }

        /// <summary>
        /// Clears each D-pad flag after applying it, so a press selects the spell only once; B and
        /// LB do nothing here.
        /// </summary>
        public void ChangeEquippedSpell(InputManager iM)
        {


            if (iM.BPressed == true)
            {
            }
            if (iM.LBPressed == true)
            {
            }





            if (iM.upPressedB == true)
            {
                iM.upPressedB = false;
                spellActiveID = (int)eeBulletType.Vamp;
            }

            if (iM.leftPressedB == true)
            {
                iM.leftPressedB = false;
                spellActiveID = (int)eeBulletType.Stasis;
            }

            if (iM.downPressedB == true)
            {
                iM.downPressedB = false;
                spellActiveID = (int)eeBulletType.Wounding;
            }
            if (iM.rightPressedB == true)
            {
                iM.rightPressedB = false;
                spellActiveID = (int)eeBulletType.Savage;
            }
        }

        /// <summary>
        /// Base values per gun type; any other gunType leaves the fields as they are.
        /// </summary>
        public void ResetGunStats()
        {
            if (gunType == 0)
            {
                //BASE STATS BANE
                damage = 20;
                ammoCapacity = 20;
                fireRate = 21;
                reloadSpeed = 100;
            }
            if (gunType == 1)
            {
                //BASE STATS HELL
                damage = 10;
                ammoCapacity = 15;
                fireRate = 52;
                reloadSpeed = 100;
            }
        }

        /// <summary>
        /// Buys one level of the stat named by an eeBaneStats value if that stat is below its max
        /// and the player can afford it. A failed purchase changes nothing, but the stats are still
        /// refreshed. Damage at level 3 costs 50 + 150 = 200 souls.
        /// </summary>
        public void UpgradeGun(int statToUpgrade)
        {
            if (statToUpgrade == (int)eeBaneStats.Damage && sGunPowLvl < maxPow)
            {
                int calcCost = CalculateCost(sGunPowLvl,costDam);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sGunPowLvl+=1;
                    SoundManager.AddSound(13);
                }
       
            }
            if (statToUpgrade == (int)eeBaneStats.Capacity && sGunCapacityLvl < maxCapacity)
            {
                int calcCost = CalculateCost(sGunCapacityLvl, costCap);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sGunCapacityLvl+=1;
                    SoundManager.AddSound(13);
                }
            }
            if (statToUpgrade == (int)eeBaneStats.FireRate && sGunFireRateLvl < maxFireRate)
            {
                int calcCost = CalculateCost(sGunFireRateLvl, costFireRate);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sGunFireRateLvl+=1;
                    SoundManager.AddSound(13);
                }
            }
            // Refreshes at once, so a new level shows up in damage, capacity and fire rate
            // straight away.
            if (gunType == 0) UpdateGunStatsBane();
            if (gunType == 1) UpdateGunStatsHellfire();
        }

        /// <summary>
        /// Buys one spell level. Prices use level minus one because levels start at 1, so the first
        /// upgrade costs 50 souls and the upgrade from level 19, the last one allowed with a max of
        /// 20, costs 950.
        /// </summary>
        public void UpgradeBulletEnchant(int spellToUpgrade)
        {
            if (spellToUpgrade == (int)eeBulletType.Vamp && sVampAmmoLvl < maxVamp)
            {
                int calcCost = CalculateCost(sVampAmmoLvl-1, costSpells); 
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sVampAmmoLvl+=1;
                    SoundManager.AddSound(13);
                }

            }
            if (spellToUpgrade == (int)eeBulletType.Savage && sSavageAmmoLvl < maxSavage)
            {
                int calcCost = CalculateCost(sSavageAmmoLvl-1, costSpells);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sSavageAmmoLvl+=1;
                    SoundManager.AddSound(13);
                }
            }
            if (spellToUpgrade == (int)eeBulletType.Stasis && sStasisAmmoLvl < maxStasis)
            {
                int calcCost = CalculateCost(sStasisAmmoLvl-1, costSpells);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sStasisAmmoLvl+=1;
                    SoundManager.AddSound(13);
                }
            }
            if (spellToUpgrade == (int)eeBulletType.Wounding && sWoundingAmmoLvl < maxWounding)
            {
                int calcCost = CalculateCost(sWoundingAmmoLvl-1, costSpells);
                if (calcCost <= GameManager.playerSouls)
                {
                    GameManager.playerSouls = GameManager.playerSouls - calcCost;
                    sWoundingAmmoLvl+=1;
                    SoundManager.AddSound(13);
                }
            }
            if (gunType == 0) UpdateGunStatsBane();
            if (gunType == 1) UpdateGunStatsHellfire();
        }

        /// <summary>
        /// Cost is valueMod times (level + 1), capped at maxCost of 1000; e.g. valueMod 35 at level
        /// 4 gives 175, and valueMod 50 reaches the cap at level 19.
        /// </summary>
        public int CalculateCost(int currentLevel, int valueMod)
        {
            int cost = 0;
            cost = valueMod + (valueMod * currentLevel);
            if (cost > maxCost) cost = maxCost;
            return cost;
        }
    }
}
